using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// Why the last choice on the character screens was refused (no one found, a name not
        /// allowed); empty when the last choice went through.
        /// </summary>
        public static string CharacterChoiceMessage = "";

        // The rows of found architects on the find-a-person screen: the first row's top, the
        // row height and how many rows fit.
        private const int SearchRowsTop = 400, SearchRowHeight = 44, SearchRowsShown = 22;

        /// <summary>
        /// The seven stat buttons in the order of their rows, which is also the order of the
        /// number keys in KeyInts.
        /// </summary>
        private static Button[] StatButtons => new[] { StrButton, AglButton, DexButton, EndButton, CreButton, ChaButton, FocButton };

        /// <summary>
        /// Choosing who to play: preferences, the search and the find-a-person screen, the found
        /// architect, the stat preferences, the companion and the tutorial offer, up to the world
        /// map.
        /// </summary>
        partial void RegisterCharacter()
        {
            ToggleRace.Text = ToggleSex.Text = ToggleHandedness.Text = ">";
            ButtonActions[ToggleRace] = () => CurrentlySelectingRace = (CurrentlySelectingRace + 1) % GameWorld.HumanoidRaces.Count;
            ButtonActions[ToggleSex] = () => CurrentlySelectingSex = (CurrentlySelectingSex + 1) % Sexes.Count;
            ButtonActions[ToggleHandedness] = () => CurrentlySelectingHandedness = !CurrentlySelectingHandedness;
            ButtonActions[Search] = SearchForArchitect;
            ButtonActions[FindPerson] = () =>
            {
                OtherPrompt = "";
                CharacterChoiceMessage = "";
                UpdateValidSearchArchitects();
                SwitchState("findarchitect");
            };
            ButtonActions[ReturnToTitleScreenFromWorldGen] = () => SwitchState("mainscreen");
            ButtonActions[PlayAsTopmostArchitect] = () => ChooseArchitect(ValidSearchArchitects.FirstOrDefault(), false);
            ButtonActions[IncludeEvilButton] = () =>
            {
                IncludeEvil = !IncludeEvil;
                IncludeEvilButton.Text = IncludeEvil ? "Including Evil" : "Excluding Evil";
                UpdateValidSearchArchitects();
            };
            ButtonActions[CancelFindArchitect] = () => { CharacterChoiceMessage = ""; SwitchState("choosepreferences"); };
            ButtonActions[ArchFoundButton] = StartStatPreferences;
            ButtonActions[EnableCompanion] = () => DecideCompanion(true);
            ButtonActions[DisableCompanion] = () => DecideCompanion(false);
            ButtonActions[TutorialAskDontAskMeAgainButton] = () => { TutorialDone = true; EnterWorldMap(); };

            StateUpdates["findarchitect"] = UpdateFindArchitect;
            StateUpdates["pickstatpreferences"] = () =>
            {
                foreach (Keys key in KeysNewlyPressed.Where(KeyInts.ContainsKey).ToList())
                {
                    RankStat(StatButtons[KeyInts[key] - 1]);
                }
            };

            StateDraws["choosepreferences"] = () =>
            {
                DrawCenteredText(_spriteBatch, "Who will you be in " + GameWorld.Name + "?", 40, Shibafont, Color.White);
                string race = GameWorld.HumanoidRaces[CurrentlySelectingRace % GameWorld.HumanoidRaces.Count].Name;
                string[] rows = { "Race: " + Capitalize(race), "Sex: " + Capitalize(Sexes[CurrentlySelectingSex]), "Handedness: " + (CurrentlySelectingHandedness ? "Right" : "Left") };
                for (int i = 0; i < rows.Length; i++)
                {
                    _spriteBatch.DrawString(BabyShibafont, rows[i], new Vector2(1200, 164 + i * 100), Color.White);
                }
                _spriteBatch.DrawString(BabyShibafont, CharacterChoiceMessage, new Vector2(1200, 560), Color.OrangeRed);
            };
            StateDraws["findarchitect"] = () =>
            {
                _spriteBatch.DrawString(Shibafont, "Find a person: " + OtherPrompt + "_", new Vector2(100, 60), Color.White);
                _spriteBatch.DrawString(BabyShibafont, CharacterChoiceMessage != "" ? CharacterChoiceMessage : $"{ValidSearchArchitects.Count} found. Type a name or a race, then click a person.", new Vector2(100, 340), CharacterChoiceMessage != "" ? Color.OrangeRed : Color.Gray);
                for (int i = 0; i < Math.Min(SearchRowsShown, ValidSearchArchitects.Count); i++)
                {
                    Architect a = ValidSearchArchitects[i];
                    Color color = SearchRow(i).Contains(ScaledMouse) ? Color.Gold : GameWorld.Calamity.Contains(a) ? Color.OrangeRed : Color.White;
                    _spriteBatch.DrawString(BabyShibafont, $"{CapitalizeWords(a.ReferredToNames[0])}, {a.Race.Name} {a.Sex} {a.Profession} of level {a.Level}, in {a.Location.Name}", SearchRow(i).Location.ToVector2(), color);
                }
            };
            StateDraws["architectfound"] = () =>
            {
                Architect a = TheChosenOne;
                _spriteBatch.DrawString(BabyShibafont, FoundLegitimately ? "An architect who fits your preferences has been found." : "You have chosen an architect of this world.", new Vector2(100, 100), Color.Gray);
                _spriteBatch.DrawString(Shibafont, CapitalizeWords(a.ReferredToNames[0]), new Vector2(100, 180), Color.White);
                string[] rows = { $"{Capitalize(a.Race.Name)} {a.Sex} {a.Profession}, level {a.Level}", $"{(a.MainInteractionAppendage?.Type == "left hand" ? "Left" : "Right")}-handed", $"Lives in {a.District.Name}, {a.Location.Name}", $"Strength {a.Strength}, Dexterity {a.Dexterity}, Focus {a.Focus}, Agility {a.Speed:0.#}" };
                for (int i = 0; i < rows.Length; i++)
                {
                    _spriteBatch.DrawString(BabyShibafont, rows[i], new Vector2(100, 300 + i * 60), Color.White);
                }
                Drawer.DrawArchitect(a, 1100, 300, 0.8, false, false);
            };
            StateDraws["pickstatpreferences"] = () =>
            {
                _spriteBatch.DrawString(BabyShibafont, $"Choose the stat you prefer most of those left (click it or press its number); it is ranked {CurrentlyAssigningSkill}.", new Vector2(100, 70), Color.White);
                for (int i = 0; i < StatButtons.Length; i++)
                {
                    Button b = StatButtons[i];
                    _spriteBatch.DrawString(BabyShibafont, (i + 1).ToString(), new Vector2(60, b.Hitbox.Y + 12), Color.Gray);
                    if (b.InvisibleLock)
                    {
                        _spriteBatch.DrawString(BabyShibafont, $"{b.Text.Substring(0, 5)} ranked {StoredStat(b.Text.Substring(0, 5))}", new Vector2(120, b.Hitbox.Y + 12), Color.Gray);
                    }
                }
            };
            StateDraws["decidecompanion"] = () => DrawCenteredText(_spriteBatch, "Will a companion travel with " + CapitalizeWords(TheChosenOne.ReferredToNames[0]) + "?", 250, Shibafont, Color.White);
            StateDraws["tutorialask"] = () => DrawCenteredText(_spriteBatch, "Would you like a demonstration of how to play?", 560, Shibafont, Color.White);
        }

        /// <summary>
        /// The Search button: a living architect of the chosen race, sex and handedness, drawn at
        /// random from those the find-a-person screen would list with an empty search.
        /// </summary>
        private void SearchForArchitect()
        {
            Race race = GameWorld.HumanoidRaces[CurrentlySelectingRace % GameWorld.HumanoidRaces.Count];
            string hand = CurrentlySelectingHandedness ? "right hand" : "left hand";
            OtherPrompt = "";
            UpdateValidSearchArchitects();
            List<Architect> matches = ValidSearchArchitects.Where(a => a.Race == race && a.Sex == Sexes[CurrentlySelectingSex] && a.MainInteractionAppendage?.Type == hand).ToList();
            ChooseArchitect(matches.Count == 0 ? null : matches[GameWorld.rnd.Next(matches.Count)], true);
        }

        /// <summary>
        /// Shows the chosen architect, or, when there is none, says that no one was found.
        /// FoundLegitimately tells whether the search by preferences found them.
        /// </summary>
        private static void ChooseArchitect(Architect a, bool foundBySearch)
        {
            if (a == null)
            {
                CharacterChoiceMessage = "No one alive fits that search.";
                return;
            }
            CharacterChoiceMessage = "";
            TheChosenOne = a;
            FoundLegitimately = foundBySearch;
            SwitchState("architectfound");
        }

        /// <summary>
        /// Typing into OtherPrompt narrows the found architects; a name holding one of the words
        /// of PlsDontNameYourKidThis is refused. A click on a found architect chooses them.
        /// </summary>
        private void UpdateFindArchitect()
        {
            string typed = TypeInto(OtherPrompt);
            if (typed != OtherPrompt)
            {
                if (PlsDontNameYourKidThis.Any(word => typed.ToLower().Contains(word)))
                {
                    CharacterChoiceMessage = "That name is not allowed.";
                }
                else
                {
                    CharacterChoiceMessage = "";
                    OtherPrompt = typed;
                    UpdateValidSearchArchitects();
                }
            }
            if (Clicked())
            {
                int row = Enumerable.Range(0, Math.Min(SearchRowsShown, ValidSearchArchitects.Count)).FirstOrDefault(i => SearchRow(i).Contains(ScaledMouse), -1);
                if (row >= 0)
                {
                    ChooseArchitect(ValidSearchArchitects[row], false);
                }
            }
        }

        private static Rectangle SearchRow(int i) => new Rectangle(100, SearchRowsTop + i * SearchRowHeight, 2000, SearchRowHeight);

        /// <summary>
        /// The Continue button under the found architect: fresh stat buttons, all seven stats
        /// still to rank, the first pick ranked 7.
        /// </summary>
        private void StartStatPreferences()
        {
            foreach (Button b in StatButtons)
            {
                ButtonActions.Remove(b);
            }
            RemoveStatButtons(Buttons);
            UpdateStatButtons();
            foreach (Button b in StatButtons)
            {
                ButtonActions[b] = () => RankStat(b);
            }
            StatOptions = StatButtons.Select(b => b.Text.Substring(0, 5)).ToList();
            CurrentlyAssigningSkill = 7;
            SwitchState("pickstatpreferences");
        }

        /// <summary>
        /// Gives the stat of the button the rank CurrentlyAssigningSkill (7 for the most preferred,
        /// down to 1) and hides its button; once all seven are ranked they are applied to the
        /// chosen architect and the companion is offered.
        /// </summary>
        private void RankStat(Button b)
        {
            string stat = b.Text.Substring(0, 5);
            if (!StatOptions.Remove(stat))
            {
                return;
            }
            switch (stat)
            {
                case "[STR]": StoredStr = CurrentlyAssigningSkill; break;
                case "[AGL]": StoredAgl = CurrentlyAssigningSkill; break;
                case "[DEX]": StoredDex = CurrentlyAssigningSkill; break;
                case "[END]": StoredEnd = CurrentlyAssigningSkill; break;
                case "[CRE]": StoredCre = CurrentlyAssigningSkill; break;
                case "[CHA]": StoredCha = CurrentlyAssigningSkill; break;
                default: StoredFoc = CurrentlyAssigningSkill; break;
            }
            b.InvisibleLock = true;
            CurrentlyAssigningSkill--;
            if (CurrentlyAssigningSkill == 0)
            {
                ApplyStatPreferences(TheChosenOne);
                SwitchState("decidecompanion");
            }
        }

        private int StoredStat(string stat) => stat switch { "[STR]" => StoredStr, "[AGL]" => StoredAgl, "[DEX]" => StoredDex, "[END]" => StoredEnd, "[CRE]" => StoredCre, "[CHA]" => StoredCha, _ => StoredFoc };

        /// <summary>
        /// Each stat the architect has moves by its rank less the middle rank 4: the most
        /// preferred gains 3, the least loses 3 (never below 1); agility (Speed) moves a tenth as
        /// much. Endurance, creativity and charisma have no stat on an architect.
        /// </summary>
        private void ApplyStatPreferences(Architect a)
        {
            a.Strength = Math.Max(1, a.Strength + StoredStr - 4);
            a.Dexterity = Math.Max(1, a.Dexterity + StoredDex - 4);
            a.Focus = Math.Max(1, a.Focus + StoredFoc - 4);
            a.Speed += (StoredAgl - 4) / 10.0;
        }

        /// <summary>
        /// With the companion on, the chosen architect gets a flaming orb of a random colour and
        /// companion hints are given. The chosen architect then becomes the player's, and the
        /// tutorial is offered unless it was declined for good.
        /// </summary>
        private static void DecideCompanion(bool enable)
        {
            DoCompanionThing = enable;
            TheChosenOne.CompanionColor = enable ? Colors[GameWorld.rnd.Next(Colors.Count)] : "nocomp";
            TakeControlOf(TheChosenOne);
            if (TutorialDone)
            {
                EnterWorldMap();
            }
            else
            {
                SwitchState("tutorialask");
            }
        }

        /// <summary>
        /// Makes the architect the player's: a new player association whose active party holds
        /// only them (named after them), with the map cursor on their location's region and
        /// district, which they know. They are the loaded architect whose turn it is, and "me".
        /// </summary>
        private static void TakeControlOf(Architect a)
        {
            Party party = new Party { Name = CapitalizeWords(a.ReferredToNames[0]) + "'s party", Leader = a, originalLeader = a, MapCursorX = a.Location.Region.X, MapCursorZ = a.Location.Region.Z, MapCursorDistrict = Math.Max(0, a.Location.Districts.IndexOf(a.District)) };
            party.AddReferredToName(party.Name);
            party.Architects.Add(a);
            GameWorld.GamePlayerAssociation = new PlayerAssociation { ActiveParty = party };
            GameWorld.GamePlayerAssociation.Parties.Add(party);
            a.Location.Explored = a.Location.Region.Explored = true;
            MostRecentPartyTurnArchitect = a;
            LoadedArchitects = new List<Architect> { a };
            ArchitectIndex = 0;
            a.AddReferredToName("myself");
            a.AddReferredToName("me");
        }

        private static void EnterWorldMap()
        {
            UpdateTravelButtons();
            SwitchState("travelmenu");
        }
    }
}
