/*
 * Moves a grid-bound entity each frame: Move advances it according to state, and RotateModel turns
 * the visible model toward MoveDirection. Trigger contacts with blowers, trampolines, gloves and
 * pillows store their information and queue a sub-state or sub-sub-state. Move walks, blows or
 * jumps the entity until HasReachedGoal reports the queued position, then snaps it to the grid and
 * switches state. HasReachedGoal keeps its last distance in a shared field, so ResetTargetDistance
 * must follow every reached goal.
 */
using UnityEngine;
using System;

public class EntityMovement : Script
{
    const float GRID_SIZE = 1.0f;

    public float entityHeight = 1.5f;

    /// <summary>
    /// Each affectedBy flag makes HandleSpecialObjectCollision ignore one kind of object; moves set
    /// to false stops walking in Move but not blowing or jumping.
    /// </summary>
    public bool affectedByTrampoline = true, affectedByWind = true, affectedByGlove = true, affectedByPillow = true, moves = true;

    /// <summary>
    /// speed is units per second along MoveDirection and is also the base for blow speed;
    /// rotationSpeed is the most degrees the model turns per second.
    /// </summary>
    public float speed = 3.0f;   // for movement
    public float rotationSpeed = 30.0f;  // for turning

    public AudioClip pushedByWindSound;

    /// <summary>
    /// Distance behind the entity used for the second direction test against a blower's start
    /// position in HandleSpecialObjectCollision.
    /// </summary>
    public float containingCollisionRange;

    /// <summary>
    /// Ordered clockwise seen from above, so in Collide the next index is a right turn and the
    /// previous one a left turn.
    /// </summary>
    static Vector3[] directions = { Vector3.forward, Vector3.right, Vector3.back, Vector3.left };

    public EntityMovementStates state = new EntityMovementStates();

    Vector3      moveDirection;
    Transform    model;

    BlowInformation currentBlowInformation;
    /// <summary>
    /// The next blow or jump is stored while the current one is still running, and becomes current
    /// when that one ends.
    /// </summary>
    BlowInformation nextBlowInformation;
    JumpInformation currentJumpInformation;
    JumpInformation nextJumpInformation;

    /// <summary>
    /// Set by touching a pillow and read at the next jump landing, which is fatal without it.
    /// </summary>
    bool hasSafeLanding;

    /// <summary>
    /// Last value measured by HasReachedGoal; it persists between frames and is shared by every
    /// goal test.
    /// </summary>
    public float lastTargetSquareDistance;

    GloveInformation currentGloveInformation;

    AudioSource windAudioSource;
    SoundScript soundScript;

    public Vector3 MoveDirection
    {
        get { return moveDirection; }
        // Every assignment, including those in Move and Collide, goes through
        // GetNearestWorldDirection.
        set { moveDirection = value.GetNearestWorldDirection(); }
    }

    public BlowInformation CurrentBlowInformation
    {
        get
        {
            return currentBlowInformation;
        }
        set
        {
            currentBlowInformation = value;
        }
    }

    public BlowInformation NextBlowInformation
    {
        get
        {
            return nextBlowInformation;
        }
        set
        {
            nextBlowInformation = value;
        }
    }

    public GloveInformation CurrentGloveInformation
    {
        get
        {
            return currentGloveInformation;
        }
        set
        {
            currentGloveInformation = value;
        }
    }

    // All animation events of entity stuff
    public event EventHandler<PlayBobAnimationEventArgs> PlayAnimation;

    void Awake()
    {
        // Starts the event with no handlers attached.
        PlayAnimation = null;

        hasSafeLanding = false;

        model = Transform.FindChild("Model");

        soundScript = GetComponent<SoundScript>();
    }

    void Start()
    {
        // Starts at infinity so the first goal test cannot succeed through the has-stopped-closing
        // condition.
        ResetTargetDistance();
    }

    // Update is called once per frame
    void Update()
    {
        // Move runs first so the model turns toward the direction chosen in this frame.
        Move();
        RotateModel(MoveDirection);
    }

