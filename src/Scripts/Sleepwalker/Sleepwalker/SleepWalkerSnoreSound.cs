/*
 * Plays random snore clips from a calm or a stressed set, chosen each frame from the world's
 * substate. A snore plays when the world is Playing, the mumble source is silent, and the set
 * delay has passed since the last attempt.
 */
using UnityEngine;
using System;

public class SleepWalkerSnoreSound : Script {

    private float startTime;
	public AudioClip[] calmSnoreSounds;
	public AudioClip[] stressedSnoreSounds;
	public AudioSource snoreSource;
	public AudioSource mumbleSource;
	public float calmDelayBetweenSnores = 5f;
	public float stressedDelayBetweenSnores = 2f;
	private float delayBetweenSnores;
	AudioClip[] snoreSounds;

	// Use this for initialization
	void Start () 
	{
        startTime = Time.timeSinceLevelLoad;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (WorldState.CurrentSubState == WorldState.SubState.OnTheWayToDestruction)
		{
			// The stressed delay is 2 s by default against 5 s when calm, so snores come more
			// often on the way to destruction.
			delayBetweenSnores = stressedDelayBetweenSnores;
			snoreSounds = stressedSnoreSounds;
		}
		else
		{
			delayBetweenSnores = calmDelayBetweenSnores;
			snoreSounds = calmSnoreSounds;
		}
        if(WorldState.CurrentState == WorldState.State.Playing
            && !mumbleSource.isPlaying
		    && Time.timeSinceLevelLoad - startTime > delayBetweenSnores )
        {
            //play snoring sound
            PlayRandom();
        }
	}

    public void PlayRandom(){
		// Resets the timer before the busy check, so a snore that is still playing pushes the next
		// try a full delay later.
		startTime = Time.timeSinceLevelLoad;
		if(snoreSource.isPlaying) return;
		if (snoreSounds.Length > 0)
		{
			snoreSource.clip = snoreSounds[UnityEngine.Random.Range(0, snoreSounds.Length)];
       		snoreSource.Play();
		}

    }
}
