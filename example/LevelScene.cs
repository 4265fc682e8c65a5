// The level scenes of LevelList.xml, built in code: they share one small layout. Bob starts on cell (0, 0) facing
// forward, meets a wall at z = 3, turns right and walks into the bed at x = 3; the player starts beside him.
using UnityEngine;

public static partial class Scenes
{
	// Bob's origin above the floor: his EntityMovement.entityHeight.
	public const float BobHeight = 1f;

	/// <summary>
	/// Builds the scene in order: floor and wall, spawnpoints with Bob and the player on them, bed,
	/// box, plank, camera, HUD, lights, then the mouse plane and layer rules. The
	/// GameObject.Find("Bed") below works only because Bed runs first.
	/// </summary>
	public static void LevelScene()
	{
		// x from -2 to 5 and z from -2 to 4 give 8 by 7 = 56 unit boxes centred at y = -0.5, so
		// the floor's top face is y = 0.
		for (int x = -2; x <= 5; x++)
			for (int z = -2; z <= 4; z++)
				Box("Floor", new Vector3(x, -0.5f, z), Vector3.one, 0, "Floor");
		// Three unit boxes at x = -1, 0 and 1 in row z = 3, spanning y 0 to 1, so Bob's column x =
		// 0 is blocked.
		for (int x = -1; x <= 1; x++)
			Box("Wall", new Vector3(x, 0.5f, 3), Vector3.one, 8, "SolidObject");

		// (0, 1, 0): BobHeight above the floor top, on the cell where Bob is made next.
		new GameObject("SleepwalkerSpawnpoint").AddComponent<SleepwalkerSpawnpoint>().transform.position = Vector3.up * BobHeight;
		Bob(Vector3.up * BobHeight);
		// (-1, 0.5, 0) is the cell left of Bob; the player's sphere, radius 0.5 by default, then
		// spans y 0 to 1.
		new GameObject("PlayerSpawnpoint").AddComponent<PlayerSpawnpoint>().transform.position = new Vector3(-1, 0.5f, 0);
		Player(new Vector3(-1, 0.5f, 0));
		// The bed sits at x = 3 in row z = 2, the last row before the wall.
		Bed(new Vector3(3, 0, 2));
		Carriable("Proto_moveable box", new Vector3(-1, 0.5f, 1));
		Plank(new Vector3(-2, 0.5f, 1.5f));
		MainCamera();
		Hud();
		new GameObject("TutorialManager").AddComponent<TutorialManager>().gameObject.AddComponent<AudioSource>();
		new GameObject("Directional light 1").AddComponent<Light>().intensity = 0.5f;
		new GameObject("Directional light 2").AddComponent<Light>().intensity = 0.3f;
		GameObject.Find("Bed").AddComponent<BedScript>().spotlight = new GameObject("Spotlight").AddComponent<Light>();
		Renderer("light_beam", null);
		// A thin 100 by 100 plane through the origin on layer 27, the only layer in the cursor's
		// mask set in Hud and one of the player's placement layers.
		Box("MouseMovePlane", new Vector3(0, 0, 0), new Vector3(100, 0.01f, 100), 27, "Untagged");
		// The mouse planes and the player's safe zone only take raycasts: their layers collide with nothing.
		for (int layer = 0; layer < 32; layer++)
		{
			Physics.IgnoreLayerCollision(27, layer);
			Physics.IgnoreLayerCollision(28, layer);
			Physics.IgnoreLayerCollision(30, layer);
		}
	}

	public static GameObject Box(string name, Vector3 position, Vector3 size, int layer, string tag)
	{
		var box = new GameObject(name) { layer = layer, tag = tag };
		box.transform.position = position;
		box.AddComponent<BoxCollider>().size = size;
		return box;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		return child;
	}

	public static Renderer Renderer(string name, GameObject parent)
	{
		GameObject o = parent == null ? new GameObject(name) : Child(parent, name);
		return o.AddComponent<MeshRenderer>();
	}

	/// <summary>
	/// The Animation starts nothing by itself and holds one 1-second clip per name, each stored
	/// under its own name so GetClip(name) finds it.
	/// </summary>
	public static Animation Animated(GameObject o, params string[] clips)
	{
		var animation = o.AddComponent<Animation>();
		animation.playAutomatically = false;
		foreach (string clip in clips) animation.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
		return animation;
	}

