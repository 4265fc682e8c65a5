/*
 * Shows queued tutorials one at a time, first in first out. Each frame Update loads the head
 * tutorial if it is neither active nor loaded, passing this manager and bubblePrefab, then calls
 * its UpdateTutorial. OnGUI applies GUIScaleUtility scaling and draws the head's subtitles while
 * it is active. The head stays in place until Dequeue is called, and Awake publishes the component
 * as Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : Script
{
    #region Public Enums

    public enum State
    {
        None,

        ShowningTutorial
    };

    #endregion Public Enums

    #region Public Properties

    public static TutorialManager Instance { get; private set; }

    public State TutorialState { get; private set; }

    public float SoundFadeTime
    {
        get { return soundFadeTime; }
    }

    public float FadeInTime
    {
        get { return fadeInTime; }
    }

    public float FadeOutTime
    {
        get { return fadeOutTime; }
    }

    public LayerMask ButtonLayer
    {
        get { return buttonLayer; }
    }

    public bool HasTutorials
    {
        get { return tutorials.Count > 0; }
    }

    #endregion Public Properties

    #region Public Fields

    public Color textShadowColor;
    public GameObject bubblePrefab;
    public GameObject introTutorial;
    public GUIStyle style;
    public LayerMask buttonLayer;
    public bool tutorialsEnabled = true;
    public float soundFadeTime = 0.5f;
    public float fadeInTime = 0.5f;
    public float fadeOutTime = 0.25f;

    public Vector3 offset = Vector3.zero;
    [HideInInspector]
    public Rect subtitlesRect = new Rect(50, 80, 100, 100);
    public Vector3 targetScale = Vector3.one;

    #endregion Public Fields

    #region Private Fields

    /// <summary>
    /// Created in Start, so Queue, Dequeue, Peek and HasTutorials need Start to have run; Dequeue
    /// and Peek throw on an empty queue.
    /// </summary>
    private Queue<Tutorial> tutorials;

    #endregion Private Fields

    #region Public Methods

    public void StartIntroTutorial()
    {
        if (introTutorial != null)
        {
            Tutorial t = introTutorial.GetComponent<Tutorial>();
            Queue(t);
        }
    }

    public void Queue(Tutorial t)
    {
        // When tutorials are disabled, queued tutorials are dropped rather than held for later.
        if (tutorialsEnabled)
        {
            tutorials.Enqueue(t);
        }
    }

    public Tutorial Dequeue()
    {
        return tutorials.Dequeue();
    }

    public Tutorial Peek()
    {
        return tutorials.Peek();
    }

    public static void StartPreplay()
    {
        //if you get sent back here, don't repeat the gut wrenching cutscene
        WorldState.SetState(WorldState.State.PrePlay);
        SleepwalkerState.SetState(SleepwalkerState.State.Spawning);

    }

    #endregion Public Methods

    #region Private Methods

    private void Awake()
    {
        // Each Awake overwrites the static reference, so with several managers the last one to
        // wake is used.
        Instance = this;
    }

    private void Start()
    {
        tutorials = new Queue<Tutorial>();
    }

    private void Update()
    {
        HandleTutorials();
    }

    private void OnGUI()
    {
        if (tutorialsEnabled && tutorials.Count > 0)
        {
            Tutorial t = tutorials.Peek();
            if (t.isActive)
            {
                // Sets GUI.matrix so the subtitles are drawn in the 1920×1080 virtual space.
                GUIScaleUtility.Update();
                t.DrawSubtitles();
            }
        }
    }

    private void HandleTutorials()
    {
        if (tutorialsEnabled && tutorials.Count > 0)
        {
            Tutorial t = tutorials.Peek();

            // Load is requested only while the tutorial is neither active nor loaded, so it runs
            // once per head until that state changes.
            if (t.isActive == false && t.isLoaded == false)
            {
                t.Load(this, bubblePrefab);
            }

            t.UpdateTutorial();
        }
    }

    #endregion Private Methods
}
