// The game's scenes, built in code as the engine would load them from the project, with blank placeholder art.
using UnityEngine;

public static partial class Scenes
{
	public const string First = "LanguageSelection";

	public static void Register()
	{
		EngineHost.RegisterScene(First, LanguageSelectionScene);
		foreach (LevelSelection.World world in LevelSelection.GetWorldNames())
			foreach (LevelSelection.Level level in world.Levels)
				EngineHost.RegisterScene(level.Name, LevelScene);
		RegisterMenus();
	}

	// A blank placeholder for a texture of the project.
	public static Texture2D Texture(string name)
	{
		return new Texture2D(1, 1) { name = name };
	}

	// A blank placeholder for a sound of the project.
	public static AudioClip Sound(string name)
	{
		return new AudioClip { name = name, length = 1f };
	}

	static void LanguageSelectionScene()
	{
		var selection = new GameObject("LanguageSelection").AddComponent<LanguageSelection>();
		selection.gameObject.AddComponent<AudioSource>();
		selection.buttonSounds = new[] { Sound("button1"), Sound("button2") };
		selection.danishFlag = Texture("danishFlag");
		selection.danishFlagSelected = Texture("danishFlagSelected");
		selection.englishFlag = Texture("englishFlag");
		selection.englishFlagSelected = Texture("englishFlagSelected");
		selection.welletixLogo = Texture("welletixLogo");
	}
}
