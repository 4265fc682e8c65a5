// Stand-in for Unity's engine: GUIStyleState, a GUIStyle's look in one state.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}
}
