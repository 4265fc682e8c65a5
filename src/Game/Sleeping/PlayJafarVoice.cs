/*
 * Queues two tutorials once each, the first once more than 1 second has passed since the level
 * loaded and the second once more than 5 seconds have. While LevelSelection.fallAsleepSoundPlayed
 * is set, nothing is checked or queued.
 */
using UnityEngine;
using System.Collections;

public class PlayJafarVoice : Script
{

    public GameObject firstTutorial;
    public GameObject secondTutorial;
    private const float timeForFirst = 1;
    private const float timeForSecond = 5;
    private bool firstPlayed = false;
    private bool secondPlayed = false;


    void Update()
    {
        if(LevelSelection.fallAsleepSoundPlayed)
        {
            return;
        }

        if (!firstPlayed)
        {
            if (Time.timeSinceLevelLoad > timeForFirst)
            {
                // The flag is set before the lookup, so a GameObject with no Tutorial component is
                // skipped for good rather than checked every frame.
                firstPlayed = true;
                Tutorial tutorial = firstTutorial.GetComponent<Tutorial>();
                if (tutorial != null)
                {
                    TutorialManager.Instance.Queue(tutorial);
                }
            }
        }
        // A separate check, not an else, so if both times have already passed, both tutorials are
        // queued in the same frame, first then second.
        if (!secondPlayed)
        {
            if (Time.timeSinceLevelLoad > timeForSecond)
            {
                secondPlayed = true;
                Tutorial tutorial = secondTutorial.GetComponent<Tutorial>();
                if (tutorial != null)
                {
                    TutorialManager.Instance.Queue(tutorial);
                }
            }
        }
    }
}
