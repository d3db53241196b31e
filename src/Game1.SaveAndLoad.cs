/*
 * Holds screen layout, keyboard tables and per-session state, and saves and restores whole worlds.
 * SaveGame writes a world into the folder SaveDirectoryOf names: first into a sibling
 * "_incomplete" folder, with the previous save moved aside as "_backup", and only a finished write
 * is renamed into place. LoadGame reads the same files back (the binary world, ExtraData.txt,
 * GameRandom.json, gamemode.txt), resets shared static state such as GameWorld and the Inventory
 * button, and switches the game state. The rest are text helpers for English lists, book names,
 * command aliases and architect status lines.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Mail;

namespace Lightrealm;

public partial class Game1 : Game
{
    private int DrawCenterX = 1230;
    private int DrawCenterY = 900;

    private Dictionary<string, Rectangle> CharacterRects = new Dictionary<string, Rectangle>();
    private Dictionary<string, Rectangle> CharacterRectsPhysical = new Dictionary<string, Rectangle>();
    private Dictionary<string, Rectangle> CharacterRectsOther = new Dictionary<string, Rectangle>();
    private Dictionary<string, Rectangle> CharacterRectsBrands = new Dictionary<string, Rectangle>();
    private Dictionary<string, Rectangle> CharacterRectsWeapons = new Dictionary<string, Rectangle>();
    private Dictionary<string, Rectangle> FurnitureRects = new Dictionary<string, Rectangle>();
    /// <summary>
    /// Both announcement areas share the same position and width; the ascendant one is taller, 1440
    /// instead of 844.
    /// </summary>
    private Rectangle ScrollAnnouncements = new Rectangle(33, 317, 613, 844);
    private Rectangle ScrollAnnouncementsAscendant = new Rectangle(33, 317, 613, 1440);
    private Rectangle ConditionGuiHelp = new Rectangle(370, 162, 24, 24);
    private Dictionary<string, Rectangle> DistrictRects = new Dictionary<string, Rectangle>();
    
    public List<(string, bool)> CurrentlyViewingHistory = new List<(string, bool)>();
    public int CurrentlySelectingRegionIndexOr100 = 100;

    public string AscendantActingMode = "";
    public EntityList<Entity> AscendantEntityLedger = new EntityList<Entity>();

    public int Fade = 255;
    public string CraftState = "";
    public string CraftingPrompt = "";
    public List<string> AllEnteredGameStates = new List<string>();
    private Dictionary<string, Rectangle> StructureRects = new Dictionary<string, Rectangle>();
    public string LastStoredGameStateForMenu = "";

    private string currentObject = "";
    private List<string> StatOptions = new List<string>();

    /// <summary>
    /// The top-row digits and the numpad give the same values, 1 to 7. Keys 8, 9 and 0 have no
    /// entry, so a lookup with them finds nothing.
    /// </summary>
    private Dictionary<Keys, int> KeyInts = new Dictionary<Keys, int>()
    {
        {Keys.D1, 1 },
        {Keys.D2, 2 },
        {Keys.D3, 3 },
        {Keys.D4, 4 },
        {Keys.D5, 5 },
        {Keys.D6, 6 },
        {Keys.D7, 7 },

        {Keys.NumPad1, 1 },
        {Keys.NumPad2, 2 },
        {Keys.NumPad3, 3 },
        {Keys.NumPad4, 4 },
        {Keys.NumPad5, 5 },
        {Keys.NumPad6, 6 },
        {Keys.NumPad7, 7 },
    };

    private int CurrentlyAssigningSkill = 7;
    public string HighlightingVerb = "";

    /// <summary>
    /// These are the eight numpad keys that also appear in directionOffsets. NumPad5 and NumPad0
    /// are left out, so no key here yields a zero step.
    /// </summary>
    private List<Keys> ValidNumpadKeys = new List<Keys>()
    {
        {Keys.NumPad8 },
        {Keys.NumPad9 },
        {Keys.NumPad6 },
        {Keys.NumPad3 },
        {Keys.NumPad2 },
        {Keys.NumPad1 },
        {Keys.NumPad4 },
        {Keys.NumPad7 }
    };
    /// <summary>
    /// Offsets are (dx, dy) with y growing downward, so "up" is (0, -1). The numpad and the Q/W/E,
    /// A/D, Z/X/C block give the same eight steps; for example, NumPad9 and E both give (1, -1). S
    /// has no entry.
    /// </summary>
    private Dictionary<Keys, (int, int)> directionOffsets = new Dictionary<Keys, (int, int)>()
    {
        { Keys.NumPad8, (0, -1) },     // Move up
        { Keys.NumPad9, (1, -1) },     // Move up-right
        { Keys.NumPad6, (1, 0) },      // Move right
        { Keys.NumPad3, (1, 1) },      // Move down-right
        { Keys.NumPad2, (0, 1) },      // Move down
        { Keys.NumPad1, (-1, 1) },     // Move down-left
        { Keys.NumPad4, (-1, 0) },     // Move left
        { Keys.NumPad7, (-1, -1) },     // Move up-left

        { Keys.Q, (-1, -1) },     // Move up-left
        { Keys.W, (0, -1) },      // Move up
        { Keys.E, (1, -1) },     // Move up-right
        { Keys.A, (-1, 0) },     // Move left
        { Keys.D, (1, 0) },      // Move right
        { Keys.Z, (-1, 1) },     // Move down-left
        { Keys.X, (0, 1) },       // Move down
        { Keys.C, (1, 1) }      // Move down-right
    };

    /// <summary>
    /// Covers the same sixteen keys as directionOffsets and agrees with it key for key; for
    /// example, NumPad3 and C are "southeast" here and (1, 1) there.
    /// </summary>
    private Dictionary<Keys, string> KeyDirections = new Dictionary<Keys, string>()
    {
        { Keys.NumPad8, "north" },     // Move up
        { Keys.NumPad9, "northeast" },     // Move up-right
        { Keys.NumPad6, "east" },      // Move right
        { Keys.NumPad3, "southeast" },      // Move down-right
        { Keys.NumPad2, "south" },      // Move down
        { Keys.NumPad1, "southwest" },     // Move down-left
        { Keys.NumPad4, "west" },     // Move left
        { Keys.NumPad7, "northwest" },     // Move up-left

        { Keys.Q, "northwest" },     // Move up-left
        { Keys.W, "north" },      // Move up
        { Keys.E, "northeast" },     // Move up-right
        { Keys.A, "west" },     // Move left
        { Keys.D, "east" },      // Move right
        { Keys.Z, "southwest" },     // Move down-left
        { Keys.X, "south" },       // Move down
        { Keys.C, "southeast" }      // Move down-right
    };
    public string SelectedDirectory = "";

    private Dictionary<string, Rectangle> TileRects96 = new Dictionary<string, Rectangle>();
    private Dictionary<string, Rectangle> TileRects64 = new Dictionary<string, Rectangle>();
    public List<Keys> KeysNewlyPressed = new List<Keys>();
    public EntityList<Material> CoreMaterials = new EntityList<Material>();
    public Dictionary<Keys, string> KeyAtlas = new Dictionary<Keys, string>();
    public Dictionary<Keys, string> UpperKeyAtlas = new Dictionary<Keys, string>();
    public string ObservationsAndMessages = "both";
    public EntityList<Object> ObjectsInInventoryUsableForResources = new EntityList<Object>();
    public List<int> IndexesForResources = new List<int>();

    public EntityList<Architect> ValidSearchArchitects { get; set; } = new EntityList<Architect>();

    /// <summary>
    /// The graphics device manager has to be created in the constructor. Content loads resolve
    /// relative to the "Content" folder.
    /// </summary>
    public Game1()
    {
        _graphics = new GraphicsDeviceManager(this);
        Content.RootDirectory = "Content";
        IsMouseVisible = true;
    }

    /// <summary>
    /// Returns the color together with its neighbours in Colors, wrapping at both ends. With five
    /// colors and the input at index 0, it returns the colors at indexes 4, 0 and 1. With a
    /// single-color list it returns the same color three times.
    /// </summary>
    public static List<string> GetFamilyColors(string inputColor)
    {
        int currentIndex = Colors.IndexOf(inputColor);
        if (currentIndex != -1)
        {
            // Count is added before the modulo because C#'s % keeps the sign of the left operand:
            // (0 - 1) % 5 is -1, but (0 - 1 + 5) % 5 is 4.
            int prevIndex = (currentIndex - 1 + Colors.Count()) % Colors.Count();
            int nextIndex = (currentIndex + 1) % Colors.Count();

            string prevColor = Colors[prevIndex];
            string nextColor = Colors[nextIndex];

            return new List<string> { prevColor, inputColor, nextColor };
        }
        else
        {
            throw new ArgumentException("Color not found in CivilizationColors list", nameof(inputColor));
        }

    }

    /// <summary>
    /// Counts every architect in all 49 blocks of a 7×7 district. DistrictMap is read row by row as
    /// x + y * 7, so x = 2, y = 3 reads entry 23. The map must hold at least 49 entries.
    /// </summary>
    public int CountPlayersInDistrict(District D)
    {
        var count = 0;
        for (int x = 0; x < 7; x++)
        {
            for (int y = 0; y < 7; y++)
            {
                var b = D.DistrictMap[x + y * 7];
                foreach (var architect in b.Architects)
                {
                    count++;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// Fails before changing any state if either required file is missing. Past that point it
    /// replaces GameWorld and then picks the next state from the save's player association and game
    /// mode.
    /// </summary>
    public static void LoadGame(string loadingDirectory)
    {
        var files = Directory.GetFiles(loadingDirectory);
        // The world file is found by its name prefix, not by the world's name. If several files
        // match, the order Directory.GetFiles returns decides which one loads.
        string fileToLoad = files.FirstOrDefault(f => Path.GetFileName(f).StartsWith("The Continent of "));
        if (fileToLoad == null) { throw new Exception($"Invalid Directory? Did you tamper with your save files :("); }
        string fileToLoad2 = files.FirstOrDefault(f => Path.GetFileName(f).Equals("ExtraData.txt"));
        if (fileToLoad2 == null) { throw new Exception($"ExtraData file not found."); }
        World NewWorld = DeserializeObjectFromBinaryFile<World>(fileToLoad);
        // ExtraData.txt holds the ledger key SaveGame wrote; int.Parse throws on anything that is
        // not an integer.
        int GameWorldInt = int.Parse(File.ReadAllText(fileToLoad2));

        GameWorld = NewWorld;
        // The indexer adds the loaded world to its own ledger under the saved key, or replaces
        // what that key held. SaveGame removes this entry from GameWorld's ledger when endgame is
        // set.
        GameWorld.EntityLedger[GameWorldInt] = GameWorld;

        // GameRandom.json is optional. Without it, the generator starts from a fixed seed, so
        // every such load draws the same sequence.
        var randomDataPath = Path.Combine(loadingDirectory, "GameRandom.json");
        if (File.Exists(randomDataPath))
        {
            string json = File.ReadAllText(randomDataPath);
            GameWorld.rnd = JsonConvert.DeserializeObject<SerializableRandom>(json);
            // Deserializing only sets the stored fields; Initialize runs on the result before
            // anything draws from it.
            GameWorld.rnd.Initialize();
        }
        else
        {
            GameWorld.rnd = new SerializableRandom(12345);
        }

        // Puts the Inventory button back to its menu label and position; SaveGame does the same
        // when endgame is set.
        Inventory.Text = "Open Menu";
        Inventory.Hitbox.X = 400;
        Inventory.Hitbox.Y = 212;

        if (GameWorld.GamePlayerAssociation != null)
        {
            // With a player association present, gamemode.txt must exist, or ReadAllText throws.
            string gameModeData = File.ReadAllText(Path.Combine(loadingDirectory, "gamemode.txt"));
            // Needs at least one architect in the active party. "myself" and "me" are first
            // removed from every member and then given to this one, so only the first member
            // answers to them.
            MostRecentPartyTurnArchitect = GameWorld.GamePlayerAssociation.ActiveParty.Architects[0];
            foreach (var a in GameWorld.GamePlayerAssociation.ActiveParty.Architects)
            {
                a.ReferredToNames.Remove("myself");
                a.ReferredToNames.Remove("me");
            }
            MostRecentPartyTurnArchitect.AddReferredToName("myself");
            MostRecentPartyTurnArchitect.AddReferredToName("me");
            // The comparison is exact and case-sensitive. The early return skips
            // UpdateTravelButtons, which only the travel-menu path needs.
            if (gameModeData == "ascendant")
            {
                AscendantState = "main";
                SwitchState("ascendant");
                return;
            }

            UpdateTravelButtons();
            SwitchState("travelmenu");
        }
        else
        {
            SwitchState("choosegamemode");
        }
    }
    /// <summary>
    /// Uses System.Text.Json with indented output and overwrites any existing file. GameRandom.json
    /// goes through Newtonsoft instead, so the two formats are not interchangeable.
    /// </summary>
    private static void SerializeObjectToJsonFile<T>(string filePath, T obj)
    {
        var jsonSerializerOptions = new System.Text.Json.JsonSerializerOptions
        {
            WriteIndented = true
        };
        string jsonString = System.Text.Json.JsonSerializer.Serialize(obj, jsonSerializerOptions);
        File.WriteAllText(filePath, jsonString);
    }

    private static T DeserializeObjectFromJsonFile<T>(string filePath)
    {
        string jsonString = File.ReadAllText(filePath);
        return System.Text.Json.JsonSerializer.Deserialize<T>(jsonString);
    }

    /// <summary>
    /// The path is looked up on every read instead of being cached.
    /// </summary>
    public static string DocumentsFolderPath
    {
        get
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }
    }
    /// <summary>
    /// The folder SaveGame writes the world to: named after the world, or after the leader and
    /// party of its player association.
    /// </summary>
    public static string SaveDirectoryOf(World world)
    {
        // Determine the directory name based on the leader of the game
        string directoryName;
        if (world.GamePlayerAssociation == null || world.GamePlayerAssociation.ActiveParty == null)
        {
            directoryName = world.Name;
        }
        else
        {
            string leaderName = world.GamePlayerAssociation.ActiveParty.originalLeader.Name;
            // Lowercases only the first character so the name reads mid-sentence; "The Continent
            // of X" becomes "the Continent of X". An empty world name throws here.
            string continentName = world.Name[0].ToString().ToLower() + world.Name.Substring(1);
            directoryName = $"Legacy of {leaderName}, leader of {world.GamePlayerAssociation.ActiveParty.Name} in {continentName}";
        }

        return Path.Combine(DocumentsFolderPath, "LightrealmData", directoryName);
    }
    /// <summary>
    /// Saves the world into its folder, keeping the last save until the new one is whole. A save
    /// that fails puts the last save back, tells the player why on the travel map and in the log,
    /// and returns false.
    /// </summary>
    public static bool SaveGame(World world, bool endgame)
    {
        // These are reset before the try block, so a failure message set in the catch is the one
        // left behind.
        AnnouncementScrollValue = 0;
        LastTravelActMsg = "";

        string directoryPath = SaveDirectoryOf(world);
        // This is the LightrealmData folder; the save, _incomplete and _backup folders all sit
        // inside it as siblings.
        string baseDir = Path.GetDirectoryName(directoryPath);
        string incompleteDirectoryPath = directoryPath + "_incomplete";
        string backupDirectoryPath = directoryPath + "_backup";

        try
        {
            // Ensure base directory exists
            Directory.CreateDirectory(baseDir);

            // Remove old backup if it exists (backups automatically overwrite)
            if (Directory.Exists(backupDirectoryPath))
            {
                // Order matters: drop the old backup, move the current save to backup, write into
                // _incomplete, rename it into place, then drop the backup. At every step one
                // complete save exists, either under its own name or as _backup.
                Directory.Delete(backupDirectoryPath, true);
            }

            // Move existing complete save to backup
            if (Directory.Exists(directoryPath))
            {
                Directory.Move(directoryPath, backupDirectoryPath);
            }

            // Clean up any leftover incomplete directory (shouldn't exist, but just in case)
            if (Directory.Exists(incompleteDirectoryPath))
            {
                Directory.Delete(incompleteDirectoryPath, true);
            }

            // Create the save in the _incomplete directory
            Directory.CreateDirectory(incompleteDirectoryPath);

            // Finds GameWorld's key by searching the ledger for the world itself. If it is absent,
            // FirstOrDefault gives a default pair, so the key written is 0.
            int gameWorldInt = GameWorld.EntityLedger.FirstOrDefault(x => x.Value == GameWorld).Key;
            if (endgame)
            {
                // Removing the world from its own ledger happens before the binary write, so the
                // saved graph lacks that entry. LoadGame puts it back using ExtraData.txt.
                GameWorld.EntityLedger.Remove(gameWorldInt);
            }
            File.WriteAllText(Path.Combine(incompleteDirectoryPath, "ExtraData.txt"), gameWorldInt.ToString());
            // The file is named after world.Name, while LoadGame looks for the prefix "The
            // Continent of ", so a loadable world's name must start with it.
            SerializeObjectToBinaryFile(Path.Combine(incompleteDirectoryPath, world.Name + ".bin"), world);

            // Line one is the version string and line two is a warning; nothing in this file reads
            // version.txt back.
            File.WriteAllLines(Path.Combine(incompleteDirectoryPath, "version.txt"), new[]
            {
                 Version,
                "Modification of the above line may lead to world corruption."
            });

            var WorldHistoricalEvents = new List<string>()
            {
                $"Historical Events of {world.Name}",
                $"To find events related to a certain subject, try typing in their name.",
                $""
            };
            foreach (var Event in world.HistoricalEvents)
            {
                // Each line is tagged "[h/s]": h is the index of the event's hyperregion in
                // GameWorld.HyperRegions (11 when the event has no region, and -1 if the
                // hyperregion is not listed), and s is 1 for a significant event. An event in
                // hyperregion 3 that is significant gives "[3/1]" plus its text.
                var HyperRegionInt = Event.Region != null ? GameWorld.HyperRegions.IndexOf(Event.Region.Hyperregion) : 11;
                var SignificantInt = Event.Significant == true ? 1 : 0;
                WorldHistoricalEvents.Add($"[{HyperRegionInt}/{SignificantInt}]{Event.EventData}");
            }
            File.WriteAllLines(Path.Combine(incompleteDirectoryPath, "history.txt"), WorldHistoricalEvents);

            // Save GameRandom as JSON
            if (GameWorld.rnd != null)
            {
                // Written with Newtonsoft to match LoadGame's JsonConvert read. When rnd is null
                // no file is written, and the next load falls back to the fixed seed.
                string randomJson = JsonConvert.SerializeObject(GameWorld.rnd);
                File.WriteAllText(Path.Combine(incompleteDirectoryPath, "GameRandom.json"), randomJson);
            }

            // LoadGame reads this value back; "ascendant" sends it to the ascendant state, and
            // anything else goes to the travel menu.
            File.WriteAllText(Path.Combine(incompleteDirectoryPath, "gamemode.txt"), GameWorld.GameMode);

            // Everything succeeded - move incomplete to final location
            Directory.Move(incompleteDirectoryPath, directoryPath);

            // Clean up backup on success
            if (Directory.Exists(backupDirectoryPath))
            {
                // The backup is removed only after the rename, so an exception here leaves the new
                // save in place with the old one still beside it.
                Directory.Delete(backupDirectoryPath, true);
            }
        }
        catch (Exception ex)
        {
            // Save failed - cleanup and put the last save back under its name
            if (Directory.Exists(incompleteDirectoryPath))
            {
                // The partial write is discarded first, so the next save starts without a leftover
                // _incomplete folder.
                Directory.Delete(incompleteDirectoryPath, true);
            }
            // The backup is restored only when no save holds the final name. This covers failures
            // before the rename. A failure after it keeps the new save, and if moving the old save
            // aside failed, it never left its name.
            if (Directory.Exists(backupDirectoryPath) && !Directory.Exists(directoryPath))
            {
                Directory.Move(backupDirectoryPath, directoryPath);
            }

            Console.WriteLine($"Failed to save game: {ex.Message}");
            LastTravelActMsg = $"The world could not be saved: {ex.Message}";
            // The failure is shown in red as an observation and also kept in LastTravelActMsg for
            // the travel map.
            MakeObservation(LastTravelActMsg, Color.Red, new List<Entity>());
            // Returning here skips the clean-up below, so a failed save leaves CompanionMessages
            // and AlreadyTriedASearch as they were.
            return false;
        }

        if (endgame)
        {
            Announcements.Clear();
            Inventory.Text = "Open Menu";
            Inventory.Hitbox.X = 400;
            Inventory.Hitbox.Y = 212;
        }

        // Every successful save clears companion messages and the search flag, whether or not
        // endgame is set.
        CompanionMessages.Clear();
        AlreadyTriedASearch = false;
        return true;
    }

    /// <summary>
    /// Checks run in order: dead, unconscious, idle (empty Task), moving, then working while task
    /// cycles remain. A moving architect is labelled by CurrentlyMovingPlace: a compass word,
    /// "outside", or a structure GUID in the current block, which overrides the label with the
    /// structure's name plus "-entering".
    /// </summary>
    public static string ConvertArchitectToDescription(Architect a)
    {
        string description = "";
        if (!a.IsAlive)
        {
            description = "dead";
        }
        else if (a.UnconsciousCycles > 0)
        {
            description = "unconscious";
        }
        else if (a.Task == "")
        {
            description = "idle";
        }
        else
        {
            var (targetLocation, targetDistrict, targetBlock, targetRoom) = a.Target;
            bool hasTarget = targetLocation != null || targetDistrict != null || targetBlock != null || targetRoom != null;
            // "Moving" means some part of the target is set and differs from the current location,
            // district, block or room.
            bool isMoving = hasTarget && (targetLocation != a.Location || targetDistrict != a.District || targetBlock != a.Block || targetRoom != a.Room);

            if (isMoving)
            {
                if (a.CurrentlyMovingPlace == "north")
                {
                    description = "north-moving";
                }
                else if (a.CurrentlyMovingPlace == "east")
                {
                    description = "east-moving";
                }
                else if (a.CurrentlyMovingPlace == "south")
                {
                    description = "south-moving";
                }
                else if (a.CurrentlyMovingPlace == "west")
                {
                    description = "west-moving";
                }
                else if (a.CurrentlyMovingPlace == "outside")
                {
                    description = "structure-leaving";
                }
                else
                {
                    description = "deliberating";
                }

                foreach (var structure in a.Block.Structures)
                {
                    if (structure.GUID == a.CurrentlyMovingPlace)
                    {
                        description = structure.Name + "-entering";
                    }
                }

                if (description == "")
                {
                    description = "area-leaving";
                }
            }
            else if (a.CyclesLeftInTask > 0)
            {
                description = ConvertTaskToArchitectPrefix(a.Task, a);
            }
            else
            {
                // An empty description makes the method return "" below, so such an architect gets
                // no line at all.
                description = "";
            }
        }

        // GamePlayerAssociation must be set here even when the description is empty; otherwise
        // this line throws.
        Party party = GameWorld.GamePlayerAssociation.ActiveParty;
        if (description != "")
        {
            // Party members get only their first name. Others get the name and state; for example,
            // an unconscious stranger known as "the smith" becomes "the smith, unconscious". An
            // architect with no names yields "".
            if (a.ReferredToNames.Count() > 0)
            {
                if (party.Architects.Contains(a))
                {
                    return a.ReferredToNames[0];
                }
                return $"{a.ReferredToNames[0]}, {description}";
            }
            return "";
        }
        return "";
    }
    
    /// <summary>
    /// Writes options.txt as Key:Value lines, overwriting the previous file. Resolution is written
    /// as WIDTHxHEIGHT from CommonResolutions at the current index, and MaxAutosaveAge is stored
    /// under the key AutosvOnLocationLeave.
    /// </summary>
    private void SaveSettings()
    {
        string directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "LightrealmData");
        string path = Path.Combine(directory, "options.txt");

        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }

        string[] settingsLines = new string[]
        {
            $"MusicVolume:{MusicVolume}",
            $"SoundVolume:{SoundVolume}",
            $"Resolution:{CommonResolutions[CurrentResolutionIndex].width}x{CommonResolutions[CurrentResolutionIndex].height}",
            $"WindowMode:{CurrentWindowModeIndex}",
            $"AutosvOnLocationLeave:{MaxAutosaveAge}"
        };

        File.WriteAllLines(path, settingsLines);
    }
    /// <summary>
    /// FileMode.Create truncates an existing file, and BinaryFormatter writes the whole object
    /// graph reachable from obj.
    /// </summary>
    private static void SerializeObjectToBinaryFile(string filePath, object obj)
    {
        using (FileStream fs = new FileStream(filePath, FileMode.Create))
        {
            var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            binaryFormatter.Serialize(fs, obj);
        }
    }

    private static T DeserializeObjectFromBinaryFile<T>(string filePath)
    {
        using (FileStream fs = new FileStream(filePath, FileMode.Open))
        {
            // SaveFileBinder maps the type names stored in the file to types while reading. The
            // cast throws if the root object is not a T.
            var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new SaveFileBinder() };
            return (T)binaryFormatter.Deserialize(fs);
        }
    }
    /// <summary>
    /// Splits the area into a 3×3 grid using integer division. With a width of 10, sections are 3
    /// wide, and pointX = 9 gives 9 / 3 = 3, clamped to 2, which is the east column. A width or
    /// length under 3 makes the section size 0 and throws DivideByZeroException.
    /// </summary>
    public static PointLocation DeterminePointLocation(int arrayWidth, int arrayLength, int pointX, int pointY)
    {
        int sectionWidth = arrayWidth / 3;
        int sectionLength = arrayLength / 3;

        // A size that three does not divide leaves the last points in the last section.
        int boardSectionX = Math.Min(pointX / sectionWidth, 2);
        int boardSectionY = Math.Min(pointY / sectionLength, 2);

        switch (boardSectionX)
        {
            case 0:
                switch (boardSectionY)
                {
                    case 0: return PointLocation.Northwest;
                    case 1: return PointLocation.West;
                    case 2: return PointLocation.Southwest;
                }
                break;
            case 1:
                switch (boardSectionY)
                {
                    case 0: return PointLocation.North;
                    case 1: return PointLocation.Center;
                    case 2: return PointLocation.South;
                }
                break;
            case 2:
                switch (boardSectionY)
                {
                    case 0: return PointLocation.Northeast;
                    case 1: return PointLocation.East;
                    case 2: return PointLocation.Southeast;
                }
                break;
        }

        // This is reached when a negative point makes a section index below 0; for example, -4 / 3
        // is -1. Points from -1 to -2 still truncate to section 0.
        return PointLocation.Center;
    }

    /// <summary>
    /// The flag is checked on every read, so toggling FancyFont switches fonts at the next draw
    /// without reloading anything.
    /// </summary>
    public static SpriteFont Shibafont {
        get
        {
            if (!FancyFont)
            {
                return DePixelLarge;
            }
            return BlackChanceryLarge;
        }
    }

    /// <summary>
    /// This is the small counterpart of Shibafont and follows the same FancyFont choice.
    /// </summary>
    public static SpriteFont BabyShibafont
    {
        get
        {
            if (!FancyFont)
            {
                return DePixelSmall;
            }
            return BlackChancerySmall;
        }
    }
    /// <summary>
    /// Three or more items get a serial comma: ["a", "b", "c"] gives "a, b, and c". Two items get
    /// no comma.
    /// </summary>
    public static string FormatAndList(List<string> items)
    {
        int count = items.Count();
        if (count == 0)
            return "";
        if (count == 1)
            return items[0];
        if (count == 2)
            return $"{items[0]} and {items[1]}";

        string lastItem = items[count - 1];
        return $"{string.Join(", ", items.GetRange(0, count - 1))}, and {lastItem}";
    }
    /// <summary>
    /// Same rules as FormatAndList, joined with "or": ["a", "b", "c"] gives "a, b, or c".
    /// </summary>
    public static string FormatOrList(List<string> items)
    {
        int count = items.Count();
        if (count == 0)
            return "";
        if (count == 1)
            return items[0];
        if (count == 2)
            return $"{items[0]} or {items[1]}";

        string lastItem = items[count - 1];
        return $"{string.Join(", ", items.GetRange(0, count - 1))}, or {lastItem}";
    }
    /// <summary>
    /// Uses each entity's first referred-to name, so every entity must have at least one; otherwise
    /// the indexing throws.
    /// </summary>
    public static string FormatList(EntityList<Entity> items)
    {
        int count = items.Count();
        if (count == 0)
            return "";
        if (count == 1)
            return items[0].ReferredToNames[0];
        if (count == 2)
            return $"{items[0].ReferredToNames[0]} and {items[1].ReferredToNames[0]}";

        string lastItem = items[count - 1].ReferredToNames[0];
        return $"{string.Join(", ", items.GetRange(0, count - 1).Select(item => item.ReferredToNames[0]))}, and {lastItem}";
    }
    /// <summary>
    /// Names are joined with single spaces, with no commas or "and".
    /// </summary>
    public static string FormatMaterialList(EntityList<Material> materials)
    {
        return string.Join(" ", materials.Select(m => m.Name));
    }

    /// <summary>
    /// Joins from index to the end. ["go", "to", "the", "inn"] with index 1 gives "to the inn". An
    /// index outside the list gives "" instead of throwing.
    /// </summary>
    public static string RestOfListIncludingThisIndex(List<string> list, int index)
    {
        if (index < 0 || index >= list.Count())
        {
            return string.Empty;
        }

        List<string> subList = list.GetRange(index, list.Count() - index);
        return string.Join(" ", subList);
    }

    public static string GenerateBookName(string SubjectOrSpell)
    {
        // Next(1, 3) returns 1 or 2, so each form is chosen about half the time. The suffix is
        // appended with no separator, while the prefix form adds a space. Both forms capitalize
        // only the first letter, and an empty subject throws. Every call draws from GameWorld.rnd,
        // which advances the saved generator.
        if (GameWorld.rnd.Next(1,3) == 1)
        {
            return char.ToUpper(SubjectOrSpell[0]) + SubjectOrSpell.Substring(1) + RPGBookNameSuffixes[GameWorld.rnd.Next(RPGBookNameSuffixes.Count())];
        }
        else
        {
            return $"{RPGBookNamePrefixes[GameWorld.rnd.Next(RPGBookNamePrefixes.Count())]} {char.ToUpper(SubjectOrSpell[0]) + SubjectOrSpell.Substring(1)}";

        }
    }

    public static string GetCommandIdFromInput(string input)
    {
        // The whole input is lowercased and matched exactly, so aliases must be stored in
        // lowercase to match. If two commands share an alias, the first in the dictionary's
        // enumeration order wins.
        input = input.ToLower();
        foreach (KeyValuePair<string, (List<string> Aliases, List<string> Args, List<string> Keywords)> entry in RecognizedCommands)
        {
            if (entry.Value.Aliases.Contains(input))
            {
                return entry.Key;
            }
        }

        return null; // Return null if the input doesn't match any aliases
    }
}
