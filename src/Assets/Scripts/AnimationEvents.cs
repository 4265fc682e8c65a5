/*
 * Plays randomized footstep clips through two audio sources, so a new step can start while the
 * previous one is still sounding. Start records the base volume and pitch of Audio and creates the
 * second source. That source must exist before PlayStepSound runs. Each call then gives a random
 * clip, pitch and volume to whichever sources are idle.
 */
using UnityEngine;
using System;

public class AnimationEvents : Script
{
    public AudioClip[] stepSounds;
    private System.Random random;

    private float startingVolume;
    private float startingPitch;

    private AudioSource secondaryAudioSource;

    // Use this for initialization
    void Start()
    {
        random = new System.Random();
        startingVolume = Audio.volume;
        startingPitch = Audio.pitch;

        CreateSecondaryAudio();
    }


    void PlayStepSound()
    {
        // Nothing happens when both sources are busy; if both are idle, both start a step at the
        // same moment.
        if (!Audio.isPlaying || !secondaryAudioSource.isPlaying)
        {
            if (!Audio.isPlaying)
            {
                Audio.clip = stepSounds[random.Next(stepSounds.Length)];
                // Next(3) yields 0 to 2, so the pitch rises by 0, 0.1 or 0.2 above the base.
                Audio.pitch = startingPitch + random.Next(3) / 10.0f;
                // Next(21) yields 0 to 20, cutting the volume by up to 20%: with a base of 0.8 and
                // a draw of 10, the volume becomes 0.72.
                Audio.volume = startingVolume - startingVolume * ((random.Next(21)) / 100.0f);
                Audio.Play();
            }
            if (!secondaryAudioSource.isPlaying)
            {

                secondaryAudioSource.clip = stepSounds[random.Next(stepSounds.Length)];
                secondaryAudioSource.pitch = startingPitch + random.Next(3) / 10.0f;
                secondaryAudioSource.volume = startingVolume - startingVolume * ((random.Next(21)) / 100.0f);
                secondaryAudioSource.Play();
            }
        }


    }

    void CreateSecondaryAudio()
    {
        // Copies the main source's playback settings so both steps sound alike; the volume set
        // here is replaced on every play.
        secondaryAudioSource = GameObject.AddComponent<AudioSource>();
                
        secondaryAudioSource.clip = null;
        secondaryAudioSource.volume = 1.0f;
        secondaryAudioSource.loop = Audio.loop;
        secondaryAudioSource.pitch = Audio.pitch;
        secondaryAudioSource.priority = Audio.priority;
        secondaryAudioSource.mute = Audio.mute;
        secondaryAudioSource.bypassEffects = Audio.bypassEffects;
        secondaryAudioSource.minDistance = Audio.minDistance;
        secondaryAudioSource.maxDistance = Audio.maxDistance;
    }
}
