/*
 * Caches the top-level object's AudioSource at start, which PlayBedSound then plays.
 */
using UnityEngine;

public class PlaybedSound : Script {

    AudioSource bedAudioSource;


    void Start()
    {
        bedAudioSource = Transform.GetTopLevelTransform().audio;
    }

    void PlayBedSound()
    {
        bedAudioSource.Play();
    }
}
