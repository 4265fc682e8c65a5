// Stand-in for Unity's engine: AudioSource. Nothing is heard: a clip plays for its length (at its pitch) and then
// stops, or starts over when looping. Its time follows Time.deltaTime, which unlike Unity's audio stops with timeScale.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f;
		public bool loop, mute, bypassEffects, playOnAwake = true;
		public int priority = 128;
		float time;
		bool playing, started;

		public bool isPlaying { get { return playing && clip != null; } }

		public void Play()
		{
			started = true;
			playing = clip != null;
			time = 0;
		}

		public void Stop()
		{
			playing = false;
			time = 0;
		}

		internal override void EngineTick(float deltaTime)
		{
			if (!started && playOnAwake) Play();
			started = true;
			if (!isPlaying) return;
			time += deltaTime * pitch;
			if (time < clip.length) return;
			if (loop && clip.length > 0) time %= clip.length;
			else Stop();
		}
	}
}
