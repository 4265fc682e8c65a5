/*
 * Plays level 1 through the engine host and checks movement, box placement, the camera, the HUD,
 * the menus, danger feedback and level reloads. Most tests call Start with scene changes. Start
 * registers a changed level scene, loads level 1, puts the host's scenes back and skips the intro.
 * The other tests load level 1 unchanged. Input goes through EngineHost presses, holds and mouse
 * positions, with Mouse turning a world point into screen pixels, and time advances by frames or
 * by seconds.
 */
using UnityEngine;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// These look objects up again on each read, so after a reload they return the new scene's
	/// objects; if the object is missing, Find gives null and reading its transform throws.
	/// </summary>
	static Transform Player { get { return GameObject.FindWithTag("Player").transform; } }
	static Transform Box { get { return GameObject.Find("Proto_moveable box").transform; } }
	static Camera Cam { get { return Camera.main; } }
	static Light Light2 { get { return GameObject.Find("Directional light 2").light; } }

	// Registers a scene for this test, after the host's own (Scenes.Register() puts those back).
	static void Scene(string name, System.Action build)
	{
		// Runs Game's static constructor now if it has not run yet, so any registration it makes
		// cannot come later and replace the one below.
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Game).TypeHandle);
		EngineHost.RegisterScene(name, build);
	}

	// Level 1 with the test's changes to its scene, run with Skip through the intro until the player has landed and the camera is on it.
	static void Start(params System.Action[] changes)
	{
		// The builder lays out the normal level and then applies each change in order, so a later
		// change sees what earlier ones moved or added.
		Scene("1 - Level 1", () => { Scenes.LevelScene(); foreach (var change in changes) change(); });
		Game.Level(1);
		// Comes after the load, so the changed builder serves only this one load of level 1.
		Scenes.Register();
		// Skip is pressed on every frame still in Intro; the wait ends at ShortPause and fails the
		// test if that takes more than 10 seconds.
		Assert.True(Game.RunUntil(() =>
		{
			if (WorldState.CurrentState == WorldState.State.Intro) EngineHost.Press("Skip");
			return WorldState.CurrentState == WorldState.State.ShortPause;
		}, 10f));
		// The extra half second passes before the caller's first check, such as the exact camera
		// position compared right after Start(Void).
		EngineHost.Run(0.5f);
	}

	// Bob rests after the player lands for as long as the test needs.
	static void Calm() { Player.GetComponent<PlayerSpawnController>().sleepwalkerPauseDuration = 60f; }

	// No bed on Bob's way: he walks off the floor's edge.
	static void Void() { GameObject.Find("Bed").transform.position = new Vector3(4, 0.5f, 0); }

	// Walls that close Bob's route into a loop once the box stands at (1, 2).
	static void Loop()
	{
		Scenes.Box("Wall", new Vector3(0, 0.5f, -2), Vector3.one, 8, "SolidObject");
		Scenes.Box("Wall", new Vector3(-2, 0.5f, -1), Vector3.one, 8, "SolidObject");
	}

	/// <summary>
	/// Projects a world point to screen pixels through the orthographic main camera. The point's
	/// offsets along the camera's right and up axes are divided by orthographicSize, which is half
	/// the view height in world units, then scaled by 540 and placed around (960, 540), with screen
	/// y counted downward. With size 5, a point 1 unit right of the camera maps to x = 960 + 540 *
	/// 1 / 5 = 1068.
	/// </summary>
	static void Mouse(Vector3 p)
	{
		Transform c = Cam.transform;
		float size = Cam.orthographicSize;
		EngineHost.SetMouse(960 + 540 * Vector3.Dot(p - c.position, c.right) / size, 540 - 540 * Vector3.Dot(p - c.position, c.up) / size);
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) EngineHost.RunFrame();
	}

	/// <summary>
	/// Drops the height so distances and angles are compared on the floor plane only; the
	/// two-argument form gives the horizontal distance between two points.
	/// </summary>
	static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }
	static float Flat(Vector3 a, Vector3 b) { return Flat(a - b).magnitude; }

	/// <summary>
	/// Holds Mouse Move and re-aims the mouse every frame 3 units past the target, along the
	/// player's horizontal direction to it, so the aim never falls close to the player, where it
	/// would stand still. The walk must end within 0.1 units of the target inside 5 seconds.
	/// </summary>
	static void WalkTo(float x, float z)
	{
		var target = new Vector3(x, 0, z);
		EngineHost.Hold("Mouse Move");
		Assert.True(Game.RunUntil(() =>
		{
			Mouse(target + Flat(target - Player.position).normalized * 3f);
			return Flat(Player.position, target) < 0.1f;
		}, 5f));
		EngineHost.Release("Mouse Move");
		EngineHost.RunFrame();
	}

	/// <summary>
	/// Hovers half a unit above the box's position for one frame before pressing Interact, since
	/// the hover is what shows the hand icon; three frames then let the pick-up take effect.
	/// </summary>
	static void PickUpBox()
	{
		Mouse(Box.position + Vector3.up * 0.5f);
		EngineHost.RunFrame();
		EngineHost.Press("Interact");
		Frames(3);
	}

	/// <summary>
	/// Finds a drawn HUD label by the upper-cased localized text of a string id; the tests expect
	/// null when that label is not drawn.
	/// </summary>
	static GUIDrawn Button(string id) { return Game.Drawn(LocalizationManager.GetStringResource(id).ToUpper()); }

	/// <summary>
	/// Bob walks off the floor while the camera is checked. After Start it sits exactly at the
	/// player plus positionOffset, and it stays at height 5.5 while the player is at 1.5 after
	/// picking up the box and pressing Interact again. One second into Losing it is zoomed in by
	/// more than 0.3 and centred on Bob, and one second into GameOver it is zoomed back out over
	/// the player.
	/// </summary>
	[Fact]
	public void CameraFollowsThePlayerKeepsItsHeightInPlayThenZoomsOnBobAndOutOnGameOver()
	{
		Start(Void);
		Vector3 offset = Cam.GetComponent<CameraScript>().positionOffset;
		Assert.Equal(Player.position + offset, Cam.transform.position);
		Assert.True(Game.RunUntil(() => WorldState.CurrentState == WorldState.State.Playing, 3f));
		PickUpBox();
		EngineHost.Press("Interact");
		Frames(3);
		Assert.Equal(1.5f, Player.position.y, 1);
		Assert.Equal(5.5f, Cam.transform.position.y);
		// Each zoom is compared with the size sampled when its phase begins, so only the change
		// over the following second counts.
		float zoom = Cam.orthographicSize;
		Assert.True(Game.RunUntil(() => WorldState.CurrentState == WorldState.State.Losing, 5f));
		EngineHost.Run(1f);
		Assert.True(Cam.orthographicSize < zoom - 0.3f);
		Transform bob = GameObject.FindWithTag("Sleepwalker").transform;
		// Only the horizontal position is compared, so the camera's height is free while it
		// follows Bob.
		Assert.True(Flat(Cam.transform.position, bob.position + offset) < 0.1f);
		Assert.True(Game.RunUntil(() => WorldState.CurrentState == WorldState.State.GameOver, 5f));
		zoom = Cam.orthographicSize;
		EngineHost.Run(1f);
		Assert.True(Cam.orthographicSize > zoom + 0.3f);
		Assert.True(Flat(Cam.transform.position, Player.position + offset) < 0.1f);
	}

	/// <summary>
	/// On the first frame the mouse is set but Mouse Move is not held, so the player must turn
	/// within 1 degree toward the target without moving. Holding for half a second must walk it
	/// toward the target with the walk clip playing, and releasing must give Idle and the idle clip
	/// within 0.3 seconds.
	/// </summary>
	[Fact]
	public void HoldingMouseMoveWalksAndTurnsThePlayerTowardTheMouse()
	{
		Start(Calm);
		Animation animation = GameObject.Find("KatSubBobAnimation11").animation;
		Vector3 start = Player.position, target = new Vector3(2, 0, -2);
		// Lifted to the player's height so the cursor is over the target as seen at the player's
		// level; the turn check compares flat directions only.
		Mouse(target + Vector3.up * start.y);
		EngineHost.RunFrame();
		Assert.Equal(start, Player.position);
		Assert.True(Vector3.Angle(Player.forward, Flat(target - start)) < 1f);
		Mouse(target);
		EngineHost.Hold("Mouse Move");
		EngineHost.Run(0.5f);
		Assert.Equal(PlayerState.State.Walking, PlayerState.CurrentState);
		Assert.True(animation.IsPlaying("Subobwalk4legs"));
		// Half a second of walking must cover 2 units when rounded to one decimal, which is about
		// 4 units per second.
		Assert.Equal(2f, Vector3.Distance(start, Player.position), 1);
		Assert.Equal(start.y, Player.position.y, 1);
		Assert.True(Vector3.Angle(Flat(Player.position - start), Flat(target - start)) < 5f);
		EngineHost.Release("Mouse Move");
		EngineHost.Run(0.3f);
		Assert.Equal(PlayerState.State.Idle, PlayerState.CurrentState);
		Assert.True(animation.IsPlaying("Subobidle4legs"));
	}

	/// <summary>
	/// Hovering the box shows the hand icon, and Interact picks the box up, plays the fruit clip,
	/// puts it on layer 11 under the player and draws the rotate hint. At (1, -1) the ghost is
	/// green, and hovering it swaps the hand for the place icon. Placing the box plays fruitPlace,
	/// restores layer 8, the collider and a null parent, and removes the ghost. A cursor away from
	/// both then brings back the plain cursor icon.
	/// </summary>
	[Fact]
	public void InteractPicksUpTheBoxShowsAGreenGhostAndDropsItSnappedToTheGrid()
	{
		Start(Calm);
		Mouse(Box.position + Vector3.up * 0.5f);
		EngineHost.RunFrame();
		Renderer hand = GameObject.Find("HandIcon(Clone)").renderer;
		Assert.True(hand.enabled);
		EngineHost.Press("Interact");
		Frames(3);
		Assert.Equal(PlayerState.InteractingState.PickedUp, PlayerState.CurrentInteractingState);
		Assert.Equal("fruit", Player.audio.clip.name);
		Assert.True(Player.audio.isPlaying);
		Assert.Equal(11, Box.gameObject.layer);
		Assert.Equal(Player, Box.parent);
		Assert.NotNull(Game.Drawn("rotate"));
		WalkTo(1, -1);
		GameObject ghost = GameObject.Find("Ghost(Clone)");
		Assert.Equal("GhostGreen", ghost.renderer.sharedMaterial.name);
		// Only x and z are compared: the ghost must sit on the cell the player walked to.
		Assert.Equal(new Vector2(1, -1), new Vector2(ghost.transform.position.x, ghost.transform.position.z));
		Mouse(ghost.transform.position);
		EngineHost.RunFrame();
		Assert.False(hand.enabled);
		Assert.True(GameObject.Find("PlaceIcon(Clone)").renderer.enabled);
		EngineHost.Press("Interact");
		// Placing takes several frames, so the wait runs until the interacting state is back to
		// Idle, for at most 2 seconds.
		Assert.True(Game.RunUntil(() => PlayerState.CurrentInteractingState == PlayerState.InteractingState.Idle, 2f));
		// The player stopped only within 0.1 of (1, -1), yet the box must be exactly there at
		// height 0.5, so the placement snaps to the cell.
		Assert.Equal(new Vector3(1, 0.5f, -1), Box.position);
		Assert.Null(Box.parent);
		Assert.Equal(8, Box.gameObject.layer);
		Assert.True(Box.collider.enabled);
		Assert.Equal("fruitPlace", Player.audio.clip.name);
		Assert.Equal(1.5f, Player.position.y, 1);
		// A destroyed Unity object converts to false, so this checks that placing removed the
		// ghost.
		Assert.False(ghost);
		Mouse(new Vector3(3, 0, 3));
		EngineHost.RunFrame();
		Assert.True(GameObject.Find("CursorIcon(Clone)").renderer.enabled);
	}

	/// <summary>
	/// Loads level 1 unchanged with the intro round trip shown, so Skip has an intro to cut, and
	/// one frame later the state is PrePlay. Holding the left button on the fastForward control
	/// sets time scale 3 only while it is held. The pause control drops the scale to 0 at once and
	/// shows the in-game menu within half a second. Clicking pauseSelected resumes at 1 and removes
	/// the menu.
	/// </summary>
	[Fact]
	public void HudSkipsTheIntroFastForwardsWhileHeldAndPausesWithTheMenu()
	{
		AutomaticCameraIntroMove.showRoundTrip = true;
		Game.Level(1);
		Assert.True(Game.RunUntil(() => WorldState.CurrentState == WorldState.State.Intro, 3f));
		EngineHost.Press("Skip");
		EngineHost.RunFrame();
		Assert.Equal(WorldState.State.PrePlay, WorldState.CurrentState);
		Assert.True(Game.RunUntil(() => WorldState.CurrentState == WorldState.State.Playing, 10f));
		Rect fastForward = Game.Drawn("fastForward").Rect;
		EngineHost.SetMouse(fastForward.center.x, fastForward.center.y);
		EngineHost.Hold("mouse 0");
		EngineHost.RunFrame();
		Assert.Equal(3f, Time.timeScale);
		Assert.Equal(TimeManager.State.FastForward, TimeManager.CurrentState);
		EngineHost.Release("mouse 0");
		EngineHost.RunFrame();
		Assert.Equal(1f, Time.timeScale);
		Game.Click(Game.Drawn("pause"));
		Assert.Equal(0f, Time.timeScale);
		EngineHost.Run(0.5f);
		Assert.NotNull(Button("IngameMenuRetry"));
		Game.Click(Game.Drawn("pauseSelected"));
		EngineHost.RunFrame();
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Button("IngameMenuRetry"));
	}

	/// <summary>
	/// Empty MainMenu and fall_asleep scenes are registered so the menu's Skip and Main Menu
	/// buttons load something small, and the finally block restores the host's scenes even when an
	/// assertion fails. Each button is clicked in a freshly opened menu, and Retry must reload
	/// level 1 into FadeIn with time running again.
	/// </summary>
	[Fact]
	public void CancelPausesWithRetrySkipMainMenuAndFullScreenEachDoingItsJob()
	{
		Scene("MainMenu", () => { });
		Scene("fall_asleep", () => { });
		try
		{
			Game.Level(1);
			// Taken before Retry, so the reload can be detected by this HUD object having been
			// destroyed.
			GameObject hud = GameObject.Find("HUD");
			OpenMenu();
			Assert.Equal(0f, Time.timeScale);
			Game.Click(Button("IngameMenuFullScreen"));
			Assert.True(Screen.fullScreen);
			// A frame runs between clicks so the menu can draw the button with its changed label
			// before it is looked up.
			EngineHost.RunFrame();
			Game.Click(Button("IngameMenuExitFullScreen"));
			Assert.False(Screen.fullScreen);
			EngineHost.RunFrame();
			Game.Click(Button("IngameMenuRetry"));
			Assert.False(hud);
			Assert.Equal("1 - Level 1", Application.loadedLevelName);
			Assert.Equal(WorldState.State.FadeIn, WorldState.CurrentState);
			Assert.Equal(1f, Time.timeScale);
			OpenMenu();
			Game.Click(Button("IngameMenuSkip"));
			Assert.Equal("fall_asleep", Application.loadedLevelName);
			Game.Level(1);
			OpenMenu();
			Game.Click(Button("IngameMenuMainMenu"));
			Assert.Equal("MainMenu", Application.loadedLevelName);
		}
		finally
		{
			Scenes.Register();
		}
	}

	/// <summary>
	/// Pressing Cancel and waiting 2 seconds must leave the game paused; callers rely on this
	/// before they look up menu buttons.
	/// </summary>
	static void OpenMenu()
	{
		EngineHost.Press("Cancel");
		EngineHost.Run(2f);
		Assert.True(TimeManager.IsPaused);
	}

	/// <summary>
	/// One second after Start, Bob is on a route to destruction: the second light is at 0.6, the
	/// first light's green channel is at 141/255 and the background eye is opaque. Placing the box
	/// at (1, 2) closes the loop. 1.2 seconds after the drop the substate is NonDestructive, the
	/// second light is at 0.3, green is back to 1 and the eye is transparent, all compared to one
	/// decimal.
	/// </summary>
	[Fact]
	public void DangerousRouteTurnsLightsAndBackgroundToDangerAndBlockingItTurnsThemBack()
	{
		Start(Calm, Void, Loop);
		Light light1 = GameObject.Find("Directional light 1").light;
		Material eye = GameObject.Find("bg_eye_open/Cube").renderer.material;
		EngineHost.Run(1f);
		Assert.Equal(WorldState.SubState.OnTheWayToDestruction, WorldState.CurrentSubState);
		Assert.Equal(0.6f, Light2.intensity, 1);
		Assert.Equal(141f / 255f, light1.color.g, 1);
		Assert.Equal(1f, eye.color.a, 1);
		PickUpBox();
		WalkTo(1, 2);
		EngineHost.Press("Interact");
		Assert.True(Game.RunUntil(() => PlayerState.CurrentInteractingState == PlayerState.InteractingState.Idle, 2f));
		EngineHost.Run(1.2f);
		Assert.Equal(WorldState.SubState.NonDestructive, WorldState.CurrentSubState);
		Assert.Equal(0.3f, Light2.intensity, 1);
		Assert.Equal(1f, light1.color.g, 1);
		Assert.Equal(0f, eye.color.a, 1);
	}

	/// <summary>
	/// A Model yaw of 0.01 degrees puts Bob's facing just off an axis; with the bed in place, the
	/// route must still be judged NonDestructive right after Start.
	/// </summary>
	[Fact]
	public void RoutePreviewKeepsToBobsFacingWhenItsAngleIsJustShortOfAnAxis()
	{
		Start(Calm, () => GameObject.Find("Sleepwalker").transform.Find("Model").localRotation = Quaternion.Euler(0, 0.01f, 0));
		Assert.Equal(WorldState.SubState.NonDestructive, WorldState.CurrentSubState);
	}

	/// <summary>
	/// At (0, 0) and at the plank cell (-2, 1) the ghost is red and Interact leaves the box
	/// carried; at (0, 0) the ghost also floats at 0.53, checked to two decimals. At (0, 1) the
	/// ghost turns green. The ghost is found only once, so the same object must be reused from cell
	/// to cell.
	/// </summary>
	[Fact]
	public void PlacementGhostIsRedOverABlockedCellWhereInteractKeepsTheBoxAndGreenOverFreeFloor()
	{
		Start(Calm);
		PickUpBox();
		WalkTo(0, 0);
		GameObject ghost = GameObject.Find("Ghost(Clone)");
		Assert.Equal("GhostRed", ghost.renderer.sharedMaterial.name);
		Assert.Equal(0.53f, ghost.transform.position.y, 2);
		EngineHost.Press("Interact");
		Frames(3);
		Assert.Equal(PlayerState.InteractingState.PickedUp, PlayerState.CurrentInteractingState);
		Assert.Equal(Player, Box.parent);
		// A cell of the plank.
		WalkTo(-2, 1);
		Assert.Equal("GhostRed", ghost.renderer.sharedMaterial.name);
		EngineHost.Press("Interact");
		Frames(3);
		Assert.Equal(Player, Box.parent);
		WalkTo(0, 1);
		Assert.Equal("GhostGreen", ghost.renderer.sharedMaterial.name);
	}

	/// <summary>
	/// With Mouse Move held, the player must not move while the cursor is 0.3 units off it
	/// diagonally or over the pause button. Moving the cursor 150 pixels from the button's centre
	/// lets the walk start.
	/// </summary>
	[Fact]
	public void PlayerStandsStillWithTheMouseOnItsSafeZoneOrOnAHudButton()
	{
		Start(Void);
		Assert.True(Game.RunUntil(() => WorldState.CurrentState == WorldState.State.Playing, 3f));
		Vector3 start = Player.position;
		EngineHost.Hold("Mouse Move");
		Mouse(start + new Vector3(0.3f, 0, -0.3f));
		EngineHost.Run(0.3f);
		Assert.Equal(start, Player.position);
		Rect pause = Game.Drawn("pause").Rect;
		EngineHost.SetMouse(pause.center.x, pause.center.y);
		EngineHost.Run(0.3f);
		Assert.Equal(start, Player.position);
		EngineHost.SetMouse(pause.center.x, pause.center.y - 150);
		EngineHost.Run(0.3f);
		Assert.NotEqual(start, Player.position);
		EngineHost.Release("Mouse Move");
	}

	/// <summary>
	/// A cursor at (-1, 0, -6) leads the player off the floor until it is below height 0 within 3
	/// seconds. The level must then reload by itself, which shows as the old HUD destroyed within 5
	/// seconds, followed by the level name and the FadeIn state.
	/// </summary>
	[Fact]
	public void PlayerWalkingOffTheFloorsEdgeFallsAndBelowMinimumYReloadsTheLevel()
	{
		Start(Calm);
		GameObject hud = GameObject.Find("HUD");
		EngineHost.Hold("Mouse Move");
		Mouse(new Vector3(-1, 0, -6));
		Assert.True(Game.RunUntil(() => Player.position.y < 0f, 3f));
		EngineHost.Release("Mouse Move");
		Assert.True(Game.RunUntil(() => !hud, 5f));
		Assert.Equal("1 - Level 1", Application.loadedLevelName);
		Assert.Equal(WorldState.State.FadeIn, WorldState.CurrentState);
	}

	/// <summary>
	/// After GameOver, Cancel opens the menu without stopping time. Retry, Skip and Main Menu are
	/// drawn, the full-screen button is not, and Retry restarts into FadeIn.
	/// </summary>
	[Fact]
	public void AfterGameOverTheMenuShowsRetrySkipAndMainMenuButNoPause()
	{
		Start(Void);
		Assert.True(Game.RunUntil(() => WorldState.CurrentState == WorldState.State.GameOver, 10f));
		EngineHost.Press("Cancel");
		EngineHost.Run(2f);
		Assert.Equal(1f, Time.timeScale);
		foreach (string id in new[] { "IngameMenuRetry", "IngameMenuSkip", "IngameMenuMainMenu" })
			Assert.NotNull(Button(id));
		Assert.Null(Button("IngameMenuFullScreen"));
		Game.Click(Button("IngameMenuRetry"));
		Assert.Equal(WorldState.State.FadeIn, WorldState.CurrentState);
	}

	/// <summary>
	/// The spotlight and glow intensities are sampled at the start and must rise by more than 0.5
	/// and 1 once Bob is past x = 3.5, while the eye is still idle. 2.5 seconds after Bob is Dead,
	/// the eye animation plays and bloom is 1.6 to one decimal.
	/// </summary>
	[Fact]
	public void BedGlowsAsBobNearsItAndHisDeathRaisesBloomAndPlaysTheEye()
	{
		Start(Void);
		Light spot = GameObject.Find("Spotlight").light;
		GlowEffect glow = Cam.GetComponent<GlowEffect>();
		float intensity = spot.intensity, glowIntensity = glow.glowIntensity;
		Assert.True(Game.RunUntil(() => GameObject.FindWithTag("Sleepwalker").transform.position.x > 3.5f, 6f));
		Assert.True(spot.intensity > intensity + 0.5f);
		Assert.True(glow.glowIntensity > glowIntensity + 1f);
		Assert.False(GameObject.Find("bg_eye_open").animation.isPlaying);
		Assert.True(Game.RunUntil(() => SleepwalkerState.CurrentState == SleepwalkerState.State.Dead, 3f));
		EngineHost.Run(2.5f);
		Assert.True(GameObject.Find("bg_eye_open").animation.isPlaying);
		Assert.Equal(1.6f, Cam.GetComponent<BloomAndLensFlares>().bloomIntensity, 1);
	}

	[Fact]
	public void WalkingThroughTheDoorDimsTheAmbientLightAndLightsTheBed()
	{
		// Builds a minimal door in code: a trigger collider with an audio source, a DoorOpener
		// with no sounds kept from fading, a solid Model child, and a DoorModel grandchild holding
		// a one-second DoorOpen clip, followed by DoorAnimationHandler. The bed moves to z = -20
		// and the door stands at (3, 0.5, 2).
		Start(() =>
		{
			GameObject.Find("Bed").transform.position = new Vector3(3, 0.5f, -20);
			var door = new GameObject("Door");
			door.AddComponent<BoxCollider>().isTrigger = true;
			door.AddComponent<AudioSource>();
			door.AddComponent<DoorOpener>().soundsNotToFade = new string[0];
			var model = new GameObject("Model");
			model.transform.parent = door.transform;
			model.AddComponent<BoxCollider>();
			var doorModel = new GameObject("DoorModel");
			doorModel.transform.parent = model.transform;
			doorModel.AddComponent<Animation>().AddClip(new AnimationClip { name = "DoorOpen", length = 1f }, "DoorOpen");
			door.AddComponent<DoorAnimationHandler>();
			door.transform.position = new Vector3(3, 0.5f, 2);
		});
		// The ambient colour is taken before the Outro. Half a second into Outro its red channel
		// must have dropped by more than 0.01, with the spotlight above 1 and the second
		// directional light below 0.3.
		Color ambient = RenderSettings.ambientLight;
		Assert.True(Game.RunUntil(() => WorldState.CurrentState == WorldState.State.Outro, 5f));
		EngineHost.Run(0.5f);
		Assert.True(RenderSettings.ambientLight.r < ambient.r - 0.01f);
		Assert.True(GameObject.Find("Spotlight").light.intensity > 1f);
		Assert.True(Light2.intensity < 0.3f);
	}
}
