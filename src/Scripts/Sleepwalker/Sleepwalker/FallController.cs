/*
 * Detects when the sleepwalker walks off the ground and carries it through either a fall to death
 * or a landing. Each physics step it casts rays down from the bottom of its ground collider and
 * switches both the SleepwalkerState and the EntityMovement state. While falling, it slides the
 * sleepwalker sideways onto the nearest whole grid position. When no ground is found after
 * deathDelay, it raises the static PlayAnimation event with FallingToDeath, carried by
 * PlayBobAnimationEventArgs, which listeners switch on.
 */
using System;
using UnityEngine;


public class PlayBobAnimationEventArgs : EventArgs
{
    private AnimationType aniToPlay;

    public enum AnimationType
    {
        Idle,
        Walking,
        Colliding,
        FallingToDeath,
        DeathByDog,
        FallOnBed,
        JumpedToDeath,
        RunOverByTrain,
		TrainStopLeft,
		TrainHitLeft,
		TrainStopRight,
		TrainHitRight
    }

    public PlayBobAnimationEventArgs(AnimationType val)
    {
        aniToPlay = val;
    }

    public AnimationType AniToPlay
    {
        get { return aniToPlay; }
        private set { aniToPlay = value; }
    }
}


public class FallController : Script
{
    public AudioSource wakeUpSoundSource;
    public AudioClip[] wakeUpSounds;
    /// <summary>
    /// Static, so handlers outlive this component; Awake clears it so that no subscriber from an
    /// earlier instance is called.
    /// </summary>
    public static event EventHandler<PlayBobAnimationEventArgs> PlayAnimation;
    private Transform colliderTransform;
    Transform ColliderTransform{
        get{ 
            if (colliderTransform == null){
                // Looked up once on first use; requires a child named "GroundCollider".
                colliderTransform = Transform.FindChild("GroundCollider").transform;
            }
            return colliderTransform;
        }
    }
    private Bounds colliderBounds;
    public Bounds ColliderBounds{ 
        get { return colliderBounds; }
    }
    public float fallDistanceCheck = 10f; //the distance at which the sleepwalker is considered falling
    public float deathDelay; //the delay of wake up animation played until level is restarted
    private float deathTimerStart;
    /// <summary>
    /// Fixed layer mask shared by all ground raycasts in this class.
    /// </summary>
    private int layerMask = -1510479877;
    private EntityMovement cachedEntityMovement;
    private Vector3 bottomOrigin;
    private RaycastHit hit;
	private RaycastHit hit1;
    private Vector2 snapStartPos;
    private Vector2 snapEndPos;
    private float SnapLerpT;

    void Awake()
    {
        PlayAnimation = null;
    }

    void Start()
    {
        cachedEntityMovement = GameObject.GetComponent<EntityMovement>();
    }

    private void LerpSnapWhenFalling()
    {
        // Also runs in the Dead state reached straight from Falling, so the snap can finish after
        // death is declared.
        if (SleepwalkerState.CurrentState == SleepwalkerState.State.Falling ||
            (SleepwalkerState.CurrentState == SleepwalkerState.State.Dead && SleepwalkerState.PreviousState == SleepwalkerState.State.Falling))
        {
            // Rises by 1.1 per second, so the sideways snap completes in about 0.91 s. Only x and
            // z are moved, leaving the vertical fall to physics.
            SnapLerpT += 1.1f * Time.deltaTime;
            if (SnapLerpT >= 1)
            {
                SnapLerpT = 1;
            }
            if (SnapLerpT <= 0)
            {
                SnapLerpT = 0;
            }
            Vector2 lerpPos = Vector2.Lerp(snapStartPos, snapEndPos, SnapLerpT);
            Transform.position = new Vector3(lerpPos.x, Transform.position.y, lerpPos.y); 
        }
    }

    void FixedUpdate()
    {
        bottomOrigin = ColliderTransform.position;
        // Moves the ray origin down by the collider bounds' center height plus half height, so the
        // rays start at the bottom of the body.
        bottomOrigin.y -= ColliderBounds.center.y + colliderBounds.extents.y;
        Physics.Raycast(bottomOrigin, Vector3.down, out hit, float.PositiveInfinity, layerMask);
        Physics.Raycast(bottomOrigin - new Vector3(0, 0.43f, 0), new Vector3(0, -1, 0), out hit1, .1f, layerMask);
        CheckFall();
        LerpSnapWhenFalling();
    }

    private void CheckFall()
    {
        bottomOrigin = ColliderTransform.position;
        bottomOrigin.y -= ColliderBounds.center.y + colliderBounds.extents.y;
        if (SleepwalkerState.CurrentState != SleepwalkerState.State.Falling
            && SleepwalkerState.CurrentState != SleepwalkerState.State.Dead
            && SleepwalkerState.CurrentState != SleepwalkerState.State.Jumping
             && cachedEntityMovement.state.CurrentState != EntityMovementStates.State.BeingBlown)
        {
            // No ground within fallDistanceCheck (10 by default) counts as falling. Movement
            // stops, and the snap target is the nearest whole grid position in x and z.
            if (!Physics.Raycast(bottomOrigin, Vector3.down, out hit, fallDistanceCheck, layerMask))
            {
                cachedEntityMovement.moves = false;
                snapStartPos = new Vector2(Transform.position.x, Transform.position.z);
                snapEndPos = new Vector2(Grid.GetNearestWholeGridPosition(transform.position).x, Grid.GetNearestWholeGridPosition(transform.position).z);
                SnapLerpT = 0;
                SleepwalkerState.SetState(SleepwalkerState.State.Falling);
                cachedEntityMovement.state.CurrentState = EntityMovementStates.State.Falling;
                // Start of the deathDelay wait that the Falling branch checks.
                deathTimerStart = Time.time;
            }
        }
        else if (SleepwalkerState.CurrentState == SleepwalkerState.State.Falling)
        {
            // Death needs both no ground at any distance below and deathDelay elapsed; ground far
            // below keeps the fall going.
            if (!Physics.Raycast(bottomOrigin, Vector3.down, float.PositiveInfinity, layerMask) && Time.time >= deathTimerStart + deathDelay)
            {
                if (PlayAnimation != null) PlayAnimation(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.FallingToDeath));
                SleepwalkerState.SetState(SleepwalkerState.State.Dead);
                cachedEntityMovement.state.CurrentState = EntityMovementStates.State.Dead;
				// Integer Random.Range excludes its upper bound, so any clip index can be picked;
				// the array needs at least one clip.
				wakeUpSoundSource.clip = wakeUpSounds[UnityEngine.Random.Range(0,wakeUpSounds.Length)];
				wakeUpSoundSource.Play();
            }
            else
            {
				// Landing is tested with a short 0.1-unit ray starting 0.43 below the bottom; only
				// a hit there restores Walking and movement.
				if(Physics.Raycast(bottomOrigin - new Vector3(0, 0.43f, 0), new Vector3(0, -1, 0), .1f, layerMask)){
                    SleepwalkerState.SetState(SleepwalkerState.State.Walking);
					cachedEntityMovement.state.CurrentState = EntityMovementStates.State.Walking;
					cachedEntityMovement.moves = true;
				}
            }
        }
    }
}
