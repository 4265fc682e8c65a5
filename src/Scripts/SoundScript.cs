/*
 * Plays one random clip on an audio source, falling back to the object's own Audio when none is
 * assigned.
 */
using UnityEngine;

public class SoundScript : Script {

	public AudioClip[] audioClips;
	public AudioSource audioSource;
	
	void Start() {
		if ( this.audioSource == null )
		if (this.Audio != null ) {
			this.audioSource = this.Audio;
		}
	}
	
	public void PlayRandom() {
		
		// Skipped while a clip is still playing, so repeated calls never cut a sound short.
		if ( this.audioSource != null && this.audioClips.Length > 0 && !this.audioSource.isPlaying ) {
			this.audioSource.clip = this.audioClips[ Random.Range( 0, this.audioClips.Length ) ];
			this.audioSource.Play();
		}
	}
}
