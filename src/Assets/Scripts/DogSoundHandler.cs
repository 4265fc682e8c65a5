/*
 * Plays dog sounds on the top-level object's audio source: dogBarkSound only when that source is
 * idle, and a random dogGurrBarkSounds clip that is sometimes skipped.
 */
using UnityEngine;

public class DogSoundHandler : Script
{
    public AudioClip dogBarkSound;

    public AudioClip[] dogGurrBarkSounds;
    AudioSource audioSource;

	// Use this for initialization
	void Start () {
        audioSource = Transform.GetTopLevelTransform().audio;
	}
	
    void PlayBarkSound()
    {
        if (!audioSource.isPlaying)
        {
            audioSource.clip = dogBarkSound;
            audioSource.Play();
        }
    }

    void PlayGurrBarkSound()
    {
        // The extra value Length means silence: with 3 clips, one call in four plays nothing, and
        // the clip itself is drawn separately.
        int randIndex = Random.Range(0, dogGurrBarkSounds.Length + 1);

        if (randIndex != dogGurrBarkSounds.Length)
        {
            audioSource.clip = dogGurrBarkSounds[Random.Range(0, dogGurrBarkSounds.Length)];
            audioSource.Play();
        }
    }
}
