/*
 * Tracks per-level progression and persists it in PlayerPrefs as one string such as "1-1=3;1-2=1".
 * The list is loaded lazily on the first GetLevel call, parsed from that string or built fresh
 * from the world list with only the first level unlocked. Changing State through the property
 * saves the whole list, and Unlock and SetTried only move a level forward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

public class LevelInformation
{

	#region Members and Properties
	
	private const string LEVEL_INFORMATION = "LevelInformation";
	
	/// <summary>
	/// Shared by all instances; its order defines NextLevel and is the order written by
	/// SaveInformation.
	/// </summary>
	private static List<LevelInformation> Levels = null;

	private ProgressionState state;
	
	public ProgressionState State
	{
		get
		{
			return state;
		}
		set
		{
			// An unchanged value skips the save; any change rewrites every level to PlayerPrefs.
			if(state == value) 
				return;

			state = value;
			SaveInformation();
		}
	}
	
	public int WorldID { get; private set; }
	public int LevelID  { get; private set; }
	
	public enum ProgressionState : int
	{
		Locked = 0,
		Unlocked = 1,
		Tried = 2,
		Completed = 3
	}
	#endregion
	
#region Static Methods

	public static LevelInformation GetLevel(int worldID, int levelID)
	{
		if(Levels == null)
			LoadInformation();
		
		foreach(var level in Levels)
			if(level.WorldID == worldID && level.LevelID == levelID)
				return level;
		
		return null;
	}
	
	private static void LoadInformation()
	{
		if(!PlayerPrefs.HasKey(LEVEL_INFORMATION))
			Levels = GetEmptyLevels();
		else
			Levels = GetLevelsFromString(PlayerPrefs.GetString(LEVEL_INFORMATION));
	}

	private static List<LevelInformation> GetLevelsFromString(string value)
	{
		var result = new List<LevelInformation>();
		// World and level are digit runs of any length, but the state is a single digit, e.g.
		// "2-5=3" gives world 2, level 5, Completed.
		var regex = new Regex(@"([0-9]+)-([0-9]+)=([0-9])");
		var matches = regex.Matches(value);

		foreach(Match match in matches)
			result.Add(FromStrings(match.Groups[1].Value, match.Groups[2].Value, match.Groups[3].Value));
		
		return result;
	}
	
	private static List<LevelInformation> GetEmptyLevels()
	{
		var result = new List<LevelInformation>();
		
		var worlds = LevelSelection.GetWorldNames();
		foreach(var world in worlds)
			foreach(var level in world.Levels)
				result.Add(new LevelInformation { LevelID = level.ID, WorldID = world.Number });
		
		// Set through the field, so nothing is saved until a State change; an empty world list
		// makes this index throw.
		result[0].state = ProgressionState.Unlocked;
		return result;
	}
	
	private static void SaveInformation()
	{
		var saving = new System.Text.StringBuilder();
		
		for(int i = 0; i < Levels.Count - 1; i++)
		{
			saving.Append(Levels[i].ToString());
			saving.Append(';');
		}
			
		if(Levels.Count > 0)
			saving.Append(Levels[Levels.Count - 1]);
		
		PlayerPrefs.SetString(LEVEL_INFORMATION, saving.ToString());
		PlayerPrefs.Save();
	}
	
	private static LevelInformation FromStrings(string worldID, string levelID, string stateID)
	{
		int l, w, s;
		
		if(!(int.TryParse(worldID, out w) &&
			int.TryParse(levelID, out l) &&
			int.TryParse(stateID, out s)))
			return null;
		
		// Assigns the field directly so parsing does not trigger a save.
		return new LevelInformation { WorldID = w, LevelID = l, state = (ProgressionState) s };
	}
	
#endregion
	
#region Object Methods

	public override string ToString()
	{
		return string.Format("{0}-{1}={2}", WorldID, LevelID, (int)State);
	}
	
	public bool IsCompleted 
	{
		get { return State == ProgressionState.Completed; }
	}
	
	public bool IsUnlocked 
	{
		// Relies on the enum order: Unlocked, Tried and Completed all count as unlocked.
		get { return (int)State >= (int)ProgressionState.Unlocked; }
	}
	
	public bool IsSkipable 
	{
		get { return (int)State >= (int)ProgressionState.Tried; }
	}
	
	public LevelInformation NextLevel()
	{
		// IndexOf compares by reference here; the last level yields null.
		var index = Levels.IndexOf(this) + 1;
	
		if(index > Levels.Count - 1) 
			return null;
		
		return Levels[index];
	}
	
	public void SetTried()
	{
		// Only Locked or Unlocked move to Tried, so a completed level is never downgraded.
		if(IsSkipable)
			return;
		
		State = ProgressionState.Tried;
	}
	
	public void Unlock()
	{
		if(IsUnlocked)
			return;
		
		State = ProgressionState.Unlocked;
	}
	
#endregion
}
