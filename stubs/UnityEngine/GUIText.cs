// Stand-in for Unity's engine: GUIText, screen text.
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text;
		public Material material = new Material();
	}
}
