using UnityEngine;

public class BlowSoundEventHandler : Script
{
    public AudioClip[] blowSounds;
    AudioSource audioSource;
	// Use this for initialization
	void Start () {
        audioSource = Transform.parent.parent.audio;   // fan blower root object
	}
	
    void PlayBlowSound()
    {
        // Integer Random.Range excludes its maximum, so any clip in the array can be chosen.
        audioSource.clip = blowSounds[Random.Range(0, blowSounds.Length)];
        audioSource.Play();
    }
}
