/*
 * Exposes the most recently awakened spawn point as a static instance, hides its renderers, and
 * places an object on the nearest whole grid position with the spawn point's rotation.
 */
using UnityEngine;

public class SleepwalkerSpawnpoint : Script {
	
	public static SleepwalkerSpawnpoint Instance {
		get;
		private set;
	}
	
	private void Awake() {
		Instance = this;
	}
	
	private void Start() {
		SetInvisible();
	}
	
	
	private void SetInvisible() {
		Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
		foreach ( Renderer r in rends ) {
			r.enabled = false;
		}
	}
	
	public void SetToPosition( GameObject o ) {
		o.transform.position = Grid.GetNearestWholeGridPosition(this.Transform.position);
		o.transform.rotation = this.Transform.rotation;
	}
}
