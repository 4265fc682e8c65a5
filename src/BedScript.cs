using UnityEngine;

/// <summary>
/// Brightens and widens the spotlight and darkens ambient light as the sleepwalker nears the bed.
/// </summary>
public class BedScript : Script {
	
	public Light spotlight;
	public float maxRadius = 6f;
	public float minRadius = 2f;
	
	public float maxLightIntensity = 1.75f;
	public float maxLightSpotAngle = 60f;
	
	private Transform sleepwalkerTransform;
	private Color ambientColor;
	
	// Use this for initialization
	void Start () {
		GameObject sleepwalker = GameObject.FindGameObjectWithTag("Sleepwalker");
		if(sleepwalker != null)
		{
			sleepwalkerTransform = sleepwalker.transform;
		}
		
		// Ambient light is scaled from this baseline, not from the current value, so the change
		// never compounds frame to frame.
		ambientColor = RenderSettings.ambientLight;
	}
	
	// Update is called once per frame
	void Update () {
		// Height is ignored; distance is measured on the XZ plane.
		Vector2 sleepwalkerVec = new Vector2(sleepwalkerTransform.position.x,
		sleepwalkerTransform.position.z);
		Vector2 bedVec = new Vector2(Transform.position.x, Transform.position.z);

		float distance = Vector2.Distance (sleepwalkerVec, bedVec);
		
		// return if ouside area
		if (distance > maxRadius) {
			// Nothing is written here, so the lights keep whatever was last set inside the radius.
			return;
		}
		
		// Check the distance. If it's below the minimum distance, simply set it to it.
		if(distance <= minRadius)
		{
			distance = minRadius;
		}
		
		// Alter the distance based on the maxRadius
		float radiusPart = (maxRadius - distance) / (maxRadius - minRadius);
		float ambientFactor = 1 - radiusPart;
		
		// 1 = sleepwalker at bed, near max strengt.
		// 0 = sleepwalker not at bed, min strength
		float intensity = maxLightIntensity * radiusPart;
		float lightSpotAngle = maxLightSpotAngle * radiusPart;
		Color color = new Color(ambientColor.r * ambientFactor, ambientColor.g * ambientFactor, ambientColor.b * ambientFactor, ambientColor.a);
		
		spotlight.intensity = intensity;
		spotlight.spotAngle = lightSpotAngle;
		RenderSettings.ambientLight = color;
	}
	
	// Interpolate between min and max value, depending on min and max 'radius'
	// Max radius indicates min value, min radius indicates max value.
	private float Interpolate(float minValue, float maxValue, float minRange, float maxRange, float currentRange)
	{
		// return max value when not in given range
		if (currentRange > maxRange)
			return maxValue;
			
		// Check the distance. If it's below the minimum distance, simply set it to it.
		if(currentRange <= minRange)
			currentRange = minRange;
		
		// Alter the distance based on the maxRadius
		float radiusPart = (maxRange - currentRange) / (maxRange - minRange);
		
		// Calculate a partial value based on the current distance value
		// 'radiusPart' the value between 0 and 1 that indicates the percentage into our radius the sleepwalker is located
			return maxValue * radiusPart;
	}
}
