/*
 * Draws a three-screen menu with immediate-mode GUI: a title with a button that opens world
 * selection, a grid of world buttons, and a grid of level buttons for the chosen world.
 * HandleState switches on menuSelected on each OnGUI call. Both grids share rows and columns,
 * which are recomputed behind the menuCalculated flag after a screen switch or screen change.
 * Choosing a level resets WorldState and passes the world number and level ID to
 * LevelSelection.LoadLevel.
 */
using UnityEngine;


public class MainMenu : Script {
	
	enum State
	{
		MainMenu,
		LevelSelect,
		WorldSelect
	};
	
	Rect titleRect;
	Rect levelRect;
	
	public GUIStyle titleGUIStyle;
	public GUIStyle buttonStyle;

	State menuSelected;
	
	int worldColumnCount = 3;
	int levelColumnCount = 5;
	int rows;
	int columns;
	/// <summary>
	/// Index into WorldNames while in LevelSelect; -1 when no world is chosen.
	/// </summary>
	int selectedWorld = -1;
	
	LevelSelection.World [] WorldNames;
	
	/// <summary>
	/// True while rows and columns match the shown grid; cleared on screen switches and screen
	/// changes.
	/// </summary>
	bool menuCalculated;

	
	private void Start()
	{
		Screen.showCursor = true;
		AutomaticCameraIntroMove.showRoundTrip = true;

		WorldNames = LevelSelection.GetWorldNames();

		titleRect = GUIScaleUtility.GetRectFromCenterPercentage(50, 20, 80, 20);
		levelRect = GUIScaleUtility.GetRectFromCenterPercentage(50, 30, 20, 20);
	}
	
	void OnGUI()
	{

		GUIScaleUtility.Update();
		HandleState();
	}
	
	private void HandleState()
	{
		switch (menuSelected) 
		{
		case State.MainMenu:
			//MainMenu
			if (GUIScaleUtility.ScreenChanged) 
			{
				titleRect = GUIScaleUtility.GetRectFromCenterPercentage(50, 20, 80, 20);
				levelRect = GUIScaleUtility.GetRectFromCenterPercentage(50, 30, 20, 20);
			}
			
			GUI.Label(titleRect, "Back to Bed", titleGUIStyle);
			if (GUI.Button(levelRect, "Select World", buttonStyle))
			{
				menuSelected = State.WorldSelect;
			}
			break;
		case State.WorldSelect:
			//WorldSelect
			if (!menuCalculated) 
			{
				columns = Mathf.CeilToInt(Mathf.Sqrt(WorldNames.Length));
				columns = worldColumnCount;
				// Rows round up, e.g. 7 worlds in 3 columns give 3 rows.
				rows = Mathf.CeilToInt((float)WorldNames.Length / worldColumnCount);
				menuCalculated = true;
			}
			else if (GUIScaleUtility.ScreenChanged) 
			{
				// The grid is recomputed on the next frame; this frame keeps the old values.
				menuCalculated = false;
			}
			
			for (int i = 0; i < WorldNames.Length; ++i) 
			{
				// Cells split a 60-unit span starting at 20 using integer division. With 3 columns
				// and 3 rows each cell is 20 by 20, and world 4 sits at column 1, row 1, i.e. (40,
				// 40). With no worlds rows is 0, but this body, the only place that divides by it,
				// never runs.
				if (GUI.Button(GUIScaleUtility.GetRectFromPercentage((i % worldColumnCount) * (60 / columns) + 20, (i / columns) * (60 / rows) + 20, (60 / columns), (60 / rows)), WorldNames[i].Name, buttonStyle)) 
				{
					selectedWorld = i;
					menuSelected = State.LevelSelect;
					menuCalculated = false;

					// Stops drawing the rest of the grid this frame, since the state has already
					// switched.
					break;
				}
			}
			
			if (GUI.Button(GUIScaleUtility.GetRectFromPercentage(80, 80, 15, 20), "Back", buttonStyle))
			{
				menuSelected = State.MainMenu;
				menuCalculated = false;
			}
			break;
		case State.LevelSelect:
			//LevelSelect
			if (!menuCalculated) 
			{
				columns = levelColumnCount;
				rows = Mathf.CeilToInt((float)WorldNames[selectedWorld].Levels.Length / levelColumnCount);
				menuCalculated = true;
			}
			else if (GUIScaleUtility.ScreenChanged) 
			{
				menuCalculated = false;
			}
			
			for (int i = 0; i < WorldNames[selectedWorld].Levels.Length; ++i) 
			{
				LevelInformation levelInfo = LevelInformation.GetLevel(WorldNames[selectedWorld].Number, WorldNames[selectedWorld].Levels[i].ID);
				// GUI.Button is evaluated first, so locked levels are still drawn but their clicks
				// are ignored.
				if (GUI.Button(GUIScaleUtility.GetRectFromPercentage((i % levelColumnCount) * (60 / columns) + 20, (i / columns) * (60 / rows) + 20, (60 / columns), (60 / rows)), WorldNames[selectedWorld].Levels[i].ID.ToString() + (levelInfo.IsCompleted ? " Completed" : string.Empty), buttonStyle) && levelInfo.IsUnlocked)	
				{
					WorldState.ResetAllStates();
					LevelSelection.LoadLevel(WorldNames[selectedWorld].Number, WorldNames[selectedWorld].Levels[i].ID);
				}
			}

			
			if (GUI.Button(GUIScaleUtility.GetRectFromPercentage(80, 80, 15, 20), "Back", buttonStyle))
			{
				menuSelected = State.WorldSelect;
				menuCalculated = false;
				// Cleared so that no world stays selected while the world grid is shown.
				selectedWorld = -1;
			}
			break;
		default:
			break;
		}
	}


}
