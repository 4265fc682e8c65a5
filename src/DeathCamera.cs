/*
 * When the Sleepwalker is Dead, plays the background eye animation and the back-to-reality sound,
 * then the bell once that sound has ended. Meanwhile it ramps bloom intensity and ambient light
 * from their Awake values to the end values over secondsToMaxBloomIntensity.
 */
using UnityEngine;

public class DeathCamera : Script {
	
	public AudioSource backToRealitySource;
	public AudioSource bellSource;
	
	public float maxBloomIntensity = 1.6f;
	public float secondsToMaxBloomIntensity = 2f;
	private Color ambientLightEnd = new Color(120f/255f,120f/255f,120f/255f);
	
	private float lastTime;
	private float endTime;
	private BloomAndLensFlares bloomScript;
	private float currentbloomIntensity;
	
    private Color ambientLightStart;
	private Animation backgroundEye;
	
	private bool backToRealitysoundStarted;
	private bool bellSourceStarted;
	private CameraScript cameraScript;
	private Vector3 originalPositionOffset;
	
	void Awake () {
	
		
		bloomScript = Camera.mainCamera.GetComponent<BloomAndLensFlares>();
		currentbloomIntensity = bloomScript.bloomIntensity;
		backgroundEye = transform.FindChild("bg_eye_open").GetComponent<Animation>();
		ambientLightStart = RenderSettings.ambientLight;
		backToRealitysoundStarted = false;
		bellSourceStarted = false;
		cameraScript = GetComponent<CameraScript>();
		originalPositionOffset = cameraScript.positionOffset;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(SleepwalkerState.CurrentState == SleepwalkerState.State.Dead)
		{
			// The animation restarts whenever it stops, but the flag lets the sound start only
			// once.
			if(!backgroundEye.isPlaying)
			{
				backgroundEye.Play();
				if(backToRealitySource != null && !backToRealitysoundStarted)
				{
					backToRealitySource.Play();
					backToRealitysoundStarted = true;
				}
			}
			
			// Requires the first sound to have started and then stopped, and plays the bell only
			// once.
			if(bellSource != null && backToRealitysoundStarted && !backToRealitySource.isPlaying && !bellSourceStarted)
			{
				bellSource.Play();
				bellSourceStarted = true;
			}
			
			lastTime = Time.time;
			
			// Initiate endtime once.
			if(endTime == 0)
			{
				// Zero means the ramp has not started, so it is anchored to the first Dead frame:
				// with 2 seconds, the lerp is 0.25 half a second later.
				endTime = Time.time + secondsToMaxBloomIntensity;
			}
			
			float lerp = (lastTime - (endTime - secondsToMaxBloomIntensity))/secondsToMaxBloomIntensity;
			if(endTime >= lastTime)
			{
				// If the script is not enabled ( the ome where GlowEffect and BloomAndFlares have to be
				// tweened over each other, the tweening of bloom intensity is not performed)
				if(bloomScript.enabled)
				{
					bloomScript.bloomIntensity = Mathf.Lerp(currentbloomIntensity, maxBloomIntensity, lerp);
				}
				RenderSettings.ambientLight = Color.Lerp(ambientLightStart, ambientLightEnd, lerp);
			}
		}
	}
}
