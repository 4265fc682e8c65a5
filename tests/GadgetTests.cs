// The level's gadgets: each test builds the level layout with Bob placed and the gadget beside him.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test builds a tiny level in code and then advances the engine frame by frame. Load or Play
/// registers and loads that level, and Game.RunUntil or EngineHost.Run moves time on. The tests
/// then check the two state machines, positions, animations and audio clips. The helpers build each
/// gadget from trigger boxes, named children, layers and tags, and each one sets rotation last.
/// </summary>
public class GadgetTests
{
	/// <summary>
	/// Looked up by the "Sleepwalker" tag on every read, so it always refers to the currently
	/// loaded scene's Bob.
	/// </summary>
	static Transform Bob { get { return GameObject.FindWithTag("Sleepwalker").transform; } }
	/// <summary>
	/// Bob's clips, such as BobWakeUpFall or BobRunOverByTrain, are checked on the Animation of the
	/// "bob-animated" object.
	/// </summary>
	static Animation BobAnimation { get { return GameObject.Find("bob-animated").animation; } }
	/// <summary>
	/// Two overloads so that Is(...) reads the same for the sleepwalker's state machine and for the
	/// world's.
	/// </summary>
	static bool Is(SleepwalkerState.State state) { return SleepwalkerState.CurrentState == state; }
	static bool Is(WorldState.State state) { return WorldState.CurrentState == state; }

	// The level layout with Bob's spawn point on the given cell facing the yaw, plus the gadgets, loaded as
	// LevelSelection.LoadLevel loads a level (states reset, then the scene).
	internal static void Load(string name, Vector3 bob, float yaw, Action gadgets)
	{
		// The scene builder is handed to EngineHost under the test's own name, and LoadScene below
		// loads that same name. Tests that run one method several times, such as the theories, add
		// their parameter to the name to keep the names apart.
		EngineHost.RegisterScene(name, () =>
		{
			Scenes.LevelScene();
			Transform spawn = GameObject.Find("SleepwalkerSpawnpoint").transform;
			// The caller passes a floor cell, and BobHeight lifts the spawnpoint onto it. For
			// example, (4, 0, -2) becomes (4, BobHeight, -2). With yaw 0 the tests expect Bob to
			// walk toward +z.
			spawn.position = bob + Vector3.up * Scenes.BobHeight;
			spawn.rotation = Quaternion.Euler(0, yaw, 0);
			// Gadgets are built after the layout and spawnpoint exist, so a gadget lambda can
			// already reach objects such as Bob (the slope and stairs tests switch off his
			// EntityMovement here).
			gadgets();
		});
		// Saved progress and the world states are cleared before the scene loads, so nothing
		// carries over from an earlier test.
		PlayerPrefs.DeleteAll();
		WorldState.ResetAllStates();
		EngineHost.LoadScene(name);
		// A tenth of a second of frames lets the scene's start-up run before the caller inspects
		// it.
		EngineHost.Run(0.1f);
	}

	internal static void Play(string name, Vector3 bob, float yaw, Action gadgets)
	{
		Load(name, bob, yaw, gadgets);
		// Waits at most 15 seconds of game time for the intro sequence to reach Playing, and fails
		// the test otherwise.
		Assert.True(Game.RunUntil(() => Is(WorldState.State.Playing), 15f));
	}

	static GameObject Trigger(string name, Vector3 position, Vector3 size, int layer, string tag)
	{
		GameObject o = Scenes.Box(name, position, size, layer, tag);
		// Every gadget volume below is a Scenes.Box whose collider is turned into a trigger.
		o.collider.isTrigger = true;
		return o;
	}

	// A trigger tagged "Stairs" or "Slope" rising along +x at the given tilt.
	static GameObject Ramp(string tag, Vector3 center, float tilt)
	{
		// Layer 25, a unit cube, and a name equal to its tag.
		GameObject ramp = Trigger(tag, center, Vector3.one, 25, tag);
		// Yaw 90 turns the box's forward axis to +x, and the tilt pitches it about its turned x
		// axis. The tests compare the player's gravity with -transform.up of this box.
		ramp.transform.rotation = Quaternion.Euler(tilt, 90, 0);
		return ramp;
	}

