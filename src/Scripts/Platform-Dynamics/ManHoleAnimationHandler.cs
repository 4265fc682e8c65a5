/*
 * When a Sleepwalker-tagged collider leaves the trigger, a play is flagged; Update starts the
 * animation and the top-level audio only once the animation is idle, so an exit during playback
 * waits instead of restarting it.
 */
using UnityEngine;

public class ManHoleAnimationHandler : Script
{
    private bool playAnimation = false;

    void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Sleepwalker")
        {
            playAnimation = true;
        }
    }


    void Update()
    {
        if (playAnimation && !Animation.isPlaying)
        {
            playAnimation = false;
            Animation.Play();
            Transform.GetTopLevelTransform().audio.Play();
        }
    }
}
