/*
 * Runs the main menu scene: play, full-screen and credits buttons over animated models, plus a
 * level grid that fades in and out. Two loops drive it. Update moves the models down or up a
 * little each frame depending on state, and OnGUI draws that state's buttons and runs the grid
 * fade, keyed on levelFading and startTime. Play closes the eye and switches to the grid with a
 * fade-in, Back fades the grid out and reopens the eye, and choosing an unlocked level fades the
 * other buttons and then calls LevelSelection.GoToLoadingScreen once.
 */
using UnityEngine;

public class MainMenuGUI : Script 
{

    public enum MainMenuState 
    {
        MainMenu,
        LevelSelection
    };
    public MainMenuState state { get; set; }

    /// <summary>
    /// Sub-state of the level grid; level and back buttons accept input only while it is None.
    /// </summary>
    enum LevelFading
    {
        None,
        FadeIn,
        FadeOut,        //FadeOut from LevelSelection to MainMenu
        LevelSelected   //FadeOut from LevelSelection to level
    }

    private LevelFading levelFading;
    /// <summary>
    /// Latch that stops GoToLoadingScreen from being called again on later frames after the
    /// fade-out ends.
    /// </summary>
    private bool levelLoading;

    private GUIStyle playSelectedTextStyle;
    private GUIStyle creditsSelectedTextStyle;
    private GUIStyle fullScreenSelectedTextStyle;

    public GUIStyle playTextStyle = new GUIStyle { alignment = TextAnchor.MiddleCenter, fontSize = 50 };
    public GUIStyle creditsTextStyle = new GUIStyle { alignment = TextAnchor.MiddleCenter, fontSize = 30 };
    public GUIStyle fullScreenTextStyle = new GUIStyle { alignment = TextAnchor.MiddleCenter, fontSize = 30 };
    public float levelsFadeIn = 1.0f;
    public float levelsFadeBack = 1.0f;
    public float levelsFadeOut = 1.0f;

    public Rect playRect = new Rect(50, 80, 50, 20);
    public Rect creditsRect = new Rect(20, 80, 50, 20);
    public Rect fullScreenRect = new Rect(80, 80, 50, 20);
    public Rect backRect = new Rect(10, 80, 30, 20);

    public int levelColumnCount = 6;
    public float levelButtonHorizontalMargin = 20;
    public float levelButtonTopMargin = 20;
    public float levelButtonEndMargin = 20;
    public float levelButtonSpacing = 2;


    int rows;
    int columns;
    LevelSelection.World[] WorldNames;
    int selectedWorld;
    bool calculatedRows;


    public GUIStyle levelStyle;
    GUIStyle levelStyleSelected;
    public Texture2D completedLevel;
    public Texture2D incompleteLevel;
    public Texture2D lockedLevel;
    public Color selectedColor;
    public Texture2D [] levelTextures;

    private Rect internalPlayRect;
    private Rect internalCreditsRect;
    private Rect internalFullScreenRect;
    private Rect internalBackRect;
    private string playText;
    private string creditsText;

    public Texture backTexture;
    public Texture backSelectedTexture;

    public AudioSource eyeAudioSource;
    public AudioClip openEyeSound;
    public AudioClip closeEyeSound;
    public AudioClip[] buttonSounds;
    private Animation eyeAnimation;

    private GameObject models;
    /// <summary>
    /// Fraction of the hide movement done, stepped by progressionSpeed per frame. A full hide takes
    /// about 1000 frames and moves the models about 100 units along their local down.
    /// </summary>
    private float progression = 0;
    private float progressionSpeed = 0.001f;
    private Vector3 hideTranslation = Vector3.down * 0.1f;

    EyeFollowCurser eyeFollow;

    private float startTime;

    /// <summary>
    /// World number and level ID of the clicked level, kept until its fade-out finishes.
    /// </summary>
    private int chosenWorld;
    private int chosenLevel;

