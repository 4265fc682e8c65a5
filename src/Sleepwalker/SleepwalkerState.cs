/*
 * Keeps the sleepwalker's state in static properties and mirrors changes from the EntityMovement
 * on the object tagged Sleepwalker. On each change it raises PlayAnimation with the matching
 * animation. Entering Dead puts the world into Losing. SetPause starts a short world pause that
 * Update ends after the given seconds, returning the world to Playing and the sleepwalker to
 * Walking.
 */
using UnityEngine;

public class SleepwalkerState : Script {

	public enum State {
		Spawning,
		Idle,
		Walking,
		Falling,
		Dead,
		BeingBlown,
		Jumping
	}
	
	public enum SubState {
		None,
		AboutToBeBlown,
		AboutToJump
	}
	
	public static event System.EventHandler<PlayBobAnimationEventArgs> PlayAnimation;
	public static State CurrentState{ get; private set; }
	public static State PreviousState { get; private set; }
	private static float endPauseAt;

	public static void SetState(State state) {
		// Setting the current state again does nothing, so PreviousState and animation events
		// change only on a real transition.
		if ( CurrentState != state ) {
			PreviousState = CurrentState;
			CurrentState = state;
			HandleStateChanged();
		}
	}
	
	private void Awake() {
		
		// The event is static, so this drops every subscriber added before this point, including
		// those from earlier scene loads.
		PlayAnimation = null;
		
		GameObject sw = GameObject.FindGameObjectWithTag("Sleepwalker");
		if ( sw != null ) {
			EntityMovement movement;
			if ( ( movement = sw.GetComponent<EntityMovement>() ) != null ) {
				movement.state.StateChanged += MovementStateChanged;
			}
		}
		
		// Reset sets Idle directly, with no event and no change to PreviousState.
		Reset();
	}
	
	private void Start() {
		
		if ( PlayAnimation != null ) {
			PlayAnimation(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.Idle));
		}
		
		if ( SleepwalkerSpawnpoint.Instance != null ) {
			SleepwalkerSpawnpoint.Instance.SetToPosition(this.GameObject);
		}
	}
	
	private void Update() {
		switch ( CurrentState ) {
		case State.Idle :
			// Leaves the pause only while the world is still in ShortPause: SetPause(2) called at
			// 10 s resumes on the first frame at or after 12 s.
			if ( WorldState.CurrentState == WorldState.State.ShortPause && Time.time >= endPauseAt ) {
				
				WorldState.SetState(WorldState.State.Playing);
				SetState (State.Walking);
			}
			break;
		}
	}
	
	private void MovementStateChanged(object sender, EntityMovementStates.StateChangedEventArgs e) {
		// Movement states without a case here leave the sleepwalker's state unchanged.
		switch ( e.State ) {
		case EntityMovementStates.State.Idle:
			SetState( SleepwalkerState.State.Idle );
			break;
		case EntityMovementStates.State.Spawning:
			SetState( SleepwalkerState.State.Spawning );
			break;
		case EntityMovementStates.State.Walking:
			SetState( SleepwalkerState.State.Walking );
			break;
		case EntityMovementStates.State.BeingBlown:
			SetState( SleepwalkerState.State.BeingBlown );
			break;
		case EntityMovementStates.State.Jumping:
			SetState( SleepwalkerState.State.Jumping );
			break;
		}
	}
	
	private static void HandleStateChanged() {
		switch ( CurrentState ) {
		case State.Spawning :
			if ( PlayAnimation != null ) {
				PlayAnimation(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.Idle));
			}
			break;
		case State.Idle :
			if ( PlayAnimation != null ) {
				PlayAnimation(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.Idle));
			}
			break;
		case State.Walking :
			if ( PlayAnimation != null ) {
				PlayAnimation(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.Walking));
			}
			break;
		case State.Falling :
			
			break;
		case State.Dead :
			
			WorldState.SetState(WorldState.State.Losing);
			break;
		case State.BeingBlown :
			
			break;
		}
	}
	
	public static void SetPause( float pause ) {
		// endPauseAt is set before the world pauses; switching to Idle then fires the idle
		// animation.
		endPauseAt = Time.time + pause;
		WorldState.SetState(WorldState.State.ShortPause);
		SetState(SleepwalkerState.State.Idle);
	}
	
	public static void Reset() {
		CurrentState = State.Idle;
	}
}
