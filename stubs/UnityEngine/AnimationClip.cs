// Stand-in for Unity's engine: AnimationClip. There are no keyframes: the host makes clips with a name and a
// length (read-only in Unity, settable here) and events.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		public float length { get; set; }
		public float frameRate = 60f;
		public WrapMode wrapMode;

		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}
}
