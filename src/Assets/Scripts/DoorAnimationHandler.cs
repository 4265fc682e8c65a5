using UnityEngine;
using System;

//Handles the animations of the doors belonging to the level
public class DoorAnimationHandler : Script
{
    //If animations are to play an ingame cached variable is necessary
    Animation cachedDoorAni;

    /// <summary>
    /// Cross-fade blend time for the open animation, in seconds.
    /// </summary>
    float fadeLengthOpen = 1.0f;

    void Awake()
    {
        //Must be named DoorModel. It's attached to the transform-object
        cachedDoorAni = GameObject.Find("DoorModel").animation;

        // Iterating an Animation yields its clip states. A speed of 0.1 plays every door clip at a
        // tenth of normal rate.
        foreach (AnimationState state in cachedDoorAni)
        {
            state.speed = 0.1f;
        }
    }

	// Use this for initialization
	void Start () {
        
        //Gets the doors event hander (Playdooranimation)
        DoorOpener doorOpener = GameObject.GetComponent<DoorOpener>();
        //Tells the event handle to use this animation
        doorOpener.PlayAnimation += new EventHandler<PlayDoorAnimationEventArgs>(AnimationEventHandler);
    }
	
	// Update is called once per frame
	void Update () {
	    
	}

    //Determines which animation is to be played
    void AnimationEventHandler(object src, PlayDoorAnimationEventArgs paea)
    {
        // Open is the only animation type. Any other value falls through and plays nothing.
        switch (paea.AniToPlay)
        {
            case PlayDoorAnimationEventArgs.AnimationType.Open:
                //Plays the animation
                cachedDoorAni.CrossFade("DoorOpen", this.fadeLengthOpen);
                break;
            default:
                break;
        }
    }
}
