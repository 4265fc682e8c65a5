/*
 * Holds the player's movement and interaction states in static fields that any script can set. A
 * PlayerState component in the scene checks on each Update whether the movement state differs from
 * the last one it handled. On entering Spawning, it turns on the projectors under its object.
 */
using UnityEngine;

public class PlayerState : Script 
{
    private static State currentState = State.Idle;
    public static State CurrentState { get { return currentState; } }
    private static State previousState;
    public static State PreviousState { get { return previousState; } }

    private static InteractingState currentInteractingState = InteractingState.Idle;
    public static InteractingState CurrentInteractingState { get { return currentInteractingState; } }
    private static InteractingState previousInteractingState;
    public static InteractingState PreviousInteractingState { get { return previousInteractingState; } }

	public enum InteractingState
	{
		Idle,
		PickingUp,
        PickedUp,
        Dropping
	}
	
	public enum State 
	{
		Idle,
		Spawning,
		Despawning,
		Walking,
		Falling,
		Dead
	}

    /// <summary>
    /// Reads the statics, so it compares the current state with the last one HandleState processed,
    /// not with the value before the latest SetState call.
    /// </summary>
    private bool StateChanged { get { return currentState != previousState; } }

    /// <summary>
    /// Does not record the previous state. If the state is set several times within one frame,
    /// HandleState sees only the last value; for example, Spawning then Idle reads as Idle.
    /// </summary>
    public static void SetState(State state)
    {
        currentState = state;
    }

    public static void SetState(InteractingState state)
    {
        // Unlike the movement overload, this one keeps the previous interacting state on every
        // call.
        previousInteractingState = currentInteractingState;
        currentInteractingState = state;
    }

	void Awake()
	{
        Reset();
		// Projectors start off and are enabled only when the Spawning state is handled.
		Projector[] projectors = GameObject.GetComponentsInChildren<Projector>();
		foreach(Projector item in projectors)
			item.enabled = false;
	}

    void Update()
    {
        HandleState();
    }

    void HandleState()
    {
        if (StateChanged)
        {
            switch (currentState)
            {
                case State.Idle:
                    break;
				case State.Spawning:
					if(PlayerSpawnpoint.Instance != null)
					{
						Projector[] projectors = GameObject.GetComponentsInChildren<Projector>();
						foreach(Projector item in projectors)
							item.enabled = true;
					}
                    break;
                case State.Despawning:
                    break;
                case State.Walking:
                    break;
				case State.Falling:
                    break;
                case State.Dead:
                    break;
            }
            previousState = currentState;
        }
    }

    /// <summary>
    /// Resets only the current state; previousState keeps its value, so the next HandleState sees a
    /// change if the two differ.
    /// </summary>
    public static void Reset()
    {
        currentState = PlayerState.State.Idle;
    }
}
