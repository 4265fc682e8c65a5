// Stand-in for Unity's engine: Texture2D (Resources.Load reads its size from a PNG header).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
}
