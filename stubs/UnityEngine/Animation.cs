// Stand-in for Unity's engine: Animation, which plays named clips on its object. Nothing is posed: clips only
// run in time, wrap or stop as their wrap mode says, and send their events to the object as they pass them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		List<string> queued = new List<string>();
		bool started;

		public AnimationClip clip;
		public bool playAutomatically = true;

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
		}
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

		// Plays the default clip.
		public bool Play()
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		// Stops the others on its layer; a state that is already playing goes on without rewinding.
		public bool Play(string animation)
		{
			started = true;
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in states)
				if (s != state && s.layer == state.layer) Stop(s);
			state.enabled = true;
			return true;
		}

		// Nothing is blended here, so a cross-fade plays at once.
		public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }

		// Plays once the others have finished.
		public AnimationState CrossFadeQueued(string animation)
		{
			if (isPlaying) queued.Add(animation);
			else Play(animation);
			started = true;
			return this[animation];
		}

		public void Stop()
		{
			started = true;
			queued.Clear();
			foreach (AnimationState s in states) Stop(s);
		}
		static void Stop(AnimationState s) { s.enabled = false; s.time = 0; }

		internal override void EngineTick(float deltaTime)
		{
			if (!started && playAutomatically) Play();
			started = true;
			foreach (AnimationState s in states.ToArray())
				if (s.enabled) Advance(s, deltaTime * s.speed);
			if (queued.Count > 0 && !isPlaying)
			{
				string next = queued[0];
				queued.RemoveAt(0);
				Play(next);
			}
		}

		void Advance(AnimationState s, float step)
		{
			float from = s.time, to = from + step, length = s.length;
			var passed = new List<AnimationEvent>();
			// PingPong wraps back to the start like Loop here, while Unity plays it backwards on
			// every other pass.
			if ((s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong) && length > 0)
			{
				for (; to >= length; to -= length, from = 0) passed.AddRange(Between(s.clip, from, length, false));
				s.time = to;
			}
			else if (to >= length)
			{
				to = length;
				if (s.wrapMode == WrapMode.ClampForever) s.time = length;
				else Stop(s);
			}
			else s.time = to;
			passed.AddRange(Between(s.clip, from, to, to >= length));
			foreach (AnimationEvent e in passed) gameObject.SendMessage(e.functionName, null, e.messageOptions);
		}

		static IEnumerable<AnimationEvent> Between(AnimationClip clip, float from, float to, bool withEnd)
		{
			return clip.events.Where(e => from < to && e.time >= from && (e.time < to || withEnd && e.time <= to));
		}

		internal override Component Clone()
		{
			var copy = (Animation)base.Clone();
			copy.states = states.Select(s => s.Copy()).ToList();
			copy.queued = new List<string>(queued);
			return copy;
		}
	}
}
