// The menu scenes: the main menu, the world and level select menu, the loading screen and the credits.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterMenus()
	{
		EngineHost.RegisterScene("MainMenu", MainMenuScene);
		EngineHost.RegisterScene("WorldSelect", WorldSelectScene);
		EngineHost.RegisterScene("fall_asleep", FallAsleepScene);
		EngineHost.RegisterScene("End Scene", EndScene);
	}

	/// <summary>
	/// With no fader name only a tagged camera is made. Given one, a SceneFader of that name with
	/// the black texture is parented to the camera and keeps its default NextLevel load.
	/// </summary>
	static Camera MenuCamera(string fader = null)
	{
		var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.camera;
		if (fader == null) return camera;
		var sceneFader = new GameObject(fader).AddComponent<SceneFader>();
		sceneFader.fadeTexture = Texture("black");
		sceneFader.transform.parent = camera.transform;
		return camera;
	}

	/// <summary>
	/// Each clip is 1 second long. An endEvent is added at time 1, the clip's length, so that
	/// function is called as the clip ends.
	/// </summary>
	static AnimationClip MenuClip(string name, string endEvent = null)
	{
		var clip = new AnimationClip { name = name, length = 1f };
		if (endEvent != null) clip.AddEvent(new AnimationEvent { time = clip.length, functionName = endEvent });
		return clip;
	}

	static void MainMenuScene()
	{
		MenuCamera().orthographic = true;
		var models = new GameObject("ModelContainer");
		var eye = new GameObject("mainmenu_eye", typeof(AudioSource)).AddComponent<Animation>();
		eye.transform.parent = models.transform;
		// The eye's default clip is eyeOpen, also added under that name so it can be played by
		// name like eyeClose.
		eye.clip = MenuClip("eyeOpen");
		eye.AddClip(eye.clip, "eyeOpen");
		eye.AddClip(MenuClip("eyeClose"), "eyeClose");
		var sphere = new GameObject("EyeSphere", typeof(Animation), typeof(EyeFollowCurser));
		sphere.transform.parent = models.transform;
		// OpenEnded fires at the end of OpenEyeSphere and ClosingEnded at the end of
		// CloseEyeSphere, on the object that carries EyeFollowCurser.
		sphere.animation.AddClip(MenuClip("OpenEyeSphere", "OpenEnded"), "OpenEyeSphere");
		sphere.animation.AddClip(MenuClip("CloseEyeSphere", "ClosingEnded"), "CloseEyeSphere");

		var menu = new GameObject("MainMenuGUI", typeof(AudioSource)).AddComponent<MainMenuGUI>();
		menu.playRect = new Rect(50, 80, 20, 15);
		menu.creditsRect = new Rect(20, 80, 20, 10);
		menu.fullScreenRect = new Rect(80, 80, 20, 10);
		menu.levelStyle = new GUIStyle { alignment = TextAnchor.MiddleCenter, fontSize = 40 };
		menu.selectedColor = new Color(1f, 0.8f, 0.3f);
		menu.completedLevel = Texture("completedLevel");
		menu.incompleteLevel = Texture("incompleteLevel");
		menu.lockedLevel = Texture("lockedLevel");
		// Twelve textures, level1 to level12, with level1 at index 0.
		menu.levelTextures = Enumerable.Range(1, 12).Select(i => Texture("level" + i)).ToArray();
		menu.backTexture = Texture("back");
		menu.backSelectedTexture = Texture("backSelected");
		// The AudioSource added to the eye object through typeof above.
		menu.eyeAudioSource = eye.audio;
		menu.openEyeSound = Sound("openEye");
		menu.closeEyeSound = Sound("closeEye");
		menu.buttonSounds = new[] { Sound("button1"), Sound("button2") };
	}

	static void WorldSelectScene()
	{
		var menu = new GameObject("MainMenu").AddComponent<MainMenu>();
		menu.titleGUIStyle = new GUIStyle { alignment = TextAnchor.MiddleCenter, fontSize = 60 };
		menu.buttonStyle = new GUIStyle { alignment = TextAnchor.MiddleCenter, fontSize = 30 };
	}

	static void FallAsleepScene()
	{
		MenuCamera("SceneFader");
		new GameObject("stargate front", typeof(MeshRenderer)).renderer.sharedMaterial = new Material { name = "stargate" };
		new GameObject("Point light", typeof(Light));
		new GameObject("LevelTimedChanger").AddComponent<LevelTimedChanger>();
	}

	static void EndScene()
	{
		// The camera stands 10 units behind the origin, looking along +z with its default
		// rotation.
		MenuCamera("SceneFade").transform.position = new Vector3(0f, 0f, -10f);
		var credits = new GameObject("Credits").AddComponent<Credits3D>();
		credits.titlePrefab = EngineHost.MakePrefab(new GameObject("CreditTitle", typeof(TextMesh)));
		credits.namePrefab = EngineHost.MakePrefab(new GameObject("CreditName", typeof(TextMesh)));
		credits.welletixLogo = new GameObject("WelletixLogo", typeof(MeshRenderer));
		var team = new GameObject("TeamLogo").AddComponent<TeamLogo>();
		team.waitAnimation = 1f;
		team.waitFade = 6f;
		team.fadeTime = 2f;
		// The logo model and its light are children of TeamLogo; the TeamLogo clip is set but does
		// not play automatically.
		var model = new GameObject("Model", typeof(MeshRenderer), typeof(Animation));
		model.animation.clip = MenuClip("TeamLogo");
		model.animation.playAutomatically = false;
		model.transform.parent = team.transform;
		new GameObject("Logo light", typeof(Light)).transform.parent = team.transform;
		credits.teamLogo = team.gameObject;
	}
}