	// The player holds "Mouse Move" with the mouse kept three cells beyond the target (off his safe zone) until he is
	// within half a cell of its x.
	static void WalkPlayerTo(Vector3 target, Action eachFrame)
	{
		Transform player = GameObject.FindWithTag("Player").transform;
		Camera camera = Camera.main;
		EngineHost.Hold("Mouse Move");
		// Walking only goes toward +x. The loop ends once the player's x reaches target.x - 0.5,
		// or after 120 frames, whichever comes first.
		for (int frame = 0; frame < 120 && player.position.x < target.x - 0.5f; frame++)
		{
			// The aim point lies three cells past the target along +x and is taken relative to the
			// camera.
			Vector3 d = target + Vector3.right * 3 - camera.transform.position;
			// Dividing by orthographicSize × aspect (the half-width of the orthographic view) maps
			// the visible width to -1..1. The y line divides by orthographicSize, the half-height,
			// for the same reason.
			float x = Vector3.Dot(d, camera.transform.right) / (camera.orthographicSize * Screen.width / Screen.height);
			float y = Vector3.Dot(d, camera.transform.up) / camera.orthographicSize;
			// Maps -1..1 to pixels. The (1 - y) makes y = 1 land at pixel 0, so this mouse y grows
			// downward. For example, x = 0 and y = 0 give the screen centre (width/2, height/2).
			EngineHost.SetMouse((x + 1) / 2 * Screen.width, (1 - y) / 2 * Screen.height);
			EngineHost.RunFrame();
			// Runs after every frame so a test can sample gravity or rotation while the walk is
			// still going on.
			eachFrame();
		}
		EngineHost.Release("Mouse Move");
		// Passes once the loop stopped because the player got close, and fails if it only ran out
		// of frames.
		Assert.True(player.position.x > target.x - 0.5f);
	}

