/*
 * Represents one tutorial step that a TutorialManager loads and then drives each frame through
 * UpdateTutorial. The step scales a speech bubble in, keeps it placed relative to a follow target,
 * and flashes highlight colours on target objects. It then scales the bubble out and dequeues
 * itself. Load must run first, because it sets the manager, bubble and sound. Start must run
 * before any highlighting, because it builds the renderer and colour tables. The tutorial becomes
 * active once the bubble has fully scaled in, and SetFinished clears both the loaded and active
 * flags. Sound plays on the manager's shared audio source, and DrawSubtitles draws the subtitle
 * text.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial : Script {
	
	[HideInInspector]
	public bool isLoaded;
	[HideInInspector]
	public bool unfolded;
	[HideInInspector]
	public bool isActive;
	
	public GameObject followTarget;
	public GameObject[] highlightTargets;
	public int highlightDuration = 3;

	public bool autoKill = true;
	public int minLifeTime = 3;
	/// <summary>
	/// -1 means the lifetime clock has not started; the first active frame sets it to Time.time,
	/// and lifetime is measured from that value.
	/// </summary>
	private float timer = -1;
	/// <summary>
	/// -1 means flickering has not started; otherwise this holds the time of the last highlight
	/// toggle.
	/// </summary>
	private float highlightTimer = -1;
	
	private Transform targetTransform;
	
	private float highlightStrength = 1.0f;
	public float highlightFlickerDuration = 0.3f;
	private Dictionary<GameObject, Color[]> originalColors;
	private Dictionary<GameObject, Renderer[]> renderers;
	private bool highlighting;
	
	private Camera mainCamera;
	private GameObject model;
	private Texture2D texture;
	public string textureName;
	private GameObject bubbleObject;
	private Transform bubbleTransform;
	private bool killTutorial;
	
	private Vector3 lookDirection;
	
	private float animationStart;
	private float animationEnd;
	
	private string subtitleText;
	
	public AudioClip soundClip;
	private bool fadingSound;
	private float fadeSoundFrom;
	private TutorialManager manager;
	private AudioSource managerAudioSource;
	public string soundName;
	public string subtitleName;
	
	public bool changeStateWhenDone;
	public WorldState.State stateWhenDone;
	
	void Start () {
		// Requires a scene object named TutorialManager; its audio source plays every tutorial's
		// clip.
		this.managerAudioSource= GameObject.Find("TutorialManager").audio;
		this.killTutorial = false;
		this.originalColors = new Dictionary<GameObject, Color[]>();
		this.renderers = new Dictionary<GameObject, Renderer[]>();
		if ( this.highlightTargets != null && this.highlightTargets.Length > 0 ) {
			foreach ( GameObject g in this.highlightTargets ) {
				// Renderers are cached per target; Dictionary.Add throws if the same object
				// appears twice in highlightTargets.
				this.renderers.Add( g, g.GetComponentsInChildren<Renderer>() );
				// The colour slots start empty and are refilled from the materials each time
				// highlighting turns on.
				this.originalColors.Add(g, new Color[ this.renderers[g].Length ]);
			}
		}
	}
	
	public void Load ( TutorialManager manager, GameObject bubblePrefab ) {
		this.manager = manager;
		
		// followTarget must be assigned, because Move positions the bubble relative to this
		// transform.
		this.targetTransform = this.followTarget.transform;
		
		// Without a texture name no bubble is created, so Move and both scaling steps skip the
		// bubble.
		if ( !string.IsNullOrEmpty(textureName) ) {
			this.texture = LocalizationManager.GetTextureResource(textureName);
			
			this.mainCamera = Camera.mainCamera;
			this.bubbleObject = Instantiate( bubblePrefab ) as GameObject;
			this.bubbleObject.transform.localScale = Vector3.zero;
			this.bubbleTransform = this.bubbleObject.transform;
			// Looking at the point behind the bubble along the camera's forward makes the bubble's
			// forward axis point back toward the camera.
			this.bubbleTransform.LookAt( this.bubbleTransform.position - Camera.mainCamera.transform.forward);
			this.model = this.bubbleTransform.FindChild("Model").gameObject;
			this.model.renderer.material.SetTexture("_MainTex", this.texture);
			this.animationStart = GetTime();
			// The scale-in runs over the manager's FadeInTime, measured in real time from this
			// call.
			this.animationEnd = this.animationStart + manager.FadeInTime;
		}
		
		SetNewSound(this.soundClip);
		
		if ( !string.IsNullOrEmpty(this.subtitleName) ) {
			SetSubtitles( this.subtitleName );
		}
		
		this.isLoaded = true;
	}
	

	public void UpdateTutorial() {
		if ( isLoaded ) {
			if ( isActive ) {
				// The lifetime clock starts on the first frame after AnimateIn marks the tutorial
				// active.
				if ( timer == -1 ) {
					timer = Time.time;
				}
				
				float lifeTime = Time.time - timer;
				
				// we'vee been active for longer than minlifetime so we want to get rid of it
				if ( (autoKill && lifeTime >= minLifeTime) || killTutorial )  {
					// Only an unfolded bubble restarts the window; AnimateOut then clears
					// unfolded, so later frames keep the same window and the scale-out progresses
					// instead of restarting.
					if( unfolded ) {
						this.animationStart = GetTime();
						this.animationEnd = this.animationStart + this.manager.FadeOutTime;
					}
					AnimateOut();
				}
				
				// check wether we want to highlight something
				if ( highlightTargets != null && highlightTargets.Length > 0) {
					// While lifetime is under highlightDuration, the highlight toggles every
					// highlightFlickerDuration seconds, e.g. at about 0.3, 0.6 and 0.9 s, up to 3
					// s with the defaults.
					if ( lifeTime < highlightDuration ) {
						if ( highlightTimer == -1 ) {
							highlightTimer = Time.time;
						}
						
						if ( Time.time - highlightTimer >= highlightFlickerDuration ) {
							highlightTimer = Time.time;
							highlighting = !highlighting;
							
							foreach ( GameObject o in highlightTargets ) {
								HighlightObject( o, highlighting );
							}
						}
					}
					// if the lifetime is over the duration and we are still highlighting, 
					// we want to make make sure we stop highlighting
					else if( highlighting ) {
						highlighting = false;
						foreach ( GameObject o in highlightTargets ) {                                  
							HighlightObject( o, highlighting );
						}
					}
				}
			}
			else {
				// Until the tutorial is active, each frame advances the scale-in; AnimateIn sets
				// isActive once the window has elapsed.
				AnimateIn();
				
				// if we autodestroy but won't have tutorial next time, kill the script
				// by ensure it will only autokill once it's been folded out
				if ( autoKill && unfolded == true && timer == -1 ) {
					// This runs on the frame AnimateIn finishes, while timer is still -1; Kill
					// starts the lifetime clock and, since isActive is now true, leaves
					// minLifeTime unchanged.
					Kill();
				}
			}
		
			Move();
		}
    }
	
	public void DrawSubtitles () {
		// Both labels use the same style: first the shadow in textShadowColor at the first
		// rectangle, then the text in the font material's colour at the second, drawn on top.
		Rect r = GUIScaleUtility.GetRectFromPercentage(0.2f, 0.4f, 100, 100);
		
		// shadow
		GUI.color = manager.textShadowColor;
		GUI.Label( r, subtitleText, manager.style );
		
		// actual label
		GUI.color = manager.style.font.material.color;
		r =  GUIScaleUtility.GetRectFromPercentage(0, 0, 100, 100);
		GUI.Label( r, subtitleText, manager.style );
	}
	
	private void AnimateIn () {
		// t is the fraction of the animation window that has elapsed; Vector3.Lerp clamps it, so
		// the scale stops at targetScale as t grows past 1.
		float t = (GetTime() - animationStart) / (animationEnd - animationStart);
			
		// animate bubbles
		if ( this.bubbleTransform != null ) {
			this.bubbleTransform.localScale = Vector3.Lerp( Vector3.zero, manager.targetScale, t );
		}
		
		if ( t >= 1 ) {
			unfolded = true;
			isActive = true;
		}
	}
	
	private void AnimateOut () {
		float t = (GetTime() - animationStart) / (animationEnd - animationStart);
			
		// animate bubbles
		if ( this.bubbleTransform != null ) {
			this.bubbleTransform.localScale = Vector3.Lerp( this.manager.targetScale, Vector3.zero, t );
		}
		
		// Clearing unfolded on the first call stops UpdateTutorial from restarting the window on
		// later frames.
		unfolded = false;
		if ( t >= 1 ) {
			SetFinished();
		}
	}
	
	private void HighlightAll( bool highlight ) {
		if ( highlightTargets != null && highlightTargets.Length > 0) {
			foreach ( GameObject o in highlightTargets ) {                                  
				HighlightObject( o, highlight );
			}
		}
	}
	
	/// <summary>
	/// Clearing isLoaded makes UpdateTutorial skip this tutorial from now on; highlights go back to
	/// their captured colours before the manager dequeues it.
	/// </summary>
	private void SetFinished() {
		this.isActive = false;
		this.isLoaded = false;
		HighlightAll(false);
		manager.Dequeue();
		
		Destroy( this.bubbleObject );
		
		if ( changeStateWhenDone ) {
			WorldState.SetState(stateWhenDone);
		}
	}
	
	private void Move() {
		if ( bubbleTransform == null ) { return; }
			
		// The offset is applied along the bubble's own negated axes: an offset of (1,2,3) puts it
		// 1 unit to its left, 2 below and 3 along its backward axis, away from the camera.
		Vector3 offsetToLookAt = -this.bubbleTransform.right * manager.offset.x +
			-this.bubbleTransform.forward * manager.offset.z + 
			-this.bubbleTransform.up * manager.offset.y;
		
		this.bubbleTransform.position = targetTransform.position + offsetToLookAt;
	}
	
	/// <summary>
	/// Starts the lifetime clock now and forces autoKill, so the tutorial scales out once
	/// minLifeTime has passed from this call.
	/// </summary>
	public void Kill () {
		timer = Time.time;
		autoKill = true;
		Kill( minLifeTime );
	}
	
	/// <summary>
	/// killTutorial makes UpdateTutorial scale the bubble out on the next active frame, whatever
	/// the lifetime.
	/// </summary>
	public void InstantKill () {
		this.killTutorial = true;
		Kill(0);
	}
	
	/// <summary>
	/// Only an active tutorial gets its lifetime changed; an inactive one keeps its minLifeTime.
	/// </summary>
	private void Kill( int killTime ) {
		if( isActive ) {
			minLifeTime = killTime;
		}
    }
	
	private float GetTime() {
		return Time.realtimeSinceStartup;
	}

	private void HighlightObject( GameObject o, bool highlight ) {
		if ( highlight ) {
			// Colours are captured fresh each time highlighting turns on, but only from materials
			// with a _Color property; other slots keep their earlier value.
			for ( int i = 0; i < originalColors[o].Length; i++ ) {
				if ( this.renderers[o][i].material.HasProperty("_Color") ) {
					originalColors[o][i] = this.renderers[o][i].material.color;
				}
			}
			Color[] original = originalColors[o];
			for ( int i = 0; i < originalColors[o].Length; i++ ) {
				// Adding a three-argument Color adds 1 to every channel, alpha included, because
				// that constructor sets alpha to 1: (0.2,0.3,0.4,1) becomes (1.2,1.3,1.4,2).
				renderers[o][i].material.color = original[i] + new Color( highlightStrength, highlightStrength, highlightStrength );
			}
		}
		else {
			for ( int i = 0; i < originalColors[o].Length; i++ ) {
                // Restores the colours captured at the last highlight-on.
                renderers[o][i].material.color = originalColors[o][i];
            }
		}
	}

	private bool IsEven(int v) {
		return (v&1)==0;
	}
	
	private void HandleChangeSound() {
		
		SetCurrentSound();
		
		if ( this.fadingSound && this.managerAudioSource.isPlaying ) {
			float t = (Time.time - this.fadeSoundFrom)/ this.manager.soundFadeTime;
			this.managerAudioSource.volume = Mathf.Lerp( 1, 0, t );
			if ( t < 1 ) {
				return;
			}
		}
	}
	
	private void KillSound() {
		SetNewSound( (AudioClip)null );
	}
	
	private void SetNewSound(string clip) {
		// The clip is looked up by name through LocalizationManager.
		SetNewSound( LocalizationManager.GetSoundResource(clip) );
	}
	
	private void SetNewSound( AudioClip clip ) {
		
		// Records the clip and the start time, then HandleChangeSound assigns it and plays it at
		// once through SetCurrentSound.
		this.fadingSound = true;
		this.fadeSoundFrom = Time.time;
		this.soundClip = clip;
		HandleChangeSound();
	}
	
	private void SetCurrentSound() {
		this.fadingSound = false;
		// A null clip leaves the shared source without a clip and skips Play.
		this.managerAudioSource.clip = this.soundClip;
	
		if ( this.managerAudioSource.clip != null ) {
			this.managerAudioSource.Play();
		}
	}
	
	private void KillSubtitles() {
		SetSubtitles(string.Empty);
	}
	
	/// <summary>
	/// A null or empty name clears the text; any other name is a key resolved through
	/// LocalizationManager.
	/// </summary>
	private void SetSubtitles( string text ) {
		if ( !string.IsNullOrEmpty(text) ) {
			SetSubtitlesText( LocalizationManager.GetStringResource(text) );
		}
		else {
			this.subtitleText = string.Empty;
		}
	}
		
	private void SetSubtitlesText( string text ) {
		this.subtitleText = text;
	
	}
}
