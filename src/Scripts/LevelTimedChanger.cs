/*
 * Plays a timed intro. Over `time` seconds the front stargate material fades from opaque to clear,
 * and the point light moves from its starting intensity toward lightIntensityEnd. When the time
 * runs out or any key goes down, the fader on the main camera is forced to fade out.
 */
using UnityEngine;
public class LevelTimedChanger : Script
{       
    public float time = 10;
    
    private float changeAt;
    private float startTime;
    private Material frontStargate;
    private Light pointLight;
    private float lightIntensityStart;
    private float lightIntensityEnd;

    private void Awake()
    {
        frontStargate = GameObject.Find("stargate front").renderer.material;
        pointLight = GameObject.Find("Point light").GetComponent<Light>();
        lightIntensityStart = pointLight.intensity;
    }

    private void Start()
    {
        WorldState.ResetAllStates();
        changeAt = Time.time + time;
        startTime = Time.time;
    }
    
	private void Update ()
    {
        // t is the elapsed fraction: with time = 10, five seconds in gives t = 0.5 and a stargate
        // alpha of 0.5. Mathf.Lerp clamps t, so once t passes 1 the light holds its end value.
        float t = (Time.time - startTime) / time;
        if (t > 0 && t <= 1)
        {
            frontStargate.color = frontStargate.color.ReplaceA(Mathf.Lerp(1, 0, t));
        }
        pointLight.intensity = Mathf.Lerp(lightIntensityStart, lightIntensityEnd, t);
        if (Time.time >= changeAt || Input.anyKeyDown)
        {
            Camera.mainCamera.transform.FindChild("SceneFader").GetComponent<SceneFader>().ForceFadeOut();
        }
	}
}
