/*
 * Runs a timed intro screen and then a language picker, all drawn with immediate-mode GUI. OnGUI
 * switches on the private State each frame. Each state's method draws its screen and, once its
 * timer runs out, moves to the next state and resets startTime, so the sequence is intro fade-in,
 * hold, fade-out, flags fade-in, then a held flag screen. Clicking a flag plays a random button
 * sound, sets LocalizationManager.CurrentLanguage and starts the flags fade-out, which ends in
 * LevelSelection.LoadMainMenu. The serialized rects go through GUIScaleUtility, and the cached
 * screen copies are rebuilt when ScreenChanged is set.
 */
using UnityEngine;

public class LanguageSelection : MonoBehaviour 
{
    /// <summary>
    /// Stages advance in declared order on timers, except that FadeFlagsOut is entered only from a
    /// flag click.
    /// </summary>
    private enum State
    {
        FadeInWELLETIX,
        ShowWELLETIX,
        FadeWELLETIX,
        FadeFlagsIn,
        ShowFlags,
        FadeFlagsOut
    }

    private const string WELLETIX_TITLE = "Produced by WELLETIX";
    private const string WELLETIX_URL = "www.academy.example";

    public GUIStyle flagStyle = new GUIStyle { alignment = TextAnchor.MiddleCenter };
    public GUIStyle WELLETIXStyle = new GUIStyle { alignment = TextAnchor.MiddleCenter };
    public GUIStyle WELLETIXTitleStyle = new GUIStyle { alignment = TextAnchor.MiddleCenter };
    public AudioClip[] buttonSounds;
    /// <summary>
    /// Durations in seconds. With the defaults the intro takes 0.4 s to appear, holds 1.0 s and
    /// fades in 0.2 s, and then the flags take 0.5 s to appear.
    /// </summary>
    public float WELLETIXDrawTime = 0.4f;
    public float WELLETIXStayTime = 1.0f;
    public float flagsFadeInTime = 0.5f;
    public float flagsFadeOutTime = 0.5f;
    public float WELLETIXFadeTime = 0.2f;
    /// <summary>
    /// Vertical gap added between the stacked text rows, in the same units as WELLETIXRect.
    /// </summary>
    public float WELLETIXSpacing = 0.1f;
    public Rect danishFlagRect = new Rect(40, 40, 15, 15);
    public Rect englishFlagRect = new Rect(60, 40, 15, 15); 
    public Rect WELLETIXRect = new Rect(10, 30, 80, 60);
    public Rect WELLETIXUrlRect;
    public Rect WELLETIXTitleRect = new Rect(10, 30, 80, 60); 
    public Rect WELLETIXLogoRect = new Rect(10, 30, 80, 60); 
    public Texture2D danishFlag;
    public Texture2D englishFlag;
    public Texture2D danishFlagSelected;
    public Texture2D englishFlagSelected;
    public Texture2D welletixLogo;

    /// <summary>
    /// Lines drawn one under another by DrawWELLETIX, one row per entry.
    /// </summary>
    private static string[] WELLETIXText = 
    { 
        "Nordisk Spilskole 2011",
        "Northern Games School 2011"
    };
    
    /// <summary>
    /// Converted copies of the serialized rects, reused between frames and rebuilt only when
    /// GUIScaleUtility reports a screen change.
    /// </summary>
    private Rect internalDanishFlagRect;
    private Rect internalEnglishFlagRect;
    private Rect internalWELLETIXRect;
    private State state;
    /// <summary>
    /// Time.time when the current state began; every timed state measures elapsed time from it.
    /// </summary>
    private float startTime;

	private void Awake()
	{
        // Built in Awake so the flag buttons have a rect before the first OnGUI call.
        internalDanishFlagRect = GUIScaleUtility.GetRectFromPercentage(danishFlagRect);
        internalEnglishFlagRect = GUIScaleUtility.GetRectFromPercentage(englishFlagRect);
        internalWELLETIXRect = GUIScaleUtility.GetRectFromPercentage(WELLETIXRect);
	}

	// Use this for initialization
	private void Start () 
    {
        startTime = Time.time;
        state = State.FadeInWELLETIX;		
	}
	
    private void OnGUI()
    {
        // Called before the state's draw code, which reads GUIScaleUtility.ScreenChanged.
        GUIScaleUtility.Update();
        switch (state)
        {
	        case State.FadeInWELLETIX:
	            FadeInWELLETIX();
	            break;
	        case State.ShowWELLETIX:
	            WELLETIXStay();
	            break;
	        case State.FadeWELLETIX:
	            FadeOutWELLETIX();
	            break;
	        case State.FadeFlagsIn:
	            FadeInFlags();
	            break;
	        case State.ShowFlags:
	            DrawFlags(1.0f);
	            break;
	        case State.FadeFlagsOut:
	            FadeOutFlags();
	            break;
        }
    }

    public void FadeInWELLETIX()
    {
        // Alpha grows linearly, e.g. 0.2 s into the default 0.4 s gives 0.5. It is not clamped, so
        // the last frame can pass a value slightly above 1.
        float alpha = (Time.time - startTime) / WELLETIXDrawTime;
        DrawWELLETIX(alpha);
        if (alpha >= 1.0f)
        {
            state = State.ShowWELLETIX;
            // Resetting startTime gives the hold stage its own clock.
            startTime = Time.time;
        }
    }

