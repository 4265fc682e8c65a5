/*
 * Draws the in-game HUD with immediate-mode GUI: a hold-to-fast-forward button, a pause button
 * that opens or closes the IngameMenu, and a hand texture shown while MouseCursorScript has the
 * cursor disabled. Layout rects are stored as screen percentages. GUIScaleUtility converts them to
 * pixels in Start and again whenever it reports a screen change. Update samples the left click for
 * OnGUI to consume, and moves the world from the intro into the tutorial or preplay. CheckCursor
 * and PlayerLock report when the pointer is over HUD buttons, so the cursor and player input can
 * be held back there.
 */
using UnityEngine;

public class HUDController : Script
{
    public AudioClip[] buttonSounds;

    public GUIStyle textStyle;

    public GUIStyle introHelpTextStyle = new GUIStyle()
    {
        alignment = TextAnchor.MiddleCenter, fontSize = 40, fontStyle = FontStyle.Bold
    };

    public GUIStyle winTextStyle = new GUIStyle() {alignment = TextAnchor.MiddleCenter, fontSize = 80};
    public GUIStyle loseButtonsStyle = new GUIStyle()
    {
        alignment = TextAnchor.MiddleCenter, fontSize = 40, normal = new GUIStyleState() {textColor = Color.yellow}
    };

    public GUIStyle skipTutorialTextStyle = new GUIStyle()
    {
        alignment = TextAnchor.MiddleCenter, fontSize = 30
    };

    /// <summary>
    /// These values are screen percentages; winTextRect goes through GetRectFromCenterPercentage
    /// and the others through GetRectFromPercentage.
    /// </summary>
    public Rect introHelpTextRect = new Rect(60, 90, 35, 10);
    public Rect winTextRect = new Rect(50, 20, 80, 20);
    public Rect skipTutorialTextRect = new Rect(90, 90, 10, 10);

    public Rect fastForwardRect = new Rect(83, 84, 7, 12);
    public Rect retryRect = new Rect(36, 88, 20, 10);
    public Rect skipRect = new Rect(58, 88, 20, 10);
    public Rect mainMenuRect = new Rect(80, 88, 20, 10);
    public Rect pauseRect = new Rect(91, 84, 7, 12);

    public Texture fastForwardTexture;
    public Texture fastForwardSelectedTexture;
    public Texture pauseTexture;
    public Texture pauseSelectedTexture;

    public Texture2D handMouse;
    public Vector2 handMouseOffSet;

    private GUIStyle loseButtonsShadowStyle;

    private Rect internalIntroHelpTextRect;
    private Rect internalWinTextRect;
    private Rect internalSkipTextRect;

    private Rect internalFastForwardRect;
    private Rect internalRetryRect;
    private Rect internalSkipRect;
    private Rect internalMainMenuRect;
    private Rect internalPauseRect;

    private Rect internalRetryShadowRect;
    private Rect internalSkipShadowRect;
    private Rect internalMainMenuShadowRect;

    private string fastForwardText;

    /// <summary>
    /// Shadow rects are the button rects shifted by 0.3 on each axis, in percentage units, before
    /// conversion.
    /// </summary>
    private Vector2 shadowOffset = new Vector2(0.3f, 0.3f);

    private AutomaticCameraIntroMove automaticCameraIntroMove;

    private IngameMenu ingameMenu;
    private MouseCursorScript mouseCursor;

    /// <summary>
    /// Set from the click in Update and consumed by PauseButton in OnGUI, which can run several
    /// times per frame. Clearing it after use keeps one click to one menu toggle.
    /// </summary>
    private bool mouseButtonPressed;

