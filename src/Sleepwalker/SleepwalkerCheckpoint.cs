/*
 * Hides every renderer under this checkpoint at Awake and moves a given object onto the
 * checkpoint's position.
 */
using UnityEngine;

public class SleepwalkerCheckpoint : Script {
	
	private void Awake() {
		SetInvisible();
	}
	
	private void SetInvisible() {
		Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
		foreach ( Renderer r in rends ) {
			r.enabled = false;
		}
	}
	
	public void SetToPosition( GameObject o ) {
		o.transform.position = this.Transform.position;
	}
}
