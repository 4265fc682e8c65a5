/*
 * Derives the time state from two flags, and pause wins over fast-forward. Each setter recomputes
 * Time.timeScale: 0 when paused, 3 when fast-forwarding, otherwise 1. Pitch gives 3 only while
 * fast-forwarding and not paused.
 */
using UnityEngine;

public static class TimeManager
{
	public enum State
	{
		Normal,
		FastForward,
		Paused
	}

	private const float FAST_FORWARD_SPEED = 3f;

	private static bool fastForward;
	private static bool menuPause;

	public static State CurrentState
	{
		get
		{
			if(menuPause)
				return State.Paused;

			return fastForward ? State.FastForward : State.Normal;
		}
	}

	public static bool IsPaused
	{
		get { return CurrentState == State.Paused; }
	}

	public static bool FastForward
	{
		get { return fastForward; }
		set
		{
			fastForward = value;
			UpdateTimeScale();
		}
	}

	public static bool MenuPause
	{
		set
		{
			menuPause = value;
			UpdateTimeScale();
		}
	}

	public static float Pitch
	{
		get { return CurrentState == State.FastForward ? FAST_FORWARD_SPEED : 1f; }
	}

	private static void UpdateTimeScale()
	{
		Time.timeScale = IsPaused ? 0f : (fastForward ? FAST_FORWARD_SPEED : 1f);
	}
}
