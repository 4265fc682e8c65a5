/*
 * Drives the menu scenes through drawn GUI items, checking what they show and where each click
 * leads. Tests start from Game.Load, which clears saved and in-memory progress, or seed progress
 * through PlayerPrefs first. Clicks go through Game.Click and then wait one more frame, and fades
 * are waited out with EngineHost.Run. Later tests call LevelSelection, LevelInformation and
 * LocalizationManager directly to check scene routing, saved progress and text lookup.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static string L(string id) { return LocalizationManager.GetStringResource(id); }

	static void Click(string text)
	{
		// Game.Click already runs one frame, and the extra frame here lets the click's effects
		// appear in GUI.Drawn.
		Game.Click(Game.Drawn(text));
		EngineHost.RunFrame();
	}

	/// <summary>
	/// The labels of the drawn buttons, in drawing order.
	/// </summary>
	static string[] Buttons() { return GUI.Drawn.Where(d => d.Kind == "Button").Select(d => d.Text).ToArray(); }

	static string Saved(params int[] states)
	{
		// Builds the saved progress string for world 1's 12 levels, filling with 0 after the given
		// states. For example, Saved(3, 1) gives "1-1=3;1-2=1;1-3=0;…;1-12=0".
		return string.Join(";", Enumerable.Range(1, 12).Select(i => "1-" + i + "=" + (i <= states.Length ? states[i - 1] : 0)));
	}

	static void ChooseLevelInMainMenu(int level)
	{
		EngineHost.RunFrame();
		Click(L("MenuPlay"));
		// Each 1.1 s wait lets a menu fade finish before the next click.
		EngineHost.Run(1.1f);
		Click("level" + level);
		EngineHost.Run(1.1f);
		Assert.Equal("fall_asleep", Application.loadedLevelName);
	}

	[Fact]
	public void IntroFadesThenEnglishFlagSetsLanguageAndLoadsMainMenu()
	{
		Game.Load(Scenes.First);
		EngineHost.Run(0.2f);
		// Partway through the fade-in, the credit line's alpha lies between 0.1 and 0.9.
		Assert.InRange(Game.Drawn("Produced by WELLETIX").Alpha, 0.1f, 0.9f);
		EngineHost.Run(1.5f);
		Assert.Null(Game.Drawn("Produced by WELLETIX"));
		EngineHost.Run(1f);
		Assert.Equal(1f, Game.Drawn("englishFlag").Alpha);
		// Danish is set first, so the click has to change the language to English.
		LocalizationManager.CurrentLanguage = LocalizationManager.Language.Danish;
		Game.Click(Game.Drawn("englishFlag"));
		Assert.Equal(LocalizationManager.Language.English, LocalizationManager.CurrentLanguage);
		Assert.Equal(Scenes.First, Application.loadedLevelName);
		EngineHost.Run(0.6f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void MainMenuShowsLevelsByProgressAndGoesThroughLoadingScreenToAnUnlockedOne()
	{
		Game.Load("MainMenu");
		// Level 1 is saved as state 3 and level 2 as state 1, and the string is stored before the
		// first frame draws the menu.
		PlayerPrefs.SetString("LevelInformation", Saved(3, 1));
		EngineHost.RunFrame();
		Assert.Equal(new[] { L("MenuPlay"), L("MenuFullScreen"), L("MenuCredits") }, Buttons());
		Click(L("MenuPlay"));
		EngineHost.Run(1.1f);
		// Level 1 shows the completed icon in its slot, and unlocked level 2 shows its number.
		Assert.Equal(Game.Drawn("level1").Rect, Game.Drawn("completedLevel").Rect);
		Assert.Equal(Game.Drawn("level2").Rect, Game.Drawn("2").Rect);
		// The other 10 of the 12 levels show as locked.
		Assert.Equal(10, GUI.Drawn.Count(d => d.Text == "lockedLevel"));
		Click("level3");
		// Clicking locked level 3 starts no fade, so level 1 keeps full alpha.
		Assert.Equal(1f, Game.Drawn("level1").Alpha);
		Click("back");
		EngineHost.Run(1.1f);
		ChooseLevelInMainMenu(2);
		// About eleven seconds on the loading screen lead into the chosen level.
		EngineHost.Run(11.1f);
		Assert.Equal("2 - Level 2", Application.loadedLevelName);
	}

	[Fact]
	public void WorldSelectListsWorldsAndLevelsLoadsAnUnlockedLevelAndBackGoesUp()
	{
		Game.Load("WorldSelect");
		EngineHost.RunFrame();
		Click("Select World");
		Assert.Equal(new[] { "World 1", "Back" }, Buttons());
		Click("World 1");
		Assert.Equal(Enumerable.Range(1, 12).Select(i => i.ToString()).Append("Back"), Buttons());
		Click("Back");
		Assert.Equal(new[] { "World 1", "Back" }, Buttons());
		Click("Back");
		Assert.NotNull(Game.Drawn("Select World"));
		Click("Select World");
		Click("World 1");
		// Level 2 is locked here, so clicking it leaves the scene unchanged. Level 1 then loads at
		// once.
		Click("2");
		Assert.Equal("WorldSelect", Application.loadedLevelName);
		Game.Click(Game.Drawn("1"));
		Assert.Equal("1 - Level 1", Application.loadedLevelName);
	}

	[Fact]
	public void LoadingScreenFadesTheStargateAndOnAKeyFadesOutToTheChosenLevel()
	{
		Game.Load("MainMenu");
		ChooseLevelInMainMenu(1);
		EngineHost.Run(5f);
		// About five seconds in, the stargate's alpha and the light's intensity both lie near 0.5.
		Assert.InRange(GameObject.Find("stargate front").renderer.material.color.a, 0.45f, 0.55f);
		Assert.InRange(GameObject.Find("Point light").light.intensity, 0.45f, 0.55f);
		EngineHost.Press("Space");
		EngineHost.Run(0.5f);
		// Half a second after the key press, the black overlay is about half opaque.
		Assert.InRange(Game.Drawn("black").Alpha, 0.4f, 0.6f);
		EngineHost.Run(0.6f);
		Assert.Equal("1 - Level 1", Application.loadedLevelName);
	}

	[Fact]
	public void AfterALevelTheLoadingScreenGoesToTheNextLevelAndUnlocksIt()
	{
		Game.Load("MainMenu");
		ChooseLevelInMainMenu(1);
		EngineHost.Run(11.1f);
		Assert.Equal("1 - Level 1", Application.loadedLevelName);
		// Level 2 stays locked until the loading screen after level 1 sends the player on to it.
		Assert.False(LevelInformation.GetLevel(1, 2).IsUnlocked);
		EngineHost.LoadScene("fall_asleep");
		EngineHost.Run(11.1f);
		Assert.Equal("2 - Level 2", Application.loadedLevelName);
		Assert.True(LevelInformation.GetLevel(1, 2).IsUnlocked);
		// Both levels now hold state 1 in the saved string.
		Assert.Equal(Saved(1, 1), PlayerPrefs.GetString("LevelInformation"));
	}

	[Fact]
	public void DanishFlagGivesDanishMainMenu()
	{
		Game.Load(Scenes.First);
		LocalizationManager.CurrentLanguage = LocalizationManager.Language.English;
		EngineHost.Run(2.7f);
		Game.Click(Game.Drawn("danishFlag"));
		EngineHost.Run(0.6f);
		// One more frame after the fade, so the main menu's buttons are drawn.
		EngineHost.RunFrame();
		Assert.Equal(new[] { "Spil", "Fuld skærm", "Rulletekster" }, Buttons());
	}

	[Fact]
	public void FullScreenButtonTogglesFullScreenAtTheBestResolutionAndBack()
	{
		Game.Load("MainMenu");
		EngineHost.RunFrame();
		Click(L("MenuFullScreen"));
		Assert.True(Screen.fullScreen);
		// Full screen uses the last listed resolution, and leaving it returns to the current
		// resolution's width.
		Assert.Equal(Screen.resolutions.Last().width, Screen.width);
		Click(L("MenuExitFullScreen"));
		Assert.False(Screen.fullScreen);
		Assert.Equal(Screen.currentResolution.width, Screen.width);
		Assert.NotNull(Game.Drawn(L("MenuFullScreen")));
	}

	[Fact]
	public void CreditsLayLinesUnderEachOtherScrollUpAndEndInTheMainMenu()
	{
		Game.Load("MainMenu");
		EngineHost.RunFrame();
		Click(L("MenuCredits"));
		Assert.Equal("End Scene", Application.loadedLevelName);
		float[] y = Object.FindObjectsOfType(typeof(TextMesh)).Select(t => ((TextMesh)t).transform.position.y).ToArray();
		// The credits scene has 44 text meshes, placed strictly top-down, with the first two 2.5
		// apart.
		Assert.Equal(44, y.Length);
		Assert.Equal(y.OrderByDescending(v => v), y);
		Assert.Equal(2.5f, y[0] - y[1], 3);
		EngineHost.Run(1f);
		// After one second, the title has risen 10 above its start.
		Assert.Equal(y[0] + 10f, GameObject.Find("CreditTitle(Clone)").transform.position.y, 1);
		EngineHost.Run(12f);
		Assert.Equal("End Scene", Application.loadedLevelName);
		EngineHost.Run(1.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ExitCreditsFadesOutToTheMainMenuAtOnce()
	{
		Game.Load("End Scene");
		EngineHost.RunFrame();
		EngineHost.Press("ExitCredits");
		EngineHost.Run(1.1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void LevelListIsReadWhole()
	{
		Game.Load("MainMenu");
		LevelSelection.World world = Assert.Single(LevelSelection.GetWorldNames());
		Assert.Equal(("World 1", 1), (world.Name, world.Number));
		Assert.Equal(Enumerable.Range(1, 12), world.Levels.Select(l => l.ID));
		Assert.Equal("1 - Level 1", world.Levels[0].Name);
		Assert.Equal("12 - Filler 3", world.Levels[11].Name);
	}

	[Fact]
	public void LevelSelectionGoesToTheRightScenesAndUnlocksWhatItLoads()
	{
		Game.Load("MainMenu");
		// World 1 has 12 levels, so level 13 is refused.
		Assert.False(LevelSelection.LoadLevel(1, 13));
		Assert.True(LevelSelection.LoadLevel(1, 3));
		EngineHost.RunFrame();
		Assert.Equal("3 - Level 3", Application.loadedLevelName);
		Assert.True(LevelInformation.GetLevel(1, 3).IsUnlocked);
		Assert.True(LevelSelection.LoadNextLevel());
		EngineHost.Run(0.1f);
		LevelSelection.ReloadLevel();
		EngineHost.RunFrame();
		// Reloading restarts level 4, and its time since load is back to 0.
		Assert.Equal(("4 - Level 4", 0f), (Application.loadedLevelName, Time.timeSinceLevelLoad));
		LevelSelection.GoToLoadingScreen();
		EngineHost.RunFrame();
		Assert.Equal("fall_asleep", Application.loadedLevelName);
		LevelSelection.LoadLevel(1, 12);
		EngineHost.RunFrame();
		// Level 12 has no next level, and the loading screen sends the player to the credits
		// scene.
		Assert.False(LevelSelection.LoadNextLevel());
		LevelSelection.GoToLoadingScreen();
		EngineHost.RunFrame();
		Assert.Equal("End Scene", Application.loadedLevelName);
		LevelSelection.LoadMainMenu();
		EngineHost.RunFrame();
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ProgressIsSavedInPlayerPrefsAndReadBack()
	{
		Game.Load("MainMenu");
		Assert.True(LevelInformation.GetLevel(1, 1).IsUnlocked);
		Assert.False(LevelInformation.GetLevel(1, 2).IsUnlocked);
		LevelInformation.GetLevel(1, 1).State = LevelInformation.ProgressionState.Completed;
		LevelInformation.GetLevel(1, 2).Unlock();
		LevelInformation.GetLevel(1, 3).SetTried();
		string saved = PlayerPrefs.GetString("LevelInformation");
		// The saved string matches: completed gives 3, unlocked gives 1 and tried gives 2, with
		// the rest 0.
		Assert.Equal(Saved(3, 1, 2), saved);
		Game.Load("MainMenu");
		// Progress is cleared again and then restored from the string alone, so the states must be
		// read back from PlayerPrefs.
		PlayerPrefs.SetString("LevelInformation", saved);
		Assert.Equal(new[] { 3, 1, 2, 0 }, Enumerable.Range(1, 4).Select(i => (int)LevelInformation.GetLevel(1, i).State));
	}

	[Fact]
	public void LocalizationGivesTheCurrentLanguageOrDefaultsAndSwitchesInTurn()
	{
		Game.Load("MainMenu");
		LocalizationManager.CurrentLanguage = LocalizationManager.Language.Spanish;
		// The lowercase id still finds the Spanish text.
		Assert.Equal("Jugar", L("menuplay"));
		LocalizationManager.SwitchLanguage();
		// Switching goes from Spanish to English, and the next switch goes to Danish.
		Assert.Equal(("Play", LocalizationManager.Language.English), (L("MenuPlay"), LocalizationManager.CurrentLanguage));
		LocalizationManager.SwitchLanguage();
		Assert.Equal("Spil", L("MenuPlay"));
		// Unknown ids give "UNAVAILABLE" for text and "DefaultTexture" for textures.
		Assert.Equal("UNAVAILABLE", L("NoSuchText"));
		Assert.Equal("TutorialPickup", LocalizationManager.GetTextureResource("TutorialPickup").name);
		Assert.Equal("DefaultTexture", LocalizationManager.GetTextureResource("NoSuchTexture").name);
	}
}
