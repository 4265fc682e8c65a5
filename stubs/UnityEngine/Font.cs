// Stand-in for Unity's engine: Font.
namespace UnityEngine
{
	public class Font : Object
	{
		public Material material = new Material();
	}
}
