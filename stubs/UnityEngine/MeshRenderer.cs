// Stand-in for Unity's engine: MeshRenderer.
namespace UnityEngine
{
	public class MeshRenderer : Renderer { }
}