	static FanBlower Fan(Vector3 position, float yaw, int range)
	{
		// The fan body is a layer-8 box tagged "SolidObject". Its AirCollider trigger (layer 12,
		// tagged "FanBlower") and FanCollider trigger (layer 11) are parented under it.
		GameObject fan = Scenes.Box("Stationary Fan", position, Vector3.one, 8, "SolidObject");
		fan.AddComponent<AudioSource>();
		Trigger("AirCollider", position, Vector3.one, 12, "FanBlower").transform.parent = fan.transform;
		Trigger("FanCollider", position, Vector3.one, 11, "Untagged").transform.parent = fan.transform;
		Scenes.Child(fan, "blower_wind");
		GameObject mouth = Scenes.Child(Scenes.Child(fan, "Model"), "PipeMouth");
		Animation blow = Scenes.Animated(mouth, "Blow");
		blow.clip = blow.GetClip("Blow");
		// The Blow clip fires PlayBlowSound at 0.5 s. That call goes to the BlowSoundEventHandler
		// on the same PipeMouth object.
		blow.clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "PlayBlowSound" });
		mouth.AddComponent<BlowSoundEventHandler>().blowSounds = new[] { Scenes.Sound("blow") };
		var blower = fan.AddComponent<FanBlower>();
		blower.range = range;
		// Bit 8 matches the layer of the fan bodies and of the "Wall" and "Crate" boxes. Bit 11
		// matches the FanCollider triggers. The range test depends on both masks.
		blower.solidObjectLayer = 1 << 8;
		blower.otherFanLayer = 1 << 11;
		// Rotating last turns the already-parented colliders with the body. In the fan test, yaw
		// 90 at x = 3 with range 1 carries Bob from x = 4 to x = 5.
		fan.transform.rotation = Quaternion.Euler(0, yaw, 0);
		return blower;
	}

	static void Trampoline(Vector3 cell, Vector3 target, bool pillow)
	{
		// A 0.2-high trigger centred 0.1 up, so it lies flat on the cell's floor.
		var trampoline = Trigger("Trampoline", cell + new Vector3(0, 0.1f, 0), new Vector3(1, 0.2f, 1), 25, "Trampoline").AddComponent<Trampoline>();
		trampoline.jumpTarget = new GameObject("JumpTarget").AddComponent<JumpTarget>();
		trampoline.jumpTarget.transform.position = target;
		// A 0.5-high pillow on the target cell. Without it, the no-pillow test expects Bob to die
		// on landing.
		if (pillow) Trigger("Pillow", target + new Vector3(0, 0.25f, 0), new Vector3(1, 0.5f, 1), 25, "Untagged");
	}

	// A door on a cell's face, facing out of the cell: what enters it from the front comes out of the linked door.
	static GameObject Portal(Vector3 face, float yaw)
	{
		var portal = new GameObject("Portal Door");
		portal.transform.position = face;
		portal.AddComponent<AudioSource>().playOnAwake = false;
		// The door is a thin 1 × 1 × 0.2 trigger on layer 0, made a child of the portal root.
		GameObject door = Trigger("Portal", face, new Vector3(1, 1, 0.2f), 0, "Untagged");
		door.transform.parent = portal.transform;
		door.AddComponent<MeshRenderer>();
		door.AddComponent<PortalScript>();
		Scenes.Child(portal, "Camera").AddComponent<Camera>();
		GameObject entry = Scenes.Child(Scenes.Child(portal, "Colliders"), "Entry");
		// The entry child is found by its "PortalEntry" tag and has a thin mesh collider.
		entry.tag = "PortalEntry";
		entry.transform.localScale = new Vector3(1, 1, 0.2f);
		entry.AddComponent<MeshCollider>();
		// Rotation is set last, so the door, camera and entry turn with the root.
		portal.transform.rotation = Quaternion.Euler(0, yaw, 0);
		return portal;
	}

	static void LinkedPortals()
	{
		// Portal a sits on the z = 0.5 face of cell (4, 0) at yaw 180. Portal b sits on the x =
		// 1.5 face of cell (1, -1) at yaw 90. In the portal test, Bob walks into a at x = 4 and
		// later walks on at z = -1 with x growing past 2.5.
		GameObject a = Portal(new Vector3(4, Scenes.BobHeight, 0.5f), 180), b = Portal(new Vector3(1.5f, Scenes.BobHeight, -1), 90);
		a.GetComponentInChildren<PortalScript>().linkedPortal = b;
		// The link is set in both directions.
		b.GetComponentInChildren<PortalScript>().linkedPortal = a;
	}

	static void Dog(Vector3 cell, float yaw, float groarDelay)
	{
		var dog = new GameObject("Dog") { tag = "Dog" };
		// Raised by 0.25, half the collider's 0.5 height, so the dog rests on the floor.
		dog.transform.position = cell + new Vector3(0, 0.25f, 0);
		dog.AddComponent<Rigidbody>();
		dog.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.5f, 0.6f);
		dog.AddComponent<AudioSource>();
		var idle = dog.AddComponent<DogIdleAndFallSound>();
		idle.groarSounds = new[] { Scenes.Sound("groar") };
		idle.fallSound = Scenes.Sound("dogFall");
		// Seconds between groar sounds. The bark test passes 100, and the falling-dog test passes
		// 0.5.
		idle.delayBetweenGroars = groarDelay;
		// Placed 0.4 along +z and 0.25 above the body, then parented under Model. Because of that,
		// the final rotation turns it to the dog's facing. At yaw 180, for example, it points
		// toward -z.
		GameObject detect = Trigger("Detectbob", dog.transform.position + new Vector3(0, 0.25f, 0.4f), new Vector3(0.4f, 0.4f, 0.4f), 0, "Untagged");
		detect.transform.parent = Scenes.Child(dog, "Model").transform;
		detect.AddComponent<AudioSource>();
		detect.AddComponent<DogBobCollider>().wakeUpBobSounds = new[] { Scenes.Sound("wakeUpBob") };
		GameObject model = Scenes.Child(dog, "Dog-animated");
		// The DogBark clip fires PlayBarkSound at 0.2 s on the DogSoundHandler of the same model.
		Scenes.Animated(model, "DogIdle", "DogBark", "DogWalk", "DogFall").GetClip("DogBark")
			.AddEvent(new AnimationEvent { time = 0.2f, functionName = "PlayBarkSound" });
		var sounds = model.AddComponent<DogSoundHandler>();
		sounds.dogBarkSound = Scenes.Sound("bark");
		sounds.dogGurrBarkSounds = new[] { Scenes.Sound("gurr") };
		dog.AddComponent<EntityMovement>();
		dog.AddComponent<DogAnimation>();
		// The sound wave is a separate object carrying a Detonator.
		dog.AddComponent<DogBark>().soundWave = new GameObject("SoundWave").AddComponent<Detonator>().gameObject;
		dog.transform.rotation = Quaternion.Euler(0, yaw, 0);
	}

	// A whale standing on the train's way, with rails along x at z = 1.
	static void Train(Vector3 whale, bool rails)
	{
		var train = new GameObject("Train");
		GameObject body = Trigger("Whale", whale, Vector3.one, 0, "Whale");
		body.transform.parent = train.transform;
		// A kinematic rigidbody, so physics never moves the whale.
		body.AddComponent<Rigidbody>().isKinematic = true;
		body.AddComponent<TrainWhale>();
		// The rails are 9 × 0.1 × 1, centred at x = 4, so they span x from -0.5 to 8.5 along z =
		// 1. A whale at x = 1 is left of Bob's column and one at x = 7 is right of it.
		if (rails) Trigger("Rails", new Vector3(4, 0.05f, 1), new Vector3(9, 0.1f, 1), 25, "Untagged").AddComponent<RailBobCollider>().transform.parent = train.transform;
	}

	/// <summary>
	/// The wake-up AudioSource belongs to the WakeUpByTrainSounds component on "bob-animated".
	/// </summary>
	static AudioSource WakeUpSound { get { return GameObject.Find("bob-animated").GetComponent<WakeUpByTrainSounds>().wakeUpSource; } }

	[Fact]
	public void PlayersGravityAndRotationTurnOnASlopeAndReturnWhenHeLeavesIt()
	{
		GameObject slope = null;
		Play("Slope test", new Vector3(4, 0, -2), 0, () =>
		{
			// Bob is kept still so that only the player's walk across the ramp is measured.
			Bob.GetComponent<EntityMovement>().moves = false;
			(slope = Ramp("Slope", new Vector3(1, -0.1f, 0), -30)).AddComponent<SlopeGravity>();
		});
		var gravity = GameObject.FindWithTag("Player").GetComponent<PlayerGravityHandler>();
		var movement = gravity.GetComponent<PlayerRaycastMovement>();
		bool turned = false;
		float tilt = 0;
		WalkPlayerTo(new Vector3(3, 0, 0), () =>
		{
			// Latched with |=, because gravity only needs to match the slope's down direction on
			// some frame while the player is on it.
			turned |= gravity.gravityDirection == -slope.transform.up;
			// Keeps the largest angle AddedRotation reached during the walk, which must exceed 20
			// degrees.
			tilt = Mathf.Max(tilt, Quaternion.Angle(Quaternion.identity, movement.AddedRotation));
		});
		Assert.True(turned);
		Assert.True(tilt > 20f);
		// Once the walk ends beyond the ramp, gravity and rotation must both be back to their
		// defaults.
		Assert.Equal(Vector3.down, gravity.gravityDirection);
		Assert.Equal(Quaternion.identity, movement.AddedRotation);
	}

	[Fact]
	public void BobFallsOntoLowerGroundWalksOnAndDiesWhereNoGroundIsBelow()
	{
		// The floor's top is at y = -11, across z from 4.5 to 9.5 in column x = 4. Bob lands
		// there, walks on, and loses once he is past its end.
		Play("Falling test", new Vector3(4, 0, 2), 0, () => Scenes.Box("Floor", new Vector3(4, -11.5f, 7), new Vector3(1, 1, 5), 0, "Untagged"));
		Assert.True(Game.RunUntil(() => Is(SleepwalkerState.State.Falling), 1f));
		Assert.True(Game.RunUntil(() => Is(SleepwalkerState.State.Walking), 4f));
		// Landed height is the floor top plus BobHeight, compared to 3 decimal places.
		Assert.Equal(-11f + Scenes.BobHeight, Bob.position.y, 3);
		EngineHost.Run(0.5f);
		Assert.True(Bob.position.z > 6f);
		Assert.True(Game.RunUntil(() => Is(WorldState.State.Losing), 2f));
		Assert.True(BobAnimation.IsPlaying("BobWakeUpFall"));
		Assert.True(Game.RunUntil(() => Is(WorldState.State.GameOver), 5f));
	}

	[Fact]
	public void FanCarriesBobAlongItsBlowToTheEndAndHeWalksOn()
	{
		Play("Fan test", new Vector3(4, 0, -2), 0, () => Fan(new Vector3(3, 0.5f, 0), 90, 1));
		Assert.True(Game.RunUntil(() => Is(SleepwalkerState.State.BeingBlown), 2f));
		// Blowing starts with Bob exactly on cell (4, 0) in front of the fan.
		Assert.Equal(new Vector3(4, Scenes.BobHeight, 0), Bob.position);
		Assert.True(Game.RunUntil(() => Is(SleepwalkerState.State.Walking), 2f));
		// Range 1 moves him exactly one cell along +x before he walks again.
		Assert.Equal(new Vector3(5, Scenes.BobHeight, 0), Bob.position);
		EngineHost.Run(0.5f);
		Assert.True(Bob.position.z > 1f);
		// The fan's audio clip must be the "blow" sound.
		Assert.Equal("blow", GameObject.Find("Stationary Fan").audio.clip.name);
	}

	[Fact]
	public void ADisabledFanLetsBobWalkThroughItsAir()
	{
		FanBlower fan = null;
		Play("Disabled fan test", new Vector3(4, 0, -2), 0, () => fan = Fan(new Vector3(3, 0.5f, 0), 90, 1));
		// Disabled after Play returns, before Bob reaches the fan's air.
		fan.DisableFan();
		bool blown = false;
		Assert.True(Game.RunUntil(() =>
		{
			// Latched across frames, so even a single blown frame fails the test.
			blown |= Is(SleepwalkerState.State.BeingBlown);
			return Bob.position.z > 1f;
		}, 3f));
		Assert.False(blown);
		// His x is unchanged, so the disabled air pushed him nowhere.
		Assert.Equal(4f, Bob.position.x);
	}

	[Fact]
	public void AFanBlowingBobOntoATrampolineJumpsHimToItsTargetWhereHeWalksOn()
	{
		Play("Fan onto trampoline test", new Vector3(4, 0, -2), 0, () =>
		{
			Fan(new Vector3(3, 0.5f, 0), 90, 1);
			// The fan blows Bob from (4, 0) onto the trampoline at (5, 0), which aims at (5, 2),
			// where the pillow lies.
			Trampoline(new Vector3(5, 0, 0), new Vector3(5, 0, 2), true);
		});
		Assert.True(Game.RunUntil(() => Is(SleepwalkerState.State.Jumping), 3f));
		Assert.True(Game.RunUntil(() => !Is(SleepwalkerState.State.Jumping), 2f));
		// He lands exactly on the target's x and z.
		Assert.Equal(new Vector2(5, 2), new Vector2(Bob.position.x, Bob.position.z));
		EngineHost.Run(0.3f);
		Assert.True(Is(SleepwalkerState.State.Walking) && Bob.position.z > 2.5f);
	}

	[Fact]
	public void TrampolineJumpsBobInAnArcToItsTargetWhereAPillowLetsHimWalkOn()
	{
		// The trampoline lies on the cell directly ahead of Bob's spawn and aims two cells
		// further, at (4, 2).
		Play("Trampoline test", new Vector3(4, 0, -2), 0, () => Trampoline(new Vector3(4, 0, -1), new Vector3(4, 0, 2), true));
		Assert.True(Game.RunUntil(() => Is(SleepwalkerState.State.Jumping), 2f));
		float top = 0;
		Assert.True(Game.RunUntil(() =>
		{
			// Tracks the highest point of the jump while Jumping lasts.
			top = Mathf.Max(top, Bob.position.y);
			return !Is(SleepwalkerState.State.Jumping);
		}, 2f));
		// The arc must rise more than 1.5 above Bob's walking height.
		Assert.True(top > Scenes.BobHeight + 1.5f);
		Assert.Equal(new Vector2(4, 2), new Vector2(Bob.position.x, Bob.position.z));
		EngineHost.Run(0.3f);
		Assert.True(Is(SleepwalkerState.State.Walking) && Bob.position.z > 2.5f);
	}

	[Fact]
	public void ReachingAGlovesCellBobTurnsToItsDirection()
	{
		Play("Glove test", new Vector3(4, 0, -2), 0, () =>
			Trigger("Glove", new Vector3(4, 0.5f, 0), Vector3.one, 25, "Untagged").AddComponent<GloveDirectionChanger>().transform.rotation = Quaternion.Euler(0, -90, 0));
		Assert.True(Game.RunUntil(() => Bob.position.x < 4f, 2f));
		// He turns exactly at z = 0, without drifting past the cell.
		Assert.Equal(0f, Bob.position.z);
		EngineHost.Run(0.5f);
		Assert.True(Bob.position.x < 3f);
	}

	[Fact]
	public void BobWalkingIntoAPortalLeavesInFrontOfTheLinkedOne()
	{
		Play("Portal test", new Vector3(4, 0, -2), 0, LinkedPortals);
		Assert.True(Game.RunUntil(() => Bob.position.x < 2f, 2f));
		// Having come out of b, he walks along row z = -1.
		Assert.Equal(-1f, Bob.position.z);
		EngineHost.Run(0.5f);
		Assert.True(Bob.position.x > 2.5f);
		Assert.Equal(-1f, Bob.position.z);
	}

	[Fact]
	public void ADogsBobTouchingBobKillsHimWhileTheDogBarks()
	{
		// The dog stands two cells ahead of Bob and faces him at yaw 180.
		Play("Dog test", new Vector3(4, 0, -2), 0, () => Dog(new Vector3(4, 0, 2), 180, 100));
		Animation dog = GameObject.Find("Dog-animated").animation;
		// The dog is walking when play starts.
		Assert.True(dog.IsPlaying("DogWalk"));
		Assert.True(Game.RunUntil(() => Is(SleepwalkerState.State.Dead), 2f));
		Assert.True(Is(WorldState.State.Losing));
		Assert.True(BobAnimation.IsPlaying("BobWakeUpDog") && dog.IsPlaying("DogBark"));
		// The Detectbob trigger's own AudioSource plays as Bob is caught.
		Assert.True(GameObject.Find("Detectbob").audio.isPlaying);
		Assert.True(Game.RunUntil(() => GameObject.Find("Dog").audio.isPlaying, 0.5f));
		// Within half a second the dog's AudioSource plays the "bark" clip.
		Assert.Equal("bark", GameObject.Find("Dog").audio.clip.name);
		Assert.True(Game.RunUntil(() => Is(WorldState.State.GameOver), 3.5f));
	}

	[Fact]
	public void BobRunOverByAWhaleWakesUpAndTheGameIsOver()
	{
		// The whale stands on Bob's path at cell (4, 1), with no rails.
		Play("Whale test", new Vector3(4, 0, -2), 0, () => Train(new Vector3(4, 0.5f, 1), false));
		Assert.True(Game.RunUntil(() => Is(SleepwalkerState.State.Dead), 2f));
		Assert.True(Is(WorldState.State.Losing));
		Assert.True(BobAnimation.IsPlaying("BobRunOverByTrain"));
		Assert.True(Game.RunUntil(() => WakeUpSound.isPlaying, 0.5f));
		// In this case the wake-up sound plays at full volume, unlike the rails test.
		Assert.Equal(1f, WakeUpSound.volume);
		Assert.True(Game.RunUntil(() => Is(WorldState.State.GameOver), 3.5f));
	}

	[Fact]
	public void StairsTurnThePlayersGravityWithHisProgressAndKeepItWhenHeLeavesAtTheTop()
	{
		GameObject stairs = null;
		Play("Stairs test", new Vector3(4, 0, -2), 0, () =>
		{
			Bob.GetComponent<EntityMovement>().moves = false;
			(stairs = Ramp("Stairs", new Vector3(1, 0.183f, 0), 30)).AddComponent<StairsGravity>();
		});
		var gravity = GameObject.FindWithTag("Player").GetComponent<PlayerGravityHandler>();
		bool between = false;
		WalkPlayerTo(new Vector3(3, 0, 0), () =>
		{
			float angle = Vector3.Angle(Vector3.down, gravity.gravityDirection);
			// Latched when the gravity angle lies strictly between 5 and 25 degrees, which shows
			// it turned part way as the player climbed.
			between |= angle > 5f && angle < 25f;
		});
		Assert.True(between);
		// After leaving at the top, gravity keeps the stairs' down direction instead of going back
		// to down.
		Assert.True(gravity.gravityDirection == -stairs.transform.up);
		// The camera has unlocked its y-plus slope.
		Assert.True(Camera.main.GetComponent<CameraScript>().YPlusSlopeUnlocked);
	}

	[Fact]
	public void LandingFromATrampolineWithoutAPillowKillsBobAndTheGameIsOver()
	{
		// The same jump as the pillow test, but the target cell has no pillow.
		Play("Trampoline without pillow test", new Vector3(4, 0, -2), 0, () => Trampoline(new Vector3(4, 0, -1), new Vector3(4, 0, 2), false));
		Assert.True(Game.RunUntil(() => Is(SleepwalkerState.State.Dead), 2f));
		// He dies exactly on the target cell.
		Assert.Equal(new Vector2(4, 2), new Vector2(Bob.position.x, Bob.position.z));
		Assert.True(Is(WorldState.State.Losing));
		Assert.True(BobAnimation.IsPlaying("BobWakeUpFall"));
		Assert.True(Game.RunUntil(() => Is(WorldState.State.GameOver), 5f));
	}

	// A portal whose linked one is blocked, or that has none, turns Bob as a wall does, with no error logged.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void APortalWhoseLinkedOneIsBlockedOrMissingTurnsBobAsAWallDoes(bool linked)
	{
		var log = new System.IO.StringWriter();
		System.IO.TextWriter error = Console.Error;
		// Error output is captured so the test can search it. The finally block restores the
		// previous writer even when an assertion fails.
		Console.SetError(log);
		try
		{
			// The bool is part of the scene name, so each case registers its own scene.
			Play("Blocked portal test " + linked, new Vector3(4, 0, -2), 0, () =>
			{
				if (linked) LinkedPortals();
				else Portal(new Vector3(4, Scenes.BobHeight, 0.5f), 180);
				// The crate fills cell (2, -1), the cell in front of portal b's face at x = 1.5.
				Scenes.Box("Crate", new Vector3(2, 0.5f, -1), Vector3.one, 8, "SolidObject");
			});
			Assert.True(Game.RunUntil(() => Bob.position.x > 4.5f, 2f));
		}
		finally { Console.SetError(error); }
		// Bob stays on row z = 0 and ends up walking toward +x, as off a wall.
		Assert.Equal(0f, Bob.position.z);
		// Checks the captured error text for the word "Exception".
		Assert.DoesNotContain("Exception", log.ToString());
	}

	[Fact]
	public void ADogWithNoGroundBelowFallsAndIdlesWhenThePlayEnds()
	{
		// Bob starts at the origin and the dog at (5, 0, -2), facing +x with a 0.5 s groar delay.
		Play("Falling dog test", Vector3.zero, 0, () => Dog(new Vector3(5, 0, -2), 90, 0.5f));
		Transform dog = GameObject.Find("Dog").transform;
		Animation animation = GameObject.Find("Dog-animated").animation;
		// The dog's first clip is the groar sound.
		Assert.Equal("groar", dog.audio.clip.name);
		Assert.True(Game.RunUntil(() => animation.IsPlaying("DogFall"), 1f));
		Assert.Equal("dogFall", dog.audio.clip.name);
		Assert.True(Game.RunUntil(() => dog.position.y < -2f, 2f));
		// The fall sound is still set after the dog drops below y = -2, so no later groar replaced
		// it.
		Assert.Equal("dogFall", dog.audio.clip.name);
		Assert.True(Game.RunUntil(() => Is(WorldState.State.YouWin), 3f));
		// The dog is back to its idle clip once the level reaches YouWin.
		Assert.True(animation.IsPlaying("DogIdle"));
	}

	[Theory]
	[InlineData(1f, "BobTrainHitLeft")]
	[InlineData(7f, "BobTrainHitRight")]
	public void BobSteppingOntoTheRailsIsHitFromTheWhalesSide(float whale, string clip)
	{
		// The whale is placed at x = 1 or x = 7 on the rails' row z = 1, either side of Bob's
		// column x = 4.
		Play("Rails test " + clip, new Vector3(4, 0, -2), 0, () => Train(new Vector3(whale, 0.5f, 1), true));
		Assert.True(Game.RunUntil(() => Is(SleepwalkerState.State.Dead), 2f));
		Assert.True(BobAnimation.IsPlaying(clip));
		// Bob's own hit-by-train source plays.
		Assert.True(Bob.GetComponent<SleepwalkerAnimations>().hitbyTrainSource.isPlaying);
		Assert.True(Game.RunUntil(() => WakeUpSound.isPlaying, 0.5f));
		EngineHost.RunFrame();
		// One frame after the wake-up sound starts, its volume is 0 in this rails case.
		Assert.Equal(0f, WakeUpSound.volume);
		Assert.True(Game.RunUntil(() => Is(WorldState.State.GameOver), 3.5f));
	}

	[Fact]
	public void AFansRangeStopsAtASolidObjectAndAtAFanBlowingBack()
	{
		FanBlower walled = null, blownBack = null;
		// Uses Load instead of Play, because only the ranges are read and Bob does not need to
		// walk.
		Load("Fan range test", Vector3.zero, 0, () =>
		{
			walled = Fan(new Vector3(-2, 0.5f, -2), 90, 3);
			Scenes.Box("Wall", new Vector3(1, 0.5f, -2), Vector3.one, 8, "SolidObject");
			blownBack = Fan(new Vector3(-2, 0.5f, 4), 90, 4);
			Fan(new Vector3(3, 0.5f, 4), -90, 2);
		});
		// The fan at x = -2 with range 3 meets the wall at x = 1, which leaves the two cells x =
		// -1 and 0.
		Assert.Equal(2, walled.CurrentRange);
		Assert.Equal(4, blownBack.SolidObjectRange);
		// Its four free cells run from x = -1 to 2. The fan at x = 3 blows back toward -x with
		// range 2, and CurrentRange comes out as 2.
		Assert.Equal(2, blownBack.CurrentRange);
	}

	[Fact]
	public void HalfGridSnappingGoesToTheNearestHalfCell()
	{
		// Each of x and z goes to the nearest value ending in .5, and y is left alone. For
		// example, 1.3 becomes 1.5 and -0.9 becomes -0.5 (0.4 away, against 0.6 to -1.5).
		Assert.True(Grid.GetNearestHalfGridPosition(new Vector3(1.3f, 0.2f, -0.9f)) == new Vector3(1.5f, 0.2f, -0.5f));
	}

	[Fact]
	public void MinimumRotationTurnsTheShortWayRound()
	{
		Assert.Equal(0f, EntityMovement.MinimumRotation(new Vector2(1, 0), new Vector2(1, 0)), 3);
		// A quarter turn counterclockwise in the x-y plane gives -90, and a clockwise one gives
		// +90.
		Assert.Equal(-90f, EntityMovement.MinimumRotation(new Vector2(1, 0), new Vector2(0, 1)), 3);
		Assert.Equal(90f, EntityMovement.MinimumRotation(new Vector2(1, 0), new Vector2(0, -1)), 3);
		float from = 170 * Mathf.Deg2Rad, to = -170 * Mathf.Deg2Rad;
		// From 170 degrees to -170 degrees the result is -20, the short way across the ±180 seam,
		// not 340.
		Assert.Equal(-20f, EntityMovement.MinimumRotation(new Vector2(Mathf.Cos(from), Mathf.Sin(from)), new Vector2(Mathf.Cos(to), Mathf.Sin(to))), 3);
	}
}
