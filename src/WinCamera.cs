/*
 * During the Outro state, blends the spotlight, night sky plane, light beam tint, ambient light
 * and both directional lights from start values to end values over secondsToFullSleep.
 */
using UnityEngine;

public class WinCamera : MonoBehaviour {

	public float secondsToFullSleep = 2f;
	private Color ambientEnd = new Color(19f/255f,19f/255f,19f/255f);
	
	private float spotlightIntensityStart;
	private float spotlightIntensityEnd = 6;
	
	private float lastTime;
	private float endTime;
	
	private Color ambientStart;
	
	private float directionLight1IntensityStart;
	private float directionLight1IntensityEnd;
	
	private float directionLight2IntensityStart;
	private float directionLight2IntensityEnd;
	
	private Color nightSkyPlaneStart;
	private Color nightSkyPlaneEnd;
	
	private Color lightbeamStart;
	private Color lightbeamEnd;
	
	private Light directionalLight1;
	private Light directionalLight2;
	
	private Transform nightSkyPlane;
	
	private Light spotlight;
	
	private Transform lightbeam;
	
	void Awake () {
		
		directionalLight1 = GameObject.Find("Directional light 1").GetComponent<Light>();
		directionalLight2 = GameObject.Find("Directional light 2").GetComponent<Light>();
		
		nightSkyPlane = Camera.mainCamera.transform.FindChild("NightSkyPlane");

		spotlight = GameObject.Find("Spotlight").GetComponent<Light>();
		lightbeam = GameObject.Find("light_beam").transform;
		
		ambientStart = RenderSettings.ambientLight;
		
		directionLight1IntensityStart = directionalLight1.intensity;
		directionLight2IntensityStart = directionalLight2.intensity;
		
		nightSkyPlaneStart = nightSkyPlane.renderer.material.color;
		nightSkyPlaneEnd = nightSkyPlane.renderer.material.color;
		// Same color with full alpha, so the plane's blend changes only its opacity; the beam
		// below works the same way with an alpha of 114/255.
		nightSkyPlaneEnd.a = 1;
		
		lightbeamStart = lightbeam.renderer.material.GetColor("_TintColor");
		lightbeamEnd = lightbeam.renderer.material.GetColor("_TintColor");
		lightbeamEnd.a = (114f/255f);
	}
	
	// Update is called once per frame
	void Update () {
	
		if(WorldState.CurrentState == WorldState.State.Outro)
		{
			lastTime = Time.time;
			
			// Initiate endtime once.
			if(endTime == 0)
			{
				// Zero means the blend has not started, so it is anchored to the first Outro
				// frame.
				endTime = Time.time + secondsToFullSleep;
			}
			
			// Allows one frame past endTime so the blend reaches its end: with the default 2
			// seconds, endTime 10 and a 0.017-second frame at 10.016, the lerp is (10.016 - 8) / 2
			// = 1.008, which Lerp clamps to 1.
			if(endTime > lastTime - Time.deltaTime)
			{
				float lerp = (lastTime - (endTime - secondsToFullSleep))/secondsToFullSleep;
				
				// Spotlight
				if(spotlight != false)
				{
					// The != false checks use UnityEngine.Object's bool conversion, which is false
					// for null or destroyed objects.
					spotlight.intensity = Mathf.Lerp(spotlightIntensityStart, spotlightIntensityEnd, lerp);
				}
				
				// Night sky plane
				if(nightSkyPlane != false)
				{
					nightSkyPlane.renderer.material.color = Color.Lerp(nightSkyPlaneStart, nightSkyPlaneEnd, lerp);
				}
				
				// Lights beam
				if(lightbeam != false)
				{
					lightbeam.renderer.material.SetColor("_TintColor",Color.Lerp(lightbeamStart, lightbeamEnd, lerp));
				}
				
				// Ambient
				RenderSettings.ambientLight = Color.Lerp(ambientStart, ambientEnd, lerp);
				
				// Directional lights
				if(directionalLight1 != false && directionalLight2 != false)
				{
					directionalLight1.intensity = Mathf.Lerp(directionLight1IntensityStart, directionLight1IntensityEnd, lerp);
					directionalLight2.intensity = Mathf.Lerp(directionLight2IntensityStart, directionLight2IntensityEnd, lerp);
				}
			}
		}
	}
}
