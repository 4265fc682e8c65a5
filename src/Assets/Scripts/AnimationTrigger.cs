using UnityEngine;

// Adds an event calling the target function to the chosen animation clip
public class AnimationTrigger : Script
{
    public string targetAnimationClip;
    public int[] triggerFrames;
    public string targetFunctionName;

    private AnimationClip animationClip;

	// Use this for initialization
	void Start ()
    {
        // Get animation clip.
        animationClip = GetComponentInChildren<Animation>().GetClip(targetAnimationClip);

        // An unknown clip name adds no events.
        if (!animationClip)
            return;

        // Add event to trigger frames.
        foreach (var frame in triggerFrames)
            AddSoundEvent(frame);
	}

	/// <summary>
	/// Frame to seconds. Dividing by the float frameRate keeps the fraction, so frame 15 at 30 fps
	/// fires at 0.5 s.
	/// </summary>
	void AddSoundEvent(int frame)
    {
        var animationEvent = new AnimationEvent();

        // Calculate time.
        animationEvent.time = frame / animationClip.frameRate;

        animationEvent.functionName = targetFunctionName;

        // No error is raised when nothing on the object handles targetFunctionName.
        animationEvent.messageOptions = SendMessageOptions.DontRequireReceiver;
       
        animationClip.AddEvent(animationEvent);
    }
}
