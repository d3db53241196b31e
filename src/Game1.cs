using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using System.Text.RegularExpressions;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using Point = Microsoft.Xna.Framework.Point;
using SoundEffect = Microsoft.Xna.Framework.Audio.SoundEffect;

namespace Lightrealm
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        


        private Texture2D WaterOverlayT;

        #region world gen & associated variable definitions

#pragma warning disable CS0108

        public static string Version;
        public static District LastLoadedDistrict;
        public static List<Object> ObjectsToDeleteOnUnload;
        public static Regex typeNormalizer;
        public static List<string> CompanionVoidGameStates;

        private static TimeSpan SongPlayTimer;
        private static TimeSpan SongDuration;
        private static TimeSpan FadeOutThreshold;
        private static bool AutoFadeOutTriggered;
        public static List<Message> MessagesThisLoad;
        public static int HeightAboveStructure;
        public static List<string> CompanionMessages;
        public static Rectangle cuteguybox;
        public static int OBJRoomOffsetY;
        public static double LastNameUpdateCycle;
        public static int OBJCenterX;
        public static int OBJCenterY;
        public static int RoomAndObjectOffset;
        private static List<(int CycleToAnnounceOn, TextStorage Text)> BlindAnnouncements;
        public static int FurnitureYAdj;

        // Stat boxes
        private Texture2D CharacterSheet;
        private Texture2D CharacterSheetPhysical;
        private Texture2D CharacterSheetOther;
        private Texture2D CharacterSheetBrands;
        private Texture2D CharacterSheetWeapons;
        private Texture2D FurnitureSheet;

        public static Dictionary<Rectangle, string> StatRects;
        public static Dictionary<Rectangle, string> ProficiencyRects;
        public static string LastTravelActMsg;

        private Texture2D DistrictTileMap;
        public static Texture2D ItemGridTexture;
        public static Dictionary<string, Point> ItemIndex;
        public static bool LoadIntoWorldFirstTime;
        public static HashSet<string> RacesWithFades;

        private Texture2D ImbuementNode;
        public static List<(Rectangle, int)> HistoricalHitboxes;

        public static string SubjectPrompt;

        private const int TotalFadeCycles = 120; // Total number of fade cycles

        // Initial delay duration in cycles before switching to the next song
        private const int SwitchDelay = 60;

        private static float CurrentFadeVolume;
        private static float FadeSpeed;
        private static Song NextSong;
        private static bool IsFadingOut;
        private static bool IsFadingIn;
        
        public static int AnnouncementScrollValue = 0; // Controls the scroll offset for the announcements

        public static bool GaveInactiveWarningMessage = false;

        public static List<Entity> RecentlyMentionedEntities;
        public static string LargeTravelMessage;

        // Declare public dictionaries for detailed and simplified descriptions
        public static Dictionary<string, string> GiftDescriptions = new Dictionary<string, string>();
        public static Dictionary<string, string> SimplifiedGiftDescriptions = new Dictionary<string, string>();

        // Page index for inventory and room item pages
        public static int InventoryPage = 0;
        public static int RoomPage = 0;
        public static int InventoryItemsPerPage = 5; // Number of items shown per page in inventory
        public static int RoomItemsPerPage = 5; // Number of items shown per page in the room

        // New variables to store the maximum number of pages
        public static int InventoryMaxPage = 0;
        public static int RoomMaxPage = 0;

        // List to hold item hitboxes (rectangles) along with item properties for interaction
        public static List<(Rectangle rect, Object playerItem, Object otherPerson)> TradeHitboxes = new List<(Rectangle, Object, Object)>();

        public static List<string> FurnitureItems;
        public static DateTime LastSave;

        #region Player Tools

        public static readonly List<string> Tools = Lightrealm.Tools.BrushTypes
            .Concat(Lightrealm.Tools.HoeTypes)
            .Concat(Lightrealm.Tools.HammerTypes)
            .Concat(Lightrealm.Tools.PhysicalToolTypes)
            .Concat(Lightrealm.Tools.ImbuementSuppressorTypes)
            .ToList();
        #endregion

        public static bool DoCompanionThing;
        public static EntityList<Entity> AllImportantEntities_Domains;
        public static EntityList<Entity> AllImportantEntities_Locations;
        public static List<Rectangle> PointsToDraw;
        public static IReadOnlyDictionary<int, (int X, int Y, bool Anim)> DrawPositions;
        public bool SoundLockedToX;
        public bool MusicLockedToX;

        public static List<(Object, Rectangle, List<Rectangle>)> StoredClothingButtons;
        public static List<string> BrandIDs;

        public static List<string> PlsDontNameYourKidThis;
        public static List<(Rectangle, Imbuement, Color)> ImbuementRects;
        public static List<(Rectangle, Architect, Color)> ArchitectRects;

        public static bool AltPressedForLensing;

        public static int CurrentCombatPage;
        public static int MaxCombatPage;
        public static Architect LensedArchitect;

        public int MoveTicks; // Count how many milliseconds the WASD key has been held for.

        public static int roomHeightAdj;
        public static int outsideHeightAdj;

        public bool ZoomOnMap;

        public static float StretchScaleRoomX;
        public static float StretchScaleRoomY;
        public static float StretchScaleOutsideX;
        public static float StretchScaleOutsideY;

        public static List<Entity> LoadedHooks;
        public static List<Entity> LoadedFinalPointers;
        public static List<string> ReqExploreLocations;
        public static List<Entity> ThisList;

        public static GameWindow windowRef;

        // Sounds

        private float soundTimer;
        public static List<SoundEffect> StepSounds;

        // Animation
        public int PlayFrame;

        // Controls
        public static List<string> PinnedActions;
        public static List<string> DefaultCommands;
        public static string SeedPrompt;

        public static List<SoundEffect> SFX;

        // Tutorial
        public static int TutorialPhase;
        public static Dictionary<int, (string, bool)> TutorialSteps;
        public static bool TutorialActive;
        public static bool CombatSimActive;
        public static Region TutorialRegion;
        public static Location TutorialLocation;
        public static District TutorialDistrict;

        public static Region CombatRegion;
        public static Location CombatLocation;
        public static District CombatDistrict;
        public static SerializableRandom TemporaryRand;
        public static Dictionary<string, List<string>> categoryActions = new Dictionary<string, List<string>>();
        public static Dictionary<Rectangle, string> RectToString = new Dictionary<Rectangle, string>();
        public static Dictionary<int, Rectangle> dynamicHitboxes = new Dictionary<int, Rectangle>();
        public static Vector2 bodyPartsPosition = new Vector2(0, 0);
        public static Rectangle bodyPartsRect = new Rectangle(0, 0, 0, 0);

        public static bool DontSaveGameBecauseWeJustDid;
        #region Stuff for Companion GUI
        // Declare Rectangles to represent hitboxes for the different tabs
        private static Rectangle conversationTabRect;

        private static Rectangle informationTabRect;
        private static Rectangle requestsTabRect;
        private static Rectangle engagementTabRect;
        private static Rectangle combatTabRect;
        private static Rectangle movementTabRect;
        private static Rectangle expressionTabRect;
        private static Rectangle objectsTabRect;
        private static Rectangle environmentalTabRect;
        private static Rectangle abilitiesTabRect;
        private static Rectangle pinnedTabRect;
        private static Rectangle repeatRect;
        private static Rectangle combatLensRect;

        public static Rectangle Truthful;
        public static Rectangle DirectRefusal;
        public static Rectangle Ignorant;

        public static Rectangle Derailing;
        public static Rectangle Flattering;

        public static Rectangle None;

        #region Combat Additions
        private static Rectangle QRect;
        private static Rectangle WRect;
        private static Rectangle ERect;
        private static Rectangle RRect;
        private static Rectangle TRect;
        private static Rectangle YRect;
        private static Rectangle URect;
        private static Rectangle IRect;
        private static Rectangle ORect;
        private static Rectangle PRect;

        private static Rectangle D1Rect;
        private static Rectangle D2Rect;
        private static Rectangle D3Rect;
        private static Rectangle D4Rect;
        private static Rectangle D5Rect;
        private static Rectangle D6Rect;
        private static Rectangle D7Rect;
        private static Rectangle D8Rect;
        private static Rectangle D9Rect;
        private static Rectangle D0Rect;

        public static Rectangle SustainR;
        public static Rectangle DuckR;
        public static Rectangle JumpR;
        public static Rectangle RollR;
        public static Rectangle DisarmR;
        public static Rectangle RedirectR;
        public static Rectangle ParryR;
        public static Rectangle BlockR;
        #endregion

        #endregion

        // Pickup GUI
        public static Rectangle PickUpOneR;
        public static Rectangle PickUpHalfR;
        public static Rectangle PickUpAllR;

        // Drop GUI
        public static Rectangle DropOneR;
        public static Rectangle DropHalfR;
        public static Rectangle DropAllR;

        // Take and Place
        public static Rectangle TakeOneR;
        public static Rectangle TakeHalfR;
        public static Rectangle TakeAllR;
        public static Rectangle PlaceOneR;
        public static Rectangle PlaceHalfR;
        public static Rectangle PlaceAllR;

        public static Point GoNW;
        public static Point GoNE;
        public static Point GoE;
        public static Point GoW;
        public static Point GoSW;
        public static Point GoSE;

        // Music / SFX loading
        public static SoundEffect Apply;
        public static SoundEffect Augment;
        public static SoundEffect ConjureSpark;
        public static SoundEffect EvokeSpark;
        public static SoundEffect FlameStrike;
        public static SoundEffect Invisibility;
        public static SoundEffect SpectralBolt;
        public static SoundEffect StarSmite;
        public static SoundEffect StarStrike;
        public static SoundEffect Brewing;
        public static SoundEffect Clean;
        public static SoundEffect Craft;
        public static SoundEffect Holster;
        public static SoundEffect Swing;
        public static SoundEffect Swing2;
        public static SoundEffect Swing3;
        public static SoundEffect Throw;
        public static SoundEffect Wield;
        public static SoundEffect DoorSound1;
        public static SoundEffect DoorSound2;
        public static List<SoundEffect> DoorSounds;
        public static SoundEffect FS0;
        public static SoundEffect FS1;
        public static SoundEffect FS2;
        public static SoundEffect FS3;
        public static SoundEffect Cloth;
        public static SoundEffect Leather;
        public static SoundEffect LightMetalOrGlass;
        public static SoundEffect Metal;
        public static SoundEffect Money;
        public static SoundEffect OpenInv;
        public static SoundEffect TurnPage;
        public static SoundEffect BookFlip1;
        public static SoundEffect BookFlip2;
        public static SoundEffect MenuSelect;
        public static SoundEffect Block;
        public static SoundEffect Disarm;
        public static SoundEffect Duck;
        public static SoundEffect Jump;
        public static SoundEffect Parry;
        public static SoundEffect Redirect;
        public static SoundEffect Roll;
        public static SoundEffect Animate;
        public static SoundEffect ChaosFlare;
        public static SoundEffect Echo;
        public static SoundEffect Emergence;
        public static SoundEffect EmergentGrowth;
        public static SoundEffect EternalBind;
        public static SoundEffect EtherealRupture;
        public static SoundEffect Expel;
        public static SoundEffect Expunge;
        public static SoundEffect Extract;
        public static SoundEffect FlashFlame;
        public static SoundEffect ForceThrow;
        public static SoundEffect Hold;
        public static SoundEffect IceShock;
        public static SoundEffect Immortalize;
        public static SoundEffect Intercept;
        public static SoundEffect Resurrect;
        public static SoundEffect Revive;
        public static SoundEffect Rise;
        public static SoundEffect Shatter;
        public static SoundEffect Tremor;
        public static SoundEffect Truthfulness;
        public static SoundEffect WaterBolt;
        public static SoundEffect Talk1;
        public static SoundEffect Talk2;
        public static SoundEffect Talk3;
        public static SoundEffect Talk4;
        public static SoundEffect Talk5;
        public static SoundEffect Talk6;
        public static SoundEffect Talk7;
        public static List<SoundEffect> TalkSounds;

        // Text boxes
        public static int GameStateSwitchTicks;
        public static string StateToSwitchTo;

        int ShobeCycle;

        public static int RevealAndUnitRad;

        public static List<string> Mannerisms;

        #region Button engagement and miscellaneous GUI stuff
        // Button System for game events

        public static List<Button> Buttons = new List<Button>();

        public Architect CraftingArchitect;

        public static Button NewGameButton;

        public static Button LoadGameButton;

        public static Button SettingsButton;

        public static Button Credits;

        public static Button Discord;

        public static Button ExitGameButton;

        public static Button ReturnFromCredits;

        // SETTINGS STUFF

        public static Button DecreaseContinentAge;

        public static Button IncreaseContinentAge;

        public static Button CalamitySelectionDown;

        public static Button CalamitySelectionUp;

        public static Button NumberOfCivsDown;

        public static Button NumberOfCivsUp;

        public static Button ProsperityDown;

        public static Button ProsperityUp;

        public static Button SizeDown;

        public static Button SizeUp;

        public static Button SideQuests;

        public static Button OKCompanion;

        public static Button TradeButton; 

        public static Button SummonArchitectButton;

        public static Button ReturnTradeButton;

        public static Button TradeLeft;

        public static Button TradeRight;

        public static Button InvLeft;

        public static Button InvRight;


        // Structure AND travel GUI buttons:
        public static Button InspirationAButton;
        public static Button InspirationBButton;
        public static Button InspirationCButton;

        public static Button QuickEscape;

        public static Button QuickLoot;

        public static Button EnableCompanion;

        public static Button DisableCompanion;

        public static Button MusicSlider;

        public static Button SoundSlider;

        public static Button ResolutionButton;

        public static Button WindowModeButton;

        public static Button ApplyResolutionChanges;

        public static Button MaxAutosaveAgeButton;

        public static Button ConfirmSettings;

        public static Button SaveAndExitInMenu;
        public static Button ReturnFromClothingThing;

        public static int CurrentResolutionIndex = 0;
        public static int CurrentWindowModeIndex = 0;

        public static int MusicVolume = 50;
        public static int SoundVolume = 50;

        public static int MaxAutosaveAge = 1;

        // List of common resolutions (width, height, display name)
        public static List<(int width, int height, String displayName)> CommonResolutions = new List<(int, int, string)>
        {
            (640, 480, "640 x 480"),
            (800, 600, "800 x 600"),
            (1024, 768, "1024 x 768"),
            (1280, 720, "1280 x 720"),
            (1280, 1024, "1280 x 1024"),
            (1360, 768, "1360 x 768"),
            (1366, 768, "1366 x 768 (811)"),
            (1400, 1050, "1400 x 1050"),
            (1440, 900, "1440 x 900"),
            (1600, 900, "1600 x 900"),
            (1680, 1050, "1680 x 1050"),
            (1768, 992, "1768 x 992 (Marlow)"),
            (1920, 1080, "1920 x 1080"),
            (1920, 1200, "1920 x 1200"),
            (1920, 1440, "1920 x 1440"),
            (2560, 1080, "2560 x 1080"),
            (3440, 1440, "3440 x 1440"),
            (2560, 1440, "2560 x 1440"),
            (2880, 1800, "2880 x 1800"),
            (3840, 2160, "3840 x 2160")
        };

        // List of display types (label and corresponding value)
        public static List<string> WindowTypes = new List<string>
        {
            "Fullscreen",  // Exclusive fullscreen
            "No Borders",  // Windowed borderless
            "Windowed",  // Windowed with borders
        };

        #endregion

        #region Main Menu & World Gen
        public static Button StopGenEarly;

        public static Button StartGeneration;

        public static Button ReturnToTitleScreen;

        public static Button TutorialAskStartButton;
        public static Button TutorialAskDontAskMeAgainButton;
        
        public static Button TutorialFromWorldGenScreen;
        public static Button CombatSimButton;
        public static Button ChronicleButton;

        public static Button AscendantButton;

        public static Button ToggleRace;

        public static Button ToggleSex;

        public static Button ToggleHandedness;

        public static Button Search;

        public static Button PlayAsTopmostArchitect;

        public static bool IncludeEvil = false;

        public static Button IncludeEvilButton;

        public static Button CancelFindArchitect;

        public static Button FindPerson;

        public static Button PassQuarterCentury;

        // Death GUI
        public static Button ReturnToTitleScreenFromWorldGen;
        public static Button DeadTryAgain;
        public static Button DeadReturn;
        public static Button DeadAssociationButton;

        // Load GUI
        public static Button PlayButton;
        public static Button DeleteButton;
        public static Button ViewHistoryButton;
        public static Button ReturnToTitleFromLoad;

        #endregion

        #region Companion Stuff

        public static Button ContinueButton;

        public static Button ApproachCautiously;

        public static Button AvoidTheEncounter;

        public static Button GoBackCMDBuild;

        public static Button PrevCMDBuild;

        public static Button NextCMDBuild;
        public static Button ArchFoundButton;

        public static Button ReturnToTitleFromHistory;
        public static Button StopAndGather;

        public static Button VisitThisLocation;

        public static Button HuntUnknownLocations;

        public static Button ZoomOut;

        public static Button AssembleRaft;

        public static Button WaitOneWeek;

        public static Button WaitOneMonth;

        public static Button WaitForPlanActive;

        public static Button ApproachDisturbance;

        public static Button SaveAndExitTravel;

        public static Button TutorialContinue;

        public static Button DistrictSwitchU;

        public static Button DistrictSwitchD;
        #endregion

        public static Button ManageImbuements;

        public static Button ToggleAutoTurnOn;

        public static Button EditCharacter;

        public static Button PartyManagement;

        // Imbuements
        public static Button ToggleShowImbuements;

        public static bool ShowImbuements;

        public static bool AutoTurnOn;

        public static Button PickupConfirm;
        public static Button TravelMessageOK;

        public static Button Inventory;

        public static Button ReturnFromImbuements;

        public static Button ReturnFromPartyManage;

        #region Edit Character GUI

        // Level-based
        public static Button StrButton;
        public static Button AglButton;
        public static Button DexButton;
        public static Button EndButton;

        public static Button CreButton;
        public static Button ChaButton;

        public static Button FocButton;

        #endregion

        public static Dictionary<string, List<string>> biomeGatheringOptions = new Dictionary<string, List<string>>
    {
        {
            "Desert", new List<string>
            {
                "Hunt Mouflons", "Search for Dateberries"
            }
        },
        {
            "Forest", new List<string>
            {
                "Hunt Honeybadgers", "Build Bonfire", "Hunt Gabnabs", "Collect Firewood",
                "Harvest Beans", "Search Grass for Chickens"
            }
        },
        {
            "Mangrove", new List<string>
            {
                "Catch Fish", "Collect Shells", "Harvest Strawberries"
            }
        },
        {
            "Mountains", new List<string>
            {
                "Hunt Honeybadgers", "Build Bonfire", "Hunt Agricutts", "Strip Mine", "Collect from Scree"
            }
        },
        {
            "Plains", new List<string>
            {
                "Search Grass for Chickens", "Hunt Gabnabs", "Hunt Honeybadgers", "Build Bonfire",
                "Collect Hay", "Harvest Beans", "Harvest Corn"
            }
        },
        {
            "River", new List<string>
            {
                "Catch Fish", "Collect Clay", "Harvest Blueberries", "Collect Shells"
            }
        },
        {
            "Taiga", new List<string>
            {
                "Build Bonfire", "Hunt Gabnabs", "Hunt Honeybadgers", "Collect Firewood"
            }
        },
        {
            "Tropical", new List<string>
            {
                "Harvest Bananas", "Harvest Papaya", "Harvest Coconuts"
            }
        }
    };
        public static List<Vector2> crds;
        public static List<(Rectangle, Entity)> EntityHitboxes;

        public static Rectangle RectangleN;
        public static Rectangle RectangleNE;
        public static Rectangle RectangleE;
        public static Rectangle RectangleSE;
        public static Rectangle RectangleS;
        public static Rectangle RectangleSW;
        public static Rectangle RectangleW;
        public static Rectangle RectangleNW;
        public static Rectangle RectangleCenter;
        public static Dictionary<int, Entity> TemporaryEntityLedger = new Dictionary<int, Entity>();
        public static int TemporaryNextUniqueID = 0;
        public static bool MassTravelOrderMode;
        public bool TriedDeathSeed;
        public int HistoricalScrollValue;
        public static List<string> MenacingStructures;
        public static MouseState previousMouseState = Mouse.GetState();
        public static MouseState currentMouseState = Mouse.GetState();

        #region  Controls
        public static List<string> OffensiveTasks;

        // Tracks the max region index for "significant" regions where the cycle ends for Ascendant mode
        public int MaxRegionIndex = 0;
        public bool ShowSignificant = false;

        // For Ascendant mode..
        public int AscendantCursor;

        public int AscendantPage;

        public Lightrealm.Party CurrentlySelectedAscendantParty;
        public Architect CurrentlySelectedAscendantArchitect;
        public District CurrentlySelectedAscendantDistrict = null;

        public static string AscendantState = "Characters";
        public static int SaveTicks;

        public static string AscendantAction;
        public Entity SelectedAscendantTarget;

        // For Storage StorageList, Item Manager and Organize mode:

        static List<(string Name, int OGAmount, int CurrentAmount, Color Color, Object Item)>
            StructuredStorageList;

        static List<(string Name, int OGAmount, int CurrentAmount, Color Color, Object Item)>
            StructuredArchitectItemList;

        private static Architect SelectedArchitectForItems;
        static int StorageCursor = 0;
        static int ArchitectCursor = 0;
        static int ArchitectItemCursor = 0;
        static int ArchitectItemPage = 0;
        static int StoragePage = 0;
        #endregion

        #region ChatGPT API
        public bool SpeechToText;

        public bool GoToLoadingGameAfterLibrariesAreInstalled = false;

        #endregion


        private GraphicsDeviceManager _graphics;
        private SpriteBatch? _spriteBatch;
        #region Variables to save

        private static String currentCycleString;

        public static bool ViewMessageForCustom;
        public static List<Material> MaterialsToAddToWorld;

        #endregion

        #region Other Globals

        public static List<Entity> AllSubjects;

        /// <summary>
        /// A dictionary that contains ideological reasons that a character may turn on Mother Nature.
        /// </summary>
        public static Dictionary<string, string> CalamityIdeologicalObsessionMapping =
            new Dictionary<string, string>();

        public static int RickRollCycles = 0;

        public static int PreferredBackBufferWidth = 1920;
        
        public static int PreferredBackBufferHeight = 1080;

        public static int TempPBBW;
        public static int TempPBBH;

        /// <summary>
        /// Variable between -1 and 1. If it's -1, the relevant region will be shifted to the top of the screen. 
        /// If it's 1, the relevant region will be shifted to the bottom of the screen.
        /// </summary>
        public static int RegionXMod;
        public static int RegionYMod;
        public static int TravelRegionXMod;
        public static int TravelRegionYMod;
        #endregion


        // Used in the UI to see if we can jump to a growth tile from an award announcement
        public static bool TriedFakeMove;
        public static int TicksSinceLoad;


        #region Variables for GameInput command parsing
        // Dictionary to interpret what someone might say to them
        public static Dictionary<string, (List<string> AllowAnyCallType,
            List<string> DirectCallOnly,
            List<string> AnonymousCallOnly)>
            RecognizedCommands = new Dictionary<string, (List<string>, List<string>, List<string>)>();

        public static Dictionary<string, (List<string> AllowAnyCallType,
            List<string> DirectCallOnly,
            List<string> AnonymousCallOnly)>
            RecognizedMessages = new Dictionary<string, (List<string>, List<string>, List<string>)>();

        public static List<string> SuggestibleCommands = new List<string>();

        #endregion

        public static List<(string, List<string>)> Recipes;
        public static int CurrentObjectPage;
        public static int MaximumObjectPage;
        public static int ItemsPerPage;

        public static List<string> InspirationsAvailable;
        public static List<string> InspirationsChosen;
        public static string InspirationSelected;

        // Command builder
        public static string CommandBuilderStage;
        public static int CurrentCommandBuilderPage;
        public static int MaxCommandBuilderPage;
        public static string SelectedCategory;
        public static int CurrentSubjectIndex;
        public static string SelectedCommand;
        public static List<Entity> RelevantEntities;
        public static List<Entity> SelectedEntities;
        public static Dictionary<string, string[]> CommandIDToCategory;
        public static List<string> ThreatTypes;

        // World generation settings
        public static int CurrentlySelectedWorldAge;
        public static int CurrentlySelectedGrievanceType;
        public static int NumberOfCivilizations;
        public static double ProsperityMultiplier;
        public static bool UseSideQuests;
        public static int CurrentlySelectedWorldWidth;
        public static int CurrentlySelectedWorldLength;
        public static int CurrentlySelectedWorldSize;

        public static Rectangle HealRect;
        public static Architect MostRecentPartyTurnArchitect;
        public static string GrievanceReason;
        public static string GrievanceDoer;

        private Texture2D StructureSheet;
        public static string ContentRoot;
        private Lightrealm.Diagnostics.FrameCounter FrameCounter;
        private Lightrealm.Input.GameInput GameInput;
        public bool SeenTips;
        private int objectCycles;
        private int objectOpacity;
        public int PlayerSpendableLevelsLastTick;
        public static List<string> ItemPickupGuiLines;
        public static bool IsInGui;
        public static string FakeName;
        public static int NameOpacity;
        public static int NameCycles;

        public static List<Architect> LoadedArchitects;
        public static List<Architect> LoadedAttackers;
        public static List<Architect> PlanLoadedArchitects;
        public static List<Architect> LoadedArchitectsToRemove;
        public static int ArchitectIndex;

        public static int TileSize;
        public static int TileXDistance;
        public static int TileZDistance;
        public static bool InInventory;

        public int StoredStr;
        public int StoredDex;
        public int StoredEnd;
        public int StoredCha;
        public int StoredFoc;
        public int StoredAgl;
        public int StoredCre;

        public static List<string> AnimalSizes;
        public static List<string> AllSizes;
        public static Attack StoredAttack;
        public static Unit StoredEvent;
        public static Dictionary<string, Color> ColorConverter;
        public static List<string> AllWeapons;
        public static Dictionary<string, string> SkillSpellDescriptions;
        public static Dictionary<string, string> SimplifiedSkillSpellDescriptions;

        public static List<string> Headwear;
        public static List<string> Neckwear;
        public static List<string> Handwear;
        public static List<string> Bodywear;
        public static List<string> Legwear;
        public static List<string> Footwear;

        public static Dictionary<string, double> EnergySizeMultipliers;
        public static List<string> Colors;
        public static Dictionary<string, string> FlamingSphereNames;
        public string ContentPath;

        public static World GameWorld;
        public static string StateToSwitchToAfterSave;

        public static List<TextStorage> Exposition = new List<TextStorage>();

        public static Dictionary<string, string> InvertDoorDirection = new Dictionary<string, string>
        {
            { "North", "South" },
            { "NorthEast", "SouthWest" },
            { "East", "West" },
            { "SouthEast", "NorthWest" },
            { "South", "North" },
            { "SouthWest", "NorthEast" },
            { "West", "East" },
            { "NorthWest", "SouthEast" }
        };

        private int TotalCivTries;
        public static bool AlreadyTriedASearch;

        // Used in the cycles method to control travel
        public static List<int> AnnouncementEntitiesToDeleteThisCycle = new List<int>();

        #region Class Additions

        public int FlashTick = 0;
        public int ColorTick = 0;

        #endregion

        #region Character creation & Global RPG references

        public bool HasTriedToMoveManually = false;

        // Controls
        public static List<TextStorage> Announcements = new List<TextStorage>();
        public static int AnnouncementsLastTick = 0;
        public KeyboardState previousState;

        public static Dictionary<string, string> IndustryToProfession = new Dictionary<string, string>();

        public int CombatLensScroll = 0;
        public int MaxCombatLensScroll = 0;
        public static List<string> JackAroundMyAnswer;
        public static List<string> ProbablyWillTellTruth;

        private Texture2D Tiles96;
        private Texture2D Tiles64;

        public static List<string> LightingStyles;
        public static List<string> PossibleMagicalItems;
        public static List<string> WeightedRandomArchitectProfessions;
        public static List<string> WeightedRandomNormalProfessions;
        public static List<string> ArchitectProfessions;
        public static List<string> Sexes;
        public static List<string> DeathCauses;
        public static List<string> Industries;


        public static List<string> FirstNames;
        public static List<string> LastNames;
        public static List<string> Words;
        public static List<string> Syllables;
        public static List<string> NameSuffixes;

        public static List<string> ClothItemTypes;
        public static List<string> MetalItemTypes;
        public static List<string> GlassItemTypes;
        public static List<string> StoneWoodItemTypes;

        public static string LastRanCommand;
        public static int LastRanCommandBlockX;
        public static int LastRanCommandBlockZ;

        public static List<string> ReferredToNamesOfLastCommandEntities;

        public static Structure StructureIsNullIfNull;
        public static int RoomIndexIsNegativeOneIfNull;

        public static List<string> MagicSchools;
        public static List<string> CultureSchools;
        public static List<string> ScienceSchools;

        public static List<string> WrittenObjectTypes;

        public static bool SplitMode;
        public int FindTicks;


        #endregion





        #region Graphics & Misc. Variables
        // Repo GUI
        private Texture2D whiteRect; // used to draw a pixel on mouse selection of art

        // UI
        private Texture2D GUI;
        private Texture2D InStructureGUI;
        private Texture2D QuickStartGUI;
        private Texture2D InventoryGUI;
        private Texture2D ThisListT;
        private Texture2D FavoritesT;
        private Texture2D CombatLensT;
        private Texture2D CombatLensTabT;
        private Texture2D RepeatTabT;
        private Texture2D TutorialT;
        private Texture2D PaintThingT;
        private Texture2D CuteGuyT;
        private Texture2D InfoT;
        private Texture2D CompGUIT;
        private Texture2D DeadPersonT;
        public static Texture2D ButtonT;
        private Texture2D SkillPullUpT;
        private Texture2D SpellPullUpT;
        private Texture2D BodyPartPullUpT;
        private Texture2D CMDPullUpT;
        public static bool IsShowingSkills;
        public static bool IsShowingSpells;
        public static bool IsShowingBodyParts;

        // Character customization
        public static Architect? TheChosenOne;
        public static Group? TheChosenGroup;
        public static bool FoundLegitimately = false;
        public static Architect? StoredPortrait;
        public static int CurrentlySelectingSex = 0;
        public static bool CurrentlySelectingHandedness = false;
        public static int CurrentlySelectingRace = 0;
        public static int CurrentlySelectingStarterValue;
        public static bool FancyFont;
        public static SpriteFont BlackChancerySmall;
        public static SpriteFont BlackChanceryLarge;
        public static SpriteFont DePixelSmall;
        public static SpriteFont DePixelLarge;

        public static Dictionary<string, string> ConvertArchitectToGroupType;
        public static Dictionary<string, string> ConvertProfessionToBuilding;
        public static Dictionary<string, string> ConvertProfessionToCareerDescription;
        public static Random r;

        // Music
        public static Song LightrealmMainTheme;
        public static Song Introspection;
        public static Song SeaGlass;
        public static Song SlateBlueGlass;
        public static Song OrangeGlass;
        public static Song WhiteGlass;
        #endregion
        #region Listables

        public Texture2D RapierR;
        public Texture2D RapierL;
        public Texture2D GreataxeR;
        public Texture2D GreataxeL;
        public Texture2D ScourgeR;
        public Texture2D ScourgeL;
        public Texture2D LongswordR;
        public Texture2D LongswordL;
        public Texture2D DaggerR;
        public Texture2D DaggerL;
        public Texture2D WhipR;
        public Texture2D WhipL;
        public Texture2D PikeR;
        public Texture2D PikeL;
        public Texture2D MaceR;
        public Texture2D MaceL;
        public Texture2D FlailR;
        public Texture2D FlailL;
        public Texture2D BattleaxeR;
        public Texture2D BattleaxeL;
        public Texture2D ChainR;
        public Texture2D ChainL;
        public Texture2D StaffR;
        public Texture2D StaffL;
        public Texture2D PickaxeR;
        public Texture2D PickaxeL;
        public Texture2D SpearR;
        public Texture2D SpearL;
        public Texture2D ScytheR;
        public Texture2D ScytheL;
        public Texture2D ShovelR;
        public Texture2D ShovelL;
        public Texture2D HammerR;
        public Texture2D HammerL;
        public Texture2D KnifeR;
        public Texture2D KnifeL;
        public Texture2D ShieldR;
        public Texture2D ShieldL;
        public Texture2D ShortswordR;
        public Texture2D ShortswordL;

        // New GUI stuff
        public Texture2D GameStateSwitcherT;
        public Texture2D BaseRepositionGUIT;
        public Texture2D BodyFrameT;
        public Texture2D HeadRepT;
        public Texture2D LeftArmRepT;
        public Texture2D RightArmRepT;
        public Texture2D LeftFootRepT;
        public Texture2D LeftHandRepT;
        public Texture2D RightHandRepT;
        public Texture2D RightFootLeftT;
        public Texture2D RightLegT;
        public Texture2D LeftLegT;
        public Texture2D TorsoT;
        public Texture2D RightShoulderT;
        public Texture2D LeftShoulderT;

        // Textures to draw.

        //NEW TEXTURES FOR 2.0 GUI OVERHAUL
        public Texture2D MirrorT;
        public Texture2D Astrionalis;
        public Texture2D Celestrioris;

        public Texture2D BetterCursorT;
        public Texture2D Gradient;
        public Texture2D Title;
        public Texture2D GuideT;
        public Texture2D ReactionGUIT;
        public Texture2D ReactionGUIHelpT;
        public Texture2D MessageGUIT;

        public Texture2D BleedT;
        public Texture2D FrameT;

        public Texture2D AbilityLensT;
        public Texture2D AbilityGUIT;
        public Texture2D MoveMapFrameT;
        public Texture2D MoveMapInStructureT;
        public Texture2D SpeakingT;

        public Texture2D QuitGuiT;

        public Texture2D TitleScreenT;
        public Texture2D ExclamationT;

        public Texture2D HealthGuiT;

        public Texture2D Chain1T;
        public Texture2D Chain2T;
        public Texture2D Chain3T;

        public Texture2D BaseT;

        public static Rectangle AbilityLensRect;
        #endregion


        // "Room" and "Outside" tilesheets used for the new environment drawing.
        private Texture2D OutsideT;
        private Texture2D RoomT;
        

        

        int WaitingTicks;
        int LoadGameCursor;


        public static string GameState;

        public static string? AssocCollapseReason;
        public bool RestartGame;

        public static string OtherPrompt;

        public static bool StructureExposition;

        //crafting menu stuff
        public static string CraftingPhase;

        public static int RecipeIndex;
        public static int InventoryCraftingIndex;

        #region RPG Book Book Book Misc
        // This is all for RPG Books
        public static List<string> RPGBookNamePrefixes;
        public static List<string> RPGBookNameSuffixes;

        #endregion

        #endregion
    }
}
