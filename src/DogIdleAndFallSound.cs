/*
 * Plays a random growl every delayBetweenGroars seconds until the dog falls or the Sleepwalker
 * dies. The fall is detected once, which switches to the fall animation and sound and ends all
 * further checks.
 */
using UnityEngine;

public class DogIdleAndFallSound : Script {

	public AudioClip[] groarSounds;
	public AudioClip fallSound;
	public float delayBetweenGroars;
	private bool fallSoundPlayed;
	private float lastGroarSound;
	
	private Animation CachedDogAnimation;
	
	void Start () {
	
		CachedDogAnimation = GetComponentInChildren<Animation>();
		fallSoundPlayed = false;
		lastGroarSound = Time.timeSinceLevelLoad;
	}
	
	void FixedUpdate () {
	
		if(!fallSoundPlayed && SleepwalkerState.CurrentState != SleepwalkerState.State.Dead)
		{
			if(Time.timeSinceLevelLoad - lastGroarSound > delayBetweenGroars)
			{
				Audio.clip = groarSounds[Random.Range(0,groarSounds.Length)];
				Audio.Play();
				lastGroarSound = Time.timeSinceLevelLoad;
			}
			
			// With no length given the ray is unbounded, so this fires only when nothing at all
			// lies below.
			if(!Physics.Raycast(Transform.position, Vector3.down))
			{
				CachedDogAnimation.CrossFade("DogFall");
				Audio.clip = fallSound;
				Audio.Play();
				fallSoundPlayed = true;
			}
		}
	}
}
