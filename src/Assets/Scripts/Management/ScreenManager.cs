/*
 * Toggles between fullscreen and windowed mode. On first use it records the current screen
 * resolution and picks the last entry of Screen.resolutions as the fullscreen size. Enabling
 * fullscreen uses that entry, or only sets the flag when no resolutions are listed, and disabling
 * restores a window at the recorded size.
 */
using UnityEngine;

public static class ScreenManager
{
	static ScreenManager()
	{
		
	}
	
	#region Setup method
	
	private static int? resolutionIndex = null;
	private static Resolution? originalResolution = null;
	
	private static void CheckInit()
	{
		if (resolutionIndex == null)
			resolutionIndex = Screen.resolutions.Length - 1;
		
		if(originalResolution == null)
			originalResolution = Screen.currentResolution;
	}
	
	#endregion
	
	#region Public methods	
	public static bool IsFullScreen
	{
		get { return Screen.fullScreen; }
	}
	
	public static void ToggleFullScreen()
	{
		if(IsFullScreen)
			DisableFullScreen();
		else
			EnableFullScreen();
	}
	
	public static void EnableFullScreen()
	{
		CheckInit();
		
		if(IsFullScreen)
			return;
		
		if(Screen.resolutions.Length > 0)
		    SetFullScreenResolution();
		else
			Screen.fullScreen = true;
	}
	
	public static void DisableFullScreen()
	{
		CheckInit();
		
		if(!IsFullScreen)
			return;
		
		Screen.SetResolution(originalResolution.Value.width, originalResolution.Value.height, false);
	}
	#endregion
	
	#region Private methods
	
	private static void SwitchResolutionIndex()
	{
		CheckInit();
		// Steps backward and wraps, e.g. with 5 resolutions index 0 becomes 4; the list must be
		// non-empty, since the modulo divides by its count.
		resolutionIndex = ((resolutionIndex.Value - 1 + Screen.resolutions.Length) % Screen.resolutions.Length);
		
		if(IsFullScreen)
			SetFullScreenResolution();
	}
	
	private static void SetFullScreenResolution()
	{
		Resolution newResolution = Screen.resolutions[resolutionIndex.Value];
		Screen.SetResolution(newResolution.width, newResolution.height, true);
	}
	
	#endregion
}
