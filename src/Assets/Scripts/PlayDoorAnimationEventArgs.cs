using System;

/// <summary>
/// Carries which door animation DoorOpener requests. DoorAnimationHandler acts only on Open.
/// </summary>
public class PlayDoorAnimationEventArgs : EventArgs
{
    //What type of animation it is
    public enum AnimationType
    {
        Open
    }

    PlayDoorAnimationEventArgs.AnimationType aniToPlay;

    //Value is what animation it is. open etc.
    public PlayDoorAnimationEventArgs(PlayDoorAnimationEventArgs.AnimationType val)
    {
        aniToPlay = val;
    }

    public PlayDoorAnimationEventArgs.AnimationType AniToPlay
    {
        get { return aniToPlay; }
        // Private setter: the value is fixed at construction.
        private set { aniToPlay = value; }
    }
}
