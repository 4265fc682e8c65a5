/*
 * Builds small scenes in code and checks quality switching with its FPS display, music
 * cross-fading and fading, and sounds fired from animation frames or after a delay. The static
 * constructor registers each scene builder with the engine host once for the class. Each test
 * loads one of those scenes by name, advances time and reads state back through GameObject.Find.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class QualityTests
{
	static QualityTests()
	{
		EngineHost.RegisterScene("Quality", Quality);
		EngineHost.RegisterScene("MusicSafe", () => Music(false, false));
		EngineHost.RegisterScene("MusicDanger", () => Music(true, false));
		EngineHost.RegisterScene("MusicDeath", () => Music(false, true));
		EngineHost.RegisterScene("Sounds", Sounds);
	}

	/// <summary>
	/// Parents first and then sets the world position, so y is a world height even for children.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, float y = 0)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.position = new Vector3(0, y, 0);
		return g;
	}

	static void Quality()
	{
		var camera = Obj("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<BloomAndLensFlares>();
		camera.AddComponent<NoiseEffect>();
		camera.AddComponent<SSAOEffect>();
		Obj("Sparks").AddComponent<ParticleEmitter>();
		GameObject.Find("Sparks").AddComponent<Emitter>();
		var quality = Obj("Quality");
		quality.AddComponent<GUIText>();
		quality.AddComponent<QualityManager>();
		Obj("FPS", quality).AddComponent<GUIText>();
		GameObject.Find("FPS").AddComponent<FPSCounter>();
	}

	/// <summary>
	/// Reads the enabled flags in a fixed order: bloom, noise, SSAO, then the Sparks particle
	/// emitter; the tests compare whole arrays in that order.
	/// </summary>
	static bool[] Effects()
	{
		GameObject camera = GameObject.Find("Main Camera");
		return new[] { camera.GetComponent<BloomAndLensFlares>().enabled, camera.GetComponent<NoiseEffect>().enabled,
			camera.GetComponent<SSAOEffect>().enabled, GameObject.Find("Sparks").particleEmitter.enabled };
	}

	/// <summary>
	/// The scene starts with only SSAO off. After Alpha1 the Quality text reports bloom, and after
	/// Alpha2 to Alpha5 all four flags have flipped; Alpha6 selects Beautiful with everything on.
	/// Half a second of normal frames reads 60.00 FPS, while 60 frames of 0.1 seconds read 10.00
	/// FPS (1 / 0.1) and drop the level to Good, which restores the starting set.
	/// </summary>
	[Fact]
	public void KeysToggleEffectsAndLowFpsSuggestsLowerQuality()
	{
		Game.Load("Quality");
		EngineHost.RunFrame();
		Assert.Equal(new[] { true, true, false, true }, Effects());
		EngineHost.Press("Alpha1");
		EngineHost.RunFrame();
		Assert.Contains("Bloom (2): True", GameObject.Find("Quality").guiText.text);
		foreach (string key in new[] { "Alpha2", "Alpha3", "Alpha4", "Alpha5" })
		{
			EngineHost.Press(key);
			EngineHost.RunFrame();
		}
		Assert.Equal(new[] { false, false, true, false }, Effects());
		EngineHost.Press("Alpha6");
		EngineHost.RunFrame();
		Assert.Equal(QualityLevel.Beautiful, QualitySettings.currentLevel);
		Assert.Equal(new[] { true, true, true, true }, Effects());
		EngineHost.Run(0.5f);
		Assert.StartsWith("60.00 FPS", GameObject.Find("FPS").guiText.text);
		for (int i = 0; i < 60; i++) EngineHost.RunFrame(0.1f);
		Assert.StartsWith("10.00 FPS", GameObject.Find("FPS").guiText.text);
		Assert.Equal(QualityLevel.Good, QualitySettings.currentLevel);
		Assert.Equal(new[] { true, true, false, true }, Effects());
	}

	/// <summary>
	/// Lays out Bob at height 1.2 over a floor 300 units deep, or only 1 deep when gap is set, next
	/// to a looping music source at pitch 0.5 with light and dark clips. whale adds a TrainWhale
	/// trigger at Bob's height. Only gap adds a tutorial manager, a tutorial that follows Bob and
	/// sets the world to Playing when done, and a TutorialStateChanger trigger at Bob's height for
	/// colliders tagged Sleepwalker.
	/// </summary>
	static void Music(bool gap, bool whale)
	{
		var music = Obj("Music");
		music.AddComponent<AudioSource>().pitch = 0.5f;
		music.audio.loop = true;
		music.AddComponent<WorldMusicPlayer>().sounds = new[] { Scenes.Sound("light"), Scenes.Sound("dark") };
		Obj("Floor").AddComponent<BoxCollider>().transform.localScale = new Vector3(1, 1, gap ? 1 : 300);
		var bob = Obj("Bob", null, 1.2f);
		bob.tag = "Sleepwalker";
		Obj("Model", bob, 1.2f);
		bob.AddComponent<BoxCollider>();
		bob.AddComponent<Rigidbody>();
		bob.AddComponent<SleepwalkerState>();
		bob.AddComponent<SleepwalkerPathRenderer>();
		if (whale) Obj("Whale", null, 1.2f).AddComponent<BoxCollider>().isTrigger = true;
		if (whale) GameObject.Find("Whale").AddComponent<TrainWhale>();
		if (!gap) return;
		var manager = Obj("TutorialManager");
		manager.AddComponent<AudioSource>();
		manager.AddComponent<TutorialManager>().style = new GUIStyle { font = new Font() };
		var tutorial = Obj("Tutorial").AddComponent<Tutorial>();
		tutorial.followTarget = bob;
		tutorial.minLifeTime = 0;
		tutorial.changeStateWhenDone = true;
		tutorial.stateWhenDone = WorldState.State.Playing;
		var trigger = Obj("Trigger", null, 1.2f);
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		trigger.AddComponent<TutorialStateChanger>().tutorial = tutorial.gameObject;
		trigger.GetComponent<TutorialStateChanger>().tagOfCollider = "Sleepwalker";
	}

	/// <summary>
	/// Sums the volumes of the playing sources under Music, optionally only those whose clip has
	/// the given name; stopped sources add nothing, so a finished fade reads 0.
	/// </summary>
	static float Volume(string clip = null)
	{
		return GameObject.Find("Music").GetComponentsInChildren<AudioSource>()
			.Where(s => s.isPlaying && (clip == null || s.clip.name == clip)).Sum(s => s.volume);
	}

	/// <summary>
	/// MusicSafe runs for 0.2 seconds before MusicDanger loads. Half a second later light is
	/// between 0.3 and 0.7. At 1.25 seconds dark is at least 0.1 yet 0.3 below light. At 2.25
	/// seconds dark is at 1, light is silent and the world is Playing. Every music source with a
	/// clip ends at TimeManager.Pitch rather than the 0.5 set in the scene.
	/// </summary>
	[Fact]
	public void MusicCrossFadesToDarkOnTheWayToDestruction()
	{
		Game.Load("MusicSafe");
		EngineHost.Run(0.2f);
		Game.Load("MusicDanger");
		EngineHost.Run(0.5f);
		Assert.InRange(Volume("light"), 0.3f, 0.7f);
		EngineHost.Run(0.75f);
		Assert.InRange(Volume("dark"), 0.1f, Volume("light") - 0.3f);
		EngineHost.Run(1f);
		Assert.Equal(1f, Volume("dark"));
		Assert.Equal(0f, Volume("light"));
		Assert.Equal(WorldState.State.Playing, WorldState.CurrentState);
		Assert.All(GameObject.Find("Music").GetComponentsInChildren<AudioSource>().Where(s => s.clip != null), s => Assert.Equal(TimeManager.Pitch, s.pitch));
	}

	/// <summary>
	/// With the whale trigger at Bob's height, Bob is Dead by 1.25 seconds; the total volume then
	/// falls by at least 0.3 in half a second and reaches 0 half a second later.
	/// </summary>
	[Fact]
	public void MusicFadesOutWhenBobDies()
	{
		Game.Load("MusicDeath");
		EngineHost.Run(1.25f);
		Assert.Equal(SleepwalkerState.State.Dead, SleepwalkerState.CurrentState);
		float early = Volume();
		EngineHost.Run(0.5f);
		Assert.InRange(Volume(), 0.1f, early - 0.3f);
		EngineHost.Run(0.5f);
		Assert.Equal(0f, Volume());
	}

	/// <summary>
	/// Builds an object with an AudioSource that does not play on awake and a one-second clip in
	/// the given wrap mode, set as the default and also registered by name. An AnimationTrigger
	/// sends message at the given frame.
	/// </summary>
	static GameObject Animated(string name, string clip, WrapMode mode, int frame, string message)
	{
		var g = Obj(name);
		g.AddComponent<AudioSource>().playOnAwake = false;
		var animation = g.AddComponent<Animation>();
		animation.clip = new AnimationClip { name = clip, length = 1, wrapMode = mode };
		animation.AddClip(animation.clip, clip);
		var trigger = g.AddComponent<AnimationTrigger>();
		trigger.targetAnimationClip = clip;
		trigger.triggerFrames = new[] { frame };
		trigger.targetFunctionName = message;
		return g;
	}

	static void Sounds()
	{
		Animated("Walker", "Walk", WrapMode.Loop, 15, "PlayStepSound").AddComponent<AnimationEvents>().stepSounds = new[] { Scenes.Sound("step1"), Scenes.Sound("step2") };
		Animated("Bumper", "Bump", WrapMode.Once, 6, "PlayRandom").AddComponent<SoundScript>().audioClips = new[] { Scenes.Sound("bump") };
		var door = Obj("Door");
		door.AddComponent<AudioSource>().clip = Scenes.Sound("creak");
		door.audio.playOnAwake = false;
		// The creak does not play on awake, so it can only start through SoundDelay's one-second
		// wait.
		door.AddComponent<SoundDelay>().wait = 1;
	}

	/// <summary>
	/// By 0.2 seconds the bump from frame 6 of the one-shot clip is playing but no step is. By 0.3
	/// seconds both Walker sources play step clips, and the door stays silent until some time
	/// before 1.1 seconds. Over 240 more frames, the highest step pitch seen must stay between 1
	/// and 1.2.
	/// </summary>
	[Fact]
	public void StepAndDelayedSoundsPlay()
	{
		Game.Load("Sounds");
		EngineHost.Run(0.2f);
		AudioSource[] steps = GameObject.Find("Walker").GetComponentsInChildren<AudioSource>();
		Assert.False(steps[0].isPlaying);
		Assert.Equal("bump", GameObject.Find("Bumper").audio.clip.name);
		Assert.True(GameObject.Find("Bumper").audio.isPlaying);
		EngineHost.Run(0.1f);
		// Walker was built with one AudioSource, so the second one was added during play, before
		// the array was taken at 0.2 seconds.
		Assert.Equal(2, steps.Length);
		Assert.All(steps, s => Assert.True(s.isPlaying && s.clip.name.StartsWith("step")));
		Assert.False(GameObject.Find("Door").audio.isPlaying);
		EngineHost.Run(0.8f);
		Assert.True(GameObject.Find("Door").audio.isPlaying);
		float pitch = 0;
		for (int i = 0; i < 240; i++)
		{
			EngineHost.RunFrame();
			pitch = Mathf.Max(pitch, steps.Max(s => s.pitch));
		}
		Assert.InRange(pitch, 1f, 1.2f);
	}
}
