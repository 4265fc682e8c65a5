/*
 * Drives the Bob character's animations and the bed animation from one handler. Many sources call
 * it with a PlayBobAnimationEventArgs: movement, sleepwalker state, fall detection, the bed goal,
 * dogs and train whales. A death type sets a flag, and Update then runs a timer for that cause
 * that sets the world to GameOver once its delay has passed. The fall timer also hands Bob back to
 * physics and plays a fall sound.
 */
using UnityEngine;
using System;

public class SleepwalkerAnimations : Script
{
    public AudioSource hitbyTrainSource;
    public AudioClip fallSound;
	private float fadeLengthIdle = 0.1f;
	private float fadeLengthColliding = 0.1f;
	private float fadeLengthWalking = 0.1f;
	private float fadeLengthFallToDeath = 3f;
    private float fadeLengthDeathByDog = 0.1f;
	private float fadeLengthFallOnBed;
	private float fadeLengthActivateBed = 0.1f;
	private float fadeLengthBobTrainStopLeft = 0.5f;
	private float fadeLengthBobTrainStopRight = 0.5f;
	public float bedDelay;
	private float fallDelay = 3f;
    private float dogDeathDelay = 3f;
    private float whaleDeathDelay = 3f;
    private float fallTime;
    private float dogDeathTime;
    private float whaleDeathTime;
    private Animation cachedBobAni;
    private Animation cachedBedAni;
    private bool fallToDeath;
    private bool fallInitiated;
    private bool dogDeath;
    private bool whaleDeath;
    private bool bedAnimationStarted;
    private WakeUpByTrainSounds wakeUpByTrainSounds;


    void Awake()
    {
        // Requires objects named "bob-animated" and "BedModel05" with Animation components in the
        // scene.
        cachedBobAni = GameObject.Find("bob-animated").animation;
        cachedBedAni = GameObject.Find("BedModel05").animation;
        wakeUpByTrainSounds = GetComponentInChildren<WakeUpByTrainSounds>();
    }

    void Start()
    {
        EntityMovement cachedEntityMovement = GameObject.GetComponent<EntityMovement>();
        cachedEntityMovement.PlayAnimation += AnimationEventHandler;
        SleepwalkerState.PlayAnimation += AnimationEventHandler;
        FallController.PlayAnimation += AnimationEventHandler;
        // Requires a "Bed" object carrying a GoalTrigger.
        GoalTrigger goal = GameObject.Find("Bed").GetComponent<GoalTrigger>();
        goal.PlayAnimation += AnimationEventHandler;
        //find dogs defined with dog.tag
        GameObject[] dogs = GameObject.FindGameObjectsWithTag("Dog");
        
        if (dogs.Length > 0){
            foreach (var dog in dogs)
            {
                // Only tagged objects named exactly "Dog" are subscribed, through their
                // Model/Detectbob child.
                if (dog.name.Equals("Dog"))
                {
                    DogBobCollider currDogBobCollider = dog.transform.Find("Model").Find("Detectbob").GetComponent<DogBobCollider>();
                    currDogBobCollider.PlayBobAnimation += AnimationEventHandler;
                }
            }
        }
        GameObject[] whales = GameObject.FindGameObjectsWithTag("Whale");
        if (whales.Length > 0){
            foreach (var whale in whales)
            {
                // Whales without a TrainWhale still get their rail collider subscribed. The
                // RailBobCollider is searched under the whale's parent, so it may sit on a sibling
                // object.
                TrainWhale currWhaleController = whale.GetComponent<TrainWhale>();
                if (currWhaleController != null)
                {
                    currWhaleController.PlayBobAnimation += AnimationEventHandler;
                }
				RailBobCollider collider = whale.transform.parent.GetComponentInChildren<RailBobCollider>();
                if (collider != null)
                {
					collider.SleepwalkerAction += AnimationEventHandler;
                }
            }

        }
    }

    void Update()
    {
        playBedAni();
        WakeUpFallTimer();
        WakeUpDogTimer();
        WakeUpWhaleTimer();
    }

