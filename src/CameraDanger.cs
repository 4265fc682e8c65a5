/*
 * Switches the background eye and the two named directional lights between a normal look and a
 * danger look as WorldState's sub-state changes. Entering OnTheWayToDestruction blends from normal
 * to danger over transitionBetweenShift seconds while shaking the background, and going from there
 * to NonDestructive blends back. Awake must find the child bg_eye_open with its Cube and both
 * lights, and it records their starting colors and intensities as the normal values.
 */
using UnityEngine;

public class CameraDanger : MonoBehaviour {

	private float lastTime;
	private float endTime;

	private Color backgroundDanger = new Color(0,0,0,1);
	private Color backgroundNormal = new Color(0,0,0,0);
	
	private float directionLight1IntensityDanger = 0.5f;
	private Color directionlight1ColorDanger = new Color((44f/255f),(141f/255f),(109f/255f),1);
	
	private float directionLight2IntensityDanger = 0.6f;
	private Color directionlight2ColorDanger = new Color((192f/255f),(147f/255f),(87f/255f),1);
	
	private Color ambientLightDanger = new Color((25f/255f),(15f/255f),(15f/255f),1);
	
	private Material backgroundEye;
	
	private GameObject backgroundObject;
	
	public float shakeDistance = 0.2f;
	public float shakeSpeed = 0.05f;
	public float transitionBetweenShift = 1f;
	
	private Vector3 bgDefaultPos;
	
	private bool bgLerped;
	private float bgLerpTimeStart;
	private bool lerpedBack = true;
	
	private Light directionalLight1;
	private Light directionalLight2;

	private float directionLight1IntensityNormal;
	private Color directionLight1ColorNormal;
	
	private float directionLight2IntensityNormal;
	private Color directionLight2ColorNormal;
	
	private Color ambientLightNormal;
	
	public enum CameraDayCycle
	{
		Day,
		Night
	} 
	
	public CameraDayCycle timeOfDay;
	
	public Texture dayNormal;
	public Texture dayDanger;
	
	public Texture nightNormal;
	public Texture nightDanger;
	
	WorldState.SubState previousWorldSubState;
	
	/// <summary>
	/// Keeps the danger-to-normal blend running after its first frame, because the sub-state change
	/// that starts it is visible only on that one frame.
	/// </summary>
	bool finishNonDestruction;

