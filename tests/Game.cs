// The tests' handle on the game: the example host's scenes, loaded fresh for each test.
using System.Linq;
using UnityEngine;

public static class Game
{
	static Game() { Scenes.Register(); }

	public static void Load(string scene)
	{
		PlayerPrefs.DeleteAll();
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
		for (float t = 0f; t < seconds && !condition(); t += EngineHost.FrameLength) EngineHost.RunFrame();
		return condition();
	}

	public static GUIDrawn Drawn(string text)
	{
		return GUI.Drawn.FirstOrDefault(d => d.Text == text);
	}

	public static void Click(GUIDrawn item)
	{
		EngineHost.Click(item.Rect.center.x, item.Rect.center.y);
		EngineHost.RunFrame();
	}
}
