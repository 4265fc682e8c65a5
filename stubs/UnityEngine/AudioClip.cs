// Stand-in for Unity's engine: AudioClip. Resources.Load reads its length from a WAV header; the host may also
// make one with a name and a length (read-only in Unity, settable here).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}
}