    void WELLETIXStay()
    {
        DrawWELLETIX(1.0f);

        if (Time.time >= startTime + WELLETIXStayTime)
        {
            state = State.FadeWELLETIX;
            startTime = Time.time;
        }
    }

    void FadeOutWELLETIX()
    {
        // Alpha falls from 1 to 0; with the default 0.2 s, 0.05 s in gives 0.75.
        float alpha = 1.0f - (Time.time - startTime) / WELLETIXFadeTime;
        DrawWELLETIX(alpha);

        if (alpha <= 0.0f)
        {
            state = State.FadeFlagsIn;
            startTime = Time.time;
        }
    }

    void FadeInFlags()
    {
        float alpha = (Time.time - startTime) / flagsFadeInTime;
        DrawFlags(alpha);
        if (alpha >= 1.0f)
        {
            // startTime is not reset because ShowFlags has no timer.
            state = State.ShowFlags;
        }
    }

    void FadeOutFlags()
    {
        float alpha = 1.0f - (Time.time - startTime) / flagsFadeOutTime;
        DrawFlags(alpha);
        if (alpha <= 0.0f)
        {
            LoadNextLevel();
        }
    }


    void DrawWELLETIX(float alpha)
    {
        // oldColor is read only when alpha differs from 1, so this default value is never
        // restored.
        Color oldColor = new Color();
        // At exactly full alpha GUI.color is left as it is, and the save and restore are skipped.
        if (alpha != 1.0f)
        {
            oldColor = GUI.color;
            GUI.color = GUI.color.ReplaceA(alpha);
        }

        if (GUIScaleUtility.ScreenChanged)
        {
            internalWELLETIXRect = GUIScaleUtility.GetRectFromPercentage(WELLETIXRect);
        }

        GUI.Label(GUIScaleUtility.GetRectFromPercentage(WELLETIXTitleRect), WELLETIX_TITLE, WELLETIXTitleStyle);
        for (int i = 0; i < WELLETIXText.Length; ++i)
        {
            // Each row copies the base rect and moves down by one height plus spacing. Setting
            // yMin keeps yMax and so changes the height, which the next line puts back. With the
            // default y 30, height 60 and spacing 0.1, row 1 starts at 90.1.
            Rect r = WELLETIXRect;
            r.yMin = WELLETIXRect.yMin + (WELLETIXRect.height + WELLETIXSpacing) * i;
            r.height = WELLETIXRect.height;
            GUI.Label(GUIScaleUtility.GetRectFromPercentage(r), WELLETIXText[i], WELLETIXStyle);
        }
        GUI.Label(GUIScaleUtility.GetRectFromPercentage(WELLETIXUrlRect), WELLETIX_URL, WELLETIXStyle);
        GUI.DrawTexture(GUIScaleUtility.GetRectFromPercentage(WELLETIXLogoRect), welletixLogo);
        if (alpha != 1.0f)
        {
            // Restores the caller's color so later GUI calls are not faded.
            GUI.color = oldColor;
        }
    }

    void DrawFlags(float alpha)
    {
        Color oldColor = new Color();
        if (alpha != 1.0f)
        {
            oldColor = GUI.color;
            GUI.color = GUI.color.ReplaceA(alpha);
        }
        DrawDanishFlag();
        DrawEnglishFlag();
        if (alpha != 1.0f)
        {
            GUI.color = oldColor;
        }
    }

    void LoadNextLevel()
    {
        LevelSelection.LoadMainMenu();
    }
    

    void DrawDanishFlag()
    {
        if (GUIScaleUtility.ScreenChanged)
        {
            internalDanishFlagRect = GUIScaleUtility.GetRectFromPercentage(danishFlagRect);
        }

        // The selected texture is shown while the mouse is inside the same cached rect that the
        // button uses.
        if (GUI.Button(internalDanishFlagRect, internalDanishFlagRect.Contains(GUIScaleUtility.GetMousePosition()) ? danishFlagSelected : danishFlag, flagStyle))
        {
            // Random.Range with ints excludes the upper bound, so every index is in range, but
            // buttonSounds must not be empty. The flags are live buttons in every flag state, so a
            // click during fade-in or fade-out also lands here and restarts the fade-out.
            audio.clip = buttonSounds[Random.Range(0, buttonSounds.Length)];
            audio.Play();
			LocalizationManager.CurrentLanguage = LocalizationManager.Language.Danish;
            startTime = Time.time;
            state = State.FadeFlagsOut;
        }
    }

    void DrawEnglishFlag()
    {
        if (GUIScaleUtility.ScreenChanged)
        {
            internalEnglishFlagRect = GUIScaleUtility.GetRectFromPercentage(englishFlagRect);
        }

        if (GUI.Button(internalEnglishFlagRect, internalEnglishFlagRect.Contains(GUIScaleUtility.GetMousePosition()) ? englishFlagSelected : englishFlag, flagStyle))
        {
            audio.clip = buttonSounds[Random.Range(0, buttonSounds.Length)];
            audio.Play();
			// Same steps as the Danish flag, with English chosen.
			LocalizationManager.CurrentLanguage = LocalizationManager.Language.English;
            startTime = Time.time;
            state = State.FadeFlagsOut;
        }
    }
}
