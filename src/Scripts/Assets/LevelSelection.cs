/*
 * Holds the game's world and level list and moves between level scenes. The list is parsed once,
 * as XML, from the LevelList text resource: creating the single private instance in a static field
 * initializer runs Load, so the list is filled during type initialization. The class keeps a
 * current world and level number and loads levels by the scene name given in the list.
 * LoadNextLevel steps forward in file order. GoToLoadingScreen(world, id) records a target and
 * opens an intermediate scene, and the next LoadNextLevel loads that target once instead of the
 * following level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class LevelSelection
{
    #region Public Properties

    public class World
    {
        public World(string name, int number, Level[] levels)
        {
            Number = number;
            Name = name;
            Levels = levels;
        }

        public string Name { get; private set; }

        public Level[] Levels { get; private set; }

        public int Number { get; private set; }
    }

    public class Level
    {
        public Level(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID { get; private set; }

        public string Name { get; private set; }
    }

    #endregion Public Properties

    #region Public Fields

    /// <summary>
    /// Set by LoadMenuLevel; nothing in this class clears it.
    /// </summary>
    public static bool fallAsleepSoundPlayed = false;

    #endregion Public Fields

    #region Private Fields

    private const string WORLD = "WORLD";
    private const string NUMBER = "NUMBER";
    private const string NAME = "NAME";
    private const string LEVEL = "LEVEL";
    private const string SCENENAME = "SCENENAME";

    private static readonly LevelSelection instance = new LevelSelection();
    private static int currentLevelID = 0;
    private static int currentWorldID = 1;
    private static int menuLevelID;
    private static int menuLevelWorld;
    /// <summary>
    /// Set by GoToLoadingScreen(world, id) and cleared by LoadMenuLevel, so the stored target
    /// serves one LoadNextLevel call.
    /// </summary>
    private static bool useMenuLevel = false;

    #endregion Private Fields

    #region Public Constructors

    private LevelSelection()
    {
        Load();
    }

    #endregion Public Constructors

    #region Private Properties

    private static LevelSelection Instance
    {
        get
        {
            return instance;
        }
    }

    private static World[] WorldNames { get; set; }

    #endregion Private Properties

    #region Public Properties

    public static LevelInformation CurrentLevel { get; private set; }
    public static bool IsCredits { get { return Application.loadedLevelName == "End Scene"; } }

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Loads the level data from the XML file
    /// </summary>
    private static void Load()
    {
        try
        {
            TextAsset text = Resources.Load("LevelList") as TextAsset;
            WorldNames = RetrieveWorlds(XmlReader.Create(new StringReader(text.ToString())));
        }
        catch (Exception e)
        {
            throw e;
        }
    }

    public static World[] GetWorldNames()
    {
        return WorldNames;
    }

    /// <summary>
    /// Parses the XML file and returns an array of worlds
    /// </summary>
    private static World[] RetrieveWorlds(XmlReader reader)
    {
        // fetchWorldTags is true while the reader is inside a WORLD element whose attributes have
        // been read. worldName and worldNumber are nullable so that an absent attribute can be
        // detected.
        bool fetchWorldTags = false;
        string worldName = null;
        int? worldNumber = null;

        List<World> worlds = new List<World>();
        World world;

        while (reader.Read())
        {
            List<Level> levels = new List<Level>();

            try
            {
                // Element and attribute names are compared after ToUpper, so world, World and
                // WORLD all match. A second NUMBER or NAME attribute on the same element, in any
                // letter case, throws.
                if (reader.NodeType == XmlNodeType.Element && reader.Name.ToUpper() == WORLD)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.Name.ToUpper())
                        {
                            case NUMBER:
                                if (worldNumber == null)
                                {
                                    worldNumber = int.Parse(reader.Value);
                                }
                                else
                                {
                                    throw new Exception("World number wasn't reset in level selection handler");
                                }
                                break;
                            case NAME:
                                if (worldName == null)
                                {
                                    worldName = reader.Value;
                                }
                                else
                                {
                                    throw new Exception("World name wasn't reset in level selection handler");
                                }
                                break;
                        }
                    }
                    fetchWorldTags = true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            // Reads on from the WORLD start tag, collecting LEVEL elements until an end tag not
            // named LEVEL, normally the world's own closing tag. Retrievelevel leaves the reader
            // on the LEVEL end tag, which the check below lets through.
            while (fetchWorldTags && reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name.ToUpper() == LEVEL)
                {
                    Level level = Retrievelevel(reader);
                    if (level != null)
                    {
                        levels.Add(level);
                    }
                }

                if (reader.NodeType == XmlNodeType.EndElement && reader.Name.ToUpper() != LEVEL)
                {
                    fetchWorldTags = false;
                }
            }


            // A world missing its NUMBER or NAME attribute is dropped together with its levels.
            if (worldName != null && worldNumber != null)
            {
                world = new World(worldName, worldNumber.Value, levels.ToArray());
                worlds.Add(world);
            }

            // Reset for every node, so the duplicate checks above only fire within one element.
            worldNumber = null;
            worldName = null;

        }

        return worlds.ToArray();
    }

    private static Level Retrievelevel(XmlReader reader)
    {
        int? id = null;
        string name = null;
        // Reads the LEVEL element's children up to its end tag, and for SCENENAME and for NUMBER
        // the first occurrence wins. ReadInnerXml returns the raw inner content, so the scene name
        // is used untrimmed.
        if (reader.NodeType != XmlNodeType.EndElement && reader.Name.ToUpper() == LEVEL)
        {
            while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.Name.ToUpper() != LEVEL))
            {
                switch (reader.Name.ToUpper())
                {
                    case SCENENAME:
                        if (name == null)
                        {
                            name = reader.ReadInnerXml();
                        }
                        break;
                    case NUMBER:
                        if (id == null)
                        {
                            id = int.Parse(reader.ReadInnerXml());
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        // Each LEVEL must contain a NUMBER child holding an integer: int.Parse throws on other
        // text, and id.Value throws when none was read.
        return new Level(id.Value, name);
    }

    public static bool LoadLevel(int worldID, int levelID)
    {
        // Only the first world with a matching number is searched, because the break ends the
        // outer loop. The method returns false when that world lacks the level or when no world
        // matches.
        foreach (World world in WorldNames)
        {
            if (world.Number == worldID)
            {
                foreach (Level level in world.Levels)
                {
                    if (level.ID == levelID)
                    {
                        LoadLevel(world.Number, level);
                        return true;
                    }
                }
                break;
            }
        }
        return false;
    }

    public static bool LoadNextLevel()
    {
        if (useMenuLevel)
        {
            return LoadMenuLevel();
        }
        return InternalLoadNextLevel();
    }

    private static bool InternalLoadNextLevel()
    {
        bool toggleNext = false;

        // Once the current level has been passed, the next entry in file order is loaded, which
        // may be the first level of the following world. Returns false when the current level is
        // last or is not in the list.
        foreach (World world in WorldNames)
        {
            foreach (Level level in world.Levels)
            {
                if (toggleNext)
                {
                    LoadLevel(world.Number, level);
                    return true;
                }

                if (level.ID == currentLevelID
                    && world.Number == currentWorldID)
                {
                    toggleNext = true;
                }
            }
        }

        return false;
    }

    private static bool LoadMenuLevel()
    {
        // Clearing useMenuLevel before loading makes the diversion happen only once.
        fallAsleepSoundPlayed = true;

        useMenuLevel = false;
        return LoadLevel(menuLevelWorld, menuLevelID);
    }

    public static void GoToLoadingScreen(int world, int id)
    {
        useMenuLevel = true;
        menuLevelID = id;
        menuLevelWorld = world;

        GoToLoadingScreen();
    }

    public static void GoToLoadingScreen()
    {
        // Scene names are matched exactly; from that scene the credits scene opens instead of the
        // intermediate one.
        if (Application.loadedLevelName == "12 - Filler 3")
        {
            Application.LoadLevel("End Scene");
        }
        else
        {
            
            Application.LoadLevel("fall_asleep");
        }
    }

    private static void LoadLevel(int worldID, Level level)
    {
        // The current numbers are updated before the lookup, so CurrentLevel and any later
        // LoadNextLevel use the new position. World state is reset before the scene load is
        // requested.
        currentWorldID = worldID;
        currentLevelID = level.ID;
        CurrentLevel = LevelInformation.GetLevel(currentWorldID, currentLevelID);
        CurrentLevel.Unlock();
        WorldState.ResetAllStates();

        Application.LoadLevel(level.Name);
    }

    public static void ReloadLevel()
    {
        WorldState.ResetAllStates();

        // Debug builds reload whichever scene is open, by its index, leaving the current numbers
        // and CurrentLevel untouched. Other builds look the stored level up again through
        // LoadLevel(int, int), which repeats the state reset.
        if (Debug.isDebugBuild)
        {
            Application.LoadLevel(Application.loadedLevel);
        }
        else
        {
            LoadLevel(currentWorldID, currentLevelID);
        }
    }

    public static void LoadMainMenu()
    {
        Application.LoadLevel("MainMenu");
    }

    #endregion Public Methods
}
