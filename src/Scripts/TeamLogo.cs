/*
 * Plays a logo model's animation after waitAnimation seconds and, after waitFade seconds, fades
 * every child light from its starting intensity to zero over fadeTime; both delays count from
 * Awake.
 */
using UnityEngine;
using System.Linq;

public class TeamLogo : Script {
	
	private Animation modelAnimation;
	private Light[] lights;
	private float[] maxLight;
	
	public float waitAnimation;
	public float waitFade;
	public float fadeTime;
	
	private float waitAnimationUntill;
	private float waitFadeUntill;
	private float startFade;
	private bool shownAnimation;
	private bool fading;
	
	private void Awake() {
		modelAnimation = this.Transform.Find("Model").animation;
		lights = Transform.GetComponentsInChildren<Light>();
		// Starting intensities are captured once, at the same indices as lights, and serve as the
		// upper end of the fade.
		maxLight = lights.Select<Light, float>(l => l.intensity).ToArray();
		
		waitAnimationUntill = Time.time + waitAnimation;
		waitFadeUntill = Time.time + waitFade;
		
		shownAnimation = false;
		fading = false;
	}
	
	private void Update() {
		if ( !shownAnimation && Time.time >= waitAnimationUntill ) {
			modelAnimation.Play();
			shownAnimation = true;
		}
		
		if ( !fading ) {
			if ( Time.time >= waitFadeUntill ) {
				startFade = Time.time;
				fading = true;
			}
		}
		else {
			// t keeps growing after the fade ends, and Lerp clamps it so the lights stay at zero;
			// with fadeTime 2, lights are at half intensity 1 s in.
			float t = (Time.time - startFade)/fadeTime;
			
			FadeLights(t);
		}
	}
	
	private void FadeLights ( float t ) {
		for ( int i = 0; i < maxLight.Length; i++ ) {
			lights[i].intensity = Mathf.Lerp( maxLight[i], 0, t );
		}
	}
}
