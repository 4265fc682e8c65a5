// Stand-in for Unity's engine: TextAsset, a text file loaded by Resources.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public override string ToString() { return text; }
	}
}
