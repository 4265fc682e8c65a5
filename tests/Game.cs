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
