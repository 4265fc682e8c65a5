using System;
using System.Linq;
using UnityEngine;

public class RotateButton : Script 
{
    /// <summary>
	/// Inspector assigned texture the button will display
	/// </summary>
	public Texture rotationTexture;
    
	/// <summary>
	/// Internal storage for whether the button has been pushed
	/// </summary>
	private bool buttonPushed;
	public bool ButtonPushed
    {
		get { return buttonPushed; }
		set { buttonPushed = value; }
	}
    
	/// <summary>
	/// Internal storage for whether the mouse is hovering over the button
	/// </summary>
	private bool mouseOverButton;
	public bool MouseOverButton
    {
		get { return mouseOverButton; }
		set { mouseOverButton = value; }
	}
    
	/// <summary>
	/// Internal normal rect that the button will be sized by
	/// </summary>
    private Rect rotationRect;
	
	/// <summary>
	/// Internal method for initializing the button
	/// </summary>
	private void Start()
    {
        // Keep these percentages in step with the recompute in OnGUI.
        rotationRect = GUIScaleUtility.GetRectFromPercentage(5.0f, 80.0f, 8.0f, 15.0f);
		buttonPushed = false;
	}
	
	/// <summary>
	/// Internal method for updating the buttons status
	/// </summary>
	private void Update()
    {
		// Hover is tested every frame, even while the button is hidden.
		mouseOverButton = rotationRect.Contains(GUIScaleUtility.GetMousePosition());
	}
    
	/// <summary>
	/// Internal method for drawing the GUI
	/// </summary>
	private void OnGUI()
    {
		// Refreshes the scale data before ScreenChanged is read.
		GUIScaleUtility.Update();
        
		if (GUIScaleUtility.ScreenChanged)
        {
            // Resize the rect only when the screen changes.
            rotationRect = GUIScaleUtility.GetRectFromPercentage(5.0f, 80.0f, 8.0f, 15.0f);
		}

        // The button is drawn and clickable only while an object is held.
        if (PlayerState.CurrentInteractingState == PlayerState.InteractingState.PickedUp)
        {
            if (GUI.Button(rotationRect, new GUIContent(rotationTexture, "RotateButton")))
            {
                // Never cleared in this class; it stays true until reset through ButtonPushed.
                buttonPushed = true;
            }
        }
	}
}
