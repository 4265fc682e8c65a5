using System;
// Event arguments class for defining animations of the Dog
public class PlayDogAnimationEventArgs : EventArgs
{
	public enum AnimationType {Idle, Running, Barking};
	
	
	// -------------------- Private instance variables
	private AnimationType aniToPlay;
	
	// -------------------- Public instance variables
	// Event handler constructor
	public PlayDogAnimationEventArgs(AnimationType val){
		// The value is set only here, so handlers can read it but not change it.
		aniToPlay = val;
	}
	
	// Accessor to acces the animation that needs to be played
	public AnimationType AniToPlay
	{
		get { return aniToPlay; }
		private set { aniToPlay = value; }
	}
}
