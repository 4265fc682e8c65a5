using UnityEngine;
using System;

public class DogBobCollider : Script
{
	// Sounds that can be played when the Sleepwalker gets hit by the bob
    public AudioClip[] wakeUpBobSounds = null;
	
	public event EventHandler<PlayBobAnimationEventArgs> PlayBobAnimation;
	public event EventHandler<PlayDogAnimationEventArgs> PlayDogAnimation;

	void OnTriggerEnter(Collider collider) {
		// Trigger event when the dog bumps the Sleepwalker with its bob
		if(collider.tag == "Sleepwalker")
		{
			// The state turns Dead before the events fire and before the world moves to Losing.
			SleepwalkerState.SetState(SleepwalkerState.State.Dead);
			
			// Copying to a local keeps an unsubscribe between the check and the call from nulling
			// it.
			EventHandler<PlayBobAnimationEventArgs> bobAnimationHandler = PlayBobAnimation;
			if (bobAnimationHandler != null) {
				bobAnimationHandler(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.DeathByDog));
			}
			
			EventHandler<PlayDogAnimationEventArgs> dogAnimationHandler = PlayDogAnimation;
			if (dogAnimationHandler != null) {
				dogAnimationHandler(null, new PlayDogAnimationEventArgs( PlayDogAnimationEventArgs.AnimationType.Barking));
			}
			
			// Needs a non-empty array; the int Range excludes its max, so the index stays valid.
			Audio.clip = wakeUpBobSounds[UnityEngine.Random.Range(0, wakeUpBobSounds.Length)];
			Audio.Play();
			
            WorldState.SetState(WorldState.State.Losing);
		}
	}
}
