using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// The year up to which history is being made, and the screen the game goes on to once
        /// it is reached: "choosegamemode" for a new world, "choosepreferences" when the player
        /// continued the history of the world from there.
        /// </summary>
        public static int HistoryTargetYear;
        public static string HistoryDoneState = "choosegamemode";

        /// <summary>The seed the world was made from, shown while its history is made.</summary>
        public static int WorldSeed;

        /// <summary>The world sizes of the size setting, by CurrentlySelectedWorldSize.</summary>
        private static readonly string[] WorldSizeNames = { "Small", "Standard", "Wide" };

        /// <summary>
        /// The new-game screens: the world settings, the making of history, and the choice of
        /// game mode; also the tables the world generator builds by.
        /// </summary>
        partial void RegisterNewGame()
        {
            foreach (var (a, b) in new[] { ("north", "south"), ("east", "west"), ("up", "down") })
            {
                InvertDoorDirection[a] = b;
                InvertDoorDirection[b] = a;
            }
            foreach (var (profession, group) in new[] { ("trader", "trading"), ("merchant", "trading"), ("mercenary", "mercenary"), ("adventurer", "adventure") })
            {
                ConvertArchitectToGroupType[profession] = group;
            }

            ButtonActions[DecreaseContinentAge] = () => CurrentlySelectedWorldAge = Math.Max(25, CurrentlySelectedWorldAge - 25);
            ButtonActions[IncreaseContinentAge] = () => CurrentlySelectedWorldAge = Math.Min(500, CurrentlySelectedWorldAge + 25);
            ButtonActions[CalamitySelectionDown] = () => CurrentlySelectedGrievanceType = Math.Max(0, CurrentlySelectedGrievanceType - 1);
            ButtonActions[CalamitySelectionUp] = () => CurrentlySelectedGrievanceType = Math.Min(ThreatTypes.Count - 1, CurrentlySelectedGrievanceType + 1);
            ButtonActions[NumberOfCivsDown] = () => NumberOfCivilizations = Math.Max(1, NumberOfCivilizations - 1);
            ButtonActions[NumberOfCivsUp] = () => NumberOfCivilizations = Math.Min(Colors.Count, NumberOfCivilizations + 1);
            ButtonActions[ProsperityDown] = () => ProsperityMultiplier = Math.Max(0.25, ProsperityMultiplier - 0.25);
            ButtonActions[ProsperityUp] = () => ProsperityMultiplier = Math.Min(3, ProsperityMultiplier + 0.25);
            ButtonActions[SizeDown] = () => SetWorldSize(CurrentlySelectedWorldSize - 1);
            ButtonActions[SizeUp] = () => SetWorldSize(CurrentlySelectedWorldSize + 1);
            ButtonActions[SideQuests] = () =>
            {
                UseSideQuests = !UseSideQuests;
                SideQuests.Text = UseSideQuests ? "[X]" : "[ ]";
            };
            ButtonActions[ReturnToTitleScreen] = () => SwitchState("mainscreen");
            ButtonActions[StartGeneration] = () =>
            {
                WorldSeed = SeedPrompt == "" ? r.Next() : int.TryParse(SeedPrompt, out int number) ? number : SeedPrompt.Aggregate(17, (hash, c) => unchecked(hash * 31 + c));
                WorldGenerator.Generate(WorldSeed);
                HistoryTargetYear = CurrentlySelectedWorldAge;
                HistoryDoneState = "choosegamemode";
                SwitchState("generatehistory");
            };
            ButtonActions[StopGenEarly] = () => HistoryTargetYear = WorldGenerator.Year(GameWorld);
            ButtonActions[PassQuarterCentury] = () =>
            {
                HistoryTargetYear = WorldGenerator.Year(GameWorld) + 25;
                HistoryDoneState = "choosepreferences";
                SwitchState("generatehistory");
            };
            ButtonActions[ChronicleButton] = () =>
            {
                GameWorld.GameMode = "chronicle";
                SwitchState("choosepreferences");
            };
            ButtonActions[AscendantButton] = () =>
            {
                GameWorld.GameMode = "ascendant";
                AscendantState = "main";
                SwitchState("ascendant");
            };

            StateUpdates["worldgenscreen"] = () =>
            {
                string typed = TypeInto(SeedPrompt);
                SeedPrompt = typed.Length <= 12 ? typed : SeedPrompt;
            };
            StateUpdates["generatehistory"] = UpdateHistoryGeneration;
            StateDraws["worldgenscreen"] = DrawWorldSettings;
            StateDraws["generatehistory"] = DrawHistoryGeneration;
            StateDraws["choosegamemode"] = () =>
            {
                DrawCenteredText(_spriteBatch, $"How will you live in {GameWorld.Name}?", 200, Shibafont, Color.White);
                _spriteBatch.DrawString(BabyShibafont, "Walk the continent as one architect and\nwrite your own chronicle: travel, talk,\nfight, trade and take up its quests.", new Vector2(ChronicleButton.Hitbox.X, ChronicleButton.Hitbox.Bottom + 30), Color.LightGray);
                _spriteBatch.DrawString(BabyShibafont, "Rise above the continent and guide an\norganisation of architects across the\nmap, its parties and its stockpile.", new Vector2(AscendantButton.Hitbox.X, AscendantButton.Hitbox.Bottom + 30), Color.LightGray);
            };
        }

        /// <summary>
        /// Sets the world size (kept within the sizes there are): width and length grow together
        /// by 64 regions a step, the length no more than the 128 rows the screen holds.
        /// </summary>
        private static void SetWorldSize(int size)
        {
            CurrentlySelectedWorldSize = Math.Clamp(size, 0, WorldSizeNames.Length - 1);
            CurrentlySelectedWorldWidth = 64 * (CurrentlySelectedWorldSize + 1);
            CurrentlySelectedWorldLength = Math.Min(CurrentlySelectedWorldWidth, 128);
        }

        /// <summary>
        /// Makes a year of history each frame until the target year is reached, then goes on to
        /// the screen that follows.
        /// </summary>
        private static void UpdateHistoryGeneration()
        {
            if (WorldGenerator.Year(GameWorld) < HistoryTargetYear)
            {
                WorldGenerator.PassYear(GameWorld);
            }
            else
            {
                SwitchState(HistoryDoneState);
            }
        }

        /// <summary>
        /// Each setting's name and value beside its buttons, and the seed being typed.
        /// </summary>
        private void DrawWorldSettings()
        {
            DrawCenteredText(_spriteBatch, "Create a World", 200, Shibafont, Color.White);
            void Row(int y, string text, Color color, int x = 460)
            {
                _spriteBatch.DrawString(BabyShibafont, text, new Vector2(x, y + (Button.Height - BabyShibafont.MeasureString(text).Y) / 2), color);
            }
            string threat = ThreatTypes[CurrentlySelectedGrievanceType];
            Row(500, $"Continent Age: {CurrentlySelectedWorldAge} years", Color.White);
            Row(560, $"Calamity: {Capitalize(threat)}", Color.White);
            Row(620, threat == "non-cataclysmic" ? "No calamity threatens the continent." : threat == "random" ? "A calamity of an unknown kind will rise." : $"A {threat} will rise and gather {CalamityIdeologicalObsessionMapping[threat]}.", Color.Gray);
            Row(680, $"Civilizations: {NumberOfCivilizations}", Color.White);
            Row(740, $"Prosperity: {ProsperityMultiplier:0.00}x", Color.White);
            Row(800, $"Size: {WorldSizeNames[CurrentlySelectedWorldSize]} ({CurrentlySelectedWorldWidth} x {CurrentlySelectedWorldLength} regions)", Color.White);
            Row(880, $"Seed: {SeedPrompt}_", Color.White, 300);
            Row(920, "Type a seed for a world you know; leave it empty for a new one.", Color.Gray, 300);
            Row(960, "Side Quests", Color.White);
        }

        /// <summary>
        /// The whole map with its owners' borders and trade routes as history changes them, the
        /// year reached, and the latest events where the map leaves room.
        /// </summary>
        private void DrawHistoryGeneration()
        {
            Drawer.DrawTiles();
            _spriteBatch.DrawString(BabyShibafont, $"{GameWorld.Name}, year {WorldGenerator.Year(GameWorld)} of {HistoryTargetYear} (seed {WorldSeed})", new Vector2(RegionXMod, RegionYMod + GameWorld.Length * TileZDistance + 20), Color.White);
            int x = RegionXMod + GameWorld.Width * TileXDistance + TileXDistance + 40;
            int room = (2560 - x - 40) / 11;
            if (room < 20)
            {
                return;
            }
            List<Event> latest = GameWorld.HistoricalEvents.Skip(Math.Max(0, GameWorld.HistoricalEvents.Count - 40)).ToList();
            for (int i = 0; i < latest.Count; i++)
            {
                _spriteBatch.DrawString(BabyShibafont, TruncateText(latest[i].EventData, room), new Vector2(x, RegionYMod + i * 32), latest[i].Significant ? Color.Gold : Color.LightGray);
            }
        }
    }
}
