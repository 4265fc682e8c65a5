/*
 * Runs the pause menu and the end-of-level button bars with immediate-mode GUI. The Cancel button
 * toggles the pause menu, which sets TimeManager.MenuPause and disables the cursor through
 * MouseCursorScript. On GameOver, a retry, skip and main-menu row slides up after deathFadeDelay.
 * Once the player has despawned, a single button starts the fade to the loading screen. All rects
 * are rebuilt from screen percentages on each draw, with a slide offset measured in real time from
 * startTime, so the motion runs while game time is paused.
 */
using UnityEngine;

public class IngameMenu : Script
{
	public AudioClip[] buttonSounds;
	public GUIStyle buttonStyle = new GUIStyle(){alignment = TextAnchor.MiddleCenter, fontSize = 84};
	public Texture background;
	public float backgroundHeight = 8.431967f;
	public float fadeTime = 2;

	public Vector2 resumeSize = new Vector2(16f, 8);
	public Vector2 retrySize = new Vector2(11f, 8);
	public Vector2 skipSize = new Vector2(7f, 8);
	public Vector2 mainMenuSize = new Vector2(18f, 8);
	public Vector2 fullScreenSize = new Vector2(18f, 8);
	public Vector2 endGameSize = new Vector2(25, 10);
	public Vector2 shadowOffset = new Vector2(0.3f,0.3f);

	public float spacing = 2f;
	public float textTopOffset = 63.2f;
	public float BackGroundTopOffset = 69.2f;

	public float resumeBottomWidth = 70f;
	public Color selectedColor;
	public float fadeOffset = 40f;
	public float deathFadeDelay = 1f;

	private GUIStyle buttonSelectedStyle;
	private GUIStyle buttonShadowStyle;

	private Rect internalTopResumeRect;
	private Rect internalBottomResumeRect;
	private Rect internalRetryRect;
	private Rect internalSkipRect;
	private Rect internalMainMenuRect;
	private Rect internalFullScreenRect;
	private Rect internalEndGameRect;
	private Rect internalMenuBackGround;

	public AudioSource cameraWooshSource;
	public AudioSource buttonSource;

	private PlayerDespawnController despawn;
	private bool showMenu;
	private bool fadeMenu;
	private bool waitMenu;
	private float startTime;
	private float waitUntill;
	private MouseCursorScript mouseCursor;
	
	public bool MenuShown { get { return showMenu;}}
	
	void CalculateRects(bool isMenu)
	{
		float retryStart;
		// Slide progress in real time. With fadeTime 2 and fadeOffset 40, Lerp gives 20 after one
		// second, so the row sits 20 percent below its place; Lerp clamps to 0 after two seconds.
		float fadeOffsetPercentage = (Time.realtimeSinceStartup - startTime) / fadeTime;
		if (isMenu)
		{
			// Centres the row. The menu defaults sum to 11+2+7+2+18+2+18 = 60, so the row starts
			// at 20; the game-over row sums to 40 and starts at 30.
			retryStart = (100 - (retrySize.x + spacing + skipSize.x + spacing + mainMenuSize.x + spacing + fullScreenSize.x))*0.5f;
		}
		else
		{
			retryStart = (100 - (retrySize.x + spacing + skipSize.x + spacing + mainMenuSize.x))*0.5f;
		}
		
		// An invisible area above the row, used as a resume target in the pause menu.
		internalTopResumeRect = GUIScaleUtility.GetRectFromPercentage(0, 0, 101, textTopOffset);
		
		internalRetryRect = GUIScaleUtility.GetRectFromPercentage(retryStart, textTopOffset + Mathf.Lerp(fadeOffset,0,fadeOffsetPercentage), retrySize);
		internalSkipRect = GUIScaleUtility.GetRectFromPercentage(retryStart + retrySize.x + spacing, textTopOffset + Mathf.Lerp(fadeOffset,0,fadeOffsetPercentage), skipSize);
		internalMainMenuRect = GUIScaleUtility.GetRectFromPercentage(retryStart + retrySize.x + spacing + skipSize.x + spacing, textTopOffset + Mathf.Lerp(fadeOffset,0,fadeOffsetPercentage), mainMenuSize);
		
		if (isMenu)
		{
			internalFullScreenRect = GUIScaleUtility.GetRectFromPercentage(retryStart + retrySize.x + spacing + skipSize.x + spacing + mainMenuSize.x + spacing, textTopOffset + Mathf.Lerp(fadeOffset,0,fadeOffsetPercentage), fullScreenSize);
		}
		
		float resumeBottomTop = GetButtonBottom(isMenu);
		// A second resume area runs from the bottom of the tallest button to past the screen
		// bottom, resumeBottomWidth wide.
		internalBottomResumeRect = GUIScaleUtility.GetRectFromPercentage(0, resumeBottomTop, resumeBottomWidth, 100 - resumeBottomTop + 1);
		
		internalEndGameRect = GUIScaleUtility.GetRectFromPercentage(50 - endGameSize.x*0.5f, textTopOffset + Mathf.Lerp(fadeOffset,0,fadeOffsetPercentage), endGameSize);
	}

