// Stand-in for Unity's engine: TextMesh, 3D text.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text;
	}
}
