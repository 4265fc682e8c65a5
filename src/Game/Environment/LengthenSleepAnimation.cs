/*
 * Rescales the Sleepy clip's playback speed so one play lasts targetLength seconds: a 5-second
 * clip gets speed 0.4.
 */
using UnityEngine;

public class LengthenSleepAnimation : Script {

    private const float targetLength = 12.5f;

	// Use this for initialization
	void Start () 
    {
        Animation["Sleepy"].speed = Animation["Sleepy"].length / targetLength;
	}
}