	float GetButtonBottom(bool isMenu)
	{
		// Tallest button height plus textTopOffset, without the slide offset; the defaults give 8
		// + 63.2 = 71.2.
		float result = Mathf.Max(new float[]{retrySize.y,skipSize.y,mainMenuSize.y});
		if (isMenu)
		{
			result = Mathf.Max(result,fullScreenSize.y);
		}
		
		return (result+textTopOffset);
	}

	void Awake () 
	{
		buttonShadowStyle = new GUIStyle(buttonStyle) { normal = new GUIStyleState() { textColor = Color.black} };
		buttonSelectedStyle = new GUIStyle(buttonStyle) { normal = new GUIStyleState() { textColor = selectedColor } };
		
		internalEndGameRect = GUIScaleUtility.GetRectFromPercentage(50 - endGameSize.x*0.5f, textTopOffset, endGameSize);

		internalMenuBackGround = GUIScaleUtility.GetRectFromPercentage(0, BackGroundTopOffset, 101, backgroundHeight);

		showMenu = false;
		fadeMenu = false;
		waitMenu = false;
		mouseCursor = (MouseCursorScript)GetComponent(typeof(MouseCursorScript));
		// Requires an object tagged Player in the scene; its PlayerDespawnController decides when
		// the end-of-level button appears.
		despawn = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerDespawnController>();
	}
	
	void Update()
	{
		if (Input.GetButtonDown("Cancel"))
		{
			// ShowMenu declines during GameOver or YouWin outside the credits level, so Cancel
			// then does nothing.
			ToggleMenu();
		}
	}

	void OnGUI()
	{
		GUIScaleUtility.Update();
		DrawEndGame();
		DrawMenu();
	}

	void DrawMenu()
	{
        bool isGameOver = WorldState.CurrentState == WorldState.State.GameOver;
		
		// The first GameOver pass sets the delay deadline once. When real time reaches it, the
		// slide start is stamped and fadeMenu is set, so the row stays hidden until then.
		if (isGameOver && !waitMenu)
		{
			waitUntill = Time.realtimeSinceStartup + deathFadeDelay;
			waitMenu = true;
		}
		
		if (waitMenu && !fadeMenu && Time.realtimeSinceStartup >= waitUntill)
		{
			startTime = Time.realtimeSinceStartup;
			fadeMenu = true;
		}
		
		// Because && binds tighter than ||, this returns when no menu is open outside game over,
		// or during game over before the slide begins.
		if (!showMenu && !isGameOver || isGameOver && !fadeMenu)
		{
			return;
		}
		
		// Game over uses the three-button row; the pause menu adds the full-screen button.
		CalculateRects(!isGameOver);
		
		if (isGameOver)
		{
			bool mouseContained = DrawRectsContainMouse();
			// The cursor flag follows the pointer, written only when it changes.
			if  (mouseContained && !mouseCursor.CursorDisabledByMenu) mouseCursor.CursorDisabledByMenu = true;
			else if (!mouseContained && mouseCursor.CursorDisabledByMenu) mouseCursor.CursorDisabledByMenu = false;
			DrawButtons();
		}
		else DrawButtonsMenu();
	}

	public void ShowMenu()
	{
		// Refused during GameOver or YouWin unless the credits level is loaded. Opening restamps
		// startTime so the row slides in again.
		if ((WorldState.CurrentState == WorldState.State.GameOver || WorldState.CurrentState == WorldState.State.YouWin) && !LevelSelection.IsCredits) return;
		
		startTime = Time.realtimeSinceStartup;
		TimeManager.MenuPause = true;
		showMenu = true;
		mouseCursor.CursorDisabledByMenu = true;
	}
	public void CloseMenu()
	{
		TimeManager.MenuPause = false;
		showMenu = false;
		mouseCursor.CursorDisabledByMenu = false;
	}

	void ToggleMenu()
	{
		if (showMenu)
		{
			CloseMenu();
		}
		else
		{
			ShowMenu();
		}
	}

