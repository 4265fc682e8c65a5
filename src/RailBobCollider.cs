using UnityEngine;
using System;

public class RailBobCollider : Script
{
	public event EventHandler<PlayBobAnimationEventArgs> SleepwalkerAction;
	
	// The whale while it is on the rails
	private Transform whale;

	void OnTriggerEnter(Collider collider) {
		if(collider.tag == "Whale")
		{
			whale = collider.transform;
		}
		// The Sleepwalker steps onto the rails while the whale is on them
		else if(collider.tag == "Sleepwalker" && whale != null)
		{
			Vector3 right = collider.GetComponent<EntityMovement>().MoveDirection.Right();
			bool fromLeft = Vector3.Dot(whale.position - collider.transform.position, right) < 0;
			
			SleepwalkerState.SetState(SleepwalkerState.State.Dead);
			
			EventHandler<PlayBobAnimationEventArgs> handler = SleepwalkerAction;
			if (handler != null) {
				handler(this, new PlayBobAnimationEventArgs(fromLeft ? PlayBobAnimationEventArgs.AnimationType.TrainHitLeft : PlayBobAnimationEventArgs.AnimationType.TrainHitRight));
			}
		}
	}
	
	void OnTriggerExit(Collider collider) {
		if(collider.tag == "Whale")
		{
			whale = null;
		}
	}
}
