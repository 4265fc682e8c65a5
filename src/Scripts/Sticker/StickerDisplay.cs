/*
 * Fades a sticker's material alpha in when one tutorial reaches the front of the tutorial queue,
 * and fades it out, optionally destroying the object, when a second tutorial reaches the front.
 * Each frame Update reads the front of the queue and hands it to the fade-in and fade-out steps.
 * These steps share the alpha, isFading and fade-window fields. Fade-out runs only after fade-in
 * has completed. Timing uses real time since startup, so Time.timeScale does not slow it.
 */
using UnityEngine;

public class StickerDisplay : Script {
	
	private new Material material;
	
	public bool destroyOnFadeOut = true;
	public string textureIdentifier = "TutorialPickup";
	public GameObject onShowTutorialObject;
	public GameObject onHideTutorialObject;
	public float fadeInTime = 1;
	public float fadeOutTime = 0.5f;
	
	private Tutorial onShowTutorial;
	private Tutorial onHideTutorial;
	
	private float alpha;		//current alpha value
	private bool hasBeenFadedIn;
	private bool isFading;
	private Tutorial currentTutorial;
	private float startFade;
	private float endFade;
	
	void Start () {
		this.material = this.Transform.FindChild("Model").GetComponent<Renderer>().material;
		
		this.material.mainTexture = LocalizationManager.GetTextureResource(textureIdentifier);
		this.hasBeenFadedIn = false;
		this.alpha = 0;
		
		if ( onShowTutorialObject != null ) {
			onShowTutorial = onShowTutorialObject.GetComponent<Tutorial>();
		
			if ( onHideTutorialObject != null ) {
				onHideTutorial = onHideTutorialObject.GetComponent<Tutorial>();
			}
			else {
				// Without a separate hide tutorial, the tutorial that shows the sticker also hides
				// it once fade-in has finished.
				onHideTutorial = onShowTutorial;
			}
		}
	}
	
	void Update () {
		currentTutorial = null;
		if ( TutorialManager.Instance.HasTutorials ) {
			currentTutorial = TutorialManager.Instance.Peek();
		}
		
		HandleFadeIn();
		
		HandleFadeOut();
	}
	
	private void HandleFadeIn() {
		if ( hasBeenFadedIn == true ) return;
		// currentTutorial is null when the queue is empty, so an unset onShowTutorial matches it
		// and fade-in starts.
		if ( onShowTutorial != currentTutorial ) return;
		if ( alpha >= 1 ) return;
		
		if ( !isFading ) {
			startFade = GetTime();
			endFade = GetTime() + fadeInTime;
			isFading = true;
		}
		
		// With fadeInTime 1, alpha is 0.25 at 0.25 s after the start; Lerp clamps, so alpha lands
		// on exactly 1 at or after endFade.
		alpha = Mathf.Lerp( 0, 1, (GetTime() - startFade ) / (endFade - startFade));
		SetAlpha(alpha);
		
		if ( alpha >= 1 ) {
			isFading = false;
			hasBeenFadedIn = true;
		}
	}
	
	private void HandleFadeOut() {
		if ( hasBeenFadedIn == false ) return;
		if ( onHideTutorial != currentTutorial ) return;
		if ( alpha <= 0 ) return;
		
		if ( !isFading ) {
			startFade = GetTime();
			endFade = GetTime() + fadeOutTime;
			isFading = true;
		}
		
		// The same window logic runs in reverse, so a fadeOutTime of 0.5 gives alpha 0.5 after
		// 0.25 s.
		alpha = Mathf.Lerp( 1, 0, (GetTime() - startFade ) / (endFade - startFade));
		SetAlpha(alpha);
		
		if ( alpha <= 0 ) {
			isFading = false;
			if ( destroyOnFadeOut ) {
				Destroy(this.GameObject);
			}
		}
	}
	
	private void HandleStateChange() {
		HandleFadeIn();
		
		HandleFadeOut();
	}
	
	private void SetAlpha( float alpha ) {
		Color original = this.material.color;
		Color newColor = new Color( original.r, original.g, original.b, Mathf.Clamp01(alpha ) );
		this.material.color = newColor;
	}
	
	private float GetTime() {
		return Time.realtimeSinceStartup;
	}
}