    /// <summary>
    /// The goal counts as reached when the target lies within this frame's step, or when it has
    /// stopped getting closer, which catches overshoot. For example, a target measuring 0.01
    /// against a step of 0.02 is reached, and so is a target measuring 0.32 after 0.30 in the frame
    /// before.
    /// </summary>
    bool HasReachedGoal(Vector3 position, Vector3 target, Vector3 movement)
    {
        bool result = false;

        float nextMovementSquareDistance = position.XZSquareMagnitude(movement);
        float targetSquareDistance = position.XZSquareMagnitude(target);

        if (targetSquareDistance <= nextMovementSquareDistance ||
            lastTargetSquareDistance <= targetSquareDistance)
        {
            result = true;
        }

        // Stored on every call, so each test compares with the previous frame's value; callers
        // reset it after a success.
        lastTargetSquareDistance = targetSquareDistance;

        return result;
    }

    void ResetTargetDistance()
    {
        lastTargetSquareDistance = float.PositiveInfinity;
    }

    void Move()
    {
        // Movement stops outside Playing and Outro, and while TimeManager reports a pause.
        if ((WorldState.CurrentState != WorldState.State.Playing && WorldState.CurrentState != WorldState.State.Outro) ||
            TimeManager.IsPaused)
        {
            return;
        }

        // Computed before the switch and reused by the walking branches; this also updates
        // Velocity every active frame, whatever the state.
        Vector3 regularMovement = RegularMove();
        switch (state.CurrentState)
        {
            case EntityMovementStates.State.Spawning:
                // Spawning lasts one frame: the entity aligns to the nearest grid direction, faces
                // it and starts walking.
                MoveDirection = Transform.forward.GetNearestGridDirection();

                Transform.LookAt(Transform.position + MoveDirection);

                state.CurrentState = EntityMovementStates.State.Walking;
                break;
            case EntityMovementStates.State.Walking:
                if (!moves)
                {
                    // Returning here also skips the glove check below.
                    return;
                }

                switch (state.CurrentSubState)
                {
                    case EntityMovementStates.SubState.None:
                        Transform.position = regularMovement;
                        break;
                    case EntityMovementStates.SubState.AboutToBeBlown:
                        // Walks up to the blower's start, then places the entity exactly there, so
                        // blowing begins from a grid point with the wind sound.
                        if (HasReachedGoal(Transform.position, currentBlowInformation.BlowerStartPosition, regularMovement))
                        {
                            ResetTargetDistance();

                            Transform.position = currentBlowInformation.BlowerStartPosition;
                            SnapToGrid();

                            state.CurrentSubState = EntityMovementStates.SubState.None;
                            state.CurrentState    = EntityMovementStates.State.BeingBlown;

                            StartWindSound();
                        }
                        else
                        {
                            Transform.position = regularMovement;
                        }
                        break;
                    case EntityMovementStates.SubState.AboutToJump:
                        // The same hand-off for a trampoline, except that no sound starts.
                        if (HasReachedGoal(Transform.position, currentJumpInformation.TrampolineStartPosition, regularMovement))
                        {
                            ResetTargetDistance();

                            Transform.position = currentJumpInformation.TrampolineStartPosition;
                            SnapToGrid();

                            state.CurrentSubState = EntityMovementStates.SubState.None;
                            state.CurrentState = EntityMovementStates.State.Jumping;
                        }
                        else
                        {
                            Transform.position = regularMovement;
                        }
                        break;
                }

                switch (state.CurrentSubSubState)
                {
                    case EntityMovementStates.SubSubState.AboutToBeTurned:
                        // This glove test uses a plain distance comparison instead of
                        // HasReachedGoal, so it leaves lastTargetSquareDistance untouched and can
                        // run alongside a blow or jump goal.
                        float distance                = Transform.position.XZSquareMagnitude(currentGloveInformation.StartPosition);
                        float regularMovementDistance = Transform.position.XZSquareMagnitude(RegularMove());

                        if (distance <= regularMovementDistance)
                        {
                            // The entity is set on the glove's start position and leaves in the
                            // glove's direction.
                            Transform.position = currentGloveInformation.StartPosition;
                            SnapToGrid();
                            MoveDirection = currentGloveInformation.Direction.GetNearestGridDirection();
                            
                            state.CurrentSubSubState = EntityMovementStates.SubSubState.None;
                        }
                        break;
                }

                break;
            case EntityMovementStates.State.BeingBlown:
                // The goal depends on what is queued: the end of the current blow, the start of
                // the next blower, or the trampoline's start.
                Vector3 positionToGoTo = Vector3.zero;
                switch (state.CurrentSubState)
                {
                    case EntityMovementStates.SubState.None:
                        positionToGoTo = currentBlowInformation.BlowerEndPosition;
                        break;
                    case EntityMovementStates.SubState.AboutToBeBlown:
                        positionToGoTo = nextBlowInformation.BlowerStartPosition;
                        break;
                    case EntityMovementStates.SubState.AboutToJump:
                        positionToGoTo = currentJumpInformation.TrampolineStartPosition;
                        break;
                }
                
                var blowMovement = BlowMove();

                switch (state.CurrentSubSubState)
                {
                    case EntityMovementStates.SubSubState.AboutToBeTurned:
                        float blowMovementDistance = Transform.position.XZSquareMagnitude(blowMovement);
                        float distance = Transform.position.XZSquareMagnitude(currentGloveInformation.StartPosition);

                        if (distance <= blowMovementDistance)
                        {
                            // While blown, a glove changes only MoveDirection; BlowMove follows
                            // BlowDirection, so the turn takes effect once walking resumes.
                            MoveDirection = currentGloveInformation.Direction.GetNearestGridDirection();

                            state.CurrentSubSubState = EntityMovementStates.SubSubState.None;
                        }
                        break;
                }

                // Draw line telling what direction the player moves
                Debug.DrawLine(Transform.position, positionToGoTo, Color.cyan);

                if (HasReachedGoal(Transform.position, positionToGoTo, blowMovement))
                {
                    ResetTargetDistance();

                    // Snaps where it stands rather than moving onto the goal position as the
                    // walking branches do.
                    SnapToGrid();
                    switch (state.CurrentSubState)
                    {
                        case EntityMovementStates.SubState.None:
                            state.CurrentState = EntityMovementStates.State.Walking;
                            
                            StopWindSound();
                            break;
                        case EntityMovementStates.SubState.AboutToBeBlown:
                            // Chained blowers: the queued blow becomes current and the wind sound
                            // restarts for it.
                            currentBlowInformation = nextBlowInformation;
                            nextBlowInformation = null;

                            state.CurrentSubState = EntityMovementStates.SubState.None;

                            StartWindSound();
                            break;
                        case EntityMovementStates.SubState.AboutToJump:
                            state.CurrentSubState = EntityMovementStates.SubState.None;
                            state.CurrentState = EntityMovementStates.State.Jumping;

                            StopWindSound();
                            break;
                    }
                }
                else
                {
                    Transform.position = blowMovement;
                }

                break;
            case EntityMovementStates.State.Jumping:
                // Gloves met during a jump snap the entity where it is, without moving it to the
                // glove's start.
                Vector3 jumpMovement = JumpMove();

                switch (state.CurrentSubSubState)
                {
                    case EntityMovementStates.SubSubState.AboutToBeTurned:
                        float jumpMovementDistance = Transform.position.XZSquareMagnitude(jumpMovement);
                        float distance = Transform.position.XZSquareMagnitude(currentGloveInformation.StartPosition);

                        if (distance <= jumpMovementDistance)
                        {
                            SnapToGrid();
                            MoveDirection = currentGloveInformation.Direction.GetNearestGridDirection();

                            state.CurrentSubSubState = EntityMovementStates.SubSubState.None;
                        }
                        break;
                }

                if (HasReachedGoal(Transform.position, currentJumpInformation.TrampolineEndPosition, jumpMovement))
                {
                    ResetTargetDistance();

                    SnapToGrid();
                    switch (state.CurrentSubState)
                    {
                        case EntityMovementStates.SubState.None:
                            state.CurrentState = EntityMovementStates.State.Walking;
                            break;
                        case EntityMovementStates.SubState.AboutToBeBlown:
                            state.CurrentSubState = EntityMovementStates.SubState.None;
                            state.CurrentState = EntityMovementStates.State.BeingBlown;

                            StartWindSound();
                            break;
                        case EntityMovementStates.SubState.AboutToJump:
                            state.CurrentSubState = EntityMovementStates.SubState.None;
                            // Chained trampolines: the queued jump replaces the current one.
                            currentJumpInformation = nextJumpInformation;
                            break;
                    }

                    // A landing is fatal only when no pillow was touched and a handler is attached
                    // to PlayAnimation; otherwise the pillow flag is cleared for the next jump.
                    if (!hasSafeLanding && PlayAnimation != null)
                    {
                        PlayAnimation(this, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.JumpedToDeath));
                        SleepwalkerState.SetState(SleepwalkerState.State.Dead);
                    }
                    else
                    {
                        hasSafeLanding = false;
                    }
                }
                else
                {
                    Transform.position = jumpMovement;
                }
                break;
        }

       
    }

    /// <summary>
    /// LerpJump moves flat toward the end position, held at the start's height, at speed plus
    /// MaximumAddedJumpSpeed per second. Fraction is its progress from the start over the whole
    /// start-to-end measure, and JumpMethodDelegate turns it into a height offset. For example, 1
    /// along a measure of 4 gives 0.25.
    /// </summary>
    Vector3 JumpMove()
    {
        currentJumpInformation.LerpJump = Vector3.MoveTowards(
            currentJumpInformation.LerpJump,
            currentJumpInformation.TrampolineEndPosition.ReplaceY(currentJumpInformation.TrampolineStartPosition.y),
            (speed + currentJumpInformation.MaximumAddedJumpSpeed) * Time.deltaTime
        );

        float fraction = currentJumpInformation.LerpJump.XZMagnitude(currentJumpInformation.TrampolineStartPosition) /
                         currentJumpInformation.TrampolineStartPosition.XZMagnitude(currentJumpInformation.TrampolineEndPosition);

        Vector3 jumpMovement = currentJumpInformation.LerpJump +
                               new Vector3(0, currentJumpInformation.JumpMethodDelegate(fraction), 0);
        return jumpMovement;
    }

    /// <summary>
    /// The step that RegularMove computed last (MoveDirection times speed times deltaTime); blow
    /// and jump steps do not update it.
    /// </summary>
    public Vector3 Velocity { get; private set;}

    Vector3 RegularMove()
    {
        Velocity = MoveDirection * (speed * Time.deltaTime);
        return Transform.position + Velocity;
    }

    Vector3 BlowMove()
    {
        Vector3 positionToGoTo = Vector3.zero;
        // Chooses the same goal as the BeingBlown branch in Move.
        switch (state.CurrentSubState)
        {
            case EntityMovementStates.SubState.None:
                positionToGoTo = currentBlowInformation.BlowerEndPosition;
                break;
            case EntityMovementStates.SubState.AboutToBeBlown:
                positionToGoTo = nextBlowInformation.BlowerStartPosition;
                break;
            case EntityMovementStates.SubState.AboutToJump:
                positionToGoTo = currentJumpInformation.TrampolineStartPosition;
                break;
        }

        //more or less betterLerp with fixed end and close to start
        float fraction = (positionToGoTo - Transform.position).sqrMagnitude / (positionToGoTo - currentBlowInformation.BlowerStartPosition).sqrMagnitude;

        // The fraction above is the squared remaining distance over the squared distance from
        // blower start to goal: about 1 at the start, falling toward 0. For example, a goal 4
        // units from the start with the entity 2 away gives 4/16 = 0.25. A goal at the blower
        // start divides by zero, and the value is then replaced by 1.
        if (float.IsNegativeInfinity(fraction) || float.IsPositiveInfinity(fraction) || float.IsNaN(fraction))
        {
            fraction = 1.0f;
        }

        // Base speed plus the delegate's share of MaximumAddedBlowSpeed; the step follows
        // BlowDirection, not the direction to the goal.
        float movement = speed + currentBlowInformation.BlowMethodDelegate(fraction) * currentBlowInformation.MaximumAddedBlowSpeed;
        
        Vector3 blowMovement = Transform.position + currentBlowInformation.BlowDirection * (movement * Time.deltaTime);
        return blowMovement;
    }

    Vector3 PositionToProperY(Vector3 position)
    {
        return new Vector3(position.x, Transform.position.y, position.z);
    }

    void RotateModel(Vector3 targetDirection, bool instant = false)
    {
        // A zero direction has no angle, so nothing is rotated.
        if (model == null || targetDirection.magnitude == 0)
        {
            return;
        }

        // Angles are measured in the XZ plane. Unless instant is set, each frame turns at most
        // rotationSpeed times deltaTime degrees, keeping the sign from MinimumRotation.
        float angle = MinimumRotation(new Vector2(model.forward.x, model.forward.z), new Vector2(targetDirection.x, targetDirection.z));
        if (angle < 0)
        {
            model.Rotate(model.up, instant ? angle : Mathf.Max(angle, -rotationSpeed * Time.deltaTime));
        }
        else
        {
            model.Rotate(model.up, instant ? angle : Mathf.Min(angle, rotationSpeed * Time.deltaTime));
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        // Both handlers see every trigger contact, and each filters by tag or name.
        HandleSolidObjectCollision(collider);
        HandleSpecialObjectCollision(collider);
    }

    void HandleSolidObjectCollision(Collider collider)
    {
        // Only the SolidObject and PortalEntry tags and the object named Proto_moveable box are
        // handled here.
        if (collider.tag != "SolidObject" && collider.name != "Proto_moveable box" && collider.tag != "PortalEntry")
        {
            return;
        }

        if (collider.tag == "PortalEntry")
        {
            // Portal: the entity moves to the whole grid position in front of the Portal child and
            // heads along its negative right axis.
            var portal = collider.GetTopLevelTransform().FindChild("Portal").GetComponent<PortalScript>();

            var newPosition = portal.FrontPosition().GetNearestWholeGridPosition();
            MoveDirection = (-portal.Transform.right).GetNearestGridDirection();
            Transform.position = newPosition;
        }
        else
        {
            // Walls turn a walking entity and push a blown one back against its blow direction; a
            // jumping entity is left unchanged here.
            switch (state.CurrentState)
            {
                case EntityMovementStates.State.Walking:
                    var e = PlayAnimation;
                    if (e != null)
                    {
                        e(this, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.Colliding));
                    }

                    Collide();

                    if (soundScript != null)
                    {
                        soundScript.PlayRandom();
                    }
                    break;
                case EntityMovementStates.State.BeingBlown:
                    Transform.SnapWholePosition(-ActualMoveDirection());
                    break;
            }
        }
    }

    void Collide(bool left = false)
    {
        int index;

        if (left) {
            // Adding Length - 1 instead of subtracting 1 keeps the index non-negative: a left turn
            // from forward (0) gives 3, which is left.
            index = (directions.IndexOf(MoveDirection) + directions.Length - 1) % directions.Length;
        }
        else {
            index = (directions.IndexOf(MoveDirection) + 1) % directions.Length;
        }
        var previousDirection = MoveDirection;
        MoveDirection = directions[index];

        // Snaps back against the old direction before walking on in the new one.
        Transform.SnapWholePosition(-previousDirection);
    }

    /// <summary>
    /// Turns the model at once instead of over several frames.
    /// </summary>
    public void SetInstantMoveDirection(Vector3 moveDirection)
    {
        MoveDirection = moveDirection;
        RotateModel(MoveDirection, true);
    }

    void HandleSpecialObjectCollision(Collider collider)
    {
        if (affectedByWind && collider.tag == "FanBlower")
        {
            var fanBlower                              = collider.transform.parent.GetComponent<FanBlower>();
            BlowInformation newBlowInformation = fanBlower.GetBlowInformation(Transform.position, entityHeight);

            switch (state.CurrentState)
            {
                case EntityMovementStates.State.Walking:
                case EntityMovementStates.State.Jumping:
                    // A walking or jumping entity takes the blow at once; a blown entity stores it
                    // as next, so the current blow finishes first.
                    currentBlowInformation = newBlowInformation;
                    break;
                case EntityMovementStates.State.BeingBlown:
                    nextBlowInformation = newBlowInformation;
                    break;
                default:
                    break;
            }

            //checks for if we can turn to blow or blow straight into a wall without having to use the tilemap
            Vector3 currentDirection         = ActualMoveDirection().GetNearestWorldDirection();
            // The entity is queued for the blower only if its travel direction matches the
            // direction to the blower's start, measured from the entity or from a point
            // containingCollisionRange behind it. The second case snaps the entity back first. If
            // neither matches, the information is stored but no blow is queued.
            Vector3 blowerToAvatarDirection  = (newBlowInformation.BlowerStartPosition - Transform.position).GetNearestWorldDirection();
            Vector3 blowerToAvatarCollisionDirection  = (newBlowInformation.BlowerStartPosition - (Transform.position - currentDirection * containingCollisionRange)).GetNearestWorldDirection();

            if (currentDirection == blowerToAvatarDirection)
            {
                state.CurrentSubState = EntityMovementStates.SubState.AboutToBeBlown;
            }
            else if (currentDirection == blowerToAvatarCollisionDirection)
            {
                Transform.SnapWholePosition(-currentDirection);

                state.CurrentSubState = EntityMovementStates.SubState.AboutToBeBlown;
            }
        }
        else if (affectedByTrampoline && collider.tag == "Trampoline")
        {
            var trampoline = collider.GetComponent<Trampoline>();

            switch (state.CurrentState)
            {
                case EntityMovementStates.State.Walking:
                case EntityMovementStates.State.BeingBlown:
                    // A walking or blown entity takes the jump as current, and a jumping one
                    // stores it as next; AboutToJump is set in every state.
                    currentJumpInformation = trampoline.GetJumpInformation(entityHeight);
                    break;
                case EntityMovementStates.State.Jumping:
                    nextJumpInformation = trampoline.GetJumpInformation(entityHeight);
                    break;
            }

            state.CurrentSubState = EntityMovementStates.SubState.AboutToJump;
        }
        else if (affectedByGlove && collider.name == "Glove")
        {
            // Move applies the turn once the glove's start position is reached.
            currentGloveInformation = collider.GetComponent<GloveDirectionChanger>().GetGloveInformation(entityHeight);

            state.CurrentSubSubState = EntityMovementStates.SubSubState.AboutToBeTurned;
        }
        else if (affectedByPillow && collider.name == "Pillow")
        {
            // Kept until the next jump landing in Move reads it.
            hasSafeLanding = true;
        }
    }

    void StartWindSound()
    {
        // Stops any earlier wind source first, so a chained blow does not leave the older sound
        // playing.
        StopWindSound();

        if (pushedByWindSound == null)
        {
            return;
        }

        // A new AudioSource component is added for each blow and removed again by StopWindSound.
        windAudioSource         = GameObject.AddComponent<AudioSource>();
        windAudioSource.clip    = pushedByWindSound;
        windAudioSource.loop    = false;

        windAudioSource.playOnAwake = false;
        windAudioSource.Play();
    }

    void StopWindSound()
    {
        if (windAudioSource == null)
        {
            return;
        }
        
        windAudioSource.Stop();

        // Removes the component itself, not only its clip.
        Destroy(windAudioSource);
    }

    /// <summary>
    /// The direction the entity is travelling in: MoveDirection when walking, and the blow or jump
    /// direction otherwise. It is zero in other states such as Spawning.
    /// </summary>
    Vector3 ActualMoveDirection()
    {
        switch (state.CurrentState)
        {
            case EntityMovementStates.State.Walking:
                return MoveDirection;
            case EntityMovementStates.State.BeingBlown:
                return currentBlowInformation.BlowDirection;
            case EntityMovementStates.State.Jumping:
                return currentJumpInformation.JumpDirection;
        }

        return Vector3.zero;
    }


    void SnapToGrid()
    {
        Transform.SnapWholePosition();
    }

    /// <summary>
    /// Signed smallest turn in degrees between two 2D directions. C# % keeps the sign of the
    /// dividend, so ccw lies in (-360, 0] and cw in (0, 360]. The smaller magnitude wins and is
    /// negated to match rotation about the up axis. For example, from (1,0) at 0° to (0,1) at 90°:
    /// ccw = -270, cw = 90, result -90.
    /// </summary>
    public static float MinimumRotation(Vector2 currentDirection, Vector2 targetDirection)
    {
        float currentAngle = Mathf.Atan2(currentDirection.y, currentDirection.x) * Mathf.Rad2Deg;
        float targetAngle  = Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg;

        float ccw = (targetAngle - currentAngle - 360) % 360;
        float cw  = 360 + ccw;

        return -(Mathf.Abs(ccw) < Mathf.Abs(cw) ? ccw : cw);
    }
}