    void Start()
    {
        // Each selected style copies its base style but gets a fresh normal state, so only the
        // text color is set in that state.
        levelStyleSelected = new GUIStyle(levelStyle)
        {
            normal = new GUIStyleState
            {
                textColor = selectedColor
            }
        };
        creditsSelectedTextStyle = new GUIStyle(creditsTextStyle)
        {
            normal = new GUIStyleState
            {
                textColor = selectedColor
            }
        };

        playSelectedTextStyle = new GUIStyle(playTextStyle)
        {
            normal = new GUIStyleState
            {
                textColor = selectedColor
            }
        };

        fullScreenSelectedTextStyle = new GUIStyle(fullScreenTextStyle)
        {
            normal = new GUIStyleState
            {
                textColor = selectedColor
            }
        };


        Screen.showCursor = true;

        WorldNames = LevelSelection.GetWorldNames();

        internalPlayRect = GUIScaleUtility.GetRectFromPercentage(playRect);
        internalCreditsRect = GUIScaleUtility.GetRectFromPercentage(creditsRect);
        internalFullScreenRect = GUIScaleUtility.GetRectFromPercentage(fullScreenRect);
        internalBackRect = GUIScaleUtility.GetRectFromPercentage(backRect);

        playText = LocalizationManager.GetStringResource("MenuPlay");
		creditsText = LocalizationManager.GetStringResource("MenuCredits");

        // These objects must exist in the scene; GameObject.Find returns null otherwise and the
        // chained call throws.
        eyeAnimation = GameObject.Find("mainmenu_eye").GetComponent<Animation>();

        models = GameObject.Find("ModelContainer");

        levelFading = LevelFading.None;
        levelLoading = false;

        eyeFollow = GameObject.Find("EyeSphere").GetComponentInChildren<EyeFollowCurser>();
		// A missing follower is only logged, and Start goes on.
		if (eyeFollow == null) {
			Debug.LogError("EyeFollowCurser was not found");
		}

        StartAnimations();
    }

    private void StartAnimations()
    {
        Animation[] anims = models.GetComponentsInChildren<Animation>();
        foreach (Animation a in anims)
        {
            a.Play();
        }
    }

    void Update()
    {
        HandleState();
    }

    private void HandleState()
    {
        switch (state)
        {
	        case MainMenuState.MainMenu:
	            ShowModels();
	            break;
	        case MainMenuState.LevelSelection:
	            HideModels();
	            break;
        }
    }

    /// <summary>
    /// Both movers stop at the progression bounds; because they run once per Update, the speed
    /// depends on frame rate.
    /// </summary>
    private void ShowModels()
    {
        if (progression > 0.0f)
        {
            models.transform.Translate(-hideTranslation);
            progression -= progressionSpeed;
        }
    }

    private void HideModels()
    {
        if (progression < 1.0f)
        {
            models.transform.Translate(hideTranslation);
            progression += progressionSpeed;
        }
    }

    void OnGUI()
    {
        GUIScaleUtility.Update();
        switch (state)
        {
	        case MainMenuState.MainMenu:
	            PlayButton();
                FullScreenButton();
                CreditsButton();
	            break;
	        case MainMenuState.LevelSelection:
	            LevelButtons();
	            BackButton();
	            break;
        }
    }