	public static AudioSource Source(GameObject o, string clip)
	{
		AudioSource source = o.AddComponent<AudioSource>();
		source.clip = Sound(clip);
		return source;
	}

	static void Bob(Vector3 position)
	{
		var bob = new GameObject("Sleepwalker") { tag = "Sleepwalker" };
		bob.transform.position = position;
		bob.AddComponent<Rigidbody>();
		var body = bob.AddComponent<BoxCollider>();
		body.isTrigger = true;
		// A centre of 0.75 - 1 = -0.25 under the origin at y = 1 puts the 1.4-tall body between y
		// 0.05 and 1.45.
		body.center = new Vector3(0, 0.75f - BobHeight, 0);
		body.size = new Vector3(0.8f, 1.4f, 0.8f);
		Child(bob, "Model");
		GameObject animated = Child(bob, "bob-animated");
		Animated(animated, "BobIdle", "BobWalk", "BobColliding", "BobWakeUpFall", "BobWakeUpFallRepeat",
			"BobFallOnBed", "BobWakeUpDog", "BobRunOverByTrain", "BobTrainStopLeft", "BobTrainStopRight", "BobTrainHitLeft", "BobTrainHitRight");
		// Bob's origin is BobHeight above the floor he stands on (SleepwalkerPathRenderer previews his route half a cell
		// below it); he stands on the GroundCollider's box; FallController finds landed ground 0.43 to 0.53 below its origin.
		var feet = Child(bob, "GroundCollider").AddComponent<BoxCollider>();
		// Local y 0.5 - 1 = -0.5 puts GroundCollider at world y 0.5; with centre -0.2 and height
		// 0.6 its box spans y 0 to 0.6, its bottom on the floor top.
		feet.transform.localPosition = new Vector3(0, 0.5f - BobHeight, 0);
		feet.center = new Vector3(0, -0.2f, 0);
		feet.size = new Vector3(0.8f, 0.6f, 0.8f);
		var wakeUp = animated.AddComponent<WakeUpByTrainSounds>();
		wakeUp.wakeUpSource = Source(animated, "wakeUpByTrain");
		wakeUp.wakeUpSource.playOnAwake = false;
		// The three clips exist only because Animated added them above; otherwise GetClip gives
		// null here. Each gets an event 0.1 s in that calls PlayWakeUpSound on the bob-animated
		// object, where WakeUpByTrainSounds sits.
		foreach (string clip in new[] { "BobRunOverByTrain", "BobTrainHitLeft", "BobTrainHitRight" })
			animated.animation.GetClip(clip).AddEvent(new AnimationEvent { time = 0.1f, functionName = "PlayWakeUpSound" });
		bob.AddComponent<AudioSource>();
		bob.AddComponent<EntityMovement>();
		bob.GetComponent<EntityMovement>().entityHeight = BobHeight;
		bob.AddComponent<SleepwalkerState>();
		var fall = bob.AddComponent<FallController>();
		fall.wakeUpSoundSource = Source(bob, "wakeUp");
		fall.wakeUpSounds = new[] { Sound("wakeUp") };
		var animations = bob.AddComponent<SleepwalkerAnimations>();
		animations.fallSound = Sound("fall");
		animations.hitbyTrainSource = Source(bob, "hitByTrain");
		bob.AddComponent<SleepwalkerPathRenderer>();
	}

