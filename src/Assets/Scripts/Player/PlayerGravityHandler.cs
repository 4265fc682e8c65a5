/*
 * Applies a custom gravity acceleration to the rigidbody every physics step and bends its
 * direction while the player is inside stairs or slope trigger zones. Entering a tagged trigger
 * caches that zone's transition data, sized by the collider radius. Staying in it turns the
 * player's distance from the zone start into a progress value that blends gravity and an added
 * movement rotation. Exiting either snaps to an end state or resets to plain downward gravity.
 * Trigger handling is skipped before Start runs and during the PrePlay and Intro world states.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class PlayerGravityHandler : Script {
	const float SLOPE_ROTATION = 0.5f;
	const float SLOPE_GRAVITY = 0;
	
	private float entityHeight;
	
	private CameraScript cameraScript;
	
	[HideInInspector]
	public Vector3 gravityDirection;
	private Vector3 gravity;
	/// <summary>
	/// Set once in Awake; ChangeGravity multiplies every new direction by it, so only the direction
	/// of gravity ever changes.
	/// </summary>
	private float gravityMagnitude;
	
	public float gravityFactor = 1;
	
	private StairsInformation stairs;
	private SlopeInformation slope;
	
	private PlayerRaycastMovement playerMovement;
	
	private bool isStarted = false;
	
	void Awake () {
		// Read only here, so changing gravityFactor after Awake has no effect.
		gravity = Physics.gravity * gravityFactor;
		gravityDirection = gravity.normalized;
		gravityMagnitude = gravity.magnitude;
		entityHeight = GetComponent<SphereCollider>().radius;
		playerMovement = GetComponent<PlayerRaycastMovement>();
		cameraScript = Camera.mainCamera.GetComponent<CameraScript>();
		stairs = null;
	}
	
	void Start () {
		isStarted = true;
	}
	
	void FixedUpdate () {
		rigidbody.AddForce(gravity, ForceMode.Acceleration);
	}
	
	private void ChangeGravity(Vector3 direction) {
		gravityDirection = direction;
		gravity = gravityDirection * gravityMagnitude;
	}
	
	void OnTriggerEnter (Collider collider) {
		if (!isStarted || WorldState.CurrentState == WorldState.State.PrePlay || WorldState.CurrentState == WorldState.State.Intro) {
			return;
		}
		
		if(collider.transform.tag == "Stairs") {
			stairs = collider.GetComponent<StairsGravity>().GetStairsInformation(entityHeight);
			cameraScript.YPlusSlopeUnlocked = true;
		}
		if(collider.tag == "Slope") {
			slope = collider.GetComponent<SlopeGravity>().GetSlopeInformation(entityHeight);
			cameraScript.YPlusSlopeUnlocked = true;
		}
	}
	
	void OnTriggerStay (Collider collider) {
		if (!isStarted || WorldState.CurrentState == WorldState.State.PrePlay || WorldState.CurrentState == WorldState.State.Intro) {
			return;
		}
		
		if(collider.tag == "Stairs" && stairs != null) {			
			float t;
			Vector3 stairsDistance = stairs.StartPosition - stairs.EndPosition;
			Vector3 playerDistance = Transform.position - stairs.StartPosition;
			// Straight-line distance from the start over the zone length, so t is never negative
			// and can pass 1 beyond the end; 3 units into a 6-unit stairway gives 0.5.
			t = playerDistance.magnitude / stairsDistance.magnitude;
			
			SetOrientationSlerp(t);
		}
		
		if(collider.tag == "Slope" && slope != null) {
			float t;
			Vector3 slopeDistance = slope.StartPosition - slope.EndPosition;
			Vector3 playerDistance = Transform.position - slope.StartPosition;
			t = playerDistance.magnitude / slopeDistance.magnitude;
			
			SetOrientationPerp(t);
		}
	}
	
	void SetOrientationSlerp(float t) {
		// Only the gravity blend clamps t to the 0 to 1 range.
		Vector3 gravity = Vector3.Slerp(stairs.FromGravity, stairs.ToGravity, Mathf.Clamp01(t));
		ChangeGravity(gravity);
		
		Quaternion addRotation = Quaternion.Slerp(stairs.FromRotation, stairs.ToRotation, t);
		playerMovement.AddedRotation = addRotation;
	}
	
	void SetOrientationPerp(float t) {
		// Progress up to 0.07 counts as zero, so Perp returns 0 and gravity and rotation keep
		// their level defaults near the entrance.
		if(t <= 0.07f) {
			t = 0;
		}
		
		// With SLOPE_GRAVITY at 0, Perp returns 1 for every t strictly between 0 and 1, so gravity
		// switches fully to the slope's gravity inside the zone.
		Vector3 gravity = Vector3.Lerp(Vector3.down, slope.Gravity, Perp(t, SLOPE_GRAVITY));
		ChangeGravity(gravity);
		
		Quaternion addRotation = Quaternion.Lerp(Quaternion.identity, slope.Rotation, Perp(t, SLOPE_ROTATION));
		playerMovement.AddedRotation = addRotation;
	}
	
	public void Update() {
	}
	
	/// <summary>
	/// Plateau weight: 0 outside the open range 0 to 1, rising along a parabola over the first p, 1
	/// in the middle, falling over the last p; with p = 0.5 and t = 0.25 it gives -0.25 + 1 = 0.75.
	/// </summary>
	static float Perp(float t, float p) {
		if(t <= 0 || t >= 1) {
			return 0;
		}
		if(t <= p) {
			return -1.0f / Mathf.Pow(p, 2) * Mathf.Pow(t, 2) + 2.0f/p * t;
		} else if (t >= 1 - p) {
			return -1.0f / Mathf.Pow(p, 2) * Mathf.Pow(t - (1 - p * 2), 2) + (2.0f/p * (t - (1 - p * 2)));
		}

		return 1;
	}
	
	void OnTriggerExit (Collider collider) {
		if (!isStarted || WorldState.CurrentState == WorldState.State.PrePlay || WorldState.CurrentState == WorldState.State.Intro) {
			return;
		}
		
		if(collider.transform.tag == "Stairs" && stairs != null) {
			var distanceStairs = stairs.StartPosition - stairs.EndPosition;
			distanceStairs.Scale(stairs.Forward);
			
			var distancePlayer = Transform.position - stairs.StartPosition;
			distancePlayer.Scale(stairs.Forward);
			
			// Both distances keep only their components along stairs.Forward, and rounding snaps
			// the result to 0 or 1; a ratio of 0.8 becomes 1, so orientation lands fully on the
			// end state.
			var f = Mathf.Round(Mathf.Clamp01(distancePlayer.magnitude / distanceStairs.magnitude));
			
			SetOrientationSlerp(f);
			stairs = null;
			// Exact vector comparison: the camera flag is cleared only when the stairs left
			// gravity pointing straight down.
			if(gravityDirection == Vector3.down) {
				cameraScript.YPlusSlopeUnlocked = false;
			}
		}
		// Runs even when no slope data was cached, always restoring identity rotation and downward
		// gravity.
		if(collider.tag == "Slope") {
			playerMovement.AddedRotation = Quaternion.identity;
			ChangeGravity(Vector3.down);
			cameraScript.YPlusSlopeUnlocked = false;
			slope = null;
		}
    }
}