	// Use this for initialization
	void Awake () {
		backgroundEye = transform.FindChild("bg_eye_open").FindChild("Cube").renderer.material;
		backgroundObject = transform.FindChild("bg_eye_open").gameObject;
		
		directionalLight1 = GameObject.Find("Directional light 1").GetComponent<Light>();
		directionalLight2 = GameObject.Find("Directional light 2").GetComponent<Light>();
		
		bgDefaultPos = backgroundObject.transform.localPosition;
	
		// The textures are chosen once here, so changing timeOfDay later has no effect on them.
		if(timeOfDay == CameraDayCycle.Day)
		{
			backgroundEye.SetTexture("_MainTex", dayNormal);
			backgroundEye.SetTexture("_Texture2", dayDanger);
		}
		else
		{
			backgroundEye.SetTexture("_MainTex", nightNormal);
			backgroundEye.SetTexture("_Texture2", nightDanger);
		}
		
		directionLight1ColorNormal = directionalLight1.color;      
		directionLight1IntensityNormal = directionalLight1.intensity;
		
		directionLight2ColorNormal = directionalLight2.color;      
		directionLight2IntensityNormal = directionalLight2.intensity;
		
		ambientLightNormal = RenderSettings.ambientLight;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(previousWorldSubState != WorldState.CurrentSubState)
		{
			// Restarts the timer on any sub-state change, so each blend runs from the moment of
			// the change to endTime.
			endTime = Time.time + transitionBetweenShift;
		}
		// Reads as (NonDestructive after OnTheWayToDestruction) or finishNonDestruction, because
		// && binds tighter than ||.
		if(WorldState.CurrentSubState == WorldState.SubState.NonDestructive && previousWorldSubState == WorldState.SubState.OnTheWayToDestruction || finishNonDestruction)
		{
			
			finishNonDestruction = true;
			
			lastTime = Time.time;
			// Fraction of the transition that has elapsed: with transitionBetweenShift 1, 0.25
			// seconds after the change gives 0.25.
			float lerp = (lastTime - (endTime - transitionBetweenShift))/transitionBetweenShift;
			if(endTime >= lastTime)
			{
				// Both background colors are black and differ only in alpha, so this fades alpha
				// from 1 to 0.
				backgroundEye.color = Color.Lerp (backgroundDanger, backgroundNormal, lerp);
				
				directionalLight1.color = Color.Lerp(directionlight1ColorDanger, directionLight1ColorNormal, lerp);
				directionalLight2.color = Color.Lerp(directionlight2ColorDanger, directionLight2ColorNormal, lerp);
				
				directionalLight1.intensity = Mathf.Lerp(directionLight1IntensityDanger, directionLight1IntensityNormal, lerp);
				directionalLight2.intensity = Mathf.Lerp(directionLight2IntensityDanger, directionLight2IntensityNormal, lerp);
			}
			else
			{
				finishNonDestruction = false;
			}
		}
		if(WorldState.CurrentSubState == WorldState.SubState.OnTheWayToDestruction)
		{
			// Called on every frame of OnTheWayToDestruction, including after the color blend has
			// finished, so the shaking lasts the whole sub-state.
			BgLerp();
			lastTime = Time.time;
			float lerp = (lastTime - (endTime - transitionBetweenShift))/transitionBetweenShift;
			if(endTime >= lastTime)
			{

				backgroundEye.color = Color.Lerp (backgroundNormal, backgroundDanger, lerp);
				
				directionalLight1.color = Color.Lerp(directionLight1ColorNormal, directionlight1ColorDanger, lerp);
				directionalLight2.color = Color.Lerp(directionLight2ColorNormal, directionlight2ColorDanger, lerp);
				
				directionalLight1.intensity = Mathf.Lerp(directionLight1IntensityNormal, directionLight1IntensityDanger, lerp);
				directionalLight2.intensity = Mathf.Lerp(directionLight2IntensityNormal, directionLight2IntensityDanger, lerp);
			}
		}
		
		previousWorldSubState = WorldState.CurrentSubState;
	}
	
	/// <summary>
	/// Shakes the background in a three-step cycle, using shakeSpeed both as the lerp fraction and
	/// as the wait in seconds between steps. Step one jumps from the default position shakeSpeed of
	/// the way toward a random x, y within ±shakeDistance: from (0, 0, z) toward (0.2, -0.1) it
	/// lands on (0.01, -0.005). Step two moves shakeSpeed of the way back, and step three re-arms
	/// step one.
	/// </summary>
	private void BgLerp()
	{
		if(lerpedBack == true && bgLerped == false)
		{
			backgroundObject.transform.localPosition = Vector3.Lerp(bgDefaultPos, new Vector3(UnityEngine.Random.Range(-shakeDistance,shakeDistance), 
	                                 UnityEngine.Random.Range(-shakeDistance,shakeDistance), bgDefaultPos.z), shakeSpeed);
			bgLerped = true;
			bgLerpTimeStart = Time.time;
			lerpedBack = false;	
		}
		else if(bgLerped == true && Time.time >= (bgLerpTimeStart + shakeSpeed))
		{
			backgroundObject.transform.localPosition = Vector3.Lerp(backgroundObject.transform.localPosition, bgDefaultPos, shakeSpeed);
			bgLerpTimeStart = Time.time;
			bgLerped = false;
		}
		else if(bgLerped == false && Time.time > (bgLerpTimeStart + shakeSpeed))
		{
			bgLerpTimeStart = 0f;
			lerpedBack = true;
		}
	}
}
