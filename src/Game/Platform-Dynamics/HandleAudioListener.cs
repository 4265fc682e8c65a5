/*
 * Spawns a listener from a prefab at start, then moves it to this object's position every physics
 * step, so it follows without being parented.
 */
using UnityEngine;

public class HandleAudioListener : Script 
{
	public Transform listenerPrefab;

	private Transform listener;

	// Use this for initialization
	void Start () 
	{
		listener = Instantiate(listenerPrefab, Vector3.zero, Quaternion.identity) as Transform;
		
	}
	
	void FixedUpdate () 
	{
		UpdateListenerPosition();
	}

	private void UpdateListenerPosition()
	{
		listener.position = Transform.position;
	}
}
