/*
 * Drives an object through four states polled every Update. It plays the opening clip until
 * OpenEnded is called, then turns the object each frame toward a smoothed, clamped point taken
 * from the mouse. It plays the closing clip once RecordAnimationClose is set, and stops animation
 * after ClosingEnded. Start caches the camera and begins the opening state.
 */
using UnityEngine;

public class EyeFollowCurser : Script {
	public enum MainMenuStates
	{
		EyeClosed,
		RecordAnimationOpen,
		ScriptAnimation,
		RecordAnimationClose
	}

	private Vector3 eyeCenter = new Vector3(0,1.3222007f,-2.450907f);
	private Vector3 eyeRotation = new Vector3(0,180,0);
	private Vector3 target = new Vector3(0,1.2f,-13);
	private Camera mc;

	private MainMenuStates currentState;

	void Start () 
	{
		mc = Camera.mainCamera;
		SetState(MainMenuStates.RecordAnimationOpen);
	}
	
	void Update () {
		HandleEyeState();
	}

	void HandleEyeState()
	{
		switch (currentState)
		{
			case MainMenuStates.EyeClosed:
				animation.Stop();
			break;
			case MainMenuStates.RecordAnimationOpen:
				if (!animation.IsPlaying("OpenEyeSphere"))
				{
					animation.Play("OpenEyeSphere");
				}
			break;
			case MainMenuStates.ScriptAnimation:
				Vector3 loc;
				// Projects the mouse through the cached camera, pushes it 5 units along world
				// forward and takes it relative to the fixed eye centre.
				loc = mc.ScreenToWorldPoint(Input.mousePosition) + Vector3.forward*5 - eyeCenter;

				if (currentState == MainMenuStates.ScriptAnimation) {
						// Slerp moves 6% of the way toward the new point on every frame, so the
						// motion eases in and its speed depends on frame rate.
						target = Vector3.Slerp(target,(transform.position + loc),0.06f);
						target = ClampEye(target);
						transform.LookAt(target);	
					}
				break;
			case MainMenuStates.RecordAnimationClose:
				if (!animation.IsPlaying("CloseEyeSphere"))
				{
					animation.Play("CloseEyeSphere");
				}
				break;
		}
	}

	public void SetState(MainMenuStates state)
	{
		currentState = state;
	}

	/// <summary>
	/// Clamps x to [-10, 10] and y to [-1, 3.4] and leaves z alone; for example (12, -3, 5) becomes
	/// (10, -1, 5).
	/// </summary>
	Vector3 ClampEye(Vector3 v)
	{
		float newX = v.x;
		if (v.x > 10)
		{
			newX = 10;
		} else if (v.x < -10)
		{
			newX = -10;
		}
		
		float newY = v.y;
		if (v.y > 3.4f)
		{
			newY = 3.4f;
		} else if (v.y < -1)
		{
			newY = -1;
		}
		
		return new Vector3(newX,newY,v.z);
	}
	
	public void OpenEnded()
	{
		SetState(MainMenuStates.ScriptAnimation);
	}

	public void ClosingEnded()
	{
		SetState(MainMenuStates.EyeClosed);
	}
}
