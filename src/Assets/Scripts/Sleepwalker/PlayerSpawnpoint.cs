/*
 * Marks where the player spawns. The last spawnpoint to wake is exposed as Instance and its
 * renderers are hidden at start. SetToPosition copies its position and rotation onto another
 * object.
 */
using UnityEngine;

public class PlayerSpawnpoint : Script 
{	
	public static PlayerSpawnpoint Instance { get; private set; }
	
	void Awake()
	{
		Instance = this;
	}

	void Start ()
	{
		SetInvisible();
	}

	private void SetInvisible()
	{
		Renderer[] children;
		children = gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer rend in children)
		{
			rend.enabled = false;
		}
	}

	public void SetToPosition(GameObject o)
	{
		o.transform.position = transform.position;
		o.transform.rotation = transform.rotation;
	}
}
