/*
 * When a Sleepwalker-tagged collider enters the trigger, sets the sleepwalker state to Dead, then
 * raises PlayBobAnimation with RunOverByTrain.
 */
using UnityEngine;
using System;

public class TrainWhale : Script
{
	public event EventHandler<PlayBobAnimationEventArgs> PlayBobAnimation;

	void OnTriggerEnter(Collider collider) {
		// The whale runs the Sleepwalker over
		if(collider.tag == "Sleepwalker")
		{
			SleepwalkerState.SetState(SleepwalkerState.State.Dead);
			
			EventHandler<PlayBobAnimationEventArgs> handler = PlayBobAnimation;
			if (handler != null) {
				handler(this, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.RunOverByTrain));
			}
		}
	}
}
