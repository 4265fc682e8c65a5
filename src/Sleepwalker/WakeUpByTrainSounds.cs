/*
 * Silences the wake-up audio source every frame once hitbyTrain is set.
 */
using UnityEngine;

public class WakeUpByTrainSounds : Script {

	public AudioSource wakeUpSource;
	internal bool hitbyTrain;
	
	private void PlayWakeUpSound () {    
		wakeUpSource.Play();
	}
	
	private void Update () {
		if(hitbyTrain == true) {
			wakeUpSource.volume = 0;
		}
	}
}
