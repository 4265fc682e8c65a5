/*
 * Holds an entity's movement state on three levels: a main State, a SubState for a queued blow or
 * jump, and a SubSubState for a queued glove turn. Each setter ignores a repeated value and keeps
 * the replaced one in its Previous property. Only CurrentState raises StateChanged.
 */
using System;

public class EntityMovementStates
{
    public enum State
    {
        Idle,
        Spawning,
        Walking,
        BeingBlown,
        Jumping,
        Dead,
        Falling
    }
    public enum SubState
    {
        None,
        AboutToBeBlown,
        AboutToJump,
    }

    public enum SubSubState
    {
        None,
        AboutToBeTurned
    }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(State state)
        {
            State = state;
        }

        public State State { get; private set; }
    }

    public event EventHandler<StateChangedEventArgs> StateChanged;

    public State    PreviousState    {get; private set;}
    public SubState PreviousSubState {get; private set;}

    public SubSubState PreviousSubSubState { get; private set; }

    State        state;
    public State CurrentState
    {
        get { return state; }
        set
        {
            if (state == value)
            {
                return;
            }

            PreviousState = state;
            state         = value;

            // Raised after the new value is stored, so handlers reading CurrentState see the new
            // state.
            if (StateChanged != null)
            {
                StateChanged(this, new StateChangedEventArgs(state));
            }

            AnyStateChanged();
        }
    }

    SubState        subState;
    public SubState CurrentSubState
    {
        get { return subState; }
        set
        {
            if (subState == value)
            {
                return;
            }

            PreviousSubState = subState;
            subState         = value;

            AnyStateChanged();
        }
    }

    SubSubState subSubState;
    public SubSubState CurrentSubSubState
    {
        get
        {
            return subSubState;
        }
        set
        {
            if (subSubState == value)
            {
                return;
            }

            PreviousSubSubState = subSubState;
            subSubState = value;

            AnyStateChanged();
        }
    }

    /// <summary>
    /// New instances start in Spawning, which Move turns into Walking on its first active frame.
    /// </summary>
    public EntityMovementStates()
    {
        state         = State.Spawning;
        subState      = SubState.None;
        subSubState = SubSubState.None;
    }

    /// <summary>
    /// Writes the values straight into the fields, so no events fire and StateChanged handlers are
    /// not carried over.
    /// </summary>
    public EntityMovementStates Clone()
    {
        return new EntityMovementStates
        {
            state         = this.CurrentState,
            subState      = this.CurrentSubState,
            subSubState = this.CurrentSubSubState,
            PreviousState = this.PreviousState,
            PreviousSubState = this.PreviousSubState,
            PreviousSubSubState = this.PreviousSubSubState
        };
    }

    void AnyStateChanged()
    {
    }

    public override string ToString()
    {
        // GetHashCode() % 10 gives a short instance tag from -9 to 9, because the remainder keeps
        // the sign of the hash.
        return string.Format("{0} movement state: {1},{2},{3}", GetHashCode() % 10, CurrentState, CurrentSubState, CurrentSubSubState);
    }
}