    void Start()
    {
        loseButtonsShadowStyle = new GUIStyle(loseButtonsStyle) { normal = new GUIStyleState() { textColor = Color.black} };

        internalIntroHelpTextRect = GUIScaleUtility.GetRectFromPercentage(introHelpTextRect);

        internalWinTextRect = GUIScaleUtility.GetRectFromCenterPercentage(winTextRect);

        internalSkipTextRect = GUIScaleUtility.GetRectFromPercentage(skipTutorialTextRect);

        internalFastForwardRect = GUIScaleUtility.GetRectFromPercentage(fastForwardRect);

        internalRetryRect = GUIScaleUtility.GetRectFromPercentage(retryRect);
        internalSkipRect = GUIScaleUtility.GetRectFromPercentage(skipRect);
        internalMainMenuRect = GUIScaleUtility.GetRectFromPercentage(mainMenuRect);

        internalRetryShadowRect = GUIScaleUtility.GetRectFromPercentage(Grid.AddOffset(retryRect, shadowOffset));
        internalSkipShadowRect = GUIScaleUtility.GetRectFromPercentage(Grid.AddOffset(skipRect, shadowOffset));
        internalMainMenuShadowRect = GUIScaleUtility.GetRectFromPercentage(Grid.AddOffset(mainMenuRect, shadowOffset));

        internalPauseRect = GUIScaleUtility.GetRectFromPercentage(pauseRect);

        fastForwardText = LocalizationManager.GetStringResource("FastForward");

        // These components are looked up once and used later without null checks. The main camera
        // must carry AutomaticCameraIntroMove, and this object must carry IngameMenu and
        // MouseCursorScript.
        automaticCameraIntroMove = (AutomaticCameraIntroMove)Camera.main.GetComponent(typeof(AutomaticCameraIntroMove));

        ingameMenu = (IngameMenu) GetComponent(typeof (IngameMenu));

        mouseCursor = (MouseCursorScript)GetComponent(typeof(MouseCursorScript));
    }

    void OnGUI()
    {
        // Refreshed before any drawing method reads the screen-change flag or the scaled mouse
        // position in this pass.
        GUIScaleUtility.Update();

        FastForwardButton();
        PauseButton();

        WinText();

        CheckCursor();

        DrawHandMouse();
    }

    void CheckCursor()
    {
        // Only the Playing state gets past this check.
        if (WorldState.CurrentState != WorldState.State.Playing || WorldState.CurrentState == WorldState.State.ShortPause) return;

        var mousePosition = GUIScaleUtility.GetMousePosition();

        var mouseIsCaptured = internalPauseRect.Contains(mousePosition) || internalFastForwardRect.Contains(mousePosition);

        // The flag is written only when it changes: the cursor is hidden while the pointer is over
        // the pause or fast-forward button, and shown again when it leaves.
        if (mouseIsCaptured && !mouseCursor.CursorDisabledByOnScreenButtons) mouseCursor.CursorDisabledByOnScreenButtons = true;
        else if (!mouseIsCaptured && mouseCursor.CursorDisabledByOnScreenButtons) mouseCursor.CursorDisabledByOnScreenButtons = false;
    }

    void Update()
    {
        mouseButtonPressed = Input.GetMouseButtonDown(0);

        SkipIntroMove();
    }

    void WinText()
    {
        if (WorldState.CurrentState != WorldState.State.YouWin) return;

        if (GUIScaleUtility.ScreenChanged)
        {
            internalWinTextRect = GUIScaleUtility.GetRectFromCenterPercentage(50, 20, 80, 20);
        }
    }

    void SkipIntroMove()
    {
        if (WorldState.CurrentState != WorldState.State.Intro) return;

        // Polled every frame during the intro. The Skip button, the camera move finishing, or
        // being in the credits level ends it. The intro tutorial starts if TutorialManager has
        // one, and preplay starts otherwise.
        if (Input.GetButtonDown("Skip") || automaticCameraIntroMove.Done || LevelSelection.IsCredits)
        {
            if (TutorialManager.Instance != null && TutorialManager.Instance.introTutorial != null)
            {
                WorldState.SetState(WorldState.State.EarlyTutorial);
                TutorialManager.Instance.StartIntroTutorial();
            }
            else TutorialManager.StartPreplay();
        }
    }

