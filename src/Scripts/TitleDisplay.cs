using UnityEngine;

public class TitleDisplay : MonoBehaviour
{	
	/// <summary>
	/// Inspector assigned texture the title will draw on the screen
	/// </summary>
    public Texture2D title;

    /// <summary>
    /// Inspector assigned GUI style for the title
    /// </summary>
    public GUIStyle style;

    /// <summary>
    /// Inspector assigned boolean whether or not to draw the title
    /// </summary>
    public bool showTitle = true;

    /// <summary>
    /// Internal title rectangle to draw the title inside
    /// </summary>
    private Rect internalTitleRect;

    /// <summary>
    /// Inspector assigned rectangle for scaling
    /// </summary>
    public Rect titleRect = new Rect(0, 0, 100, 30);

    /// <summary>
    /// Computes the internal title rectangle
    /// </summary>
    private void Awake()
    {
        // Recomputed on every draw, so runtime changes to titleRect take effect.
        internalTitleRect = GUIScaleUtility.GetRectFromPercentage(titleRect);
    }

    /// <summary>
    /// Calls Update and draws the title
    /// </summary>
    private void OnGUI()
    {
        // When hidden, GUIScaleUtility.Update is skipped as well.
        if(showTitle == false)
            return;

        GUIScaleUtility.Update();
        DrawTitle();
    }

    /// <summary>
    /// Draws the title
    /// </summary>
    private void DrawTitle()
    {
        // titleRect is passed as percentages; the default is full width and 30 high.
        internalTitleRect = GUIScaleUtility.GetRectFromPercentage(titleRect);
        GUI.Label(internalTitleRect, title, style);
    }
}
