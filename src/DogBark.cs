/*
 * Counts down a random interval between minInterval and maxInterval. When it runs out, it draws a
 * new interval and calls Bark, which hands off to SpawnSoundWave. Start also sets the soundWave
 * Detonator's detail and derives offsetSize from its size.
 */
using UnityEngine;

public class DogBark : Script
{
	public GameObject soundWave;
	
	public float minInterval = 0.5f;
	public float maxInterval = 3f;
	
	private Detonator detonator;
	
	private GameObject dog;
	private float offsetSize;
	private float timer;
	private float maxTime;
	
	private EntityMovement movementScript;
	
	private Transform model;
	
	// Use this for initialization
	void Start () {
		
		detonator = soundWave.GetComponent<Detonator>();
		detonator.detail = 1;
		offsetSize = detonator.size / 3;
		
		maxTime = UnityEngine.Random.Range(minInterval, maxInterval);
		timer = Time.time;
		
		movementScript = Transform.GetComponentInChildren<EntityMovement>();
		
		model = Transform.FindChild("Model");
	}
	
	// Update is called once per frame
	void Update () {
	
		// Play sound after a certain amount of time
		if(Time.time - timer >= maxTime)
		{
			// Drawn anew after every bark, so the gaps between barks vary.
			maxTime = UnityEngine.Random.Range(minInterval, maxInterval);
			timer = Time.time;
			Bark();
		}		
	}
	
	public void Bark()
	{
		SpawnSoundWave();
	}
	
	private void SpawnSoundWave ()
	{
		
	}
}
