/*
 * Once the player state is Despawning, this moves the sleepwalker along a parabolic jump from its
 * position to one unit below FallOnBedHead over 1/spawAniSpeed seconds. At the end it hides all
 * child renderers and sets playerDespawned, which stops further updates. The first despawning
 * frame caches the start point and the parabola coefficients, makes the rigidbody kinematic and
 * unparents any object the player holds. The despawn sound starts once on that first frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerDespawnController : Script
{
    public Color selectedColor;
    public Color deSelectedColor;
    public float spawAniSpeed;
    public float bobHeadHeightOfset;
    public float jumpHeight;
    private Transform target;
    private Vector3 start;
    private Vector3 end;
    private float CachedConstA, CachedConstB;
    private float t;
    private bool initJump;
    public bool playerDespawned=false;   
    public GUIStyle nextDreamSelectedStyle = new GUIStyle() { normal = new GUIStyleState(), alignment = TextAnchor.MiddleCenter, fontSize = 50 };

    public Vector2 shadowOffset = new Vector2(0.3f, 0.3f);

    private PlayerInteraction playerInteraction;

    public AudioSource despawnSound;
    private bool despawnSoundPlayed;

    private void Awake()
    {
        target = GameObject.Find("FallOnBedHead").transform;
        // The style is rebuilt as a copy whose normal text colour is selectedColor, as that colour
        // stands when Awake runs.
        nextDreamSelectedStyle = new GUIStyle(nextDreamSelectedStyle) { normal = new GUIStyleState() { textColor = selectedColor } };
        
        playerInteraction = GetComponent<PlayerInteraction>();
        despawnSoundPlayed = false;
    }

    private void Update()
    {
        if (playerDespawned == false && PlayerState.CurrentState == PlayerState.State.Despawning)
        {
            // make sleepwalker jump into bobs head
            end = target.position - Vector3.up;
            

            // initJump confines the setup to the first despawning frame, so later frames keep the
            // same start and coefficients.
            if (!initJump)
            {
                start = Transform.position;
                float c = end.y - start.y;
                // These are the coefficients of h(t) = a·t² + b·t, where h(0) = 0, h(1) = c (the
                // target's height above the start) and b = c − a. a is the root that puts the
                // arc's peak jumpHeight above the start. Example: c = 0 and jumpHeight = 1 give a
                // = −4 and b = 4, so h(0.5) = 1.
                CachedConstA = -2 * Mathf.Sqrt(Mathf.Abs(-jumpHeight)) * Mathf.Sqrt(Mathf.Abs(c - jumpHeight)) + c - 2 * jumpHeight;
                CachedConstB = c - (-2 * Mathf.Sqrt(Mathf.Abs(-jumpHeight)) * Mathf.Sqrt(Mathf.Abs(c - jumpHeight)) + c - 2 * jumpHeight);
                // A kinematic body is not moved by gravity or collisions, so the scripted position
                // is not disturbed.
                rigidbody.isKinematic = true;

                if (playerInteraction.objectInFront != null)
                {
                    // Detaching the held object keeps it from being carried along and from being
                    // hidden with the player's child renderers.
                    playerInteraction.objectInFront.transform.parent = null;
                }

                initJump = true;
            }

            // t gains spawAniSpeed per second, so a speed of 0.5 makes the jump last two seconds.
            // The clamps below hold t in the range 0 to 1.
            t += spawAniSpeed * Time.deltaTime;

            Transform.LookAt(new Vector3(end.x, Transform.position.y, end.z), Vector3.up); // face the jump target
            if (t >= 1)
            {
                t = 1;
            }
            if (t <= 0)
            {
                t = 0;
            }
            // x and z move linearly from start to end, while y follows the parabola above start.y.
            // end is recomputed each frame, so the landing point tracks the target, but the arc
            // keeps its first-frame coefficients.
            Transform.position = new Vector3(Vector3.Lerp(start, end, t).x, start.y + JumpHeightFunc(t), Vector3.Lerp(start, end, t).z);
            if (t >= 1)
            {
                // The object is hidden rather than destroyed, and the flag keeps this block from
                // running again.
                playerDespawned = true;
                Renderer[] childRenderers = GameObject.GetComponentsInChildren<Renderer>();
                foreach (Renderer child in childRenderers){
                    child.enabled = false;
                }                   
            } 
            // The flag restricts the sound to the first despawning frame.
            if (despawnSoundPlayed == false)
            {
                despawnSound.Play();
                despawnSoundPlayed = true;
            }          
               

        }
    }




    /// <summary>
    /// Evaluates the cached parabola: with a = −4 and b = 4, t = 0.25 gives −0.25 + 1 = 0.75.
    /// </summary>
    private float JumpHeightFunc(float x)
    {
        //a*x**2+b*x
        return CachedConstA * Mathf.Pow(t, 2) + CachedConstB * t;
    }

	/// <summary>
	/// If no key went down this frame it waits one second, then sets the world to FadeOut and tells
	/// the SceneFade fader to load the loading screen.
	/// </summary>
	private static IEnumerator FadeOutDelay ()
	{
		if (Input.anyKeyDown == false)
		{
			yield return new WaitForSeconds(1);
		}
        
        WorldState.SetState(WorldState.State.FadeOut);

        ((SceneFader)Camera.mainCamera.transform.FindChild("SceneFade").GetComponent(typeof(SceneFader))).load = SceneFader.Load.LoadingScreen;
	}
}
