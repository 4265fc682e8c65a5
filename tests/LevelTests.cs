/*
 * Plays world 1's first level, started as the menus start it, and checks its course from fade-in
 * through play to the win screen. Each test begins with Game.Level(1), advances game time with
 * Game.RunUntil or EngineHost.Run, and asserts world and player states, positions and animations
 * at each stage.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
	static Transform Bob { get { return GameObject.FindWithTag("Sleepwalker").transform; } }
	static Transform Player { get { return GameObject.FindWithTag("Player").transform; } }

	[Fact]
	public void LevelStartsWithFadeIntroSpawnPauseAndPlay()
	{
		// Turns on the camera intro's round trip, so the test can see the zoom and the camera
		// move.
		AutomaticCameraIntroMove.showRoundTrip = true;
		Game.Level(1);
		Assert.Equal("1 - Level 1", Application.loadedLevelName);
		Assert.Equal(WorldState.State.FadeIn, WorldState.CurrentState);
		Assert.True(Game.RunUntil(() => WorldState.CurrentState == WorldState.State.Intro, 1.5f));
		float zoom = Camera.main.orthographicSize;
		Vector3 camera = Camera.main.transform.position;
		EngineHost.Run(1f);
		// One second into the intro, the camera has zoomed in.
		Assert.True(Camera.main.orthographicSize < zoom);
		Assert.True(Game.RunUntil(() => WorldState.CurrentState == WorldState.State.PrePlay, 10f));
		Assert.NotEqual(camera, Camera.main.transform.position);
		EngineHost.Run(0.3f);
		Assert.Equal(PlayerState.State.Spawning, PlayerState.CurrentState);
		// While spawning, the player is still high above the level.
		Assert.True(Player.position.y > 1.5f);
		Assert.True(Game.RunUntil(() => WorldState.CurrentState == WorldState.State.ShortPause, 2f));
		// By the short pause, the player has landed at (-1, 0.5, 0) and Bob stands at the origin
		// cell.
		Assert.Equal(new Vector3(-1, 0.5f, 0), Player.position);
		Assert.Equal(Vector3.up * Scenes.BobHeight, Bob.position);
		Assert.True(Game.RunUntil(() => WorldState.CurrentState == WorldState.State.Playing, 3f));
		EngineHost.Run(0.5f);
		Assert.True(Bob.position.z > 0.5f);
	}

	[Fact]
	public void BobWalksForwardAndTurnsRightAtTheWall()
	{
		Game.Level(1);
		Assert.True(Game.RunUntil(() => WorldState.CurrentState == WorldState.State.Playing, 15f));
		Animation bob = GameObject.Find("bob-animated").animation;
		Assert.True(bob.IsPlaying("BobWalk"));
		Assert.True(Game.RunUntil(() => bob.IsPlaying("BobColliding"), 2f));
		// The wall stops Bob at z = 2, where the colliding clip starts.
		Assert.Equal(2f, Bob.position.z);
		EngineHost.Run(0.3f);
		Assert.Equal(2f, Bob.position.z);
		// He stays at z = 2 and then walks toward +x, which is a right turn.
		Assert.True(Bob.position.x > 0.5f);
	}

	[Fact]
	public void BobInBedWinsThePlayerJumpsIntoHisHeadAndNextDreamGoesOn()
	{
		Game.Level(1);
		Assert.True(Game.RunUntil(() => WorldState.CurrentState == WorldState.State.YouWin, 20f));
		Assert.Equal(WorldState.SubState.NonDestructive, WorldState.CurrentSubState);
		Assert.True(bedAnimationPlaying());
		Assert.True(LevelInformation.GetLevel(1, 1).IsCompleted);
		Assert.True(Game.RunUntil(() => PlayerState.CurrentState == PlayerState.State.Despawning, 3f));
		Assert.True(Game.RunUntil(() => Game.Drawn(LocalizationManager.GetStringResource("NextDream")) != null, 3f));
		// The player stands on top of Bob's collider, within 0.1, as he despawns into Bob's head.
		Assert.True(Vector3.Distance(new Vector3(Bob.position.x, Bob.collider.bounds.max.y, Bob.position.z), Player.position) < 0.1f);
		Game.Click(Game.Drawn(LocalizationManager.GetStringResource("NextDream")));
		// Clicking "NextDream" starts the fade-out at once, and the loading scene follows within 3
		// seconds.
		Assert.Equal(WorldState.State.FadeOut, WorldState.CurrentState);
		Assert.True(Game.RunUntil(() => Application.loadedLevelName == "fall_asleep", 3f));
	}

	/// <summary>
	/// The win check looks for the BobFallOnBed clip on "bob-animated".
	/// </summary>
	static bool bedAnimationPlaying()
	{
		return GameObject.Find("bob-animated").animation.IsPlaying("BobFallOnBed");
	}
}
