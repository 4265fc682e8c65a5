/*
 * Crossfades background music between two AudioSources on this object. It plays index 1 of sounds
 * while the sub-state is OnTheWayToDestruction and index 0 otherwise, and fades out once the
 * sleepwalker dies. SetSound starts the new clip on the secondary source at zero volume. Fade then
 * lowers the primary and raises the secondary over fadeTime, and swaps the two references so the
 * new clip becomes primary. Each frame every clip-bearing AudioSource gathered from the scene also
 * gets TimeManager.Pitch.
 */
using UnityEngine;

/// <summary>
/// RequireComponent guarantees that Audio returns a source for the primary in Awake.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class WorldMusicPlayer : Script
{
    public AudioClip[] sounds;

    public float fadeToNothing = 1;
    public float fadeToDark = 1;
    public float fadeToLight = 1;
    public float darkVolume = 1;
    public float lightVolume = 1;

    private float primaryMaxVolume;
    private float secondaryMaxVolume;

    private float fadeTime;
    private WorldState.SubState currentWorldState;

    private bool isDead;
    private bool isFading;

    private bool audioSourcesFound;
    private AudioSource[] audioSources;
    private float fadeStart;
    private AudioSource primaryAudioSource;
    private AudioSource secondaryAudioSource;

    private void Awake()
    {
        isFading = false;
        isDead = false;
        audioSourcesFound = false;
        primaryAudioSource = Audio;
        CreateSecondaryAudio();
        currentWorldState = WorldState.CurrentSubState;
        SetSound();
    }

    private void CreateSecondaryAudio()
    {
        secondaryAudioSource = GameObject.AddComponent<AudioSource>();
        secondaryAudioSource.clip = null;
        secondaryAudioSource.volume = 0;
        // The secondary copies the primary's playback settings, so the two sound alike after
        // swaps.
        secondaryAudioSource.loop = primaryAudioSource.loop;
        secondaryAudioSource.pitch = primaryAudioSource.pitch;
        secondaryAudioSource.priority = primaryAudioSource.priority;
        secondaryAudioSource.mute = primaryAudioSource.mute;
        secondaryAudioSource.bypassEffects = primaryAudioSource.bypassEffects;
    }

    private void Update()
    {
        UpdateTimeScale();

        // State changes are checked only between fades, so a change during a crossfade is picked
        // up after the fade completes.
        if (isFading) Fade();
        else CheckState();
    }

    private void CheckState()
    {
        // After death no further state checks start fades.
        if (isDead) return;

        if (SleepwalkerState.CurrentState == SleepwalkerState.State.Dead) isDead = true;

        // On the frame the sleepwalker dies, the check falls through, so SetSound runs its
        // fade-to-nothing branch once.
        if (!isDead && currentWorldState == WorldState.CurrentSubState) return;

        currentWorldState = WorldState.CurrentSubState;
        SetSound();
    }

    private void UpdateTimeScale()
    {
        // Sources are gathered once, on the first frame the world is Playing, and sources created
        // after that are not in the array.
        if (!audioSourcesFound && WorldState.CurrentState == WorldState.State.Playing)
        {
            audioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
            audioSourcesFound = true;
        }

        if (audioSourcesFound)
        {
            foreach (AudioSource audioSource in audioSources)
            {
                // The null and clip checks skip destroyed sources and sources with no clip.
                if (audioSource != null && audioSource.clip != null)
                {
                    audioSource.pitch = TimeManager.Pitch;
                }
            }
        }
    }

    private void Fade()
    {
        // lerp is the elapsed fraction: with fadeTime 2, one second in both volumes sit halfway
        // between their limits. Mathf.Lerp clamps, so frames past the end hold the final volumes.
        float lerp = (Time.time - fadeStart) / fadeTime;
        primaryAudioSource.volume = Mathf.Lerp(primaryMaxVolume, 0, lerp);
        if (secondaryAudioSource != null)
        {
            secondaryAudioSource.volume = Mathf.Lerp(0, secondaryMaxVolume, lerp);
        }
        if (lerp >= 1)
        {
            // The source that just faded in becomes primary for the next fade. The faded-out one
            // loses its clip and waits as the new secondary.
            AudioSource temp = secondaryAudioSource;
            secondaryAudioSource = primaryAudioSource;
            primaryAudioSource = temp;
            secondaryAudioSource.clip = null;
            isFading = false;
        }
    }

    private void SetSound()
    {
        int sound = -1;
        if (isDead)
        {
            // On death only the secondary is stopped, and Fade then ramps the primary from
            // primaryMaxVolume to zero over fadeToNothing.
            fadeTime = fadeToNothing;
            secondaryAudioSource.Stop();
        }
        else
        {
            switch (currentWorldState)
            {
                case WorldState.SubState.OnTheWayToDestruction:
                    fadeTime = fadeToDark;
                    sound = 1;
                    // The outgoing level belongs to the other state: going dark fades the primary
                    // from lightVolume while the dark clip rises to darkVolume.
                    primaryMaxVolume = lightVolume;
                    secondaryMaxVolume = darkVolume;
                    break;
                case WorldState.SubState.None:
                default:
                    fadeTime = fadeToLight;
                    sound = 0;
                    primaryMaxVolume = darkVolume;
                    secondaryMaxVolume = lightVolume;
                    break;
            }
            secondaryAudioSource.volume = 0;
            // Clamping keeps the index inside the array, so with a single clip both states play
            // index 0.
            secondaryAudioSource.clip = sounds[Mathf.Clamp(sound, 0, sounds.Length - 1)];
            secondaryAudioSource.Play();
        }
        // Restarting the clock and setting isFading makes Update run Fade until lerp reaches 1.
        fadeStart = Time.time;
        isFading = true;
    }
}
