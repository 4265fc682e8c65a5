// Stand-in for Unity's engine: TextAsset, a text file loaded by Resources.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }

		// As in Unity, the text's contents.
		public override string ToString() { return text; }
	}
}
