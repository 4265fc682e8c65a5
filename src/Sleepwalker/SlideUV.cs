/*
 * Scrolls the material's main texture, and its _BumpMap when it has one, by velocity times a speed
 * that ramps from minimumSpeed to maximumSpeed.
 */
using UnityEngine;

[RequireComponent( typeof( Renderer ) )]
public class SlideUV : MonoBehaviour {
	
	public float minimumSpeed = 1f;
	public float maximumSpeed = 2f;
	public float acceleration = 0.5f;
	
    float startTime;
    float speed;
    public Vector2 velocity;
	Texture bumpTex = null;
	Material material;
	
	public void Start() {
		startTime = Time.time;
		// renderer.material gives this object its own material instance, so scrolling it leaves
		// other objects that share the material untouched.
		this.material = this.renderer.material;
		
		if ( this.material.HasProperty("_BumpMap") ) {
			this.bumpTex = material.GetTexture("_BumpMap");
		}
	}
	
	public void Update() {
		UpdateSpeed();
		MoveTexture();
    }
	
	private void UpdateSpeed() {
		float elapsedTime = Time.time - startTime;
		// With the defaults, speed is 1 + 0.5 per second, so it reaches 2 after 2 s and stays
		// clamped there.
		speed = Mathf.Clamp( minimumSpeed + elapsedTime * acceleration ,  minimumSpeed , maximumSpeed  );
	}
	
	private void MoveTexture() {
		
		if ( bumpTex != null ) {
			Vector2 offsetBump = material.GetTextureOffset("_BumpMap");
			// The offset changes by velocity × speed × deltaTime, so scrolling keeps the same rate
			// at any frame rate.
			offsetBump += velocity * speed * Time.deltaTime;
			material.SetTextureOffset("_BumpMap", offsetBump);
		}
		
		Vector2 offset = material.mainTextureOffset;
        offset += velocity * speed * Time.deltaTime;
		material.mainTextureOffset = offset;
	}
}