    void DrawHandMouse()
    {
        // The hand is drawn only while the cursor is disabled, at the texture's native pixel size.
        // Its corner sits at the scaled mouse position plus handMouseOffSet.
        if (mouseCursor.CursorEnabled) return;

        GUI.depth = 0;

        var mousePosition = GUIScaleUtility.GetMousePosition() + handMouseOffSet;

        var drawRect = new Rect(mousePosition.x, mousePosition.y, handMouse.width, handMouse.height);

        GUI.DrawTexture(drawRect, handMouse);
    }

    void FastForwardButton()
    {
        // The button is visible only in Playing, or in the credits level during YouWin or Outro.
        // In every other case fast-forward is forced off and nothing is drawn.
        if ((WorldState.CurrentState != WorldState.State.Playing ||
            WorldState.CurrentState == WorldState.State.ShortPause) &&
            !(LevelSelection.IsCredits && (WorldState.CurrentState == WorldState.State.YouWin
                                           || WorldState.CurrentState == WorldState.State.Outro)))
        {
            TimeManager.FastForward = false;
            return;
        }

        if (GUIScaleUtility.ScreenChanged)
        {
            internalFastForwardRect = GUIScaleUtility.GetRectFromPercentage(fastForwardRect);
        }

        Texture textureToDraw = fastForwardTexture;

        // Fast-forward stays on only while the left button is held over the button. Any pass that
        // finds the pointer elsewhere or the button up turns it off, so releasing or dragging off
        // ends it at once.
        if (internalFastForwardRect.Contains(GUIScaleUtility.GetMousePosition()))
        {
            textureToDraw = fastForwardSelectedTexture;

            if (Input.GetMouseButton(0))
            {
                TimeManager.FastForward = true;
            }
            else TimeManager.FastForward = false;
        }
        else TimeManager.FastForward = false;

        GUI.DrawTexture(internalFastForwardRect, textureToDraw);
    }

    void PauseButton()
    {
        // Uses the same visibility as fast-forward, but also stays visible while TimeManager
        // reports a pause, so the menu can be closed from here.
        if ((WorldState.CurrentState != WorldState.State.Playing || 
            WorldState.CurrentState == WorldState.State.ShortPause) &&
            !(LevelSelection.IsCredits && (WorldState.CurrentState == WorldState.State.YouWin
                                           || WorldState.CurrentState == WorldState.State.Outro)) 
                                           && !TimeManager.IsPaused) return;

        if (GUIScaleUtility.ScreenChanged)
        {
            internalPauseRect = GUIScaleUtility.GetRectFromPercentage(pauseRect);
        }

        Texture textureToDraw = pauseTexture;

        if (internalPauseRect.Contains(GUIScaleUtility.GetMousePosition()))
        {
            textureToDraw = pauseSelectedTexture;
            if (mouseButtonPressed)
            {
                // buttonSounds needs at least one clip. The int overload of Random.Range excludes
                // the upper bound, so any index it returns is valid.
                Audio.clip = buttonSounds[Random.Range(0, buttonSounds.Length)];
                Audio.Play();

                if (!ingameMenu.MenuShown) ingameMenu.ShowMenu();
                else ingameMenu.CloseMenu();

                mouseButtonPressed = false;
            }
        }

        // While paused, the selected texture stays on whether or not the pointer hovers.
        if (TimeManager.CurrentState == TimeManager.State.Paused)
        {
            textureToDraw = pauseSelectedTexture;
        }

        GUI.DrawTexture(internalPauseRect, textureToDraw);
    }

    /// <summary>
    /// Returns true when the pointer is over a HUD area that should take the click. That is
    /// fast-forward or pause while Playing, or retry, skip or main menu during GameOver, using the
    /// rects from Start. Every other state returns false.
    /// </summary>
    public bool PlayerLock()
    {
        var mousePosition = GUIScaleUtility.GetMousePosition();
        
        switch (WorldState.CurrentState)
        {
            case WorldState.State.Playing:
                return internalFastForwardRect.Contains(mousePosition) || internalPauseRect.Contains(mousePosition);

            case WorldState.State.GameOver:

                return internalRetryRect.Contains(mousePosition) || internalSkipRect.Contains(mousePosition) || internalMainMenuRect.Contains(mousePosition);

            default:
                return false;
        }
    }
}
