/*
 * Measures frame rate over two windows of game time: a short one of updateInterval seconds (0.5 by
 * default) and a fixed 6-second one. Each frame adds the instantaneous rate timeScale/deltaTime to
 * both accumulators and counts the frame. When a window's timer runs out, the mean of its samples
 * becomes fps or averageFps and the window restarts. When draw is set, each short-window result is
 * written to the attached GUIText and coloured by speed.
 */
using UnityEngine;

public class FPSCounter : Script
{
    #region Public Properties

    public float FPS
    {
        get { return fps; }
    }

    public float AverageFPS
    {
        get { return averageFps; }
    }

    public float OldAverageFPS
    {
        get { return oldAverageFps; }
        set { oldAverageFps = value; }
    }

    #endregion Public Properties

    #region Public Fields

    [HideInInspector]
    public bool draw = false;
    public float updateInterval = 0.5f;
    #endregion Public Fields

    #region Private Fields

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    private float fps;
    private float averageAccum;
    private int averageFrames;
    private float averageTimeLeft;
    private float averageInterval = 6;
    private float averageFps = 0.0f;
    private float oldAverageFps;

    #endregion Private Fields

    #region Private Methods

    void Start()
    {
        // Without a GUIText the component disables itself before setting up its timers, so Update
        // never runs.
        if (!guiText)
        {
            print("UtilityFramesPerSecond needs a GUIText component!");
            enabled = false;

            return;
        }

        timeleft = updateInterval;
        averageTimeLeft = averageInterval;
        averageFps = 0;
        oldAverageFps = 0;
    }

    void Update()
    {
        // deltaTime is zero while time is paused; returning here avoids dividing by it below.
        if (Time.deltaTime == 0)
            return;

        timeleft -= Time.deltaTime;
        averageTimeLeft -= Time.deltaTime;

        // deltaTime is scaled by timeScale, so multiplying back gives real frames per second. At
        // timeScale 0.5 and a 20 ms real frame, deltaTime is 0.01 and the sample is 0.5/0.01 = 50.
        accum += Time.timeScale / Time.deltaTime;
        averageAccum += Time.timeScale / Time.deltaTime;

        ++frames;
        ++averageFrames;

        if (averageTimeLeft <= 0.0f)
        {
            // The previous long-window mean is kept before being replaced, so OldAverageFPS and
            // AverageFPS hold two consecutive 6-second results.
            oldAverageFps = averageFps;
            averageFps = averageAccum / averageFrames;

            averageTimeLeft = averageInterval;
            averageAccum = 0;
            averageFrames = 0;
        }

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            fps = accum / frames;

            if (draw)
            {
                guiText.text = string.Format("{0:F2} FPS, {1:F2} Average", fps, averageFps);

                if (fps < 10)
                    guiText.material.color = Color.red;
                else
                    if (fps < 30)
                        guiText.material.color = Color.yellow;
                    else
                        guiText.material.color = Color.green;
            }

            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }

    #endregion Private Methods
}
