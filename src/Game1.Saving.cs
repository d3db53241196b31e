using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Lightrealm
{
    public partial class Game1
    {
        /// <summary>
        /// The saved worlds on the load menu (their folders, the newest first), and what the load
        /// menu has to tell the player, such as a world that could not be loaded.
        /// </summary>
        public static List<string> SavedWorldDirectories = new();
        public static string LoadMenuMessage = "";

        /// <summary>
        /// The state the player asked for a save from, where a failed save takes them back.
        /// </summary>
        private static string StateBeforeSave = "";

        /// <summary>
        /// Typed on the history screen: only the events that mention it are shown.
        /// </summary>
        private static string HistorySearch = "";

        private const int LoadMenuLinesY = 300, LoadMenuLineHeight = 48, LoadMenuLinesShown = 20, HistoryLinesShown = 38;

        /// <summary>
        /// Saving (from the travel map, the options screen, the end of the association and
        /// the autosave), the load menu with its deletion and history, and the death screen.
        /// </summary>
        partial void RegisterSaving()
        {
            ButtonActions[SaveAndExitTravel] = () => SaveThenSwitchTo("mainscreen");
            ButtonActions[SaveAndExitInMenu] = () => SaveThenSwitchTo("mainscreen");
            ButtonActions[DeadAssociationButton] = () => SaveThenSwitchTo("mainscreen");
            ButtonActions[LoadGameButton] = () => { LoadMenuMessage = ""; ListSavedWorlds(); SwitchState("loadinggamemenu"); };
            ButtonActions[PlayButton] = () => SwitchState("loadinggame");
            ButtonActions[DeleteButton] = () => { Directory.Delete(SelectedDirectory, true); LoadMenuMessage = ""; ListSavedWorlds(); };
            ButtonActions[ViewHistoryButton] = ReadHistory;
            ButtonActions[ReturnToTitleFromLoad] = () => SwitchState("mainscreen");
            ButtonActions[ReturnToTitleFromHistory] = () => SwitchState("loadinggamemenu");
            // The cycle resumes from the last save of the fallen party's world.
            ButtonActions[DeadTryAgain] = () => { SelectedDirectory = SaveDirectoryOf(GameWorld); SwitchState("loadinggame"); };
            ButtonActions[DeadReturn] = () => SwitchState("mainscreen");

            StateUpdates["savinggame"] = () =>
            {
                // The save holds the game up, so it waits until the saving screen has been drawn.
                if (SaveTicks == 0 || StateToSwitchTo != "") return;
                SaveTicks = 0;
                if (SaveGame(GameWorld, StateToSwitchToAfterSave == "mainscreen"))
                {
                    LastSave = DateTime.Now;
                    SwitchState(StateToSwitchToAfterSave);
                }
                else
                {
                    // A save that failed ends nothing: the player goes back to where they asked for
                    // it, and the autosave goes on to the travel map.
                    SwitchState(StateToSwitchToAfterSave == "mainscreen" ? StateBeforeSave : StateToSwitchToAfterSave);
                }
            };
            StateUpdates["loadinggame"] = UpdateLoadingGame;
            StateUpdates["loadinggamemenu"] = UpdateLoadMenu;
            StateUpdates["viewhistory"] = () =>
            {
                HistorySearch = TypeInto(HistorySearch);
                int scroll = (previousMouseState.ScrollWheelValue - MouseState.ScrollWheelValue) / 40 + (KeysNewlyPressed.Contains(Keys.Down) ? 1 : 0) - (KeysNewlyPressed.Contains(Keys.Up) ? 1 : 0);
                HistoricalScrollValue = Math.Clamp(HistoricalScrollValue + scroll, 0, Math.Max(0, SearchedHistory().Count - HistoryLinesShown));
            };
            StateUpdates["dead"] = () => DeadTryAgain.InvisibleLock = !Directory.Exists(SaveDirectoryOf(GameWorld));

            // The autosave: when the party leaves a location for the travel map and the last save is
            // older than the chosen age in minutes, the world is saved on the way.
            EveryFrameUpdates.Add(() =>
            {
                if (StateToSwitchTo == "travelmenu" && (GameState == "partyturn" || GameState == "otherturn") && (DateTime.Now - LastSave).TotalMinutes > MaxAutosaveAge)
                {
                    StateToSwitchToAfterSave = "travelmenu";
                    StateToSwitchTo = "savinggame";
                }
            });

            StateDraws["savinggame"] = () =>
            {
                DrawCenteredText(_spriteBatch, "Saving the world...", 680, Shibafont, Color.White);
                SaveTicks = GameStateSwitchTicks < 250 ? 0 : 1;
            };
            StateDraws["loadinggame"] = () =>
            {
                DrawCenteredText(_spriteBatch, "Loading the world...", 680, Shibafont, Color.White);
                WaitingTicks = GameStateSwitchTicks < 250 ? 0 : 1;
            };
            StateDraws["loadinggamemenu"] = DrawLoadMenu;
            StateDraws["viewhistory"] = () =>
            {
                List<(string, bool)> shown = SearchedHistory();
                for (int i = HistoricalScrollValue; i < Math.Min(shown.Count, HistoricalScrollValue + HistoryLinesShown); i++)
                {
                    // Significant events stand out.
                    _spriteBatch.DrawString(BabyShibafont, shown[i].Item1, new Vector2(100, 80 + (i - HistoricalScrollValue) * 32), shown[i].Item2 ? Color.Gold : Color.White);
                }
                _spriteBatch.DrawString(BabyShibafont, $"Search: {HistorySearch}_", new Vector2(100, 1340), Color.LightGreen);
            };
            StateDraws["dead"] = () =>
            {
                Drawer.DrawAnnouncements();
                Party party = GameWorld.GamePlayerAssociation.ActiveParty;
                DrawCenteredText(_spriteBatch, $"{party.Name} has fallen.", 300, Shibafont, Color.Red);
                for (int i = 0; i < party.Architects.Count; i++)
                {
                    Drawer.DrawArchitect(party.Architects[i], 1280 - party.Architects.Count * 80 + i * 160, 500, 0.5, false, false);
                }
                if (DeadTryAgain.InvisibleLock)
                {
                    DrawCenteredText(_spriteBatch, "No save of this world remains to resume.", 1160, BabyShibafont, Color.Gray);
                }
            };
            StateDraws["associationcollapse"] = () =>
            {
                DrawCenteredText(_spriteBatch, "The association has collapsed.", 500, Shibafont, Color.Red);
                DrawCenteredText(_spriteBatch, AssocCollapseReason, 640, BabyShibafont, Color.White);
            };
        }

        /// <summary>
        /// Saves the world on the saving screen, then goes to the given state; a save on the way
        /// to the title ends the game.
        /// </summary>
        private static void SaveThenSwitchTo(string state)
        {
            StateToSwitchToAfterSave = state;
            StateBeforeSave = GameState;
            SwitchState("savinggame");
        }

        /// <summary>
        /// Lists the folders under Documents/LightrealmData, the newest first.
        /// </summary>
        private void ListSavedWorlds()
        {
            string savesFolder = Path.Combine(DocumentsFolderPath, "LightrealmData");
            SavedWorldDirectories = Directory.Exists(savesFolder) ? Directory.GetDirectories(savesFolder).OrderByDescending(Directory.GetLastWriteTime).ToList() : new List<string>();
            SelectSavedWorld(LoadGameCursor);
        }

        /// <summary>
        /// Puts the load menu's cursor on a listed world and selects its folder.
        /// </summary>
        private void SelectSavedWorld(int cursor)
        {
            LoadGameCursor = Math.Clamp(cursor, 0, Math.Max(0, SavedWorldDirectories.Count - 1));
            SelectedDirectory = SavedWorldDirectories.Count > 0 ? SavedWorldDirectories[LoadGameCursor] : "";
        }

        /// <summary>
        /// The first saved world shown on the load menu: the list scrolls so that the cursor stays
        /// in sight.
        /// </summary>
        private int FirstShownSave => Math.Max(0, LoadGameCursor - LoadMenuLinesShown + 1);

        /// <summary>
        /// The line of the load menu where the saved world of the given index is shown.
        /// </summary>
        private Rectangle LoadMenuLine(int index)
        {
            return new Rectangle(700, LoadMenuLinesY + (index - FirstShownSave) * LoadMenuLineHeight, 1700, LoadMenuLineHeight);
        }

        /// <summary>
        /// Moves the cursor with the arrow keys or a click on a saved world; Play, Delete and View
        /// History need a selected world.
        /// </summary>
        private void UpdateLoadMenu()
        {
            int cursor = LoadGameCursor + (KeysNewlyPressed.Contains(Keys.Down) ? 1 : 0) - (KeysNewlyPressed.Contains(Keys.Up) ? 1 : 0);
            for (int i = FirstShownSave; i < Math.Min(SavedWorldDirectories.Count, FirstShownSave + LoadMenuLinesShown); i++)
            {
                if (Clicked() && LoadMenuLine(i).Contains(ScaledMouse)) cursor = i;
            }
            if (cursor != LoadGameCursor) SelectSavedWorld(cursor);
            PlayButton.InvisibleLock = DeleteButton.InvisibleLock = ViewHistoryButton.InvisibleLock = SelectedDirectory == "";
        }

        private void DrawLoadMenu()
        {
            DrawCenteredText(_spriteBatch, "Load a World", 150, Shibafont, Color.White);
            for (int i = FirstShownSave; i < Math.Min(SavedWorldDirectories.Count, FirstShownSave + LoadMenuLinesShown); i++)
            {
                Rectangle line = LoadMenuLine(i);
                _spriteBatch.DrawString(BabyShibafont, (i == LoadGameCursor ? "> " : "  ") + Path.GetFileName(SavedWorldDirectories[i]), new Vector2(line.X, line.Y), i == LoadGameCursor ? Color.Gold : Color.White);
            }
            if (SavedWorldDirectories.Count == 0)
            {
                DrawCenteredText(_spriteBatch, "No saved worlds.", LoadMenuLinesY, BabyShibafont, Color.Gray);
            }
            DrawCenteredText(_spriteBatch, LoadMenuMessage, 1330, BabyShibafont, Color.Red);
        }

        /// <summary>
        /// Loads the selected world once the loading screen has been drawn, and takes the player where
        /// LoadGame sends them, with the active party as the loaded architects. A folder LoadGame
        /// refuses sends the player back to the load menu, which says why.
        /// </summary>
        private void UpdateLoadingGame()
        {
            if (WaitingTicks == 0 || StateToSwitchTo != "") return;
            WaitingTicks = 0;
            try
            {
                LoadGame(SelectedDirectory);
            }
            catch (Exception ex)
            {
                LoadMenuMessage = $"{Path.GetFileName(SelectedDirectory)} could not be loaded: {ex.Message}";
                ListSavedWorlds();
                SwitchState("loadinggamemenu");
                return;
            }
            LastSave = DateTime.Now;
            // The log and the travel message of a world played before belong to that world.
            Announcements.Clear();
            LastTravelActMsg = "";
            if (GameWorld.GamePlayerAssociation != null)
            {
                LoadedArchitects = new List<Architect>(GameWorld.GamePlayerAssociation.ActiveParty.Architects);
                LoadedArchitectsToRemove = new List<Architect>();
                ArchitectIndex = 0;
            }
        }

        /// <summary>
        /// Reads the selected world's history.txt: its header lines, then one event a line written
        /// as "[hyperregion/significant]text".
        /// </summary>
        private void ReadHistory()
        {
            string path = Path.Combine(SelectedDirectory, "history.txt");
            if (!File.Exists(path))
            {
                LoadMenuMessage = $"{Path.GetFileName(SelectedDirectory)} has no history.";
                return;
            }
            CurrentlyViewingHistory = File.ReadAllLines(path)
                .Select(line => line.StartsWith("[") && line.Contains(']') ? (line.Substring(line.IndexOf(']') + 1), line[line.IndexOf(']') - 1] == '1') : (line, false))
                .ToList();
            HistoricalScrollValue = 0;
            HistorySearch = "";
            SwitchState("viewhistory");
        }

        /// <summary>
        /// The history lines that mention what was typed on the history screen.
        /// </summary>
        private List<(string, bool)> SearchedHistory()
        {
            return CurrentlyViewingHistory.Where(h => h.Item1.Contains(HistorySearch, StringComparison.OrdinalIgnoreCase)).ToList();
        }
    }
}
