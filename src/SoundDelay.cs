/*
 * Plays the audio source once, wait seconds after Awake, checking the time every frame.
 */
using UnityEngine;

public class SoundDelay : Script {
	
	public float wait = 1f;
	
	private bool played;
	private float waitUntill;
	
	void Awake()
	{
		waitUntill = Time.time + wait;
		played = false;
	}
	
	void Update()
	{
		if(!played && Time.time >= waitUntill)
		{
			played = true;
			Audio.Play();
		}
	}
}