	static void Player(Vector3 position)
	{
		var player = new GameObject("Player") { tag = "Player", layer = 9 };
		player.transform.position = position;
		player.AddComponent<Rigidbody>().useGravity = false;
		player.AddComponent<SphereCollider>();
		Child(Child(player, "KatSubBobAnimation11"), "Dummy002");
		// transform.Find only sees the child made on the line above, so that line must come first.
		Animated(player.transform.Find("KatSubBobAnimation11").gameObject, "Subobidle4legs", "Subobwalk4legs", "Subobidle2legs", "Subobwalk2legs",
			"SubobpickingUp", "Subobdropping", "SubobjumpIntoFace", "Subobspawning");
		player.AddComponent<PlayerState>();
		player.AddComponent<PlayerGravityHandler>();
		var movement = player.AddComponent<PlayerRaycastMovement>();
		movement.rotationPrefab = EngineHost.MakePrefab(Box("MouseRotationPlane", Vector3.zero, new Vector3(100, 0.01f, 100), 28, "Untagged")).transform;
		// Box places SafeZone at the player's world position before it is parented, so it sits on
		// the player's origin, 0.8 by 1 by 0.8 on layer 30.
		GameObject safeZone = Box("SafeZone", position, new Vector3(0.8f, 1, 0.8f), 30, "SafeZone");
		safeZone.collider.isTrigger = true;
		safeZone.transform.parent = player.transform;
		player.AddComponent<PlayerSanityCheck>();
		var interaction = player.AddComponent<PlayerInteraction>();
		// Bits 2, 9, 11, 27, 28 and 30: 4 + 512 + 2048 + 134217728 + 268435456 + 1073741824 =
		// 1476397572. In this scene they hold the ghost and wall ignorer, the player, the mouse
		// plane, the rotation plane and the safe zone.
		interaction.placementMask = (1 << 2) | (1 << 9) | (1 << 11) | (1 << 27) | (1 << 28) | (1 << 30);
		interaction.ghostPrefab = EngineHost.MakePrefab(Box("Ghost", Vector3.zero, Vector3.one * 10, 2, "Ghost"));
		interaction.ghostPrefab.AddComponent<MeshRenderer>();
		interaction.materials = new[] { new Material { name = "GhostGreen" }, new Material { name = "GhostRed" } };
		interaction.fruitSound = Sound("fruit");
		interaction.fruitPlaceSound = Sound("fruitPlace");
		interaction.fishSound = Sound("fish");
		interaction.fishPlaceSound = Sound("fishPlace");
		var spawn = player.AddComponent<PlayerSpawnController>();
		spawn.spawAniSpeed = 1f;
		spawn.bobHeadHeightOfset = 1.5f;
		spawn.jumpHeight = 1f;
		spawn.spawnSound = Source(player, "spawn");
		var despawn = player.AddComponent<PlayerDespawnController>();
		despawn.spawAniSpeed = 1f;
		despawn.jumpHeight = 1f;
		despawn.despawnSound = Source(player, "despawn");
		player.AddComponent<PlayerAnimationHandler>();
	}

	/// <summary>
	/// The trigger box centred at (3, 0.5, 2) spans x 2.5 to 3.5. Bob's 0.8-wide body first touches
	/// it with his centre at x = 2.1. His head top at 1.45 plus one unit gives FallOnBedHead at
	/// world (2.1, 2.45, 2).
	/// </summary>
	static void Bed(Vector3 position)
	{
		GameObject bed = Box("Bed", position + new Vector3(0, 0.5f, 0), Vector3.one, 25, "Bed");
		bed.collider.isTrigger = true;
		bed.AddComponent<GoalTrigger>();
		Animated(Child(bed, "BedModel05"), "BedDeforming");
		// One unit above Bob's head as he stands in the bed's trigger, which he meets 0.4 before its foot.
		Child(bed, "FallOnBedHead").transform.localPosition = new Vector3(-0.9f, 1.95f, 0);
	}

	static void Carriable(string name, Vector3 position)
	{
		GameObject o = Box(name, position, Vector3.one, 8, "UsableObject");
		Renderer("Model", o);
	}

