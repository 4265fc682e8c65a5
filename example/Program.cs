// The game's start: the host's part of the engine. It registers the scenes, loads the first one and runs frames,
// each line of its input being one thing the player does (see README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	// The first scene is the build's first, or the one named by the first argument.
	public static void Main(string[] args)
	{
		Scenes.Register();
		EngineHost.LoadScene(args.Length > 0 ? args[0] : Scenes.First);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string argument = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "mouse": EngineHost.SetMouse(Number(argument, 0), Number(argument, 1)); break;
				case "click": EngineHost.Click(Number(argument, 0), Number(argument, 1)); break;
				case "press": EngineHost.Press(argument); break;
				case "hold": EngineHost.Hold(argument); break;
				case "release": EngineHost.Release(argument); break;
				case "wait": EngineHost.Run(Number(argument, 0)); break;
				default: Console.WriteLine("unknown: " + line); continue;
			}
			if (words[0] != "wait") EngineHost.RunFrame();
			Print();
		}
	}

	static float Number(string text, int index)
	{
		return float.Parse(text.Split(' ')[index], CultureInfo.InvariantCulture);
	}

	static void Print()
	{
		Console.WriteLine("[" + Application.loadedLevelName + "] " + WorldState.CurrentState);
		foreach (GUIDrawn d in GUI.Drawn.Where(d => d.Alpha > 0f && !string.IsNullOrEmpty(d.Text)))
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} \"{1}\" at {2:0},{3:0} {4:0}x{5:0}",
				d.Kind, d.Text, d.Rect.x, d.Rect.y, d.Rect.width, d.Rect.height));
	}
}
