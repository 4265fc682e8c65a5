/*
 * Ends a level when an object tagged Sleepwalker reaches the door. It switches the world to Outro,
 * opens the door once and raises PlayAnimation for listeners. While the sleepwalker stays inside,
 * bedMusic follows the door sound, and Update then fades the other scene audio every frame.
 */
using UnityEngine;
using System;
using System.Linq;

public class DoorOpener : Script
{
    bool open;
    BoxCollider doorCollider;
    public event EventHandler<PlayDoorAnimationEventArgs> PlayAnimation;
    Animation doorAnimation;
    public AudioClip bedMusic;
    public string[] soundsNotToFade;
    bool audioSourcesFound = false;
    bool fadeOutSounds = false;
    AudioSource[] audioSources;
    void Start()
    {
        open = false;
        Transform model = Transform.FindChild("Model");
        doorCollider = model.GetComponent<BoxCollider>();

        doorAnimation = model.FindChild("DoorModel").GetComponent<Animation>();
        audioSourcesFound = false;
        fadeOutSounds = false;
    }

    void Update()
    {
        // Collects the scene's audio sources once, on the first frame in Playing; sources created
        // later are not in the list.
        if (!audioSourcesFound && WorldState.CurrentState == WorldState.State.Playing)
        {
            audioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
            audioSourcesFound = true;
        }

        if (fadeOutSounds)
        {
            foreach (AudioSource source in audioSources)
            {
                // The door's own source, which plays bedMusic, and clips named in soundsNotToFade
                // keep their volume.
                if (source != null && source.clip != null && source != Audio && !soundsNotToFade.Contains(source.clip.name))
                {
                    // A fixed 0.01 per frame, so a sound at 1.0 reaches 0 after 100 frames,
                    // whatever the frame time.
                    source.volume -= .01f;
                }
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Sleepwalker")
        {
            WorldState.SetState(WorldState.State.Outro);
        }

        // The open flag makes only the first Sleepwalker entry open the door.
        if (open)
        {
            return;
        }

        if (collider.tag == "Sleepwalker")
        {
            open = true;
            doorCollider.enabled = false;
            Audio.Play();
            WorldState.SetState(WorldState.State.Outro);

            var e = PlayAnimation;
            if (e != null)
            {
                e(this, new PlayDoorAnimationEventArgs(PlayDoorAnimationEventArgs.AnimationType.Open));
            }
        }
    }
    


    void OnTriggerStay(Collider collider)
    {
        if (collider.tag == "Sleepwalker") {
            // Waits for the door sound to end before starting bedMusic, and keeps bedMusic from
            // restarting every physics step.
            if (Audio.isPlaying) { return; }
            Audio.clip = bedMusic;
            Audio.Play();
            fadeOutSounds = true;
        }
    }

}