    void LevelButtons()
    {
        if (GUIScaleUtility.ScreenChanged)
        {
            calculatedRows = false;
        }
        if (!calculatedRows)
        {
            CalculateRows();
        }

        // Full opacity unless a fade is running.
        float alpha = 1.0f;
        switch (levelFading)
        {
        case LevelFading.FadeIn:
            // Goes from 0 to 1 over levelsFadeIn seconds, e.g. 0.5 s in with the default 1.0 gives
            // 0.5.
            alpha = (Time.time - startTime) / levelsFadeIn;
            if (alpha >= 1.0f)
            {
                levelFading = LevelFading.None;
            }

            break;
        case LevelFading.FadeOut:
            // Back fade. When it reaches 0 the main menu returns and the eye opens with its sound.
            alpha = 1.0f - (Time.time - startTime) / levelsFadeBack;
            if (alpha <= 0.0f)
            {
                levelFading = LevelFading.None;
                state = MainMenuState.MainMenu;
                eyeFollow.SetState(EyeFollowCurser.MainMenuStates.RecordAnimationOpen);
                eyeAnimation.Play("eyeOpen");
				eyeAudioSource.clip = openEyeSound;
				eyeAudioSource.Play();
            }           
            break;
        case LevelFading.LevelSelected:
            // levelFading stays LevelSelected after loading starts, so the buttons stay disabled.
            alpha = 1.0f - (Time.time - startTime) / levelsFadeOut;
            if (!levelLoading && alpha <= 0.0f)
            {
                levelLoading = true;
                LevelSelection.GoToLoadingScreen(chosenWorld, chosenLevel);
                
            }
            break;
        }

        // With margins 20 and spacing 2 across 6 columns, width is (100 - 40 - 10) / 6 ≈ 8.33.
        // With 12 levels in 2 rows, height is (100 - 20 - 20 - 2) / 2 = 29.
        float width = (100 - levelButtonHorizontalMargin * 2 - levelButtonSpacing * (columns - 1)) / columns;
        float height = (100 - levelButtonTopMargin - levelButtonEndMargin - levelButtonSpacing * (rows - 1)) / rows;

        Vector2 mousePosition = GUIScaleUtility.GetMousePosition();

        for (int i = 0; i < WorldNames[selectedWorld].Levels.Length; ++i)
        {
            LevelInformation levelInfo = LevelInformation.GetLevel(WorldNames[selectedWorld].Number, WorldNames[selectedWorld].Levels[i].ID);


            // With those numbers, level i = 7 lands in column 1, row 1: x ≈ 10.33 + 20 = 30.33 and
            // y = 31 + 20 = 51.
            Rect r = GUIScaleUtility.GetRectFromPercentage(
                (i % levelColumnCount) * (width + levelButtonSpacing) + levelButtonHorizontalMargin,
                (i / columns) * (height + levelButtonSpacing) + levelButtonTopMargin,
                width,
                height);

            // The chosen level keeps full opacity while the rest fade out.
            if (levelFading == LevelFading.LevelSelected &&
                WorldNames[selectedWorld].Number == chosenWorld &&
                WorldNames[selectedWorld].Levels[i].ID == chosenLevel)
            {
                GUI.color = GUI.color.ReplaceA(1.0f);
            }
            else
            {
                GUI.color = GUI.color.ReplaceA(alpha);
            }

            // The hover style applies only when no fade is running.
            if (LevelButton(r, levelInfo, levelFading == LevelFading.None
                && r.Contains(mousePosition) ? levelStyleSelected : levelStyle))
            {
                Audio.clip = buttonSounds[Random.Range(0, buttonSounds.Length)];
                Audio.Play();
                chosenWorld = WorldNames[selectedWorld].Number;
                chosenLevel = WorldNames[selectedWorld].Levels[i].ID;

                startTime = Time.time;
                levelFading = LevelFading.LevelSelected;
            }
        }
    }

    private bool LevelButton(Rect positionRect, LevelInformation levelInformation, GUIStyle textStyle)
    {
        // Level IDs start at 1, so ID 3 uses levelTextures[2]; IDs with no texture draw none.
        int levelIndex = levelInformation.LevelID - 1;
        if (levelIndex >= 0 && levelIndex < levelTextures.Length)
        {
            GUI.Label(positionRect, levelTextures[levelIndex], textStyle);
        }

        Texture2D levelBackground;
        if (levelInformation.IsCompleted)
        {
            levelBackground = completedLevel;
        }
        else
        {
            levelBackground = incompleteLevel;
        }
        // IMGUI draws in call order: the level texture first, then this background, then the
        // number or lock on top.
        bool result = GUI.Button(positionRect, levelBackground, textStyle);

        if (levelInformation.IsUnlocked)
        {
            GUI.Label(positionRect, levelInformation.LevelID.ToString(), textStyle);
        }
        else
        {
            GUI.Label(positionRect, lockedLevel, textStyle);
        }

        // A click counts only for an unlocked level with no fade running.
        return result && levelInformation.IsUnlocked && levelFading == LevelFading.None;
    }

