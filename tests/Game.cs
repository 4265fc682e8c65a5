// The tests' handle on the game: the example host's scenes, loaded fresh for each test.
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Game
{
	/// <summary>
	/// Registers the scenes before any test can load one.
	/// </summary>
	static Game() { Scenes.Register(); }

	// A fresh start: no saved progress, and none kept in memory by LevelInformation.
	public static void Load(string scene)
	{
		PlayerPrefs.DeleteAll();
		// Clears the private static cache through reflection; if the field is renamed, GetField
		// returns null and this line throws.
		typeof(LevelInformation).GetField("Levels", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		EngineHost.LoadScene(scene);
	}

	// Starts a level of world 1 as the menus do, with no progress saved.
	public static void Level(int level)
	{
		PlayerPrefs.DeleteAll();
		LevelSelection.LoadLevel(1, level);
		EngineHost.RunFrame();
	}

	// Runs frames until the condition holds, for at most the given seconds.
	public static bool RunUntil(System.Func<bool> condition, float seconds)
	{
		// Checks before each frame, so no frames run if the condition already holds or seconds is
		// zero.
		for (float t = 0f; t < seconds && !condition(); t += EngineHost.FrameLength) EngineHost.RunFrame();
		return condition();
	}

	public static GUIDrawn Drawn(string text)
	{
		// Exact text match; gives null if nothing with that text was drawn this frame.
		return GUI.Drawn.FirstOrDefault(d => d.Text == text);
	}

	public static void Click(GUIDrawn item)
	{
		// Clicks the item's centre, then runs one frame so the click is handled.
		EngineHost.Click(item.Rect.center.x, item.Rect.center.y);
		EngineHost.RunFrame();
	}
}
