/*
 * Base class for the game's behaviours. Each property fetches the transform, game object or a
 * component once through Unity's accessor and then returns the cached reference. Subclasses use
 * Transform, Audio and the like in place of the engine properties.
 */
using UnityEngine;

public class Script : MonoBehaviour
{
	private Transform cachedTransform;
	private GameObject cachedGameObject;
	private AudioSource cachedAudio;
	private Rigidbody cachedRigidbody;
	private Animation cachedAnimation;
	private Camera cachedCamera;

	public Transform Transform
	{
		get { return cachedTransform ?? (cachedTransform = transform); }
	}

	public GameObject GameObject
	{
		get { return cachedGameObject ?? (cachedGameObject = gameObject); }
	}

	public AudioSource Audio
	{
		get { return cachedAudio ?? (cachedAudio = audio); }
	}

	public Rigidbody Rigidbody
	{
		get { return cachedRigidbody ?? (cachedRigidbody = rigidbody); }
	}

	public Animation Animation
	{
		get { return cachedAnimation ?? (cachedAnimation = animation); }
	}

	public Camera Camera
	{
		get { return cachedCamera ?? (cachedCamera = camera); }
	}
}
