// Stand-in for Unity's engine: TextureWrapMode.
namespace UnityEngine
{
	public enum TextureWrapMode { Repeat, Clamp }
}