	void DrawButtonsMenu()
	{
		// In the credits level the menu pauses the game but draws no buttons, so it closes through
		// Cancel or the HUD pause button.
		if (LevelSelection.IsCredits) return;
		DrawButtons();
		
		var fullScreenString = (ScreenManager.IsFullScreen ? LocalizationManager.GetStringResource("IngameMenuExitFullScreen") : LocalizationManager.GetStringResource("IngameMenuFullScreen")).ToUpper();
		
		if (GUI.Button(internalFullScreenRect, fullScreenString, ButtonStyleByRect(internalFullScreenRect)))
		{
			buttonSource.clip = buttonSounds[Random.Range(0, buttonSounds.Length)];
			buttonSource.Play();
			ScreenManager.ToggleFullScreen();
		}
		
		// The two empty buttons cover the screen above and below the row, so a click outside the
		// buttons resumes.
		if (GUI.Button(internalTopResumeRect, string.Empty, buttonStyle))
		{
			buttonSource.clip = buttonSounds[Random.Range(0, buttonSounds.Length)];
			buttonSource.Play();
			CloseMenu();
		}
		
		if (GUI.Button(internalBottomResumeRect, string.Empty, buttonStyle))
		{
			buttonSource.clip = buttonSounds[Random.Range(0, buttonSounds.Length)];
			buttonSource.Play();
			CloseMenu();
		}
	}
	
	void DrawEndGame()
	{
		// Drawn only after the player has despawned, outside the credits level and before
		// fade-out. fadeMenu is shared with DrawMenu, so a slide already started there is not
		// restarted.
		if (LevelSelection.IsCredits || despawn == null || !despawn.playerDespawned || WorldState.CurrentState == WorldState.State.FadeOut) return;
		
		if (!fadeMenu) 
		{
			startTime = Time.realtimeSinceStartup;
			fadeMenu = true;
		}
		
		CalculateRects(true);
		
		// That named level shows the FinalDream text; every other level shows NextDream.
		var buttonString = Application.loadedLevelName == "12 - Filler 3" ? LocalizationManager.GetStringResource("FinalDream") : LocalizationManager.GetStringResource("NextDream");
		
		DrawBackground();
		
		if (GUI.Button(internalEndGameRect, buttonString, internalEndGameRect.Contains(GUIScaleUtility.GetMousePosition()) ? buttonSelectedStyle : buttonStyle))
		{
			buttonSource.clip = buttonSounds[Random.Range(0, buttonSounds.Length)];
			buttonSource.Play();
			cameraWooshSource.Play();
			// The fade-out state and the SceneFader target together send the game to the loading
			// screen.
			WorldState.SetState(WorldState.State.FadeOut);
			Camera.mainCamera.transform.FindChild("SceneFade").GetComponent<SceneFader>().load = SceneFader.Load.LoadingScreen;
		}
	}
	
	void DrawButtons() 
	{
		DrawBackground();

		if (GUI.Button(internalRetryRect, LocalizationManager.GetStringResource("IngameMenuRetry").ToUpper(), ButtonStyleByRect(internalRetryRect)))
		{
			buttonSource.clip = buttonSounds[Random.Range(0, buttonSounds.Length)];
			buttonSource.Play();
			// Closing first clears MenuPause and the cursor flag before the level changes.
			CloseMenu();
			LevelSelection.ReloadLevel();
		}
		
		if (GUI.Button(internalSkipRect, LocalizationManager.GetStringResource("IngameMenuSkip").ToUpper(), ButtonStyleByRect(internalSkipRect)))
		{
			buttonSource.clip = buttonSounds[Random.Range(0, buttonSounds.Length)];
			buttonSource.Play();
			CloseMenu();
			LevelSelection.GoToLoadingScreen();
		}
		
		if (GUI.Button(internalMainMenuRect, LocalizationManager.GetStringResource("IngameMenuMainMenu").ToUpper(), ButtonStyleByRect(internalMainMenuRect)))
		{
			buttonSource.clip = buttonSounds[Random.Range(0, buttonSounds.Length)];
			buttonSource.Play();
			CloseMenu();
			LevelSelection.LoadMainMenu();
		}
	}

	void DrawBackground()
	{
		float fadeOffsetPercentage = (Time.realtimeSinceStartup - startTime) / fadeTime;
		// The background slides with the same offset as the buttons and is drawn 105 percent wide.
		internalMenuBackGround = GUIScaleUtility.GetRectFromPercentage(0, BackGroundTopOffset + Mathf.Lerp(fadeOffset,0,fadeOffsetPercentage), 105, backgroundHeight);
		GUI.DrawTexture(internalMenuBackGround, background);
	}

	GUIStyle ButtonStyleByRect(Rect rect)
	{
		if (rect.Contains(GUIScaleUtility.GetMousePosition()))
		{
			return buttonSelectedStyle;
		}
		
		return buttonStyle;
	}

	bool DrawRectsContainMouse()
	{
		var mousePosition = GUIScaleUtility.GetMousePosition();
		
		return internalRetryRect.Contains(mousePosition) || internalSkipRect.Contains(mousePosition) || internalMainMenuRect.Contains(mousePosition);
	}
}