    void AnimationEventHandler(object src, PlayBobAnimationEventArgs paea)
    {
        switch (paea.AniToPlay)
        {
            case PlayBobAnimationEventArgs.AnimationType.Idle:
                // Skips the fade when Bob is already idle, so repeated Idle events don't restart
                // the clip.
                if (!cachedBobAni.IsPlaying("BobIdle")){
                    cachedBobAni.CrossFade("BobIdle", fadeLengthIdle);
                }
                break;
            case PlayBobAnimationEventArgs.AnimationType.Walking:
                cachedBobAni.CrossFade("BobWalk", fadeLengthWalking);
                break;
            case PlayBobAnimationEventArgs.AnimationType.Colliding:
                cachedBobAni.CrossFade("BobColliding", fadeLengthColliding);
                // Walking resumes on its own when the collision clip ends.
                cachedBobAni.CrossFadeQueued("BobWalk");
                break;
            case PlayBobAnimationEventArgs.AnimationType.FallingToDeath:
                fallToDeath = true;
                cachedBobAni.CrossFade("BobWakeUpFall", fadeLengthFallToDeath);
                // Kinematic so Bob hangs in place while waking up; WakeUpFallTimer releases him
                // after fallDelay.
                Rigidbody.isKinematic = true;
                break;
            case PlayBobAnimationEventArgs.AnimationType.FallOnBed:
                cachedBobAni.CrossFade("BobFallOnBed", fadeLengthFallOnBed);
                bedAnimationStarted = true;
                break;
            case PlayBobAnimationEventArgs.AnimationType.DeathByDog:
                cachedBobAni.CrossFade("BobWakeUpDog", fadeLengthDeathByDog);
                dogDeath = true;
                break;
           

			case PlayBobAnimationEventArgs.AnimationType.JumpedToDeath:
				// Shares the whole FallingToDeath handling.
				goto case PlayBobAnimationEventArgs.AnimationType.FallingToDeath;
            case PlayBobAnimationEventArgs.AnimationType.RunOverByTrain:
                cachedBobAni.Play("BobRunOverByTrain");
                foreach (AnimationState item in cachedBobAni)
                {
                    // Triples the speed of every clip in Bob's Animation, not only the run-over
                    // clip.
                    item.speed = 3f;
                }
                whaleDeath = true;
                break;
			case PlayBobAnimationEventArgs.AnimationType.TrainStopLeft:
				Debug.Log("Play BobTrainStopLeft");
				cachedBobAni.CrossFade("BobTrainStopLeft", fadeLengthBobTrainStopLeft);
				break;

			case PlayBobAnimationEventArgs.AnimationType.TrainStopRight:
				Debug.Log("Play BobTrainStopRight");
				cachedBobAni.CrossFade("BobTrainStopRight", fadeLengthBobTrainStopRight);
				break;

			case PlayBobAnimationEventArgs.AnimationType.TrainHitLeft:
				Debug.Log("Play BobTrainHitLeft");
				cachedBobAni.Play("BobTrainHitLeft");
				wakeUpByTrainSounds.hitbyTrain = true;
				hitbyTrainSource.Play();
                whaleDeath = true;
				break;

		
			case PlayBobAnimationEventArgs.AnimationType.TrainHitRight:
				Debug.Log("Play BobTrainHitRight");
				cachedBobAni.Play("BobTrainHitRight");
				wakeUpByTrainSounds.hitbyTrain = true;
                hitbyTrainSource.Play();
                whaleDeath = true;
				break;
			default:
                break;
        }
    }

    void playBedAni()
    {
        if (bedAnimationStarted){
            cachedBedAni.CrossFade("BedDeforming", fadeLengthActivateBed);
        }
    }

    void WakeUpFallTimer()
    {
        if (fallToDeath)
        {
            // Zero means the timer has not started, so the start time is taken on the first Update
            // after the flag is set.
            if (fallTime == 0)
            {
                fallTime = Time.time;
            }
            // Waits for the wake-up clip to end, then keeps the repeat clip going until the delay
            // runs out.
            if (!cachedBobAni.IsPlaying("BobWakeUpFall"))
            {
                if(!cachedBobAni.IsPlaying("BobWakeUpFallRepeat")){
                    cachedBobAni.CrossFade("BobWakeUpFallRepeat", 1);
                }
                // fallInitiated makes the GameOver, the physics release and the fall sound happen
                // once.
                if (Time.time >= fallTime + fallDelay && !fallInitiated)
                {
                    WorldState.SetState(WorldState.State.GameOver);
                    Rigidbody.isKinematic = false;
                    Rigidbody.WakeUp();
                    audio.clip = fallSound;
                    audio.Play();
                    fallTime = 0;
                    fallInitiated = true;
                }
            }


        }
    }


    void WakeUpDogTimer()
    {
        if (dogDeath)
        {
            if (dogDeathTime == 0)
            {
                dogDeathTime = Time.time;
            }
            // With dogDeathDelay 3, GameOver is set 3 s after the first Update following the dog
            // event, and again on each frame after that.
            if (Time.time >= dogDeathTime + dogDeathDelay)
            {
                WorldState.SetState(WorldState.State.GameOver);
            }

        }
    }

    void WakeUpWhaleTimer()
    {
        if (whaleDeath)
        {
            if (whaleDeathTime == 0)
            {
                whaleDeathTime = Time.time;
            }
            // Run-over and both train-hit events share this timer and its 3 s delay.
            if (Time.time >= whaleDeathTime + whaleDeathDelay)
            {
                WorldState.SetState(WorldState.State.GameOver);
            }

        }
    }
}
