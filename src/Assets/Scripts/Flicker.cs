/*
 * Makes a light's intensity wander between minIntensity and maxIntensity along Perlin noise while
 * its animation is not playing; each instance samples its own random noise row.
 */
using UnityEngine;

//Object who uses this class must have an animation
public class Flicker : MonoBehaviour
{
    float random;
    public float minIntensity = 1.5f;
    public float maxIntensity = 2f;

    void Start()
    {
        random = Random.Range(0f, 65535f);
    }

    void Update()
    {
        if (light.enabled && !animation.isPlaying)
        {
            float noise = Mathf.PerlinNoise(random, Time.time * 5f);
            light.intensity = Mathf.Lerp(minIntensity, maxIntensity, noise);
        }
    }
}
