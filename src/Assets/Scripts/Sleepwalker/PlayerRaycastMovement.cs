/*
 * Steers the player from the mouse each frame. A ray from the camera through the cursor picks a
 * target on layer 27, and the player walks toward it while the "Mouse Move" button is held. A
 * second ray onto layer 28 picks the point the player turns to face. Both steps are skipped while
 * the cursor is in their safe zones. A separate rotation plane object is moved onto the player
 * every playing frame, and Walking or Idle is written to the static PlayerState as movement starts
 * or stops.
 */
using UnityEngine;

public class PlayerRaycastMovement : Script
{
    public Transform rotationPrefab;
    /// <summary>
    /// Instance created from rotationPrefab in Start and repositioned on every playing frame by
    /// RotateRotationPlane.
    /// </summary>
    private Transform rotationPlane;
    public Quaternion AddedRotation { get; set; }
    private Camera mainCamera;
    private PlayerGravityHandler playerGravity;
    private ShowRoute showRoute;
    private HUDController hud;
    public float speedFactor = 4f;
    //The size of the safe zone (sqrDistance from MousePosition to the center of the screen)
    public float moveSafeZoneSquareRadius = 20000f;
    public float rotateSafeZoneSquareRadius = 10 * 10;

    void Start () {
        hud = GameObject.Find("HUD").GetComponent<HUDController>();
        GameObject trailer = GameObject.Find("Trailer(Clone)");
        if (trailer != null)
        {
            showRoute = trailer.GetComponent<ShowRoute>();
        }
        mainCamera = Camera.mainCamera;
        playerGravity = GetComponent<PlayerGravityHandler>();
        // Spawned at the origin; its real position is set on the first playing frame.
        rotationPlane = Instantiate(rotationPrefab, Vector3.zero, Quaternion.identity) as Transform;
    }
	
	void Update ()
    {
        if (TimeManager.CurrentState == TimeManager.State.Paused)
        {
            return;
        }
        // Fast-forward forces Idle each frame except in the credits, but movement below still runs
        // unless the HUD locks the player.
        if(TimeManager.FastForward && !LevelSelection.IsCredits)
        {
            PlayerState.SetState(PlayerState.State.Idle);
        }
        if (hud.PlayerLock())
        {
            return;
        }
        switch (WorldState.CurrentState)
        {
            case WorldState.State.ShortPause:
            case WorldState.State.Playing:
            case WorldState.State.GameOver:
                MovePlayer();
                RotatePlayer();
                RotateRotationPlane();
                // Overrides any Walking state left from an earlier frame whenever the cursor rests
                // on the move safe zone.
                if (MouseInMoveSafeZone())
                {
                    PlayerState.SetState(PlayerState.State.Idle);
                }
                break;
            case WorldState.State.Losing:
            case WorldState.State.Outro:
                PlayerState.SetState(PlayerState.State.Idle);
                break;
        }
	}

    private void MovePlayer()
    {
        if (MouseInMoveSafeZone())
        {
            return;
        }
        Ray mouseRay = mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        int layer = 27;
        int layerMask = 1 << layer;
        if (Physics.Raycast(mouseRay, out hit, Mathf.Infinity, layerMask))
        {
			if (Input.GetButton("Mouse Move"))
            {
                // Only the direction is kept, so speed does not depend on how far away the cursor
                // points: with speedFactor 4 and a 0.02 s frame the player moves 0.08 units.
                Vector3 motion = (hit.point - transform.position).normalized;
                transform.position += (motion) * speedFactor * Time.deltaTime;
                PlayerState.SetState(PlayerState.State.Walking);
            }
            else if (PlayerState.CurrentState != PlayerState.State.Spawning && PlayerState.CurrentState != PlayerState.State.Dead && PlayerState.CurrentState != PlayerState.State.Falling)
            {
                PlayerState.SetState(PlayerState.State.Idle);
            }
        }
    }

    private void RotatePlayer()
    {
        if (MouseInRotateSafeZone())
        {
            return;
        }
        Ray mouseRay = mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        int layer = 28;
        int layerMask = 1 << layer;
        if (Physics.Raycast(mouseRay, out hit, Mathf.Infinity, layerMask))
        {
            Vector3 eulerAngles = transform.eulerAngles;
            eulerAngles.x = 0;
            eulerAngles.z = 0;
            transform.eulerAngles = eulerAngles;
            // Uses the opposite of the gravity direction as up, so the player stays upright
            // relative to its current gravity.
            transform.LookAt(hit.point, -playerGravity.gravityDirection);
        }
    }

    private void RotateRotationPlane()
    {
        rotationPlane.position = transform.position;
        // Reset to identity before applying AddedRotation, so the rotation is set fresh each frame
        // instead of adding to last frame's.
        rotationPlane.rotation = Quaternion.identity;
        rotationPlane.Rotate(AddedRotation.eulerAngles, Space.World);
    }

    public bool MouseInMoveSafeZone()
    {
        Ray mouseRay = mainCamera.ScreenPointToRay(Input.mousePosition);
        LayerMask layerMask = 1 << 30;
        RaycastHit hit;
        // Needs both a hit on layer 30 and the "SafeZone" tag; any other collider on that layer
        // counts as outside the zone.
        if (Physics.Raycast(mouseRay, out hit, Mathf.Infinity, layerMask) && hit.collider.tag == "SafeZone")
        {
            return true;
        }
        return false;
    }

    private bool MouseInRotateSafeZone()
    {
        // Example: with the default square radius 100, a cursor at (966, 548) gives a delta of
        // (-6, -8) with squared length 100, which is not below 100, so the player still rotates.
        Vector2 deltaFromCenter = new Vector2(960f, 540f) - GUIScaleUtility.GetMousePosition();
        return deltaFromCenter.sqrMagnitude < rotateSafeZoneSquareRadius;
    }
}
