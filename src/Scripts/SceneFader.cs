/*
 * Draws a full-screen fade texture at GUI depth -100 with an alpha that starts at 1. While not
 * fading out, alpha falls by 1/fadeTime per second, and reaching 0 during FadeIn sets the world to
 * Intro. Once the world is in FadeOut or ForceFadeOut is called, fadingOut stays set and alpha
 * climbs back to 1. From then on each Update calls LoadScene, which picks the next level, loading
 * screen or main menu by load.
 */
using UnityEngine;

public class SceneFader : Script
{
	public enum Load
	{
		NextLevel,
		LoadingScreen,
		MainMenu
	}

	public Load load = Load.NextLevel;
	public Texture fadeTexture;
	public float fadeTime = 1f;

	private float alpha;
	private bool fadingOut;

	void Start()
	{
		alpha = 1f;
	}

	void Update()
	{
		if(WorldState.CurrentState == WorldState.State.FadeOut)
		{
			fadingOut = true;
		}

		if(!fadingOut)
		{
			if(alpha > 0f)
			{
				alpha = Mathf.Max(0f, alpha - Time.deltaTime / fadeTime);

				if(alpha == 0f && WorldState.CurrentState == WorldState.State.FadeIn)
				{
					WorldState.SetState(WorldState.State.Intro);
				}
			}
		}
		else if(alpha < 1f)
		{
			alpha = Mathf.Min(1f, alpha + Time.deltaTime / fadeTime);
		}
		else
		{
			LoadScene();
		}
	}

	public void ForceFadeOut()
	{
		fadingOut = true;
	}

	void LoadScene()
	{
		switch(load)
		{
			case Load.NextLevel:
				LevelSelection.LoadNextLevel();
				break;
			case Load.LoadingScreen:
				LevelSelection.GoToLoadingScreen();
				break;
			case Load.MainMenu:
				LevelSelection.LoadMainMenu();
				break;
		}
	}

	void OnGUI()
	{
		if(alpha <= 0f)
		{
			return;
		}

		GUIScaleUtility.Update();
		GUI.depth = -100;

		Color oldColor = GUI.color;
		GUI.color = GUI.color.ReplaceA(alpha);
		GUI.DrawTexture(GUIScaleUtility.GetRectFromPercentage(0, 0, 100, 100), fadeTexture);
		GUI.color = oldColor;
	}
}
