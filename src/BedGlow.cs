/*
 * Raises the GlowEffect intensity on this object as the Sleepwalker-tagged object nears the
 * Bed-tagged one, from the intensity read at Start up to maxGlowIntensity.
 */
using UnityEngine;

public class BedGlow : Script {

	private float maxDistance = 5;
	private float minDistance = 0f;
	private float maxGamma = 150f;
	private float maxGlowIntensity = 5f;
	
	private GlowEffect bedGlow = null;
	
	private GameObject sleepwalker = null;
	private GameObject bed = null;
	
	private Transform sleepwalkerTransform = null;
	private Transform bedTransform = null;
	
	private float currentBedGlowIntensity = 0.0f;
	
	// Use this for initialization
	void Start () {
		bedGlow = GetComponent<GlowEffect>();
		// Captured once, so the ramp always starts from the original intensity rather than from
		// the last value written.
		currentBedGlowIntensity = bedGlow.glowIntensity;
		
		sleepwalker = GameObject.FindGameObjectWithTag("Sleepwalker");
		bed = GameObject.FindGameObjectWithTag("Bed");
		
		if(sleepwalker != null)
		{
			sleepwalkerTransform = sleepwalker.transform;
		}
		
		if(bed != null)
		{
			bedTransform = bed.transform;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(bedGlow != null)
		{	
			float distance = Vector3.Distance(sleepwalkerTransform.position, bedTransform.position);
			
			if(distance <= maxDistance)
			{
				float range = maxDistance - minDistance;
				float currentPos = maxDistance - distance;
				float value = (maxGamma/range) * currentPos;
				float gamma = Mathf.Clamp(value , 0 , 255);
				
				// With a start intensity of 1, a distance of 2 gives currentPos 3 and intensity 1
				// + (5 - 1) / 5 * 3 = 3.4; beyond maxDistance the last value stays.
				float delta = (maxGlowIntensity - currentBedGlowIntensity)/range * currentPos;
				bedGlow.glowIntensity = currentBedGlowIntensity + delta;
			}
		}
	}
}
