/*
 * Plays a random collision clip when the sleepwalker's trigger touches certain level objects,
 * choosing the clip list and volume from the name of the touched collider's top-level object.
 */
using UnityEngine;

public class SleepwalkerCollisionSounds : Script {

	public AudioClip[] fruitCollisionSounds;
	public AudioClip[] fanCollisionSounds;
	public AudioClip[] wallCollisionSounds;
	public AudioSource collisionSoundSource;
	
	private void OnTriggerEnter( Collider collider ) {
		// Colliders tagged FanBlower make no sound, and top-level names not listed in the switch
		// make none either.
		if ( collider.tag == "FanBlower" )
			return;
		
		switch ( collider.transform.GetTopLevelTransform().name ) {
			case "Chimney" :
				PlaySound(wallCollisionSounds,0.4f);
				break;
			case "Chimney with renderer" :
				PlaySound(wallCollisionSounds, 0.4f);
				break;
			case "Proto_Wall" :
				PlaySound(wallCollisionSounds, 0.4f);
				break;
			case "Floor" :
				PlaySound(wallCollisionSounds, 0.4f);
				break;
			case "Stationary Fan" :
				PlaySound(fanCollisionSounds, 0.8f);
				break;
			case "Proto_moveable box" :
				PlaySound(fruitCollisionSounds, 0.8f);
				break;
		}
	}
	
	/// <summary>
	/// An empty list plays nothing; integer Random.Range excludes its upper bound, so the index
	/// always stays within 0..Length-1.
	/// </summary>
	private void PlaySound( AudioClip[] soundList, float volume ) {
		if ( soundList.Length > 0 ) {
			collisionSoundSource.clip = soundList[Random.Range(0, soundList.Length)];
			collisionSoundSource.volume = volume;
			collisionSoundSource.Play();
		}
	}
}
