/*
 * Moves and zooms the orthographic camera each frame according to WorldState's state. It follows
 * the Sleepwalker in the tutorial, losing and ending states, the player during play, and the
 * FallOnBedHead object during FadeOut. Once the state reaches Playing, the camera may no longer
 * rise unless the portal or slope unlock flag is set.
 */
using UnityEngine;

public class CameraScript : Script {
	
	public Vector3 positionOffset = new Vector3(-6f, 5f, -6f);

	public bool YPlusUnlocked
	{
		get { return YPlusPortalUnlocked || YPlusSlopeUnlocked || !startLocked; }
	}
	
	public bool YPlusPortalUnlocked {get; set;}
	public bool YPlusSlopeUnlocked {get; set;}
	
	
	private float outroZoomSpeed = 0.01f;
	private float outroTargetZoom = 3f;
	
	private float outroHeadZoomSpeed = 0.1f;
	private float outroHeadZoomTarget = 0.01f;

    private float cameraSpeed = 35f;
	
	private Transform player;
	private Transform sleepWalker;
	
	/// <summary>
	/// Despite the name, false means climbing is still allowed; HandleStartLock sets it once
	/// Playing begins, and nothing in this class clears it.
	/// </summary>
	private bool startLocked = false;
	
	private float initialSize;
	
	private Transform fallOnBedHeadTrans;

	// Use this for initialization
	void Awake () {
		YPlusPortalUnlocked = false;
		YPlusSlopeUnlocked = false;
		sleepWalker = GameObject.FindGameObjectWithTag("Sleepwalker").transform;
		player = GameObject.FindGameObjectWithTag ("Player").transform;
		fallOnBedHeadTrans = GameObject.Find("FallOnBedHead").transform;
		initialSize = Camera.orthographicSize;
	}
	
	// Update is called once per frame
	void Update () {
		HandleCameraMovement();
		// Runs after movement, so the lock applies from the frame after Playing starts.
		HandleStartLock();
	}
	
	// No camera movement when player jumps
	void HandleStartLock()
	{
		if (startLocked)
			return;
	
		if(WorldState.CurrentState == WorldState.State.Playing)
		{
			startLocked = true;
		}
	}
	
	// Moves the camera depending on the current state of the world.
	void HandleCameraMovement()
	{
		// Move the camera depending on state
		HandleCameraAccordingWorldState();
	}
	
	void HandleCameraAccordingWorldState()
	{
		switch(WorldState.CurrentState)
		{
			case WorldState.State.FadeIn:
				break;
			case WorldState.State.Intro:
				break;
				
			case WorldState.State.EarlyTutorial:
				MoveCameraWithSleepwalker();
				break;
				
			case WorldState.State.PrePlay:
				MoveCameraWithSleepwalker();
				break;
				
			case WorldState.State.ShortPause:
				MoveCameraWithPlayer();
				break;
				
			case WorldState.State.Playing:
				MoveCameraWithPlayer();
				break;
				
			case WorldState.State.Losing:
				MoveCameraWithSleepwalker();
				ZoomIn();
				break;
				
			case WorldState.State.GameOver:
				MoveCameraWithPlayer();
				ZoomOut();
				break;
				
			case WorldState.State.Outro:
				MoveCameraWithSleepwalker();
				ZoomIn();
				break;
				
			case WorldState.State.YouWin:
				MoveCameraWithSleepwalker();
				ZoomIn();
				break;
				
			case WorldState.State.FadeOut:
				ZoomInFadeOut();
				break;
		}
	}
	
	void MoveCameraWithPlayer()
	{
		Vector3 target = player.position + positionOffset;
		
		// Only move the camera to higher Y position when the parameters are met.
		Vector3 nextFrame =
			Vector3.MoveTowards(Transform.position, target, cameraSpeed * Time.deltaTime);

		if(!YPlusUnlocked)
		{
			// Holds the height when the step would keep or raise it, so the camera can still drop:
			// a step from y 5 to 5.3 stays at 5, while a step from 5 to 4.8 goes to 4.8.
			if(nextFrame.y >= Transform.position.y)
			{
				nextFrame.y = Transform.position.y;
			}
		}
		
		Transform.position = nextFrame;
		
		if(YPlusPortalUnlocked)
		{
			// when portal animation is not playing, and line is compensated
			if(Transform.position.y == target.y)
			{
				YPlusPortalUnlocked = false;
			}
		}
	}

	void ZoomIn()
	{
		if(Camera.orthographicSize > outroTargetZoom)
		{
			// A fixed step per frame, not scaled by Time.deltaTime, and it can pass the target
			// once: 3.005 becomes 2.995.
			Camera.orthographicSize -= outroZoomSpeed;
		}
	}
    
	void ZoomOut()
	{
		if(Camera.orthographicSize < initialSize)
		{
			Camera.orthographicSize += outroZoomSpeed;
		}	
	}

	void MoveCameraWithSleepwalker()
	{
		float shiftFactor = 0;
		// Aims one unit higher along the Sleepwalker's up axis in Outro and YouWin.
		if(WorldState.CurrentState == WorldState.State.Outro || WorldState.CurrentState == WorldState.State.YouWin)
			shiftFactor = 1;
		
		Transform.position = 
		Vector3.MoveTowards(Transform.position, sleepWalker.position + sleepWalker.transform.up * shiftFactor + positionOffset, cameraSpeed * Time.deltaTime);
	}
	
	public void PortalUnlock()
	{
		YPlusPortalUnlocked = true;
	}
	
	void ZoomInFadeOut()
	{
		Vector3 target = fallOnBedHeadTrans.position;
		
		// Slerp treats positions as vectors from the world origin and clamps its fraction, so at
		// 35 per second any frame of 1/35 second or longer snaps straight to the target.
		Transform.position = 
		Vector3.Slerp(Transform.position, target + positionOffset, cameraSpeed * Time.deltaTime);
		
		if(Camera.orthographicSize > outroHeadZoomTarget)
		{
			Camera.orthographicSize -= outroHeadZoomSpeed;
		}
	}
}