	// A plank four cells long: its wall ignorer, its model and four side walls (enabled over gaps) are found by index.
	static void Plank(Vector3 position)
	{
		// The 1 by 0.2 by 1 collider is stretched by the z scale of 4. Its centre -0.4 drops it to
		// y 0 to 0.2, and along z it runs from 1.5 - 2 = -0.5 to 3.5, covering cells z = 0 to 3 at
		// x = -2.
		GameObject plank = Box("Plank", position, new Vector3(1, 0.2f, 1), 8, "UsableObject");
		plank.transform.localScale = new Vector3(1, 1, 4);
		((BoxCollider)plank.collider).center = new Vector3(0, -0.4f, 0);
		// The wall ignorer covers the whole plank; placement rays pass its layer.
		GameObject ignorer = Child(plank, "WallIgnorer");
		// Unit scale under the parent's (1, 1, 4) makes the ignorer's default unit box 1 by 1 by 4
		// in the world, from y 0 to 1.
		ignorer.transform.localScale = Vector3.one;
		ignorer.layer = 2;
		ignorer.tag = "IgnoreWalls";
		ignorer.AddComponent<BoxCollider>().isTrigger = true;
		var model = Renderer("PlankModel", plank).gameObject.AddComponent<BoxCollider>();
		model.center = new Vector3(0, -0.4f, 0);
		model.size = new Vector3(1, 0.2f, 1);
		// Even i puts a wall at x -0.55, just outside the plank's edge at -0.5, and odd i at
		// +0.55. For i below 2 local z is -0.125, else +0.125, which the z scale makes -0.5 and
		// +0.5. Each wall is 1 unit long in the world, so i = 3 covers z 1.5 to 2.5 on the right.
		// The four walls line both sides of the middle cells z = 1 and 2.
		for (int i = 0; i < 4; i++)
		{
			var wall = Child(plank, "PlankWall").AddComponent<BoxCollider>();
			wall.gameObject.layer = 19;
			wall.enabled = false;
			wall.size = new Vector3(0.1f, 1, 0.25f);
			wall.transform.localPosition = new Vector3(i % 2 == 0 ? -0.55f : 0.55f, 0, i < 2 ? -0.125f : 0.125f);
		}
	}

	static void MainCamera()
	{
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.transform.position = new Vector3(-7, 5.5f, -6);
		camera.transform.LookAt(new Vector3(-1, 0.5f, 0));
		var cam = camera.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 4.5f;
		camera.AddComponent<BloomAndLensFlares>();
		camera.AddComponent<NoiseEffect>();
		camera.AddComponent<SSAOEffect>();
		GameObject eye = Child(camera, "bg_eye_open");
		Animated(eye, "eyeOpen").clip = eye.animation.GetClip("eyeOpen");
		Renderer("Cube", eye);
		Renderer("NightSkyPlane", camera);
		// The fader keeps its default load, so a finished fade-out here calls
		// LevelSelection.LoadNextLevel.
		var fader = Child(camera, "SceneFade").AddComponent<SceneFader>();
		fader.fadeTexture = Texture("black");
		// The intro path runs from (-7, 5.5, 4) to an end node placed where the camera stands.
		// LookAt only turned the camera, so that position is still its start.
		var path = new GameObject("CameraPath").AddComponent<CameraPathNode>();
		path.transform.position = new Vector3(-7, 5.5f, 4);
		path.nextNode = new GameObject("CameraPath end").AddComponent<CameraPathNode>();
		path.nextNode.transform.position = camera.transform.position;
		camera.AddComponent<CameraScript>();
		camera.AddComponent<AutomaticCameraIntroMove>().node = path;
		camera.AddComponent<DeathCamera>();
		camera.AddComponent<WinCamera>();
		camera.AddComponent<CameraDanger>();
		camera.AddComponent<GlowEffect>();
		camera.AddComponent<BedGlow>();
	}

	static void Hud()
	{
		var hud = new GameObject("HUD");
		var controller = hud.AddComponent<HUDController>();
		controller.buttonSounds = new[] { Sound("button") };
		controller.fastForwardTexture = Texture("fastForward");
		controller.fastForwardSelectedTexture = Texture("fastForwardSelected");
		controller.pauseTexture = Texture("pause");
		controller.pauseSelectedTexture = Texture("pauseSelected");
		controller.handMouse = Texture("handMouse");
		var menu = hud.AddComponent<IngameMenu>();
		menu.buttonSounds = new[] { Sound("button") };
		menu.background = Texture("menuBackground");
		menu.cameraWooshSource = Source(hud, "woosh");
		menu.buttonSource = Source(hud, "button");
		hud.AddComponent<RotateButton>().rotationTexture = Texture("rotate");
		var cursor = hud.AddComponent<MouseCursorScript>();
		cursor.mask = 1 << 27;
		cursor.cursorPrefab = Icon("CursorIcon");
		cursor.handPrefab = Icon("HandIcon");
		cursor.placePrefab = Icon("PlaceIcon");
		cursor.safePrefab = Icon("SafeIcon");
	}

	static GameObject Icon(string name)
	{
		return EngineHost.MakePrefab(Renderer(name, null).gameObject);
	}
}
