/*
 * Links two portals. Objects that enter this portal's trigger are tracked, and each physics step
 * any that are near its center and have passed behind its plane are moved to the linked portal.
 * This happens only if the exit there is not blocked by a solid object; while it is blocked, this
 * portal's door collider is enabled. Each portal owns a render texture that the linked portal's
 * camera draws into and that this portal's renderer displays, so each portal shows the view from
 * the other side.
 */
using UnityEngine;
using System.Collections.Generic;

public class PortalScript : Script 
{
	public bool debug = false;
	public GameObject linkedPortal = null;
    private Transform linkedTransform = null;
    private PortalScript linkedPortalScript = null;
	private CameraScript mainCamera;
    private Camera portalCamera = null;
    private List<GameObject> gameObjects;
	private MeshCollider doorCollider = null;
	private int objectLayerMask;
    private RenderTexture renderTexture;
	private int textureWidth = 256, textureHeight = 512;
	private AudioSource audioSource;

    private bool HasLink {
        get { return linkedPortal != null; }
    }
	
	void Awake() {
		renderTexture = CreateTexture();
		mainCamera = Camera.main.GetComponent<CameraScript>();
		// Requires children of the parent named "Camera" and "Colliders/Entry", the latter with a
		// MeshCollider.
		portalCamera = Transform.parent.FindChild("Camera").camera;
		doorCollider = Transform.parent.FindChild("Colliders").FindChild("Entry").collider as MeshCollider;
		objectLayerMask = 1 << LayerMask.NameToLayer("Solid Object");
        if (HasLink)
        {
            linkedPortalScript = linkedPortal.GetComponentInChildren<PortalScript>();
            linkedTransform = linkedPortal.transform;
        }
		audioSource = Transform.parent.audio;
	}
	
	void Start () {
		gameObjects = new List<GameObject>();
		// Done in Start because the linked portal creates its render texture in its own Awake,
		// which runs before any Start.
		SetupCamera();
	}
	
	void FixedUpdate() {
        if (HasLink)
        {
            CheckBlock();
            HandlePortal();
        }
	}
	
	void OnTriggerEnter(Collider collider) {
		GameObject o = collider.GetTopLevelTransform().gameObject;
		// Skips objects the linked portal still tracks, so an object that was just teleported is
		// not sent straight back.
		if(HasLink && !gameObjects.Contains(o) && !linkedPortalScript.gameObjects.Contains(o))
		{
			gameObjects.Add(o);
		}
	}

	void OnTriggerExit(Collider collider) {
		gameObjects.Remove(collider.GetTopLevelTransform().gameObject);
	}

	void OnDrawGizmos() {
		if(debug && !IsBlocked())
		{
			Gizmos.DrawLine(Transform.position, Transform.position + Transform.forward * 0.5f);
		}
	}

	private bool Collides(GameObject o) {
		// Compares positions only along the portal's right axis. Example: 2.0 for the portal and
		// 2.5 for the object gives 0.5, which is under 0.6, so the object collides.
		Vector3 objectPosition = Vector3.Project(o.transform.position, Transform.right);
		Vector3 portalPosition = Vector3.Project(Transform.position, Transform.right);
		float distance = Vector3.Distance(objectPosition, portalPosition);
        
        if (distance < 0.6f)
            return true;

		return false;
	}

	private void CheckBlock() {
        doorCollider.enabled = linkedPortalScript.IsBlocked();
	}

	public bool IsBlocked() {
		// Starts 0.01 behind the plane, so a solid object touching the portal surface is still hit
		// within 0.5 ahead.
		return Physics.Raycast(Transform.position - Transform.forward * 0.01f, Transform.forward, 0.5f, objectLayerMask);
	}

	public Vector3 FrontPosition()
	{
			return Transform.position + Transform.forward * 0.5f;
	}

	private void HandlePortal() {
		for(int i = 0; i < gameObjects.Count; i++) {
			GameObject o = gameObjects[i];
			Vector3 direction = Transform.position - o.transform.position;
			float dotProduct = Vector3.Dot(Transform.forward, direction);

			// A positive dotProduct means the object lies behind the portal plane, that is, it has
			// stepped through.
			if(Collides(o) && dotProduct > 0 && !linkedPortalScript.IsBlocked()) {
				Teleport(o);
                mainCamera.PortalUnlock();
                if(o.tag != "Trailer" && audioSource != null)
                {
                    audioSource.Play();
                }
			}
		}
	}

	private void Teleport(GameObject o) {
		Vector3 distance = Transform.position - o.transform.position;
		// Keeps the object's offset along the portal's up axis, so its height relative to the
		// portal carries over; any sideways offset is dropped.
		Vector3 projection = Vector3.Project(distance, Transform.up);
		Vector3 newPosition = linkedTransform.position - projection;
		o.transform.position = newPosition;
		o.transform.rotation = linkedTransform.rotation;
		EntityMovement eM = o.GetComponent<EntityMovement>();
		if(eM != null)
		{
			eM.MoveDirection = linkedTransform.forward;
		}
	}

	void OnDestroy() {
		renderTexture.Release();
	}

	private RenderTexture CreateTexture() {
		// 256×512 pixels with a 24-bit depth buffer.
		RenderTexture texture = new RenderTexture(textureWidth, textureHeight, 24);
		texture.filterMode = FilterMode.Bilinear;
		texture.wrapMode = TextureWrapMode.Clamp;
		texture.name = GameObject.name + "_renderTexture";
		return texture;
	}

	private void SetupCamera() {
        if (HasLink)
        {
			portalCamera.targetTexture = linkedPortalScript.renderTexture;
			renderer.material.SetTexture("_MainTex", renderTexture);			
		}
	}
}
