/*
 * When an object tagged Sleepwalker enters this trigger, PlayAnimation subscribers are asked to
 * play the fall-on-bed animation and the world state becomes YouWin at once. A coroutine sets the
 * player state to Despawning two seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GoalTrigger : Script 
{
    public event EventHandler<PlayBobAnimationEventArgs> PlayAnimation;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Sleepwalker")
        {
            // Copying the event to a local means a subscriber that leaves after the null check
            // cannot cause a null call.
            var e = PlayAnimation;
            if (e != null)
            {
                e(this, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.FallOnBed));
            }
            
            StartCoroutine(DespawnAni());

            WorldState.SetState(WorldState.State.YouWin);
        }
    }
    
    private IEnumerator DespawnAni()
    {
        yield return new WaitForSeconds(2);
        PlayerState.SetState(PlayerState.State.Despawning);
    }
}
