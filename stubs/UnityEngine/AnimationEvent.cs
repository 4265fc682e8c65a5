// Stand-in for Unity's engine: AnimationEvent, a message an animation clip sends to its object at a time.
namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
	}
}
