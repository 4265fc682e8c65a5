/*
 * Builds a "Tutorials" scene in code: a camera, a tutorial manager with a bubble prefab and text
 * style, a Box that tutorials follow, five tutorials, triggers for two of them, a lift changer, a
 * voice player and a sticker display. The tests load that scene, step the engine and check that
 * bubbles, voice clips, box highlighting, subtitles and world states move on one tutorial at a
 * time. They also check that lifting the box and putting it back leaves the manager with no
 * tutorials queued.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// The static constructor registers the scene builder before either test calls
	/// Game.Load("Tutorials").
	/// </summary>
	static TutorialTests() { EngineHost.RegisterScene("Tutorials", Tutorials); }

	/// <summary>
	/// Only x is set, so y and z stay zero; the parent is attached before the position is set.
	/// </summary>
	static GameObject Obj(string name, float x = 0, GameObject parent = null)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.position = new Vector3(x, 0, 0);
		return g;
	}

	/// <summary>
	/// Each tutorial's sound is looked up under its own object name, which is why the tests can
	/// compare voice.clip.name with names like "TutorialA".
	/// </summary>
	static Tutorial Tutorial(string name, bool setsState = false, WorldState.State state = WorldState.State.FadeIn)
	{
		var t = Obj(name).AddComponent<Tutorial>();
		// Box must already exist here; the scene creates it before the first call to this helper.
		t.followTarget = GameObject.Find("Box");
		t.soundClip = Scenes.Sound(name);
		t.minLifeTime = 1;
		t.changeStateWhenDone = setsState;
		t.stateWhenDone = state;
		return t;
	}

	static void Tutorials()
	{
		var camera = Obj("Main Camera", 0);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		var manager = Obj("TutorialManager");
		manager.AddComponent<AudioSource>().playOnAwake = false;
		var bubble = Obj("Bubble");
		Obj("Model", 0, bubble).AddComponent<MeshRenderer>();
		manager.AddComponent<TutorialManager>().bubblePrefab = EngineHost.MakePrefab(bubble);
		manager.GetComponent<TutorialManager>().style = new GUIStyle { font = new Font() };
		Obj("Box", 3).AddComponent<MeshRenderer>();
		var a = Tutorial("TutorialA", true, WorldState.State.Intro);
		a.textureName = "TutorialPickup";
		a.subtitleName = "NextDream";
		a.highlightTargets = new[] { GameObject.Find("Box") };
		var b = Tutorial("TutorialB", true, WorldState.State.PrePlay);
		var lift = GameObject.Find("Box").AddComponent<TutorialLiftStateChanger>();
		lift.destroyOnPlace = false;
		lift.onPlaceSpawnTutorial = Tutorial("TutorialE").gameObject;
		var jafar = Obj("Jafar").AddComponent<PlayJafarVoice>();
		jafar.firstTutorial = Tutorial("TutorialC").gameObject;
		jafar.secondTutorial = Tutorial("TutorialD").gameObject;
		// A and B each get a trigger object named "Trigger" plus the tutorial's name that points
		// back at it.
		foreach (Tutorial t in new[] { a, b })
		{
			var trigger = Obj("Trigger" + t.name);
			trigger.AddComponent<BoxCollider>().isTrigger = true;
			trigger.AddComponent<TutorialStateChanger>().tutorial = t.gameObject;
		}
		var player = Obj("Player");
		player.tag = "Player";
		player.AddComponent<BoxCollider>();
		player.AddComponent<Rigidbody>();
		var sticker = Obj("Sticker", -3);
		Obj("Model", -3, sticker).AddComponent<MeshRenderer>();
		sticker.AddComponent<StickerDisplay>().onShowTutorialObject = a.gameObject;
		sticker.GetComponent<StickerDisplay>().onHideTutorialObject = b.gameObject;
	}

	[Fact]
	public void TutorialsShowOneAtATime()
	{
		Game.Load("Tutorials");
		EngineHost.Run(0.25f);
		// Checks the bubble's scale partway between 0.2 and 0.8 after a quarter second.
		Assert.InRange(GameObject.Find("Bubble(Clone)").transform.localScale.x, 0.2f, 0.8f);
		AudioSource voice = GameObject.Find("TutorialManager").audio;
		Assert.True(voice.isPlaying && voice.clip.name == "TutorialA");
		Assert.InRange(GameObject.Find("Sticker").transform.Find("Model").renderer.material.color.a, 0.1f, 0.9f);
		Material box = GameObject.Find("Box").renderer.material;
		var flicker = new HashSet<float>();
		// Over 60 frames the highlighted box's red channel must take exactly two distinct values.
		for (int i = 0; i < 60; i++)
		{
			EngineHost.RunFrame();
			flicker.Add(box.color.r);
		}
		Assert.Equal(2, flicker.Count);
		Assert.NotNull(Game.Drawn(LocalizationManager.GetStringResource("NextDream")));
		EngineHost.Run(0.6f);
		Assert.Null(GameObject.Find("Bubble(Clone)"));
		Assert.Equal(WorldState.State.Intro, WorldState.CurrentState);
		// Once tutorial A has gone, the box's red channel is back at 1.
		Assert.Equal(1f, box.color.r);
		Assert.Equal("TutorialB", voice.clip.name);
		EngineHost.Run(1.3f);
		Assert.Equal(WorldState.State.PrePlay, WorldState.CurrentState);
		Assert.Null(GameObject.Find("Sticker"));
		// TutorialC is expected to be loaded exactly when the fall-asleep sound has not yet
		// played.
		Assert.Equal(!LevelSelection.fallAsleepSoundPlayed, GameObject.Find("TutorialC").GetComponent<Tutorial>().isLoaded);
	}

	[Fact]
	public void PlacingALiftedBlockBackQueuesItsTutorialOnce()
	{
		Game.Load("Tutorials");
		Transform box = GameObject.Find("Box").transform;
		// One frame with the box raised by one unit, then one frame back down, counts as a lift
		// followed by a placement.
		EngineHost.RunFrame();
		box.position += Vector3.up;
		EngineHost.RunFrame();
		box.position -= Vector3.up;
		Assert.True(Game.RunUntil(() => !TutorialManager.Instance.HasTutorials, 15f));
	}
}
