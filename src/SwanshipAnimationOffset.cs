using UnityEngine;

public class SwanshipAnimationOffset : MonoBehaviour {

	public Vector3 offset;

	private Vector3 startPosition;
	private Transform transform = null; // For storing the reference to the transform.
	
	
	void Awake() {
		this.transform = this.gameObject.transform; // Performance optimization: Caches transform reference.
	}

	// Use this for initialization
	void Start () {
		startPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		// Rewritten every frame from the Start position, so edits to offset show live and override
		// other movement.
		transform.position = startPosition + offset;
	}
}
