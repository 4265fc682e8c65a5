/*
 * Tracks the level's main state and a freely set sub-state. SetState ignores a repeat. Entering
 * Playing raises PlayDogAnimation with Running, and leaving Playing raises Idle. When a level is
 * current, YouWin then marks it Completed and GameOver marks it tried.
 */
using System;

public static class WorldState
{
	public enum State
	{
		FadeIn,
		Intro,
		EarlyTutorial,
		PrePlay,
		ShortPause,
		Playing,
		Outro,
		YouWin,
		Losing,
		GameOver,
		FadeOut
	}

	public enum SubState
	{
		None,
		NonDestructive,
		OnTheWayToDestruction
	}

	public static event EventHandler<PlayDogAnimationEventArgs> PlayDogAnimation;

	public static State CurrentState { get; private set; }
	public static SubState CurrentSubState { get; set; }

	public static void SetState(State state)
	{
		if(CurrentState == state)
			return;

		State previousState = CurrentState;
		CurrentState = state;

		if(state == State.Playing)
			RaisePlayDogAnimation(PlayDogAnimationEventArgs.AnimationType.Running);
		else if(previousState == State.Playing)
			RaisePlayDogAnimation(PlayDogAnimationEventArgs.AnimationType.Idle);

		if(LevelSelection.CurrentLevel == null)
			return;

		if(state == State.YouWin)
			LevelSelection.CurrentLevel.State = LevelInformation.ProgressionState.Completed;
		else if(state == State.GameOver)
			LevelSelection.CurrentLevel.SetTried();
	}

	/// <summary>
	/// Writes CurrentState directly, so no dog animation is raised even when leaving Playing.
	/// Clearing both time flags returns Time.timeScale to 1.
	/// </summary>
	public static void ResetAllStates()
	{
		CurrentState = State.FadeIn;
		CurrentSubState = SubState.None;

		PlayerState.Reset();
		PlayerState.SetState(PlayerState.InteractingState.Idle);
		SleepwalkerState.Reset();

		TimeManager.FastForward = false;
		TimeManager.MenuPause = false;
	}

	private static void RaisePlayDogAnimation(PlayDogAnimationEventArgs.AnimationType animation)
	{
		EventHandler<PlayDogAnimationEventArgs> handler = PlayDogAnimation;
		if(handler != null)
			handler(null, new PlayDogAnimationEventArgs(animation));
	}
}
