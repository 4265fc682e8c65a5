// Stand-in for Unity's engine: AnimationState, one clip's playing state in an Animation.
namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;
		public int layer;
		public WrapMode wrapMode;
		public bool enabled;

		public float length { get { return clip.length; } }

		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
	}
}
