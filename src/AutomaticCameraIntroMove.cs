/*
 * Flies the camera along a chain of path nodes during FadeIn and Intro. It first shrinks the
 * orthographic size to targetZoom, then eases along one segment per pair of nodes until the chain
 * ends. The static showRoundTrip flag is cleared whenever a run finishes, which makes later
 * instances set targetZoom and finish on their first Update.
 */
using UnityEngine;

public class AutomaticCameraIntroMove : Script
{
	public const float E = 2.7182817f;
	
	public float movementSpeed = 0.4f;
	public float zoomSpeed = 0.4f;
	public float targetZoom = 3.682635f;

	public CameraPathNode node;
	
	private Vector3 startPosition;
	private float segmentProgress;
	private Vector3 endPosition;
	private bool done;
	
	public static bool showRoundTrip = true;
	
	// bound to 'done'
	internal bool Done {
		get { return done; }
		set { if (value == true) showRoundTrip = false; done = value; }
	}
	
	private void Start ()
	{
		
		if(node != null)
		{
			Transform.position = node.Transform.position;
			startPosition = node.Transform.position;
			
			if(node.nextNode != null)
			{
				endPosition = node.nextNode.Transform.position;
			}
			
			node = node.nextNode;
		}
		
		Done = false;
		segmentProgress = 0;
	}
	
	private void Update ()
	{
		if (Done)
			return;
		
		if(!showRoundTrip || (WorldState.CurrentState != WorldState.State.FadeIn && WorldState.CurrentState != WorldState.State.Intro || node == null))
		{
			Camera.orthographicSize = targetZoom;
			Done = true;
		}
		
		if(!ZoomIn())
			return;
			
		if(MoveCamera(startPosition, endPosition))
		{
			if(node.nextNode != null)
			{
				node = node.nextNode;
				startPosition = endPosition;
				endPosition = node.Transform.position;
				segmentProgress = 0;
			}
			else
				Done = true;
		}
	}
	
	private bool MoveCamera(Vector3 startPosition, Vector3 endPosition)
	{
		// Progress is a per-segment fraction, so at movementSpeed 0.4 each segment takes 2.5
		// seconds whatever its length.
		segmentProgress += movementSpeed * Time.deltaTime;
		float sigmoid = SigmoidLerp(0, 1, segmentProgress);
		Transform.position = Vector3.Lerp(startPosition, endPosition, sigmoid);
		return segmentProgress >= 1;
	}
	
	private bool ZoomIn()
	{
		if (Camera.orthographicSize <= targetZoom)
			return true;
		
		Camera.orthographicSize -= zoomSpeed * Time.deltaTime;
		return false;
	}
	
	public static float SigmoidLerp (float from, float to, float t)
	{
		if (t <= 0.0f) return from;
		if (t >= 1.0f) return to;
		// Maps t onto -6..6 for the logistic curve: t = 0.1 gives Sigmoid(-4.8) ≈ 0.008, so motion
		// eases in and out, and the clamps above make the two ends exact.
		return Mathf.Lerp(from, to, Sigmoid(Mathf.Lerp(-6.0f, 6.0f, t)));
	}
 
	public static float Sigmoid (float t)
	{
		return 1.0f / (1.0f + Mathf.Pow(E, -t));
	}
}