    void CalculateRows()
    {
        columns = levelColumnCount;
        // Rows round up, e.g. 13 levels in 6 columns give 3 rows.
        rows = Mathf.CeilToInt((float)WorldNames[selectedWorld].Levels.Length / levelColumnCount);

        calculatedRows = true;
    }

    void BackButton()
    {
        // Hidden during every fade, including the fade-in after Play.
        if (levelFading != LevelFading.None)
        {
            return;
        }

        if (GUIScaleUtility.ScreenChanged)
        {
            internalBackRect = GUIScaleUtility.GetRectFromPercentage(backRect);
        }

        if (GUI.Button(internalBackRect,
        internalBackRect.Contains(GUIScaleUtility.GetMousePosition())
        ? backSelectedTexture : backTexture, levelStyle))
        {
            Audio.clip = buttonSounds[Random.Range(0, buttonSounds.Length)];
            Audio.Play();
            levelFading = LevelFading.FadeOut;
            startTime = Time.time;
        }
    }

    void PlayButton()
    {
        // Unlike the back rect, this one is rebuilt every frame, with GetRectFromCenterPercentage.
        internalPlayRect = GUIScaleUtility.GetRectFromCenterPercentage(playRect);

        if (GUI.Button(internalPlayRect, playText,
        internalPlayRect.Contains(GUIScaleUtility.GetMousePosition()) ? playSelectedTextStyle : playTextStyle))
        {
			eyeFollow.SetState(EyeFollowCurser.MainMenuStates.RecordAnimationClose);
			// Speed is set to 1 before the close clip plays.
			eyeAnimation["eyeClose"].speed = 1.0f;
			eyeAnimation.Play ("eyeClose");

            Audio.clip = buttonSounds[Random.Range(0, buttonSounds.Length)];
            Audio.Play();
			eyeAudioSource.clip = closeEyeSound;
			eyeAudioSource.Play();

            // Switching state also makes Update start moving the models down.
            state = MainMenuState.LevelSelection;
            levelFading = LevelFading.FadeIn;
            startTime = Time.time;
        }
    }

	private void FullScreenButton()
	{
        internalFullScreenRect = GUIScaleUtility.GetRectFromCenterPercentage(fullScreenRect);

        // The label is picked each frame from the current full-screen state, so it flips after a
        // toggle.
        string text = ScreenManager.IsFullScreen ? LocalizationManager.GetStringResource("MenuExitFullScreen") : LocalizationManager.GetStringResource("MenuFullScreen");

		if (GUI.Button(internalFullScreenRect, text,
            internalFullScreenRect.Contains(GUIScaleUtility.GetMousePosition()) ? fullScreenSelectedTextStyle : fullScreenTextStyle))
		{
            Audio.clip = buttonSounds[Random.Range(0, buttonSounds.Length)];
            Audio.Play();
            ScreenManager.ToggleFullScreen();
		}
	}

    private void CreditsButton()
    {
        internalCreditsRect = GUIScaleUtility.GetRectFromCenterPercentage(creditsRect);

        if (GUI.Button(internalCreditsRect, creditsText,
            internalCreditsRect.Contains(GUIScaleUtility.GetMousePosition()) ? creditsSelectedTextStyle : creditsTextStyle))
        {
			eyeFollow.SetState (EyeFollowCurser.MainMenuStates.EyeClosed);
            Audio.clip = buttonSounds[Random.Range(0, buttonSounds.Length)];
            Audio.Play();
			// Loads the scene named "End Scene" at once, with no fade.
			Application.LoadLevel("End Scene");
        }
    }
}
