/*
 * Holds the shared state of the Game1 partial class: fields that the class's other code reads and
 * writes, with one plain property and no methods. Many members are static, so one copy serves
 * every screen and every instance. Fixed tables sit beside mutable runtime state. The tables
 * include tutorial text, action categories, description dictionaries, and weighted name, clothing
 * and profession lists. The runtime state includes the current GameState string, page and cursor
 * counters, loaded entity lists and hit-test rectangles. Buttons are built here with fixed pixel
 * coordinates, and many rectangles start at zero size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
namespace Lightrealm
{
    public partial class Game1 : Game
    {
        public static string Version = "alpha2";
        public static District LastLoadedDistrict = null;
        public static List<Object> ObjectsToDeleteOnUnload = new List<Object>();

        



        /// <summary>
        /// Matches optional whitespace followed by one or more digits at the very end of a string.
        /// Replacing the match with an empty string turns "door 0" into "door" and "chair12" into
        /// "chair". "door 0a" is left unchanged because the digits are not last.
        /// RegexOptions.Compiled pays a one-time build cost when the type initializes in exchange
        /// for faster repeated matching.
        /// </summary>
        public static Regex typeNormalizer = new Regex(@"\s*\d+$", RegexOptions.Compiled);
        /// <summary>
        /// Three lowercase state names written as interpolated strings with no holes, which compile
        /// to plain constants. List&lt;string&gt;.Contains compares ordinally and with case, so
        /// "SavingGame" would not match "savinggame".
        /// </summary>
        public static List<string> CompanionVoidGameStates = new List<string>() { $"savinggame", $"loadinggame", $"exposition", };



        // Song stuff
        public static TimeSpan SongPlayTimer = TimeSpan.Zero;
        /// <summary>
        /// SongDuration and SongPlayTimer both start at zero, so the remaining time SongDuration
        /// minus SongPlayTimer is zero until a real song length is stored.
        /// </summary>
        public static TimeSpan SongDuration = TimeSpan.Zero;
        /// <summary>
        /// Half a second; at 60 updates per second this spans 30 updates.
        /// </summary>
        public static TimeSpan FadeOutThreshold = TimeSpan.FromSeconds(0.5);
        public static bool AutoFadeOutTriggered = false;

        public static List<Message> MessagesThisLoad = new();

        public static int HeightAboveStructure = 0;
        public static List<string> CompanionMessages = new();

        /// <summary>
        /// A 64 by 64 square whose right and bottom edges sit at 2540 and 1344. Rectangle.Contains
        /// treats those edges as exclusive, so a point at x 2540 or y 1344 falls outside it.
        /// </summary>
        public static Rectangle cuteguybox = new Rectangle(2476, 1280, 64, 64);

        // OBJECT STUFF
        public static int OBJRoomOffsetY = 25;
        public static double LastNameUpdateCycle = 0;
        /// <summary>
        /// These centre and offset values are raw pixel positions in the same coordinate space as
        /// the hard-coded rectangles and buttons below, and nothing in this file scales them.
        /// </summary>
        public static int OBJCenterX = 1275;
        public static int OBJCenterY = 1050;
        public static int RoomAndObjectOffset = 15;

        /// <summary>
        /// Pairs an integer with a TextStorage; starts empty.
        /// </summary>
        public static List<(int, TextStorage)> BlindAnnouncements = new();

        /// <summary>
        /// Negative because screen y grows downward in MonoGame; adding -50 moves a drawn item 50
        /// pixels up.
        /// </summary>
        public static int FurnitureYAdj = -50;

        /// <summary>
        /// The darker gold is the lighter one scaled by about 0.31 per channel: 195 to 60, 176 to
        /// 54, 145 to 45. The two keep the same hue at different brightness. Both are instance
        /// fields, unlike most of their neighbours.
        /// </summary>
        public Color TriangleColorGoldLighter = new Color(195, 176, 145);
        public Color TriangleColorGoldDarker = new Color(60, 54, 45);

        /// <summary>
        /// The field shares its type's name. C# resolves Function to the field or to the type
        /// depending on context, so both member access on the field and static access on the type
        /// still compile inside Game1.
        /// </summary>
        public static Function Function;
        /// <summary>
        /// Rectangle is a struct with value equality, so two rectangles with identical X, Y, Width
        /// and Height are one key. Calling Add with such a duplicate throws ArgumentException,
        /// while the indexer setter overwrites silently. ProficiencyRects follows the same rule.
        /// </summary>
        public static Dictionary<Rectangle, string> StatRects = new();
        public static Dictionary<Rectangle, string> ProficiencyRects = new();

        /// <summary>
        /// Starts as an empty string rather than null, so string comparisons and Length checks work
        /// before any message is stored.
        /// </summary>
        public static string LastTravelActMsg = "";
        /// <summary>
        /// Maps an item name to a Point. The default string comparer is case-sensitive, so "Sword"
        /// and "sword" are separate keys.
        /// </summary>
        public static Dictionary<string, Point> ItemIndex = new();

        public static bool LoadIntoWorldFirstTime = false;
        /// <summary>
        /// Ten race names in a HashSet, giving constant-time Contains. The default comparer is
        /// ordinal and case-sensitive, so lookups must use these lowercase spellings. Adding a name
        /// that is already present returns false and leaves the set unchanged.
        /// </summary>
        public static HashSet<string> RacesWithFades = new() { "shade", "quetzal", "shadeheart", "shobe", "wyrm", "hypernexus", "icosidodecahedron", "cnidriarch", "photonexus", "serpent", };
        /// <summary>
        /// Pairs each rectangle with an integer; starts empty, and duplicate rectangles are allowed
        /// because this is a list, not a dictionary.
        /// </summary>
        public static List<(Rectangle, int)> HistoricalHitboxes = new();
        public static string SubjectPrompt = "";

        /// <summary>
        /// Starts at 0. Combined with FadeSpeed, stepping it once per update by 0.005 reaches 1.0
        /// after 200 updates.
        /// </summary>
        public static float CurrentFadeVolume = 0f;

        /// <summary>
        /// Worked example: 1.0 / 0.005 = 200 steps; at 60 updates a second a full fade from 0 to 1
        /// takes about 3.3 seconds.
        /// </summary>
        public static float FadeSpeed = 0.005f; // Adjust the speed as needed


        /// <summary>
        /// Null until a song is assigned. It is private static, so only Game1 code can set it, and
        /// every Game1 instance shares it.
        /// </summary>
        private static Song NextSong;
        /// <summary>
        /// Two independent flags that both start false; nothing in this file stops both being true
        /// at once.
        /// </summary>
        public static bool IsFadingOut = false;
        public static bool IsFadingIn = false;


       /// <summary>
       /// Starts at zero, the top of the announcement list.
       /// </summary>
       public static int AnnouncementScrollValue = 0;

        public static bool GaveInactiveWarningMessage = false;

        /// <summary>
        /// Holds Entity references in insertion order; duplicates are allowed because List does not
        /// dedupe.
        /// </summary>
        public static List<Entity> RecentlyMentionedEntities = new List<Entity>();

        /// <summary>
        /// Nullable: null means no message is stored, so callers must test for null before reading
        /// Length or calling string methods.
        /// </summary>
        public static string? LargeTravelMessage = null;

        /// <summary>
        /// Holds the same thirteen gift keys as SimplifiedGiftDescriptions. A gift added to one
        /// dictionary but not the other makes the indexer on the other throw KeyNotFoundException
        /// for that key, while TryGetValue returns false.
        /// </summary>
        public static Dictionary<string, string> GiftDescriptions = new()
        {
            { "wind", "You gain a rechargable ten seconds of flight. Toggle with \"toggle_flight\" and boost with \"flight_boost\"." },
            { "alacrity", "Gain one Focus, Charisma, and Creativity." },
            { "shadows", "Become harder to see and target after being attacked."},
            { "lightning", "Enemies who attack you get shocked, causing energy loss." },
            { "mindreaving", "Confuse someone once daily with \"mindreave ~\"." },
            { "telepathy", "Send messages to any architect in the world." },
            { "siphoning", "Heal energy when targeted by magic." },
            { "detection", "Use \"peer ~\" to see through doors or into structures." },
            { "slashing", "Melee attacks gain an increased range and power." },
            { "transformation", "Shapeshift into others with \"shapeshift into ~\". People will treat you like said architect. Shapeshift into yourself to cancel. Disturbing the original architect will cancel the illusion." },
            { "blight", "Curse enemies with a random permanent effect using \"curse ~\"." },
            { "abjuration", "Your first non-sustain combat reaction in every district is always effective." },
            { "swiftness", "Use \"degravitate ~\" to give +1 Dexterity once per person." }
        };

        /// <summary>
        /// Shorter texts for the same thirteen keys as GiftDescriptions, in the same order.
        /// </summary>
        public static Dictionary<string, string> SimplifiedGiftDescriptions = new()
        {
            { "wind", "Use of \"toggle_flight\" and \"boost\"." },
            { "alacrity", "All mental stats boosted."},
            { "shadows", "Gain stealth when attacked."},
            { "lightning", "Attacking enemies get shocked." },
            { "mindreaving", "Use \"mindreave\" once a day." },
            { "telepathy", "Send messages to anyone in the world." },
            { "siphoning", "Heal energy when targeted by magic." },
            { "detection", "Use \"peer\" to see through doors or structures" },
            { "slashing", "Melee range and power boosted." },
            { "transformation", "Use \"shapeshift into ~\" to turn into someone." },
            { "blight", "Apply negative effect with \"curse ~\"." },
            { "abjuration", "First non-sustain reaction per district is successful." },
            { "swiftness", "Grant +1 Dexterity with \"degravitate ~\"." }
        };

        /// <summary>
        /// With 40 items per page, page p covers items 40p to 40p+39. For example, 95 items fill
        /// pages 0, 1 and 2, and page 2 holds the last 15.
        /// </summary>
        public static int InventoryPage = 0;
        public static int RoomPage = 0;
        public static int InventoryItemsPerPage = 40;
        public static int RoomItemsPerPage = 40;

        /// <summary>
        /// Both maxima start at 0, so only page 0 exists until they are recomputed from a real item
        /// count.
        /// </summary>
        public static int InventoryMaxPage = 0;
        public static int RoomMaxPage = 0;

        /// <summary>
        /// Each entry ties a hit rectangle to two Object references; several entries may share a
        /// rectangle because this is a list.
        /// </summary>
        public static List<(Rectangle, Object, Object)> TradeHitboxes = new();
        public static Object SelectedTrade;


        /// <summary>
        /// Twenty-eight furniture names including both "door" and "exit door". An exact
        /// List.Contains test keeps them apart, but a substring test for "door" would match both.
        /// </summary>
        public static List<string> FurnitureItems = new()
        {
            "armor stand",
            "bush",
            "bookcase",
            "chair",
            "forge",
            "keg",
            "pillar",
            "pedestal",
            "plant",
            "table",
            "console",
            "target board",
            "altar",
            "bin",
            "chest",
            "door",
            "magma channel",
            "rug",
            "shadow fountain",
            "tool rack",
            "tree",
            "barrel",
            "bed",
            "well",
            "chromaweaver",
            "exit door",
            "weapon rack",
            "raft",

        };

        /// <summary>
        /// Four tool names; exact string matches are required for List.Contains.
        /// </summary>
        public static List<string> Tools = new()
        {
            "work axe",
            "pickaxe",
            "shovel",
            "scythe"
        };

        public static bool DoCompanionThing = false;


        /// <summary>
        /// Two separate collections that both start empty.
        /// </summary>
        public static EntityList<Entity> AllImportantEntities_Domains = new();
        public static EntityList<Entity> AllImportantEntities_Locations = new();

        // These are the points on the 'overworld' menu that are hit-checked for
        public static List<Rectangle> PointsToDraw = new() { };

        /// <summary>
        /// Keys 1 to 3 form a left column at x 900, 800, 900 and keys 4 to 6 a mirrored right
        /// column at x 1400, 1500, 1400. The rows sit at y 550, 700 and 850, and the bool is true
        /// only for the right-hand column. Key 0 is absent, so indexing with 0 throws.
        /// </summary>
        public static Dictionary<int, (int, int, bool)> DrawPositions = new()
        {
            {1, (900, 550, false) },
            {2, (800, 700, false) },
            {3, (900, 850, false) },

            {4, (1400, 550, true) },
            {5, (1500, 700, true) },
            {6, (1400, 850, true) },

        };
        /// <summary>
        /// Each entry bundles an Object, its main rectangle and a list of extra rectangles; starts
        /// empty.
        /// </summary>
        public static List<(Object, Rectangle, List<Rectangle>)> StoredClothingButtons = new();




        /// <summary>
        /// Seventeen lowercase brand identifiers; exact, case-sensitive matches are required for
        /// List.Contains.
        /// </summary>
        public static List<string> BrandIDs = new(){ "arc", "delta", "encapsulated", "ensnared", "eternal", "folly", "guardian", "rage",
        "rainfall", "ring", "watcher", "chrysalis", "dormant", "seeker", "speaker", "strikethrough", "visionary"};

        /// <summary>
        /// Nine lowercase entries. List.Contains compares case-sensitively, so mixed-case input has
        /// to be lowered before it can match.
        /// </summary>
        public static List<string> PlsDontNameYourKidThis = new()
        {
            "porn",
            "sex",
            "penis",
            "vagina",
            "fuck",
            "cunt",
            "faggot",
            "dick",
            "rape",
        };


        /// <summary>
        /// Both lists pair a rectangle with its subject and a colour, and both start empty.
        /// </summary>
        public static List<(Rectangle, Imbuement, Color)> ImbuementRects = new();
        public static List<(Rectangle, Architect, Color)> ArchitectRects = new();

        /// <summary>
        /// Starts false.
        /// </summary>
        public static bool AltPressedForLensing = false;

        /// <summary>
        /// Both start at 0, so a single page exists until MaxCombatPage is raised.
        /// </summary>
        public static int CurrentCombatPage = 0;
        public static int MaxCombatPage = 0;

        /// <summary>
        /// Null until an architect is assigned.
        /// </summary>
        public static Architect LensedArchitect = null;

        //These variables have no bearing, refers to the old GoOverworld based camera tracking system.
        static int roomHeightAdj = 25;
        static int outsideHeightAdj = 50;

        static float StretchScaleRoomX = 0.8f;
        static float StretchScaleRoomY = 0.8f;

        static float StretchScaleOutsideX = 0.8f;
        static float StretchScaleOutsideY = 0.8f;


        /// <summary>
        /// Both lists start empty and are independent of each other.
        /// </summary>
        public static List<Entity> LoadedHooks = new();
        public static List<Entity> LoadedFinalPointers = new();

        /// <summary>
        /// A private instance field. The public previousState further down has the same type but is
        /// a separate field, so updating one leaves the other unchanged.
        /// </summary>
        private KeyboardState PreviousKeyboardState;
        /// <summary>
        /// Starts empty; the FS0 to FS3 effects declared further down are separate fields and are
        /// not placed in this list by any initializer here.
        /// </summary>
        public static List<SoundEffect> StepSounds = new();
        /// <summary>
        /// Starts empty.
        /// </summary>
        public static List<string> PinnedActions = new List<string>();

        /// <summary>
        /// Twelve command names written with underscores, such as "ask_name". The lists in
        /// categoryActions use spaces ("ask name"), so a direct string comparison between the two
        /// forms fails unless one is converted.
        /// </summary>
        public static List<string> DefaultCommands = new()
        {
            "enter",
            "leave_structure",
            "examine",
            "pick_up_item",
            "attack_body_part_with_item",
            "approach_target",
            "reposition",
            "retract",
            "ask_name",
            "ask_directions",
            "ask_generic_directions",
            "ask_about_something",
        };

        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        public static string SeedPrompt = "";


        /// <summary>
        /// Starts empty.
        /// </summary>
        public static List<SoundEffect> SFX = new();

        /// <summary>
        /// Starts at 0, while TutorialSteps keys run from 1 to 40 with no 0, so indexing
        /// TutorialSteps with this starting value throws KeyNotFoundException.
        /// </summary>
        public static int TutorialPhase = 0;
        /// <summary>
        /// Forty steps keyed 1 to 40, each a text and a flag. The flag is true for steps 1, 2, 3,
        /// 6, 10, 12, 16, 29, 31, 33 and 34, and false for the other 29. Steps 1 and 24 to 26
        /// contain the bracketed tokens [DISTRICTNAME] or [NAME] as literal text.
        /// </summary>
        public static Dictionary<int, (string, bool)> TutorialSteps = new()
        {
            {1,  ($"Welcome to [DISTRICTNAME], a small segment of your world.", true) },
            {2,  ($"This menu is the primary view of Lightrealm, where information about your general surroundings is displayed.", true) },
            {3,  ($"You can see a larger map of your surrounding area at the bottom right.", true) },
            {4,  ($"Near the map, there is a set of arrow buttons. Click the Right arrow to start moving.", false) },
            {5,  ($"Each action in Lightrealm takes up time; about two seconds passed in-game when you clicked that button. Above the district map you can see your movement progress; you have started moving. Try clicking the right button again.", false) },
            {6,  ($"Excellent. Information about your surroundings has updated, your character now sees a structure nearby (see top right corner), and some data has been added to your Observations Log (left).", true) },
            {7,  ($"Interaction in Lightrealm consists of countless available actions, but the most commonly used are saved to a convenient list. There is a tab on the right of the GUI with a star on it, hover your mouse over the tab.", false) },
            {8,  ($"This is the Pinned Actions list. Let's try clicking the \"enter\" action.", false) },
            {9,  ($"When you wish to perform an action, valid subjects show up in this window. Click the structure you wish to enter, in this case denoted by [1].", false) },
            {10,  ($"You are now inside the structure. As you can see in the top center list, there is a nearby Architect, a shiba. An Architect is any being with a will that has influence on the world. Most living things you will come across are Architects, including yourself.", true) },
            {11, ($"Let's try another action, \"examine\". Find \"examine\" in the pinned actions list to the right of the screen and target the unknown shiba.", false) },
            {12, ($"A great deal of information has appeared in the Observations Log. Most important updates about your surroundings can be found there.", true) },
            {13, ($"Let's try a more specific action. The tabs on the bottom of the screen contain countless actions with limitless potential. Move your mouse over all of the tabs to examine them, then hover over the \"Engagement\" tab and click the \"Pet\" action.", false) },
            {14, ($"Now, click \"the unknown shiba\" to select your pet target.", false) },
            {15, ($"Each character in Lightrealm has different abilities that rely on different actions. You can pin the most important actions for your character by holding the Control/CTRL key and clicking them. Find and pin the \"pet\" action (in the Engagement tab).", false) },
            {16, ($"Nonliving entities are called Objects, displayed in the list on the right side of the screen, appropriately titled \"Objects\".", true) },
            {17, ($"Many entities can be acted upon by clicking them. For instance, you can click doors or structures to quickly enter them. Try clicking \"door 0\" in the object list to the right of the screen.", false) },
            {18, ($"There is a sword on the ground in this room. Click the item to pick it up. You can also use the \"pick_up_item\" action in the pinned actions list.", false) },
            {19, ($"Some items are mundane, but some have intriguing properties, listed here. Click OK, and then use the \"wield item\" action to wield the item (Found at the bottom of the \"Objects\" Tab). You can also press the TAB key to access the game menu and click any weapon on the right side of the screen to wield it.", false) },
            {20, ($"Excellent. Click the door 0 to enter it again, or use the \"enter\" action.", false) },
            {21, ($"Now click the exit door, or use the \"leave structure\" action.", false) },
            {22, ($"On the bottom left district map, your current position is denoted by a hexagon. There is an exclamation mark to the east, which indicates activity; your character knows someone is outside. Move east towards the exclamation by clicking east on the arrow pad twice.", false) },
            {23, ($"Another architect is here, a peaceful tailor. Try finding the pinned action to ask her name in the pinned actions menu.", false) },
            {24, ($"Responses appear in left observation window. You can easily reference subjects there, but when a subject has not been mentioned for some time, you may need to search for it. Try using the \"ask directions\" pinned action, click [NAME], then hold down Left Control to search for \"Ketara Avarne\", then click the subject.", false) },

            {25, ($"Now that the structure has been mentioned recently, you should be able to quick access it. Click the \"ask about X\" action in your Pinned Actions List and try to ask [NAME] about Ketara Avarne.", false) },
            {26, ($"[NAME] mentioned earlier the structure is to the east. Some structures are difficult to find, so information actions are vital for finding people, places, objects, and more. Let's move towards the structure with the arrow pad and use the \"enter\" action to go inside.", false) },

            {27, ($"Someone is here. According to the Observations Log, someone moved towards you and attacked you. When you are attacked, your character has an opportunity to react. Different reactions have differing chances of saving you. Click a reaction.", false) },

            {28, ($"It can be helpful to examine someone before making an attack, to determine potential weaknesses. Use the \"examine\" action on the mercenary (In the pinned actions tab).", false) },
            {29, ($"More information is displayed in the left observations list.", true) },
            {30, ($"Looks like his head is an easy target. Vital body parts like the head and torso are harder to hit, but when unprotected they can be worth a shot. Use the \"directed attack\" action to make an attack. Directing an attack allows you to choose a weapon and a target body part to aim for.", false) },
            {31, ($"Architects are sustained by energy. Your energy is denoted by the brightness of the orb at the top left of the screen. If an architect runs out of energy, they will die. Attacks, magic, conditions, healing items, and natural regeneration all affect your energy. ", true) },
            {32, ($"When you attacked with your arm, you exposed it to being attacked easier in return. View the exposure graph in the bottom right, then use the pinned \"reposition\" action to get your arm out of immediate danger.", false) },
            {33, ($"While this combat was short, defeating most enemies will take several turns, and keeping track of your/their exposure, energy, and conditions is critical. Post-combat wounds always heal, so securing a victory is often more effective than protecting yourself.", true) },
            {34, ($"When an architect dies in your vicinity, you will recover some energy. If that architect is more powerful than you, you will also become stronger. You can see these associated messages in the Observations Log.", true) },
            {35, ($"To view your stats and improve your character, click the \"open menu\" button in the top left.", false) },

            {36, ($"Press and hold the denoted keys (X, L, D, A, H, B, R, G) to see information on possible paths. Then, use the Control/CTRL key and any of those keys to level one up. Note that most keybinds in the game are denoted by brackets [ ].", false) },
            {37, ($"This is the character menu. Information on your stats, skills, magical imbuements, apparel, inventory, and intriguing knowledge is present here. You can also click inventory items to quickly wield, consume, examine, or drop them, or clothing items to doff them. Exit the menu with the \"Return\" button at the top center of the screen.", false) },
            {38, ($"You can quickly leave a structure by clicking \"Path to Exit\", at the top right of the GUI. To leave a district and travel the world, you must travel to the edge of the 7x7 district map at the bottom right.", false) },

            {39, ($"When your character, or all characters in your party, travel off the district map, you switch to travel mode. This allows you to visit other locations in the world. Use the D-Pad to move your character outside the 7x7 map.", false) },
            {40, ($"That concludes this tutorial. When you start a new game, be sure to enable the companion that will provide further instruction.", false) },
        };

        /// <summary>
        /// Both flags start false.
        /// </summary>
        public static bool TutorialActive = false;
        public static bool CombatSimActive = false;

        /// <summary>
        /// The tutorial region, location and district all start null, as do the combat ones below.
        /// </summary>
        public static Region TutorialRegion = null;
        public static Location TutorialLocation = null;
        public static District TutorialDistrict = null;

        public static Region CombatRegion = null;
        public static Location CombatLocation = null;
        public static District CombatDistrict = null;

        /// <summary>
        /// Null until assigned.
        /// </summary>
        public static SerializableRandom TemporaryRand;

        /// <summary>
        /// Ten categories whose names match the ten tab rectangles further down, in the same order.
        /// Several actions sit in more than one category: "carry" is in engagement, objects and
        /// environmental, and "challenge" is in requests and combat. Keys are lowercase, so
        /// indexing with "Combat" throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, List<string>> categoryActions = new()
        {
            { "conversation", new List<string> { "apologize", "ask name", "compliment", "farewell", "greet", "inform quest", "insult","tell story about",  "thank"  } },
            { "information", new List<string> { "ask about something", "ask advice", "ask traveling","ask current structure", "ask directions", "ask family", "ask generic directions","ask health","ask history","ask interests","ask location","ask name","ask news","ask opinion","ask profession","ask ruler","ask story","ask trade","examine","game menu","recall information" } },
            { "requests", new List<string> { "ask to join","ask them join","ask trade","challenge","demand item","demand surrender","offer assistance","surrender" } },
            { "engagement", new List<string> { "carry", "dismember corpse", "free", "give item", "hold hand", "hug", "pet", "shove","tickle" } },
            { "combat", new List<string> { "approach target", "attack body part with item", "basic attack", "challenge", "demand surrender","distance from target", "reposition", "retract", "shove", "surrender", "throw item at" } },
            { "movement", new List<string> { "approach target", "climb", "enter", "get down", "go prone", "hide", "leave structure", "distance from target", "move direction", "reposition", "retract","sneak", "sprint", "stand up", "walk" } },
            { "expression", new List<string> { "brew", "carve", "craft", "fix hair", "perform composition", "read object", "sculpt", "stretch", "tell story about", "write about topic", "write composition" } },
            { "objects", new List<string> { "bury something", "carve", "carry", "clean", "bind", "consume", "craft", "demand item", "drop item","drop haul", "examine", "game menu", "give item", "holster item", "ignite", "invoke crystal", "pick up item", "place item in", "polish", "read object", "remove worn item", "repair", "take item from", "throw item at", "toggle console", "wear item", "wield item"} },
            { "environmental", new List<string> { "ascend", "assemble trap", "bury something", "carry", "carve", "claim structure", "clean", "dig", "disarm traps", "dismember corpse", "free", "give item", "hide", "knock", "pick up item", "reinforce", "take item from", "toggle console", "wait" } },
            { "abilities", new List<string> { "augment creature", "become shadow", "blip", "flight boost", "cast spell", "conjure spark", "curse", "decrease aerodynamics", "decrease integrity", "decrease temperature", "decrease weight", "degravitate", "evoke blindness", "evoke healing", "evoke nexus", "evoke strike", "exit invisibility", "fire spectral bolt", "flamestrike", "heat object", "increase aerodynamics", "increase integrity", "increase temperature", "increase weight", "inflame", "liquify", "mindreave", "peer", "raise dead", "shapeshift", "split", "starstrike", "starsmite", "tame creature", "toggle flight", "unflame", "use skill" } },
        };

        /// <summary>
        /// Rectangle keys compare by value, so equal bounds share one entry.
        /// </summary>
        public static Dictionary<Rectangle, string> RectToString = new Dictionary<Rectangle, string>();
        /// <summary>
        /// Integer-keyed; starts empty.
        /// </summary>
        public static Dictionary<int, Rectangle> dynamicHitboxes = new Dictionary<int, Rectangle>();


        /// <summary>
        /// The rectangle starts 30 pixels right of the vector at the same y of 1190 and spans 126
        /// by 190, so its right edge is 2056 and its bottom is 1380.
        /// </summary>
        public static Vector2 bodyPartsPosition = new Vector2(1900, 1190);
        public static Rectangle bodyPartsRect = new Rectangle(1930, 1190, 126, 190);

        public static bool DontSaveGameBecauseWeJustDid = false;


        // Tabs/category rectangles 
        public static Rectangle conversationTabRect = new Rectangle(640, 1380, 192, 1440);
        /// <summary>
        /// With conversationTabRect these are ten tabs, each 192 wide, at x 640, 832, 1024 and so
        /// on to 2368. Each begins where the last ends, so they tile without gaps up to 2560. All
        /// start at y 1380 with height 1440.
        /// </summary>
        public static Rectangle informationTabRect = new Rectangle(832, 1380, 192, 1440);
        public static Rectangle requestsTabRect = new Rectangle(1024, 1380, 192, 1440);
        public static Rectangle engagementTabRect = new Rectangle(1216, 1380, 192, 1440);
        public static Rectangle combatTabRect = new Rectangle(1408, 1380, 192, 1440);
        public static Rectangle movementTabRect = new Rectangle(1600, 1380, 192, 1440);
        public static Rectangle expressionTabRect = new Rectangle(1792, 1380, 192, 1440);
        public static Rectangle objectsTabRect = new Rectangle(1984, 1380, 192, 1440);
        public static Rectangle environmentalTabRect = new Rectangle(2176, 1380, 192, 1440);
        public static Rectangle abilitiesTabRect = new Rectangle(2368, 1380, 192, 1440);




        /// <summary>
        /// Spans x 2496 to 2752 and y 720 to 1440.
        /// </summary>
        public static Rectangle pinnedTabRect = new Rectangle(2496, 720, 256, 720);
        /// <summary>
        /// Both tabs are 64 by 63 at x 2496, stacked 63 apart: repeatRect covers y 783 to 846 and
        /// combatLensRect starts at 846. They abut without overlap and lie inside the left edge of
        /// pinnedTabRect.
        /// </summary>
        public static Rectangle repeatRect = new Rectangle(2496, 720 + 63, 64, 63);
        public static Rectangle combatLensRect = new Rectangle(2496, 720 + 126, 64, 63);

        /// <summary>
        /// These six rectangles start with zero width and height. Rectangle.Contains requires x
        /// &lt; X + Width, so any hit test against them fails until real bounds are assigned.
        /// </summary>
        public static Rectangle Truthful = new Rectangle(0, 0, 0, 0);
        public static Rectangle DirectRefusal = new Rectangle(0, 0, 0, 0);
        public static Rectangle Ignorant = new Rectangle(0, 0, 0, 0);
        public static Rectangle Derailing = new Rectangle(0, 0, 0, 0);
        public static Rectangle Flattering = new Rectangle(0, 0, 0, 0);
        public static Rectangle None = new Rectangle(0, 0, 0, 0);

        // These rectangles are for the little buttons on the left side of the menu, which apply to the driving action when hovered over
        public static Rectangle QRect = new Rectangle(830, 900, 400, 50);
        /// <summary>
        /// With QRect these are ten rows, each 400 by 50 at x 830, placed every 50 pixels from y
        /// 900, so they abut: QRect spans 900 to 950 and PRect spans 1350 to 1400.
        /// </summary>
        public static Rectangle WRect = new Rectangle(830, 900 + 50, 400, 50);
        public static Rectangle ERect = new Rectangle(830, 900 + 100, 400, 50);
        public static Rectangle RRect = new Rectangle(830, 900 + 150, 400, 50);
        public static Rectangle TRect = new Rectangle(830, 900 + 200, 400, 50);
        public static Rectangle YRect = new Rectangle(830, 900 + 250, 400, 50);
        public static Rectangle URect = new Rectangle(830, 900 + 300, 400, 50);
        public static Rectangle IRect = new Rectangle(830, 900 + 350, 400, 50);
        public static Rectangle ORect = new Rectangle(830, 900 + 400, 400, 50);
        public static Rectangle PRect = new Rectangle(830, 900 + 450, 400, 50);

        // Digit rect means number row one through zero
        public static Rectangle D1Rect = new Rectangle(830, 400, 400, 50);
        /// <summary>
        /// Ten rows from y 400 in 50-pixel steps, so D0Rect ends at 900, exactly where QRect
        /// begins. The two sets form one unbroken 20-row column from 400 to 1400.
        /// </summary>
        public static Rectangle D2Rect = new Rectangle(830, 400 + 50, 400, 50);
        public static Rectangle D3Rect = new Rectangle(830, 400 + 100, 400, 50);
        public static Rectangle D4Rect = new Rectangle(830, 400 + 150, 400, 50);
        public static Rectangle D5Rect = new Rectangle(830, 400 + 200, 400, 50);
        public static Rectangle D6Rect = new Rectangle(830, 400 + 250, 400, 50);
        public static Rectangle D7Rect = new Rectangle(830, 400 + 300, 400, 50);
        public static Rectangle D8Rect = new Rectangle(830, 400 + 350, 400, 50);
        public static Rectangle D9Rect = new Rectangle(830, 400 + 400, 400, 50);
        public static Rectangle D0Rect = new Rectangle(830, 400 + 450, 400, 50);

        /// <summary>
        /// Eight reaction hit areas, all empty until given bounds, so a click cannot land on any of
        /// them before then.
        /// </summary>
        public static Rectangle SustainR = new Rectangle(0, 0, 0, 0);
        public static Rectangle DuckR = new Rectangle(0, 0, 0, 0);
        public static Rectangle JumpR = new Rectangle(0, 0, 0, 0);
        public static Rectangle RollR = new Rectangle(0, 0, 0, 0);
        public static Rectangle DisarmR = new Rectangle(0, 0, 0, 0);
        public static Rectangle RedirectR = new Rectangle(0, 0, 0, 0);
        public static Rectangle ParryR = new Rectangle(0, 0, 0, 0);
        public static Rectangle BlockR = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// The pick-up, drop, take and place groups each hold three empty rectangles, for one, half
        /// and all, so none registers a hit until assigned real bounds.
        /// </summary>
        public static Rectangle PickUpOneR = new Rectangle(0, 0, 0, 0);
        public static Rectangle PickUpHalfR = new Rectangle(0, 0, 0, 0);
        public static Rectangle PickUpAllR = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// Empty until assigned; see the pick-up group above.
        /// </summary>
        public static Rectangle DropOneR = new Rectangle(0, 0, 0, 0);
        public static Rectangle DropHalfR = new Rectangle(0, 0, 0, 0);
        public static Rectangle DropAllR = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// Empty until assigned.
        /// </summary>
        public static Rectangle TakeOneR = new Rectangle(0, 0, 0, 0);
        public static Rectangle TakeHalfR = new Rectangle(0, 0, 0, 0);
        public static Rectangle TakeAllR = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// Empty until assigned.
        /// </summary>
        public static Rectangle PlaceOneR = new Rectangle(0, 0, 0, 0);
        public static Rectangle PlaceHalfR = new Rectangle(0, 0, 0, 0);
        public static Rectangle PlaceAllR = new Rectangle(0, 0, 0, 0);

        


        /// <summary>
        /// Six points arranged around a hexagon. NW and NE sit at y 685, 104 apart; W and E at y
        /// 764, 207 apart; SW and SE at y 844 and 845. The x values pair up roughly symmetrically
        /// about x 955.
        /// </summary>
        public static Point GoNW = new Point(904, 685);
        public static Point GoNE = new Point(1008, 685);
        public static Point GoE = new Point(1058, 764);
        public static Point GoW = new Point(851, 764);
        public static Point GoSW = new Point(903, 844);
        public static Point GoSE = new Point(1007, 845);





        /// <summary>
        /// These static initializers run in textual order within the partial class. DoorSound1 and
        /// DoorSound2 are still null at this point, so LoadContent builds the list again once they
        /// are loaded.
        /// </summary>
        public static List<SoundEffect> DoorSounds = new()
        {
            DoorSound1, 
            DoorSound2,
        };

        /// <summary>
        /// Starts empty; Talk1 to Talk7 further down are not placed in it by any initializer here.
        /// </summary>
        public static List<SoundEffect> TalkSounds = new()
        {
        };

        /// <summary>
        /// At 60 updates a second, 250 ticks is about 4.2 seconds.
        /// </summary>
        public static int GameStateSwitchTicks = 250;
            
        /// <summary>
        /// Empty string rather than null.
        /// </summary>
        public static string StateToSwitchTo = "";

        /// <summary>
        /// A radius of 3 counted in cells spans 2 × 3 + 1 = 7 cells across.
        /// </summary>
        public static int RevealAndUnitRad = 3;


        /// <summary>
        /// Fifteen phrases written as predicates without a subject, such as "blinks rapidly", so
        /// each reads correctly after a name.
        /// </summary>
        public static List<string> Mannerisms = new()
        {
            $"starts avoiding eye contact",
            $"stumbles over their words",
            $"starts twiddling their hands",
            $"blinks rapidly",
            $"crosses their arms",
            $"crosses their legs",
            $"brushes their flames",
            $"starts fixing their flames",
            $"checks their pockets",
            $"shuffles their feet",
            $"clenches their fist",
            $"glances around",
            $"looks at the ground",
            $"tilts their head",
            $"shrugs"
        };

        /// <summary>
        /// Starts empty; none of the buttons declared below are added to it by an initializer here.
        /// </summary>
        public static List<Button> Buttons = new()
        {

        };
        /// <summary>
        /// Each button takes a label, x, y, width, and a list of state names like those GameState
        /// holds. The first three stack at y 824, 896 and 968, 72 pixels apart, all 400 wide at x
        /// 128.
        /// </summary>
        public static Button NewGameButton = new Button("New Game", 128, 824, 400, new List<string>() { "mainscreen" });
        public static Button LoadGameButton = new Button("Load Game", 128, 896, 400, new List<string>() { "mainscreen" });
        public static Button SettingsButton = new Button("Settings", 128, 968, 400, new List<string>() { "mainscreen" });
        /// <summary>
        /// Credits at x 128 and Discord at x 348 are each 180 wide, leaving a 40-pixel gap. 180 +
        /// 40 + 180 = 400 matches the width of the full-width buttons above and below.
        /// </summary>
        public static Button Credits = new Button("Credits", 128, 1148, 180, new List<string>() { "mainscreen" });
        public static Button Discord = new Button("Discord", 128 + 220, 1148, 180, new List<string>() { "mainscreen" });
        /// <summary>
        /// Sits at y 1224, below the Credits and Discord row at 1148.
        /// </summary>
        public static Button ExitGameButton = new Button("Exit", 128, 1224, 400, new List<string>() { "mainscreen" });

        /// <summary>
        /// Tagged only with the "credits" state.
        /// </summary>
        public static Button ReturnFromCredits = new Button("Return", 100, 1300, 400, new List<string>() { "credits" });

        /// <summary>
        /// Each setting has a "&lt;" button at x 300 and a "&gt;" button at x 370, each 64 wide
        /// with a 6-pixel gap. The rows are at y 500, 560, 680, 740 and 800.
        /// </summary>
        public static Button DecreaseContinentAge = new Button("<", 300, 500, 64, new List<string>() { "worldgenscreen" });
        public static Button IncreaseContinentAge = new Button(">", 300 + 70, 500, 64, new List<string>() { "worldgenscreen" });

        public static Button CalamitySelectionDown = new Button("<", 300, 560, 64, new List<string>() { "worldgenscreen" });
        public static Button CalamitySelectionUp = new Button(">", 300 + 70, 560, 64, new List<string>() { "worldgenscreen" });

        public static Button NumberOfCivsDown = new Button("<", 300, 680, 64, new List<string>() { "worldgenscreen" });
        public static Button NumberOfCivsUp = new Button(">", 300 + 70, 680, 64, new List<string>() { "worldgenscreen" });

        public static Button ProsperityDown = new Button("<", 300, 740, 64, new List<string>() { "worldgenscreen" });
        public static Button ProsperityUp = new Button(">", 300 + 70, 740, 64, new List<string>() { "worldgenscreen" });

        public static Button SizeDown = new Button("<", 300, 800, 64, new List<string>() { "worldgenscreen" });
        public static Button SizeUp = new Button(">", 300 + 70, 800, 64, new List<string>() { "worldgenscreen" });

        /// <summary>
        /// The label "[X]" matches UseSideQuests starting true.
        /// </summary>
        public static Button SideQuests = new Button("[X]", 300 + 70, 960, 64, new List<string>() { "worldgenscreen" });

        /// <summary>
        /// Tagged with "buttonwildcard" rather than a screen name.
        /// </summary>
        public static Button OKCompanion = new Button("Got It", 2114, 1300, 212, new List<string>() { "buttonwildcard" });



        /// <summary>
        /// TradeButton and SummonArchitectButton share x 1080, y 550 and width 400, and both list
        /// "partyturn".
        /// </summary>
        public static Button TradeButton = new Button("Trade Menu", 1080, 550, 400, new List<string>() { "partyturn" });
        /// <summary>
        /// Listed for eight states covering turns, reactions, message replies and the four
        /// item-transfer prompts.
        /// </summary>
        public static Button SummonArchitectButton = new Button("Summon Architect", 1080, 550, 400, new List<string>() { "partyturn", "otherturn", "reaction", "messagereply", "trypickup", "trydrop", "trytake", "tryplace" });
        /// <summary>
        /// Tagged only with "tradegui", like the four arrow buttons that follow.
        /// </summary>
        public static Button ReturnTradeButton = new Button("Return", 2060, 1224, 400, new List<string>() { "tradegui" });



        // Left and Right arrows for trade GUI
        // one between player2 (other person's item list) and trade list
        public static Button TradeLeft = new Button("[<]", 1400, 1224, 64, new List<string>() { "tradegui" });

        // one between trade list and player1 (your item list)
        public static Button TradeRight = new Button("[>]", 1400 + 76, 1224, 64, new List<string>() { "tradegui" });

        // one between trade list and player2 (other person's item list)
        public static Button InvLeft = new Button("[<]", 100, 1224, 64, new List<string>() { "tradegui" });

        // one between player1 (your item list) and other people in room list
        public static Button InvRight = new Button("[>]", 100 + 76, 1224, 64, new List<string>() { "tradegui" });

        /// <summary>
        /// Spans x 1910 to 2102; QuickLoot starts at 2200 and is 326 wide, ending at 2526, so the
        /// two buttons do not overlap.
        /// </summary>
        public static Button QuickEscape = new Button("Path To Exit", 1910, 240, 192, new List<string>() { "partyturn", "otherturn" });

        public static Button QuickLoot = new Button("Sweep Structure Loot", 2200, 240, 326, new List<string>() { "partyturn", "otherturn" });




        /// <summary>
        /// Both companion buttons are 1724 wide at x 100, placed 100 pixels apart vertically on the
        /// "decidecompanion" screen.
        /// </summary>
        public static Button EnableCompanion = new Button("Enable Companion (Provides direction and explains niche mechanics, recommended for new or returning players)",  100, 400, 1724, new List<string>() { "decidecompanion" });
        public static Button DisableCompanion = new Button("Disable Companion (If you don't need help from a cute flaming orb, recommended for experienced players)", 100, 500, 1724, new List<string>() { "decidecompanion" });


        /// <summary>
        /// The labels contain a literal "X"; nothing in this file rewrites them.
        /// </summary>
        public static Button ResolutionButton = new Button("Change Resolution (Current: X)", 896, 368, 768, new List<string>() { "optionsmenu" });
        public static Button WindowModeButton = new Button("Toggle Window Mode (Current: X)", 896, 496, 768, new List<string>() { "optionsmenu" });
        public static Button ApplyResolutionChanges = new Button("Apply Resolution Changes", 984, 592, 592, new List<string>() { "optionsmenu" });

        /// <summary>
        /// MaxAutosaveAgeButton sits at y 880, ConfirmSettings at 1008 and SaveAndExitInMenu at
        /// 1090, all 1024 wide at x 768.
        /// </summary>
        public static Button MaxAutosaveAgeButton = new Button("Maximum Autosave Age: X", 768, 880, 1024, new List<string>() { "optionsmenu" });
        public static Button ConfirmSettings = new Button("Confirm Settings", 768, 1008, 1024, new List<string>() { "optionsmenu" });
        public static Button SaveAndExitInMenu = new Button("Save Game World and Return to Title", 768, 1090, 1024, new List<string>() { "optionsmenu" });

        /// <summary>
        /// Tagged only with "charedit".
        /// </summary>
        public static Button ReturnFromClothingThing = new Button("Return", 2224, 64, 128, new List<string>() { "charedit" });



        /// <summary>
        /// Index 0 selects the first entries of CommonResolutions and WindowTypes: 3840x2160 and
        /// "Windowed".
        /// </summary>
        public static int CurrentResolutionIndex = 0;
        public static int CurrentWindowModeIndex = 0;

        /// <summary>
        /// Both start at 100. MediaPlayer.Volume and SoundEffect volumes take values from 0 to 1,
        /// so a value on this scale would be divided by 100, giving 100 → 1.0 and 50 → 0.5.
        /// </summary>
        public static int MusicVolume = 100;
        public static int SoundVolume = 100;

        /// <summary>
        /// Starts at 200.
        /// </summary>
        public static int MaxAutosaveAge = 200;

        /// <summary>
        /// Fourteen resolutions, ordered from widest to narrowest with ties broken by height. The
        /// tuple elements are named width, height and displayName, so code can read r.width instead
        /// of r.Item1.
        /// </summary>
        public static List<(int width, int height, string displayName)> CommonResolutions = new()
        {
            (3840, 2160, "3840x2160 (May Cause Blur)"),
            (3440, 1440, "3440x1440 (May Cause Blur)"),

            (2560, 1440, "2560x1440"),
            (2560, 1080, "2560x1080"),

            (1920, 1200, "1920x1200"),
            (1920, 1080, "1920x1080"),

            (1680, 1050, "1680x1050 (Text may be Difficult to Read)"),
            (1600, 900, "1600x900 (Text may be Difficult to Read)"),
            (1440, 900, "1440x900 (Text may be Difficult to Read)"),

            (1366, 768, "1366x768 (Text may be Difficult to Read)"),

            (1280, 1024, "1280x1024 (Text may be Difficult to Read)"),
            (1280, 800, "1280x800 (Text may be Difficult to Read)"),
            (1280, 720, "1280x720 (Text may be Difficult to Read)"),

            (1024, 768, "1024x768 (Text may be Difficult to Read)"),
        };

        /// <summary>
        /// Three modes; valid indices are 0 to 2.
        /// </summary>
        public static List<string> WindowTypes = new()
        {
            "Windowed",
            "Borderless Window",
            "Fullscreen"
        };
        /// <summary>
        /// Tagged only with "generatehistory".
        /// </summary>
        public static Button StopGenEarly = new Button("Stop Generation Early", 10, 70, 372, new List<string>() { "generatehistory" });
        /// <summary>
        /// StartGeneration at y 1050 and ReturnToTitleScreen at 1120 sit 70 apart, both 400 wide at
        /// x 300.
        /// </summary>
        public static Button StartGeneration = new Button("Start Generation", 300, 1050, 400, new List<string>() { "worldgenscreen" });
        public static Button ReturnToTitleScreen = new Button("Return to Title Screen", 300, 1120, 400, new List<string>() { "worldgenscreen" });

       

        /// <summary>
        /// The two prompt buttons share x 1024 and width 512; the second sits at y 56 × 14 = 784,
        /// 96 below the first at 688.
        /// </summary>
        public static Button TutorialAskStartButton = new Button("Yes, Start Demonstration.", 1024, 688, 512, new List<string>() { "tutorialask" });
        public static Button TutorialAskDontAskMeAgainButton = new Button("No, I know what I'm doing.", 1024, 56*14, 512, new List<string>() { "tutorialask" });


        /// <summary>
        /// The tutorial and combat arena buttons sit at y 200 and 284, 84 apart, both 256 wide at x
        /// 2112.
        /// </summary>
        public static Button TutorialFromWorldGenScreen = new Button("Play Tutorial", 2112, 200, 256, new List<string>() { "worldgenscreen" });
        public static Button CombatSimButton = new Button("Combat Arena", 2112, 284, 256, new List<string>() { "worldgenscreen" });






        /// <summary>
        /// Placed at opposite sides, x 300 and x 1860, on the same row at y 450.
        /// </summary>
        public static Button ChronicleButton = new Button("Chronicle", 300, 450, 400, new List<string>() { "choosegamemode" });
        public static Button AscendantButton = new Button("Ascendant", 1860, 450, 400, new List<string>() { "choosegamemode" });

        /// <summary>
        /// Three buttons with empty labels at x 1804, spaced 100 apart at y 150, 250 and 350.
        /// </summary>
        public static Button ToggleRace = new Button("", 1804, 150, 64, new List<string>() { "choosepreferences" });

        public static Button ToggleSex = new Button("", 1804, 250, 64, new List<string>() { "choosepreferences" });
        public static Button ToggleHandedness = new Button("", 1804, 350, 64, new List<string>() { "choosepreferences" });
        /// <summary>
        /// Sits at x 1900, y 450 on the same screen.
        /// </summary>
        public static Button Search = new Button("Search", 1900, 450, 256, new List<string>() { "choosepreferences" });

        /// <summary>
        /// Tagged only with "findarchitect".
        /// </summary>
        public static Button PlayAsTopmostArchitect = new Button("Play as Topmost Architect", 100, 160, 512, new List<string>() { "findarchitect" });

        /// <summary>
        /// Starts false, which matches the "Excluding Evil" label on the button below.
        /// </summary>
        public static bool IncludeEvil = false;
        public static Button IncludeEvilButton = new Button("Excluding Evil", 356, 250, 242, new List<string>() { "findarchitect" });
        /// <summary>
        /// Sits left of IncludeEvilButton on the same row: 100 to 342, then 356 to 598.
        /// </summary>
        public static Button CancelFindArchitect = new Button("Cancel", 100, 250, 242, new List<string>() { "findarchitect" });

        /// <summary>
        /// The three buttons sit at y 1170, 1240 (1024 + 200 + 16) and 1310, 70 apart, all 448 wide
        /// at x 1950.
        /// </summary>
        public static Button FindPerson = new Button("Find A Specific Person", 1950, 1170, 448, new List<string>() { "choosepreferences" });
        public static Button PassQuarterCentury = new Button("Continue History Generation", 1950, 1024 + 200 + 16, 448, new List<string>() { "choosepreferences" });
        public static Button ReturnToTitleScreenFromWorldGen = new Button("Return To Title", 1950, 1310, 448, new List<string>() { "choosepreferences" });


        /// <summary>
        /// DeadTryAgain at y 1220 and DeadReturn at 1300 share x 1024 and width 512.
        /// </summary>
        public static Button DeadTryAgain = new Button("Resume the Cycle", 1024, 1220, 512, new List<string>() { "dead" });
        public static Button DeadReturn = new Button("Return To Title", 1024, 1300, 512, new List<string>() { "dead" });
        /// <summary>
        /// Occupies the same rectangle as DeadReturn but is tagged with "associationcollapse"
        /// instead of "dead".
        /// </summary>
        public static Button DeadAssociationButton = new Button("Save and Return to Title", 1024, 1300, 512, new List<string>() { "associationcollapse" });



        /// <summary>
        /// On screen the order is Play at 900, View History at 970 and Delete at 1040, which
        /// differs from the order of declaration.
        /// </summary>
        public static Button PlayButton = new Button("Play", 200, 900, 256, new List<string>() { "loadinggamemenu" });
        public static Button DeleteButton = new Button("Delete", 200, 1040, 256, new List<string>() { "loadinggamemenu" });
        public static Button ViewHistoryButton = new Button("View History", 200, 970, 256, new List<string>() { "loadinggamemenu" });
        /// <summary>
        /// Sits at y 1200, below the other load-menu buttons.
        /// </summary>
        public static Button ReturnToTitleFromLoad = new Button("Return to Title", 200, 1200, 256, new List<string>() { "loadinggamemenu" });

        /// <summary>
        /// ContinueButton and ApproachCautiously both sit at x 100, y 900 on the "exposition"
        /// screen; AvoidTheEncounter sits 100 below.
        /// </summary>
        public static Button ContinueButton = new Button("Continue...", 100, 900, 256, new List<string>() { "exposition" });
        public static Button ApproachCautiously = new Button("Approach Cautiously", 100, 900, 384, new List<string>() { "exposition" });
        public static Button AvoidTheEncounter = new Button("Avoid the Encounter", 100, 1000, 384, new List<string>() { "exposition" });

        /// <summary>
        /// Go Back spans x 800 to 992, then the "[&lt;]" and "[&gt;]" buttons sit at 1070 and 1150,
        /// each 64 wide, all on row y 1000.
        /// </summary>
        public static Button GoBackCMDBuild = new Button("Go Back", 800, 1000, 192, new List<string>() { "partyturn" });
        public static Button PrevCMDBuild = new Button("[<]", 1070, 1000, 64, new List<string>() { "partyturn" });
        public static Button NextCMDBuild = new Button("[>]", 1150, 1000, 64, new List<string>() { "partyturn" });

        /// <summary>
        /// Tagged only with "architectfound".
        /// </summary>
        public static Button ArchFoundButton = new Button("Continue", 1750, 256, 256, new List<string>() { "architectfound" });

        /// <summary>
        /// Tagged only with "viewhistory".
        /// </summary>
        public static Button ReturnToTitleFromHistory = new Button("Return", 2300, 1200, 256, new List<string>() { "viewhistory" });

        /// <summary>
        /// The first rows are 70 apart: y 400, 470 and 540. VisitThisLocation's label ends with a
        /// space.
        /// </summary>
        public static Button StopAndGather = new Button("Stop and Gather", 1900, 400, 512, new List<string>() { "travelmenu" });
        public static Button VisitThisLocation = new Button("Visit ", 1900, 400 + 70, 512, new List<string>() { "travelmenu" });
        public static Button HuntUnknownLocations = new Button("Search for Hidden Locations", 1900, 400 + 70*2, 512, new List<string>() { "travelmenu" });
        /// <summary>
        /// ZoomOut, AssembleRaft, WaitOneWeek, WaitOneMonth and WaitForPlanActive all use x 1900, y
        /// 400 + 70 × 3 = 610 and width 512, so they occupy the same rectangle.
        /// </summary>
        public static Button ZoomOut = new Button("Toggle Zoom", 1900,  400 + 70 * 3, 512, new List<string>() { "travelmenu" });
        public static Button AssembleRaft = new Button("Assemble Raft", 1900,  400 + 70 * 3, 512, new List<string>() { "travelmenu" });
        public static Button WaitOneWeek = new Button("Wait One Week", 1900,  400 + 70 * 3, 512, new List<string>() { "travelmenu" });
        public static Button WaitOneMonth = new Button("Wait One Month", 1900,  400 + 70 * 3, 512, new List<string>() { "travelmenu" });
        public static Button WaitForPlanActive = new Button("Await Plan Activity For A Month", 1900,  400 + 70 * 3, 512, new List<string>() { "travelmenu" });

        /// <summary>
        /// One row lower at y 680.
        /// </summary>
        public static Button ApproachDisturbance = new Button("Approach Disturbance", 1900,  400 + 70 * 3 + 70, 512, new List<string>() { "travelmenu" });


        /// <summary>
        /// Placed at y 800, clear of the 70-pixel column above.
        /// </summary>
        public static Button SaveAndExitTravel = new Button("Save Game And Exit", 1900, 800, 512, new List<string>() { "travelmenu" });


        /// <summary>
        /// Tagged with "partyturn".
        /// </summary>
        public static Button TutorialContinue = new Button("Continue", 1152, 1300, 256, new List<string>() { "partyturn" });

        /// <summary>
        /// The "&lt;" and "&gt;" buttons sit at y 1120 and 1200, 80 apart, at x 2480.
        /// </summary>
        public static Button DistrictSwitchU = new Button("<", 2480, 1120, 64, new List<string>() { "travelmenu" });
        public static Button DistrictSwitchD = new Button(">", 2480, 1200, 64, new List<string>() { "travelmenu" });

        /// <summary>
        /// x is 704 + 90 = 794; the auto-enable toggle sits 80 below at the same x.
        /// </summary>
        public static Button ManageImbuements = new Button("Manage Imbuements", 704+90, 1200, 312, new List<string>() { "partyturn", "otherturn" });

        /// <summary>
        /// The "[X]" label matches AutoTurnOn starting true.
        /// </summary>
        public static Button ToggleAutoTurnOn = new Button("Auto-Enable [X]", 704 + 90, 1200 + 80, 312, new List<string>() { "partyturn", "otherturn" });
        /// <summary>
        /// EditCharacter, PartyManagement and ToggleShowImbuements stack at y 1160, 1240 and 1320,
        /// 80 apart, all 312 wide at x 50.
        /// </summary>
        public static Button EditCharacter = new Button("Edit Appearance", 50, 1160, 312, new List<string>() { "partyturn", "otherturn" });
        public static Button PartyManagement = new Button("Manage Party", 50, 1240, 312, new List<string>() { "partyturn", "otherturn" });
        public static Button ToggleShowImbuements = new Button("Imbuement Usage", 50, 1320, 312, new List<string>() { "partyturn", "otherturn" });
        /// <summary>
        /// ShowImbuements starts false and AutoTurnOn starts true.
        /// </summary>
        public static bool ShowImbuements = false;
        public static bool AutoTurnOn = true;
        /// <summary>
        /// PickupConfirm and TravelMessageOK share the same rectangle at 1216, 900 but are tagged
        /// for "partyturn" and "travelmenu" respectively.
        /// </summary>
        public static Button PickupConfirm = new Button("OK", 1216, 900, 128, new List<string>() { "partyturn" });

        public static Button TravelMessageOK = new Button("OK", 1216, 900, 128, new List<string>() { "travelmenu" });

        /// <summary>
        /// Listed for eight states, the same eight as SummonArchitectButton but in a different
        /// order.
        /// </summary>
        public static Button Inventory = new Button("Open Menu", 400, 212, 212, new List<string>() { "partyturn", "reaction", "otherturn", "messagereply", "tryplace", "trytake", "trypickup", "trydrop" });
        /// <summary>
        /// Both return buttons share 1174, 256 and width 212 but belong to different states.
        /// </summary>
        public static Button ReturnFromImbuements = new Button("Return", 1174, 256, 212, new List<string>() { "imbuementmanage" });
        public static Button ReturnFromPartyManage = new Button("Return", 1174, 256, 212, new List<string>() { "partymanagement" });
        /// <summary>
        /// Eight biomes map to gathering materials. A biome not listed makes the indexer throw
        /// KeyNotFoundException, while TryGetValue returns false.
        /// </summary>
        public static Dictionary<string, List<string>> biomeGatheringOptions = new Dictionary<string, List<string>>
        {    
            { "forest", new List<string> { "Wood" } },
            { "lightforest", new List<string> { "Wood" } },
            { "taiga",  new List<string> { "Wood", "Ice"} },
            { "mountain",  new List<string> { "Stone", "Metal"} },
            { "snowpeak",  new List<string> { "Stone", "Metal", "Ice" } },
            { "desert",  new List<string> { "Sand" } },
            { "plains",  new List<string> { "Fiber" } },
            { "tundra",  new List<string> { "Ice" } },
        };

        /// <summary>
        /// Starts empty.
        /// </summary>
        public static List<Vector2> crds = new();
        /// <summary>
        /// The tuple elements are named hitbox and entity.
        /// </summary>
        public static List<(Rectangle hitbox, Entity entity)> EntityHitboxes = new();

        /// <summary>
        /// Starts empty; TemporaryNextUniqueID begins at 100, so IDs drawn from it start at 100
        /// rather than 0.
        /// </summary>
        public static Dictionary<int, Entity> TemporaryEntityLedger = new();
        public static int TemporaryNextUniqueID = 100;

        public static bool MassTravelOrderMode = false;

        /// <summary>
        /// Twelve structure type names written in lowercase and without spaces.
        /// </summary>
        public static List<string> MenacingStructures = new()
        {
            "fortress",
            "monument",
            "shadecore",
            "photonexusoutpost",
            "sanctum", "spire", "commune", "stronghold", "tower",
            "shadegarrison", "photonexuscore", "photonexusgarrison",
        };

        /// <summary>
        /// Three lowercase task identifiers.
        /// </summary>
        public static List<string> OffensiveTasks = new()
        {
            "disabletarget",
            "killtarget",
            "sentinel"
        };

        /// <summary>
        /// Empty string, not null.
        /// </summary>
        public static string AscendantState = "";

        /// <summary>
        /// Starts at 0.
        /// </summary>
        public static int SaveTicks = 0;
        public static string AscendantAction = "";

        /// <summary>
        /// All four names here also appear in MenacingStructures.
        /// </summary>
        public static List<string> ReqExploreLocations = new()
        {
            "fortress",
            "monument",
            "tower",
            "stronghold",
        };

        /// <summary>
        /// Starts empty.
        /// </summary>
        public static List<Entity> ThisList = new();

        public static string currentCycleString = "";

        public static bool ViewMessageForCustom = false;

        /// <summary>
        /// Starts empty.
        /// </summary>
        public static List<Material> MaterialsToAddToWorld = new List<Material>();

        /// <summary>
        /// Starts empty.
        /// </summary>
        public static List<Entity> AllSubjects = new();

        /// <summary>
        /// Nine keys, matching the nine entries of ThreatTypes other than "non-cataclysmic" and
        /// "random", which have no mapping here.
        /// </summary>
        public static Dictionary<string, string> CalamityIdeologicalObsessionMapping = new()
        {
            { "disease", "specialists" },
            { "dominator","soldiers" },
            { "purifier","zealots" },
            { "killer", "assassins" },
            { "kidnapper", "abductors" },
            { "corruptor", "saboteurs" },
            { "diplomancer", "diplomancers" },
            { "inciter", "agitators" },
            { "harvester", "murderers"  }
        };

        public static int RickRollCycles = 0;


        /// <summary>
        /// Both start at 0, and the two temporary copies below also start at 0.
        /// </summary>
        public static int PreferredBackBufferWidth = 0;
        public static int PreferredBackBufferHeight = 0;

        public static int TempPBBW = 0;
        public static int TempPBBH = 0;


        // ------------------------------------------


        public static int RegionXMod = 75;
        /// <summary>
        /// The region modifiers are 75 on both axes and the travel region modifiers are -100 on
        /// both axes.
        /// </summary>
        public static int RegionYMod = 75;
        public static int TravelRegionXMod = -100;
        public static int TravelRegionYMod = -100;


        /// <summary>
        /// Starts false.
        /// </summary>
        public static bool TriedFakeMove = false;

        /// <summary>
        /// Starts at 0.
        /// </summary>
        public static int TicksSinceLoad = 0;
        /// <summary>
        /// Both start at -1 rather than 0, so they differ from any block at coordinate 0.
        /// </summary>
        public static int LastRanCommandBlockX = -1;
        public static int LastRanCommandBlockZ = -1;
        /// <summary>
        /// Starts empty.
        /// </summary>
        public static List<string> ReferredToNamesOfLastCommandEntities = new();

        public static Structure StructureIsNullIfNull = null;
        public static int RoomIndexIsNegativeOneIfNull = -1;

        /// <summary>
        /// Has no access modifier, so it is private and per instance.
        /// </summary>
        string randString = "";

        /// <summary>
        /// String and string are the same type (System.String), so the mixed spellings in these
        /// tuple types do not change them.
        /// </summary>
        public static Dictionary<string, (List<String>, List<String>, List<string>)> RecognizedCommands = new();

        /// <summary>
        /// Same shape as RecognizedCommands: a key maps to three string lists.
        /// </summary>
        public static Dictionary<string, (List<string>, List<string>, List<String>)> RecognizedMessages = new Dictionary<string, (List<string>, List<string>, List<String>)>() {  };

        /// <summary>
        /// Starts empty.
        /// </summary>
        public static List<string> SuggestibleCommands = new() { };



        /// <summary>
        /// Inputs: a list of 3+ items	Outputs a list of items	empty item	convert 3 items to a new item.
        /// </summary>
        public static List<(string, List<string>)> Recipes = new List<(string, List<string>)>() { };

        /// <summary>
        /// With 26 per page, page p covers items 26p to 26p+25; for example, 60 objects fill pages
        /// 0, 1 and 2, and page 2 holds 8.
        /// </summary>
        public static int CurrentObjectPage = 0;
        public static int MaximumObjectPage = 0;
        public static int ItemsPerPage = 26;


        /// <summary>
        /// Five options, while three inspiration buttons (A, B and C) are declared further down.
        /// </summary>
        public static List<string> InspirationsAvailable = new()
        {
            "Learn a random offensive spell.",
            "Learn a random skill.",
            "Gain 2 random stat improvements.",
            "Gain +5 Max Energy.",
            "Obtain some Magical Items."
        };

        /// <summary>
        /// Starts empty.
        /// </summary>
        public static List<string> InspirationsChosen = new();

        public static string InspirationSelected = "";

        /// <summary>
        /// An instance field, unlike the static InspirationSelected above.
        /// </summary>
        public string OccupationSelected = "";

        /// <summary>
        /// Holds the literal "none" rather than null or an empty string.
        /// </summary>
        public static string CommandBuilderStage = "none";
        /// <summary>
        /// Both page fields start at 0.
        /// </summary>
        public static int CurrentCommandBuilderPage = 0;
        public static int MaxCommandBuilderPage = 0;

        public static string SelectedCategory = "";

        /// <summary>
        /// Starts at 0.
        /// </summary>
        public static int CurrentSubjectIndex = 0;

        public static string SelectedCommand = "";

        /// <summary>
        /// Two separate lists, both starting empty.
        /// </summary>
        public static List<Entity> RelevantEntities = new();
        public static List<Entity> SelectedEntities = new();

        /// <summary>
        /// Each command ID maps to an array of category names.
        /// </summary>
        public static Dictionary<string, string[]> CommandIDToCategory = new();

        /// <summary>
        /// Eleven entries; index 0 is "non-cataclysmic" and index 1 is "random".
        /// </summary>
        public static List<string> ThreatTypes = new() { "non-cataclysmic", "random", "dominator", "purifier", "disease", "killer", "kidnapper", "corruptor", "diplomancer", "inciter", "harvester" };



        /// <summary>
        /// Starts at 200.
        /// </summary>
        public static int CurrentlySelectedWorldAge = 200;
        /// <summary>
        /// Starts at 0.
        /// </summary>
        public static int CurrentlySelectedGrievanceType = 0;




        /// <summary>
        /// Starts at 12 civilizations.
        /// </summary>
        public static int NumberOfCivilizations = 12;
        /// <summary>
        /// A double starting at 1.0.
        /// </summary>
        public static double ProsperityMultiplier = 1d;
        public static bool UseSideQuests = true;

        /// <summary>
        /// Width and length both start at 128, giving 128 × 128 = 16,384 cells.
        /// </summary>
        public static int CurrentlySelectedWorldWidth = 128;
        public static int CurrentlySelectedWorldLength = 128;
        /// <summary>
        /// Starts at 1.
        /// </summary>
        public static int CurrentlySelectedWorldSize = 1;



        /// <summary>
        /// Stores the last architect who had a turn outside of a message. It's useful.
        /// </summary>
        public static Architect MostRecentPartyTurnArchitect = null;


        /// <summary>
        /// Both grievance fields start as empty strings.
        /// </summary>
        public static string GrievanceReason = "";
        public static string GrievanceDoer = "";


        /// <summary>
        /// An empty string; ContentPath further down is a separate instance field.
        /// </summary>
        public static string ContentRoot = "";


        /// <summary>
        /// A 66 by 66 square at 560, 20.
        /// </summary>
        public static Rectangle HealRect = new(560, 20, 66, 66);
        /// <summary>
        /// Starts empty.
        /// </summary>
        public static List<string> ItemPickupGuiLines = new List<string> { };
        /// <summary>
        /// Starts false.
        /// </summary>
        public static bool IsInGui = false;

        /// <summary>
        /// FakeName starts empty and NameOpacity and NameCycles start at 0.
        /// </summary>
        public static string FakeName = "";
        public static int NameOpacity = 0;
        public static int NameCycles = 0;

        /// <summary>
        /// Removing from LoadedArchitects inside a foreach over it throws
        /// InvalidOperationException. A separate list such as LoadedArchitectsToRemove lets
        /// removals be applied after the loop ends.
        /// </summary>
        public static List<Architect> LoadedArchitects = new();
        public static List<Architect> LoadedAttackers = new();
        public static List<Architect> PlanLoadedArchitects = new();
        public static List<Architect> LoadedArchitectsToRemove = new();

        /// <summary>
        /// Starts at 0.
        /// </summary>
        public static int ArchitectIndex = 0;


        /// <summary>
        /// All three start at 0, so integer division by TileSize throws DivideByZeroException until
        /// it is set.
        /// </summary>
        public static int TileSize = 0;
        public static int TileXDistance = 0;
        public static int TileZDistance = 0;

        /// <summary>
        /// Starts false.
        /// </summary>
        public static bool InInventory = false;

        /// <summary>
        /// These are entries 1 to 5 of AllSizes, miniscule through humanoid, in the same order.
        /// </summary>
        public static List<string> AnimalSizes = new()
        {
            "miniscule",
            "smaller",
            "small",
            "medium",
            "humanoid"
        };

        /// <summary>
        /// Ten sizes ordered from smallest to largest; EnergySizeMultipliers rises in this same
        /// order.
        /// </summary>
        public static List<string> AllSizes = new()
        {
            "ethereal",
            "miniscule",
            "smaller",
            "small",
            "medium",
            "humanoid",
            "large",
            "huge",
            "colossal",
            "archancient"
        };

        /// <summary>
        /// Both start null.
        /// </summary>
        public static Attack StoredAttack;
        public static Unit StoredEvent;

        /// <summary>
        /// Starts empty; the indexer throws for a missing colour name.
        /// </summary>
        public static Dictionary<string, Color> ColorConverter = new();

        /// <summary>
        /// Fourteen weapon names. "battle axe" and "war hammer" contain spaces, so matching needs
        /// the exact spelling.
        /// </summary>
        public static List<string> AllWeapons = new()
        {
            "shortsword",
            "longsword",
            "battle axe",
            "greataxe",
            "knife",
            "rapier",
            "spear",
            "pike",
            "mace",
            "war hammer",
            "shield",
            "whip",
            "flail",
            "chain",
        };

        /// <summary>
        /// Thirty-four keys: eleven skills (deflect through leg sweep) followed by twenty-three
        /// spells (water bolt through immortalize). The same keys appear in
        /// SimplifiedSkillSpellDescriptions.
        /// </summary>
        public static Dictionary<string, string> SkillSpellDescriptions = new()
        {
            { "deflect", "Reverse the thrower and target of the nearest projectile that targets you. (Initiate with \"initiate deflect\")" },
            { "dropkick", "Use within 3 seconds after jumping. The first foot attack within those 3 seconds has triple attack power. (Initiate with \"initiate dropkick\")" },
            { "double strike", "The next attack you make is made twice. (Initiate with \"initiate double strike\")" },
            { "quick strike", "The next attack you make is instantaneous. (Initiate with \"initiate quick strike\")" },
            { "severing strike", "The next attack you make inflicts +6 Bleeding. (Initiate with \"initiate severing strike\")" },
            { "backflip", "Increase reaction success chances by 30% for 6 seconds. (Initiate with \"initiate backflip\")" },
            { "escape", "Immediately travel through a random adjacent door, or to an adjacent block. (Initiate with \"initiate escape\")" },
            { "finale", "If your next attack is fatal, critically damage all nearby hostiles. (Initiate with \"initiate finale\")" },
            { "concentration", "Increase focus by 1 for 30 seconds. (Initiate with \"initiate concentration\")" },
            { "body slam", "Your next torso bash attack does extra damage and destabilizes proportional to your energy. (Initiate with \"initiate body slam\")" },
            { "leg sweep", "Your next leg or foot attack destabilizes a target and gives you 30% more reaction success chance for 3 seconds. (Initiate with \"initiate leg sweep\")" },
            { "water bolt", "Fire a bolt of water at the target, damaging and extinguishing them. (Cast with \"cast water bolt at ~\")" },
            { "chaos flare", "Fire a bolt of light and darkness at the target, causing destabilization, burning, and damage. (Cast with \"cast chaos flare at ~\")" },
            { "ice shock", "Expose a target to an unrelenting swirl of frost. (Cast with \"cast ice shock at ~\")" },
            { "flash flame", "Concentrate heat energy at the target, igniting them. (Cast with \"cast flash flame at ~\")" },
            { "tremor", "Destabilizes all architects and objects in the area except for the TARGETS. (Cast with \"cast tremor at ~\")" },
            { "truthfulness", "Permanently forces someone to always tell the truth to the caster. (Cast with \"cast truthfulness at ~\")" },
            { "rise", "Fling an object or weakened architect into the air. (Cast with \"cast rise at ~\")" },
            { "hold", "Cause an architect to freeze in place, or an airborne object to fall out of the sky. (Cast with \"cast hold at ~\")" },
            { "force throw", "Throw all subsequent targets of this spell at the first target. (Maximum Spell Targets is 5, Cast with \"cast force throw at ~ and ~ and...\")" },
            { "shatter", "Destabilize an architect significantly, or break an unwielded, unworn object into millions of pieces. (Cast with \"cast shatter at ~\")" },
            { "intercept", "Instantly fractallize an airborne projectile. (Cast with \"cast intercept at ~\")" },
            { "expel", "Banish an object or a weakened creature to the fractal plane. (Cast with \"cast expel at ~\")" },
            { "extract", "Return a creature or object from the fractal plane, exactly where it left. (Cast with \"cast extract at ~\")" },
            { "revive", "Bring a creature back from the dead and grant them immortality. (Cast with \"cast raise at ~\")" },
            { "resurrect", "Bring a creature back from the dead and grant them immortality. Restore all their body parts to full integrity. (Cast with \"cast resurrect at ~\")" },
            { "animate", "Raise a corpse as a shade. It joins your party. (Cast with \"cast animate at ~\")" },
            { "ethereal rupture", "Tear apart the land with a catastrophic ethereal rupture. Target any spellcasting focus to initiate the process. (Cast with \"cast ethereal rupture at ~\")" },
            { "emergence", "Return a creature from the dead, give them a new body, and teleport them in front of you. (Cast with \"cast emergence at ~\")" },
            { "eternal bind", "Enslave a creature to your will, shattering all past opinions, relations, and prejudices. (Cast with \"cast eternal bind at ~\")" },
            { "expunge", "Blot a person, place, thing, or idea from existence. (Cast with \"cast expunge at ~\")" },
            { "echo", "Conjure an exact clone of an object or person. A cloned person acts independently. (Cast with \"cast echo at ~\")" },
            { "emergent growth", "Cover a target in combat-diminishing plants. (Cast with \"cast emergent growth at ~\")" },
            { "immortalize", "Grant a creature immortality. (Cast with \"cast immortalize at ~\")" }
        };

        /// <summary>
        /// Holds the same 34 keys as SkillSpellDescriptions, in the same order.
        /// </summary>
        public static Dictionary<string, string> SimplifiedSkillSpellDescriptions = new()
        {
            { "deflect", "Use skill deflect to reverse a projectile." },
            { "dropkick", "Use skill dropkick to triple foot attack if you jumped recently." },
            { "double strike", "Use skill double strike to strike twice." },
            { "quick strike", "Use skill quick strike to strike instantly." },
            { "severing strike", "Use skill severing strike to cause extra bleeding." },
            { "backflip", "Use skill backflip to increase reaction chance temporarily." },
            { "escape", "Use skill escape to teleport to a nearby room or block." },
            { "finale", "Use skill finale to damage all if your next attack kills." },
            { "concentration", "Use skill concentration to boost focus." },
            { "body slam", "Use skill body slam to empower next torso attack." },
            { "leg sweep", "Use skill leg sweep to empower leg attack/buff reactions." },
            { "water bolt", "Cast water bolt to damage and extinguish." },
            { "chaos flare", "Cast chaos flare to burn and destabilize." },
            { "ice shock", "Cast ice shock to extinguish, destabilize, and wet a target." },
            { "flash flame", "Cast flash flame to ignite a target." },
            { "tremor", "Cast tremor to destabilize everything but your spell targets." },
            { "truthfulness", "Cast truthfulness to force truthful responses." },
            { "rise", "Cast rise to launch someone into the air." },
            { "hold", "Cast hold to freeze a weakened architect or object." },
            { "force throw", "Cast force throw to launch projectiles at initial target." },
            { "shatter", "Cast shatter to break or destabilize targets." },
            { "intercept", "Cast intercept to destroy a projectile instantaneously." },
            { "expel", "Cast expel to banish an object or weakened target." },
            { "extract", "Cast extract to return something from the fractal plane." },
            { "revive", "Cast revive to restore someone to life, granting immortality." },
            { "resurrect", "Cast resurrect to restore life and all body parts of a corpse." },
            { "animate", "Cast animate to raise a corpse as a loyal shade." },
            { "ethereal rupture", "Cast ethereal rupture to destroy hundreds of regions." },
            { "emergence", "Cast emergence to summon any dead in a recreated body." },
            { "eternal bind", "Cast eternal bind to enslave any creature." },
            { "expunge", "Cast expunge to erase a person, place, thing, or concept from existence." },
            { "echo", "Cast echo to clone a person or object." },
            { "emergent growth", "Cast emergent growth to cover a target in plants." },
            { "immortalize", "Cast immortalize to grant immortality." }
        };


        /// <summary>
        /// Seven of eleven entries are "none", three are "hood" and one is "small hat", so a
        /// uniform pick gives none with probability 7/11.
        /// </summary>
        public static List<string> Headwear = new()
        {
            "none",
            "none",
            "none",
            "none",
            "none",
            "none",
            "none",
            "small hat",
            "hood",
            "hood",
            "hood",
        };

        /// <summary>
        /// Three of six entries are "none". Some entries join several items with '/';
        /// "amulet/amulet/amulet" splits into three amulets.
        /// </summary>
        public static List<string> Neckwear = new()
        {
            "none",
            "none",
            "none",
            "amulet",
            "amulet/amulet/amulet",
            "flair",
        };


        /// <summary>
        /// Three of five entries are "none"; the other two each join a left and a right piece with
        /// '/'.
        /// </summary>
        public static List<string> Handwear = new()
        {
            "none",
            "none",
            "none",
            "left glove/right glove",
            "left wristwrap/right wristwrap",
        };

        /// <summary>
        /// Seventeen entries and none is "none", so any pick yields at least one item. Entries such
        /// as "straps/cape" hold two pieces joined by '/'.
        /// </summary>
        public static List<string> Bodywear = new()
        {
            "shortsleeve shirt",
            "longsleeve shirt",
            "shortsleeve shirt",
            "shortsleeve shirt/uppershirt",
            "longsleeve shirt/uppershirt",
            "longsleeve shirt",
            "uppershirt",
            "straps",
            "shortsleeve shirt",
            "longsleeve shirt",
            "shortsleeve shirt",
            "longsleeve shirt",
            "uppershirt",
            "straps",
            "shortsleeve shirt/cape",
            "longsleeve shirt/cape",
            "straps/cape",
        };

        /// <summary>
        /// Six entries, none of them "none"; "kilt/pants" and "kilt/wraps" each split into two
        /// pieces.
        /// </summary>
        public static List<string> Legwear = new()
        {
            "pants",
            "pants",
            "shorts",
            "kilt/pants",
            "kilt",
            "kilt/wraps",
        };

        /// <summary>
        /// One of six entries is "none"; boots appear three times and shoes twice, each as a left
        /// and right pair joined by '/'.
        /// </summary>
        public static List<string> Footwear = new()
        {
            "none",
            "left boot/right boot",
            "left boot/right boot",
            "left boot/right boot",
            "left shoe/right shoe",
            "left shoe/right shoe",
        };







        /// <summary>
        /// Energy scales by size, with an entry for each of AllSizes.
        /// </summary>
        public static Dictionary<string, double> EnergySizeMultipliers = new()
        {
            { "ethereal", 0.10 },
            { "miniscule", 0.2 },
            { "smaller", 0.5 },
            { "small", 0.75 },
            { "medium", 0.9 },
            { "humanoid", 1.0 },
            { "large", 1.5 },
            { "huge", 2.5 },
            { "colossal", 3.0 },
            { "archancient", 5.0 },
        };

        /// <summary>
        /// Sixteen colour names; each one is a key in FlamingSphereNames.
        /// </summary>
        public static List<string> Colors = new()
        {
            "maroon",
            "red",
            "orange",
            "yellow",
            "limegreen",
            "green",
            "lightblue",
            "cyan",
            "blue",
            "purple",
            "magenta",
            "coral",
            "white",
            "gray",
            "black",
            "brown",
        };

        /// <summary>
        /// One name for each of the sixteen Colors entries.
        /// </summary>
        public static Dictionary<string, string> FlamingSphereNames = new()
        {
            { "maroon", "Omen" },
            { "red", "Valor" },
            { "orange", "Emberwake" },
            { "yellow", "Halcyon" },
            { "limegreen", "Fervor"},
            { "green", "Vitalis" },
            { "lightblue", "Zephyr" },
            { "cyan", "Lustre" },
            { "blue", "Echo" },
            { "purple", "Nexus" },
            { "magenta", "Vivid" },
            { "coral", "Horizon" },
            { "white", "Zenith" },
            { "gray", "Iris" },
            { "black", "Devoid" },
            { "brown", "Foundation" }
        };


        /// <summary>
        /// This is used to determine whether we want to start a conversation with an architect, or, for instance, if we're trying to initiate an attack on a shade, we want to generate a corpse first.
        /// </summary>
        public static string StateToSwitchToAfterSave = "";


        /// <summary>
        /// Starts empty.
        /// </summary>
        public static List<TextStorage> Exposition = new();

        

        /// <summary>
        /// Starts empty, so every lookup fails until entries are added.
        /// </summary>
        public static Dictionary<string, string> InvertDoorDirection = new();

        /// <summary>
        /// Starts false.
        /// </summary>
        public static bool AlreadyTriedASearch = false;
        /// <summary>
        /// Starts empty.
        /// </summary>
        public static List<int> AnnouncementEntitiesToDeleteThisCycle = new();

        /// <summary>
        /// Announcements starts empty and AnnouncementsLastTick starts at 0.
        /// </summary>
        public static List<TextStorage> Announcements = new();
        public static int AnnouncementsLastTick = 0;
        /// <summary>
        /// Sixteen keys, exactly the sixteen entries of Industries. Several industries share a
        /// profession: spices, tea and coffee all map to "merchant".
        /// </summary>
        public static Dictionary<string, string> IndustryToProfession = new()
        {
            { "textiles", "weaver" },
            { "spices", "merchant" },
            { "metal", "blacksmith" },
            { "jewelry", "craftsman" },
            { "tools", "blacksmith" },
            { "military", "commander" },
            { "tea", "merchant" },
            { "coffee", "merchant" },
            { "wood", "carpenter" },
            { "ceramics", "potter" },
            { "glassmaking", "craftsman" },
            { "dye", "craftsman" },
            { "waspkeeping", "scholar" },
            { "fuel", "miner" },
            { "healing", "brewer" },
            { "masonry", "mason"  }
        };

        /// <summary>
        /// Twenty-nine lowercase entries. None of them appears in ProbablyWillTellTruth, so a
        /// string falls into at most one of the two lists.
        /// </summary>
        public static List<string> JackAroundMyAnswer = new()
        {
            "anarchist",
            "outlaw",
            "shiba",
            "child",
            "archbard",
            "heart",
            "hypernexus",
            "icosidodecahedron",
            "beast",
            "large beast",
            "spy",
            "diplomancer",
            "perceptomancer",
            "conjumancer",
            "fractalmancer",
            "magician",
            "end",
            "indolent",
            "vagabond",
            "shadebeast",
            "thief",
            "rogue",
            "assassin",
            "scraplord",
            "cultist",
            "inspiration",
            "disruptor",
            "bomber",
            "swashbuckler"
        };

        /// <summary>
        /// Fifty-eight lowercase entries. Each entry of WeightedRandomNormalProfessions except
        /// "indolent" is here, and "indolent" is in JackAroundMyAnswer. "musician" from
        /// ArchitectProfessions is in neither list.
        /// </summary>
        public static List<string> ProbablyWillTellTruth = new()
        {
            "warrior",
            "mercenary",
            "elder",
            "sentry",
            "prophet",
            "commander",
            "trader",
            "leader",
            "political figure",
            "craftsman",
            "scholar",
            "sorcerer",
            "warlock",
            "alpha",
            "sentinel",
            "prestiged",
            "archluminary",
            "archartificer",
            "archduelist",
            "messenger",
            "elemental",
            "spatiomancer",
            "embezzler",
            "scout",
            "hunter",
            "soldier",
            "peasant",
            "merchant",
            "blacksmith",
            "miller",
            "baker",
            "brewer",
            "tanner",
            "tailor",
            "carpenter",
            "mason",
            "scribe",
            "butcher",
            "weaver",
            "potter",
            "miner",
            "construct",
            "priest",
            "knight",
            "archmage",
            "beastmaster",
            "adventurer",
            "artisan",
            "diplomat",
            "enchanter",
            "gardener",
            "druidcrafter",
            "archdruid",
            "salvager",
            "constructor",
            "intermediary",
            "deadeye",
            "captain"
        };

        /// <summary>
        /// Five of fifteen entries are "nothing" and four are "candles"; the other six appear once
        /// each.
        /// </summary>
        public static List<string> LightingStyles = new()
        {
                "nothing",
                "nothing",
                "nothing",
                "nothing",
                "nothing",
                "candles",
                "candles",
                "candles",
                "candles",
                "a lone torch in each room",
                "several braziers",
                "an oil lamp",
                "a candelabra",
                "an oil lantern",
                "a blazing fireplace"
        };

        /// <summary>
        /// Seven item kinds, each listed once.
        /// </summary>
        public static List<string> PossibleMagicalItems = new()
        {
            "chalice",
            "scepter",
            "lantern",
            "staff",
            "hourglass",
            "locket",
            "orb"
        };
        /// <summary>
        /// Twenty-two entries with repeats as weights: trader and scholar 4 each, craftsman and
        /// mercenary 3 each, musician and merchant 2 each, and the rest 1. "merchant" appears here
        /// but not in ArchitectProfessions.
        /// </summary>
        public static List<string> WeightedRandomArchitectProfessions = new()
        {
            "commander",
            "craftsman",
            "craftsman",
            "craftsman",
            "mercenary",
            "mercenary",
            "mercenary",
            "musician",
            "musician",
            "elder",
            "prophet",
            "trader",
            "trader",
            "trader",
            "trader",
            "merchant",
            "merchant",
            "political figure",
            "scholar",
            "scholar",
            "scholar",
            "scholar",
        };
        /// <summary>
        /// Twenty-three entries with repeats as weights: indolent 4, peasant 3, brewer and miner 2
        /// each, and the rest 1. A uniform pick gives indolent with probability 4/23.
        /// </summary>
        public static List<string> WeightedRandomNormalProfessions = new()
        {
            "soldier",
            "peasant",
            "peasant",
            "peasant",
            "blacksmith",
            "miller",
            "baker",
            "merchant",
            "brewer",
            "brewer",
            "tanner",
            "tailor",
            "carpenter",
            "mason",
            "scribe",
            "weaver",
            "potter",
            "miner",
            "miner",
            "indolent",
            "indolent",
            "indolent",
            "indolent",
        };

        /// <summary>
        /// The nine distinct values of WeightedRandomArchitectProfessions other than "merchant",
        /// each listed once.
        /// </summary>
        public static List<string> ArchitectProfessions = new()
        {
            "commander",
            "craftsman",
            "mercenary",
            "musician",
            "elder",
            "prophet",
            "trader",
            "political figure",
            "scholar"
        };

        /// <summary>
        /// Two entries; index 0 is "male".
        /// </summary>
        public static List<string> Sexes = new()
        {
            "male",
            "female"
        };




        /// <summary>
        /// Eleven entries: "bled to death" appears 4 times, three other causes twice each, and the
        /// construct cause once.
        /// </summary>
        public static List<string> DeathCauses = new()
        {
            "fell to their death",
            "fell to their death",
            "burned to death",
            "burned to death",
            "was killed by a beast",
            "was killed by a beast",
            "bled to death",
            "bled to death",
            "bled to death",
            "bled to death",
            "was eviscerated by a construct"

        };
        /// <summary>
        /// Sixteen industries, each a key in IndustryToProfession.
        /// </summary>
        public static List<string> Industries = new()
        {
            "textiles",
            "spices",
            "metal",
            "jewelry",
            "tools",
            "military",
            "tea",
            "coffee",
            "wood",
            "ceramics",
            "glassmaking",
            "dye",
            "waspkeeping",
            "fuel",
            "masonry",
            "healing"
        };
        /// <summary>
        /// These name and word lists start empty, so picking an element from any of them throws
        /// until they are filled.
        /// </summary>
        public static List<string> FirstNames = new();
        public static List<string> LastNames = new();
        public static List<string> Words = new();

        public static List<string> Syllables = new();

        public static List<string> NameSuffixes = new();

        /// <summary>
        /// The four item-type lists start empty.
        /// </summary>
        public static List<string> ClothItemTypes = new();

        public static List<string> MetalItemTypes = new();

        public static List<string> GlassItemTypes = new();

        public static List<string> StoneWoodItemTypes = new();

        /// <summary>
        /// The magic, culture and science school lists hold five names each.
        /// </summary>
        public static List<string> MagicSchools = new List<string>()
        {
            "conjuration",
            "perception",
            "spatial",
            "fractal",
            "necromantic",
        };

        public static List<string> CultureSchools = new List<string>()
        {
            "music",
            "artistry",
            "choreography",
            "theater",
            "literature",
        };
        public static List<string> ScienceSchools = new List<string>()
        {
            "engineering",
            "mathematics",
            "biology",
            "chemistry",
            "physics",
        };

        /// <summary>
        /// Eight entries: "scroll" and "book" three times each, "wax tablet" and "sheet" once each.
        /// </summary>
        public static List<string> WrittenObjectTypes = new()
        {
            "scroll",
            "book",
            "scroll",
            "book",
            "scroll",
            "book",
            "wax tablet",
            "sheet"
        };

        /// <summary>
        /// Starts false.
        /// </summary>
        public static bool SplitMode = false;

        /// <summary>
        /// All three display flags start false.
        /// </summary>
        public static bool IsShowingSkills = false;
        public static bool IsShowingSpells = false;
        public static bool IsShowingBodyParts = false;


        /// <summary>
        /// Starts true.
        /// </summary>
        public static bool FoundLegitimately = true;

        /// <summary>
        /// An instance field starting false.
        /// </summary>
        public bool ShowProsperities = false;

        /// <summary>
        /// Handedness starts true, race at 1 and starter value at 0. FancyFont starts false.
        /// </summary>
        public static bool CurrentlySelectingHandedness = true;
        public static int CurrentlySelectingRace = 1;
        public static int CurrentlySelectingStarterValue = 0;
        public static bool FancyFont = false;


        /// <summary>
        /// The three conversion dictionaries start empty.
        /// </summary>
        public static Dictionary<string, string> ConvertArchitectToGroupType = new Dictionary<string, string>();

        public static Dictionary<string, string> ConvertProfessionToBuilding = new Dictionary<string, string>();

        public static Dictionary<string, string> ConvertProfessionToCareerDescription = new Dictionary<string, string>();

        /// <summary>
        /// A single static Random created when the type initializes. System.Random instances are
        /// not thread-safe, so concurrent calls from several threads can corrupt its state.
        /// </summary>
        public static Random r = new Random();

        /// <summary>
        /// A 65 by 65 square at 667, 463.
        /// </summary>
        public static Rectangle AbilityLensRect = new Rectangle(667, 463, 65, 65);

        /// <summary>
        /// An instance field at 1900, 240.
        /// </summary>
        public Vector2 dPadPosition = new Vector2(1900, 240);

        /// <summary>
        /// Starts as "mainscreen", the same string the title-screen buttons list.
        /// </summary>
        public static string GameState = "mainscreen";
        /// <summary>
        /// AssocCollapseReason and OtherPrompt start as empty strings; StructureExposition starts
        /// false.
        /// </summary>
        public static string AssocCollapseReason = "";
        public static string OtherPrompt = "";
        public static bool StructureExposition = false;
        /// <summary>
        /// Starts as "selectrecipe"; RecipeIndex and InventoryCraftingIndex start at 0.
        /// </summary>
        public static string CraftingPhase = "selectrecipe";
        public static int RecipeIndex = 0;
        public static int InventoryCraftingIndex = 0;

        /// <summary>
        /// Fifty prefixes with repeats: "Chronicles of", "Musings on", "Quests for" and several
        /// others appear twice. No prefix ends with a space, so joining a prefix to a following
        /// word needs a separator.
        /// </summary>
        public static List<string> RPGBookNamePrefixes = new()
        {
            "Chronicles of",
            "Explorations in",
            "Wonders of",
            "Musings on",
            "Revelations about",
            "Delights in",
            "Ramblings on",
            "Adventures in",
            "Discoveries in",
            "Secrets of",
            "Quests for",
            "Journeys in",
            "Studies on",
            "Inquiries on",
            "Observations of",
            "Mysteries in",
            "Legends of",
            "Myths and",
            "Echoes of",
            "Histories of",
            "Whispers from",
            "Enigmas of",
            "Chronicles from",
            "Odysseys through",
            "Sagas of",
            "Dreams of",
            "Enchantments in",
            "Fables of",
            "Chronicles of",
            "Wonders in",
            "Musings on",
            "Revelations about",
            "Delights in",
            "Ramblings on",
            "Adventures in",
            "Discoveries of",
            "Secrets from",
            "Quests for",
            "Journeys through",
            "Studies of",
            "Inquiries about",
            "Observations from",
            "Mysteries in",
            "Legends from",
            "Myths of",
            "Echoes from",
            "Histories in",
            "Whispers about",
            "Enigmas of",
            "Chronicles in",
        };

        /// <summary>
        /// Seventy-six suffixes. Each carries its own leading colon, comma or space, so it can be
        /// appended with no separator. The last twelve repeat the twelve before them, giving those
        /// endings double weight in a uniform pick.
        /// </summary>
        public static List<string> RPGBookNameSuffixes = new()
        {
            ": A Grand Exploration",
            ": An Epic Journey",
            ": An Unusual Encounter",
            ": A Baffling Conundrum",
            ": A Curious Revelation",
            ": A Whimsical Quest",
            ": A Mysterious Adventure",
            ": An Enchanted Odyssey",
            ": A Secret Chronicle",
            ": A Mythical Encounter",
            ": A Puzzling Expedition",
            ": A Fascinating Discovery",
            ": A Remarkable Study",
            ": A Bewildering Investigation",
            ": A Legendary Chronicle",
            ": An Enigmatic Tale",
            ": A Magical Quest",
            ": A Mystical Journey",
            ": An Ancient Discovery",
            ": A Timeless Exploration",
            ": A Surprising Revelation",
            ": A Hidden Mystery",
            ": An Astonishing Saga",
            ": An Illuminating Narrative",
            ": An Uncharted Journey",
            ": A Legendary Exploration",
            ": A Mythical Adventure",
            ": A Remarkable Investigation",
            ": An Unfolding Mystery",
            ": A Mysterious Chronicle",
            ": A Whimsical Discovery",
            ": An Enchanted Quest",
            ": A Curious Journey",
            ": A Thrilling Expedition",
            ": An Epic Odyssey",
            ": A Wondrous Revelation",
            ": An Intriguing Inquiry",
            ": A Timeless Chronicle",
            ": A Bewildering Exploration",
            ": A Puzzling Discovery",
            ": A Journey of Legends",
            ": A Study in Wonder",
            ": An Enigma Unveiled",
            ": A Quest for Secrets",
            ": A Tale of Wonders",
            ": A Mythical Chronicle",
            ": An Enchanted Adventure",
            ": A Mysterious Revelation",
            ": An Odyssey Beyond",
            ": A Grand Adventure",
            " for the Curious Mind",
            " at Your Handtips",
            " a Masterwork",
            " Made Simple",
            ": Secrets Revealed",
            ": In-Depth Insights",
            ": a Comprehensive Manual",
            " in a Nutshell",
            ": the Expert's Perspective",
            " Essentials",
            ", Demystified",
            ", The Complete Handbook",
            ": Mastering the Art",
            " Unveiled",
            " a Masterwork",
            " Made Simple",
            ": Secrets Revealed",
            ": In-Depth Insights",
            ": a Comprehensive Manual",
            " in a Nutshell",
            ": the Expert's Perspective",
            " Essentials",
            ", Demystified",
            ", The Complete Handbook",
            ": Mastering the Art",
            " Unveiled",
        };


        /// <summary>
        /// Nullable and null until assigned.
        /// </summary>
        private SpriteBatch? _spriteBatch;
        /// <summary>
        /// All font fields are null until assigned, so measuring or drawing text with one before
        /// then fails.
        /// </summary>
        public static SpriteFont DebugFont;
        public static SpriteFont mohave;
        public static SpriteFont harlow;
        public static SpriteFont iphy;
        public static SpriteFont comfortaa;
        public static SpriteFont auti;
        public static SpriteFont alagard;
        public static SpriteFont _segoeUIFont;
        public static SpriteFont _segoeUIFont2;
        public static SpriteFont _segoeUISmallFont;
        public static SpriteFont _segoeUIMediumFont;
        public static SpriteFont _segoeUIMediumUnderlinedFont;
        public static SpriteFont _segoeUILargeFont;
        public static SpriteFont _segoeUILargeUnderlinedFont;
        public static SpriteFont _segoeUIVeryLargeFont;
        public static SpriteFont _segoeUIVeryLargeUnderlinedFont;
        /// <summary>
        /// default(Color) has all four channels at zero, which is transparent black, until a value
        /// is assigned.
        /// </summary>
        public static Microsoft.Xna.Framework.Color _backgroundColour;
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public static Texture2D BlankBox;
        /// <summary>
        /// Both effects start null.
        /// </summary>
        public static Effect _flame;
        public static Effect _burning;

        /// <summary>
        /// An instance field, while the three numbered effects are static.
        /// </summary>
        public Effect _spriteEffectsEffect;
        public static Effect _spriteEffectsEffect2;
        public static Effect _spriteEffectsEffect3;
        public static Effect _spriteEffectsEffect4;


        public List<Rectangle> _renderTargets;
        /// <summary>
        /// The three render targets below are static and start null.
        /// </summary>
        public static GameState _gameState;
        public static RenderTarget2D _backgroundRenderTarget;
        public static RenderTarget2D _foregroundRenderTarget;
        public static RenderTarget2D _flameRenderTarget;


        /// <summary>
        /// Null until assigned.
        /// </summary>
        public static Architect partyLeader;
        /// <summary>
        /// An instance Random separate from the static r; it is null until assigned.
        /// </summary>
        public Random globalRandom;
        public bool IsMouseOverGreenBox = false;
        public bool SubtleDebugMode = false;
        public KeyboardState KeyboardState;
        /// <summary>
        /// Six independent mouse flags, all false by default.
        /// </summary>
        public bool MouseDown1;
        public bool MouseDown3;
        public bool MouseDown5;
        public bool mouseDown2;
        public bool mouseDown4;
        public bool mouseDown6;
        public bool KeyboardMouseDown5;
        /// <summary>
        /// Starts false.
        /// </summary>
        public bool mouseJustPressed = false;
        /// <summary>
        /// Named after its type; MouseState.LeftButton resolves to the field's member, while a
        /// static member of the type is still reachable by the same name.
        /// </summary>
        public static MouseState MouseState;
        public LeftoverState PreviousLeftoverState;
        /// <summary>
        /// Starts at 0.
        /// </summary>
        public static int LeftoverLine;
        public bool UISet = false;
        public bool IsDrawn = false;
        public bool IsFirstDraw = true;
        public bool ChronicleIsDrawn = true;
        public bool ActiveKeyboard = false;
        public string CurrentMode = "Chronicle";
        public static int InCombatCycles = 0;
        /// <summary>
        /// Nineteen null slots, indices 0 to 18; reading index 19 throws IndexOutOfRangeException.
        /// </summary>
        public Architect[] PlayerPreviousCharacter = new Architect[] { null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, };



        // --- Turns ---
        public static bool UsedActionInCombat = false;
        /// <summary>
        /// UsedActionInCombat and TriedToCastAfterSkill both start false.
        /// </summary>
        public static bool TriedToCastAfterSkill = false;

        /// <summary>
        /// Private and null until assigned.
        /// </summary>
        ConnectedObjectSwitch OpenConnectedDoor = null;



        /// <summary>
        /// Three private flags, all false by default.
        /// </summary>
        bool Player1StandingInDoor = false;
        bool Player1StandingNearDoor = false;
        bool Player1RouteLarComAllCheck = false;
        /// <summary>
        /// Ten empty strings, indices 0 to 9.
        /// </summary>
        public string[] ThisUnitControlChoices = new string[] { "", "", "", "", "", "", "", "", "", "" };
        public Architect AttemptedAttacker = null;
        

        /// <summary>
        /// Starts false.
        /// </summary>
        public bool NeedToReinventArchitects = false;


        /// <summary>
        /// Null until assigned.
        /// </summary>
        public static Architect ControlledArchitect;

        private int _selectedIndex;

        /// <summary>
        /// Gets and sets _selectedIndex directly, with no range check.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { _selectedIndex = value; }
        }

        


        /// <summary>
        /// Null until assigned.
        /// </summary>
        private Texture2D WaterOverlayT;

        // Stat boxes
        private Texture2D CharacterSheet;
        /// <summary>
        /// The character sheet and furniture textures are private and null until loaded.
        /// </summary>
        private Texture2D CharacterSheetPhysical;
        private Texture2D CharacterSheetOther;
        private Texture2D CharacterSheetBrands;
        private Texture2D CharacterSheetWeapons;
        private Texture2D FurnitureSheet;

        /// <summary>
        /// DistrictTileMap is private; ItemGridTexture is public static.
        /// </summary>
        private Texture2D DistrictTileMap;
        public static Texture2D ItemGridTexture;

        private Texture2D ImbuementNode;

        /// <summary>
        /// At 60 updates a second, 120 cycles is 2 seconds and SwitchDelay's 60 cycles is 1 second.
        /// </summary>
        private const int TotalFadeCycles = 120; // Total number of fade cycles

        // Initial delay duration in cycles before switching to the next song
        private const int SwitchDelay = 60;
        /// <summary>
        /// default(DateTime) is its minimum value until assigned, so the time elapsed since it is
        /// very large before a first save.
        /// </summary>
        public static DateTime LastSave;
        /// <summary>
        /// Both lock flags start false.
        /// </summary>
        public bool SoundLockedToX;
        public bool MusicLockedToX;

        /// <summary>
        /// Starts at 0.
        /// </summary>
        public int MoveTicks;

        public bool ZoomOnMap;

        /// <summary>
        /// Null until assigned.
        /// </summary>
        public static GameWindow windowRef;

        // Sounds

        private float soundTimer;

        // Animation
        public int PlayFrame;

        // Music / SFX loading
        public static SoundEffect Apply;
        /// <summary>
        /// These sound effects are static and null until loaded; playing one before then fails.
        /// </summary>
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
        /// <summary>
        /// Seven talk effects declared individually; TalkSounds above starts empty.
        /// </summary>
        public static SoundEffect Talk1;
        public static SoundEffect Talk2;
        public static SoundEffect Talk3;
        public static SoundEffect Talk4;
        public static SoundEffect Talk5;
        public static SoundEffect Talk6;
        public static SoundEffect Talk7;

        /// <summary>
        /// Private, starts at 0.
        /// </summary>
        int ShobeCycle;

        public Architect CraftingArchitect;


        // Structure AND travel GUI buttons:
        public static Button InspirationAButton;
        /// <summary>
        /// Three inspiration buttons against the five entries of InspirationsAvailable.
        /// </summary>
        public static Button InspirationBButton;
        public static Button InspirationCButton;

        /// <summary>
        /// Both sliders are null until constructed.
        /// </summary>
        public static Button MusicSlider;

        public static Button SoundSlider;


        // Level-based
        public static Button StrButton;
        /// <summary>
        /// Seven stat buttons matching the seven Stored* integers further down: Str, Agl, Dex, End,
        /// Cre, Cha and Foc.
        /// </summary>
        public static Button AglButton;
        public static Button DexButton;
        public static Button EndButton;

        public static Button CreButton;
        public static Button ChaButton;

        public static Button FocButton;

        /// <summary>
        /// Nine rectangles, eight directions and a centre, all empty by default, so Contains fails
        /// on them until they are set.
        /// </summary>
        public static Rectangle RectangleN;
        public static Rectangle RectangleNE;
        public static Rectangle RectangleE;
        public static Rectangle RectangleSE;
        public static Rectangle RectangleS;
        public static Rectangle RectangleSW;
        public static Rectangle RectangleW;
        public static Rectangle RectangleNW;
        public static Rectangle RectangleCenter;
        /// <summary>
        /// Starts false.
        /// </summary>
        public bool TriedDeathSeed;
        public int HistoricalScrollValue;
        /// <summary>
        /// Both are read once when the type initializes, so they hold equal states at start, and
        /// comparing them detects no change until one is refreshed.
        /// </summary>
        public static MouseState previousMouseState = Mouse.GetState();
        public static MouseState currentMouseState = Mouse.GetState();

        // Tracks the max region index for "significant" regions where the cycle ends for Ascendant mode
        public int MaxRegionIndex = 0;
        /// <summary>
        /// Starts false.
        /// </summary>
        public bool ShowSignificant = false;

        // For Ascendant mode..
        public int AscendantCursor;

        /// <summary>
        /// AscendantCursor and AscendantPage start at 0.
        /// </summary>
        public int AscendantPage;

        /// <summary>
        /// Written with its full namespace, Lightrealm.Party.
        /// </summary>
        public Lightrealm.Party CurrentlySelectedAscendantParty;
        public Architect CurrentlySelectedAscendantArchitect;
        public District CurrentlySelectedAscendantDistrict = null;
        public Entity SelectedAscendantTarget;

        // For Storage StorageList, Item Manager and Organize mode:

        static List<(string Name, int OGAmount, int CurrentAmount, Color Color, Object Item)>
            StructuredStorageList;

        /// <summary>
        /// Same named tuple shape as StructuredStorageList: Name, OGAmount, CurrentAmount, Color,
        /// Item. Both are null until assigned.
        /// </summary>
        static List<(string Name, int OGAmount, int CurrentAmount, Color Color, Object Item)>
            StructuredArchitectItemList;

        /// <summary>
        /// Private static and null until assigned.
        /// </summary>
        private static Architect SelectedArchitectForItems;
        /// <summary>
        /// All five storage and architect cursors and pages start at 0.
        /// </summary>
        static int StorageCursor = 0;
        static int ArchitectCursor = 0;
        static int ArchitectItemCursor = 0;
        static int ArchitectItemPage = 0;
        static int StoragePage = 0;

        /// <summary>
        /// Starts false.
        /// </summary>
        public bool SpeechToText;

        public bool GoToLoadingGameAfterLibrariesAreInstalled = false;



        /// <summary>
        /// Private and null until assigned.
        /// </summary>
        private GraphicsDeviceManager _graphics;

        private Texture2D StructureSheet;
        /// <summary>
        /// Both helpers are written with full namespace paths.
        /// </summary>
        private Lightrealm.Diagnostics.FrameCounter FrameCounter;
        private Lightrealm.Input.GameInput GameInput;
        /// <summary>
        /// Starts false.
        /// </summary>
        public bool SeenTips;
        private int objectCycles;
        private int objectOpacity;
        /// <summary>
        /// Starts at 0.
        /// </summary>
        public int PlayerSpendableLevelsLastTick;

        /// <summary>
        /// Seven stored stat values, one for each stat button above.
        /// </summary>
        public int StoredStr;
        public int StoredDex;
        public int StoredEnd;
        public int StoredCha;
        public int StoredFoc;
        public int StoredAgl;
        public int StoredCre;
        /// <summary>
        /// An instance field, separate from the static ContentRoot.
        /// </summary>
        public string ContentPath;

        /// <summary>
        /// Null until a world is assigned.
        /// </summary>
        public static World GameWorld;

        /// <summary>
        /// Private, starts at 0.
        /// </summary>
        private int TotalCivTries;


        /// <summary>
        /// Both tick counters start at 0.
        /// </summary>
        public int FlashTick = 0;
        public int ColorTick = 0;



        /// <summary>
        /// Starts false.
        /// </summary>
        public bool HasTriedToMoveManually = false;
        /// <summary>
        /// A public field, independent of the private PreviousKeyboardState.
        /// </summary>
        public KeyboardState previousState;

        /// <summary>
        /// Both start at 0.
        /// </summary>
        public int CombatLensScroll = 0;
        public int MaxCombatLensScroll = 0;

        /// <summary>
        /// Two private tile textures, both null until loaded.
        /// </summary>
        private Texture2D Tiles96;
        private Texture2D Tiles64;

        /// <summary>
        /// Null by default, not an empty string, so string methods on it need a null check.
        /// </summary>
        public static string LastRanCommand;
        /// <summary>
        /// Starts at 0.
        /// </summary>
        public int FindTicks;







        // Repo GUI
        private Texture2D whiteRect; // used to draw a pixel on mouse selection of art

        // UI
        private Texture2D GUI;
        /// <summary>
        /// These GUI textures are private instance fields, null until loaded.
        /// </summary>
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
        /// <summary>
        /// Public static, unlike the private instance GUI textures around it.
        /// </summary>
        public static Texture2D ButtonT;
        private Texture2D SkillPullUpT;
        private Texture2D SpellPullUpT;
        private Texture2D BodyPartPullUpT;
        private Texture2D CMDPullUpT;

        // Character customization
        public static Architect? TheChosenOne;
        /// <summary>
        /// The nullable annotations mark null as an expected value for TheChosenOne, TheChosenGroup
        /// and StoredPortrait.
        /// </summary>
        public static Group? TheChosenGroup;
        public static Architect? StoredPortrait;
        /// <summary>
        /// Starts at 0, the index of "male" in Sexes.
        /// </summary>
        public static int CurrentlySelectingSex = 0;
        /// <summary>
        /// The four font fields are null until loaded.
        /// </summary>
        public static SpriteFont BlackChancerySmall;
        public static SpriteFont BlackChanceryLarge;
        public static SpriteFont DePixelSmall;
        public static SpriteFont DePixelLarge;

        // Music
        public static Song LightrealmMainTheme;
        /// <summary>
        /// The songs are null until loaded; MediaPlayer.Play with a null song fails.
        /// </summary>
        public static Song Introspection;
        public static Song SeaGlass;
        public static Song SlateBlueGlass;
        public static Song OrangeGlass;
        public static Song WhiteGlass;

        /// <summary>
        /// Twenty texture pairs, each named with an R and an L suffix, all null until loaded.
        /// </summary>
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
        /// <summary>
        /// The reposition textures are public instance fields, null until loaded.
        /// </summary>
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
        /// <summary>
        /// Both are null until loaded.
        /// </summary>
        public Texture2D Astrionalis;
        public Texture2D Celestrioris;

        /// <summary>
        /// All null until loaded.
        /// </summary>
        public Texture2D BetterCursorT;
        public Texture2D Gradient;
        public Texture2D Title;
        public Texture2D GuideT;
        public Texture2D ReactionGUIT;
        public Texture2D ReactionGUIHelpT;
        public Texture2D MessageGUIT;

        /// <summary>
        /// BleedT and FrameT are null until loaded.
        /// </summary>
        public Texture2D BleedT;
        public Texture2D FrameT;

        /// <summary>
        /// AbilityLensRect above defines a 65 by 65 area.
        /// </summary>
        public Texture2D AbilityLensT;
        public Texture2D AbilityGUIT;
        public Texture2D MoveMapFrameT;
        public Texture2D MoveMapInStructureT;
        public Texture2D SpeakingT;

        public Texture2D QuitGuiT;

        public Texture2D TitleScreenT;
        public Texture2D ExclamationT;

        public Texture2D HealthGuiT;

        /// <summary>
        /// Three chain textures, null until loaded.
        /// </summary>
        public Texture2D Chain1T;
        public Texture2D Chain2T;
        public Texture2D Chain3T;

        public Texture2D BaseT;


        // "Room" and "Outside" tilesheets used for the new environment drawing.
        private Texture2D OutsideT;
        /// <summary>
        /// OutsideT and RoomT are private and null until loaded.
        /// </summary>
        private Texture2D RoomT;
        

        

        /// <summary>
        /// WaitingTicks and LoadGameCursor are private and start at 0.
        /// </summary>
        int WaitingTicks;
        int LoadGameCursor;
        /// <summary>
        /// Starts false.
        /// </summary>
        public bool RestartGame;
    }
}
