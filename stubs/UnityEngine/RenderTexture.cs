// Stand-in for Unity's engine: RenderTexture, a texture a camera renders into.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		/// <summary>
		/// Unlike Unity, which keeps depth as the depth buffer's bits, this stub drops it.
		/// </summary>
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		// Frees the texture's video memory; the stand-in holds none.
		public void Release() { }
	}
}
