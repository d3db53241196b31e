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
        /// The key of each path in the character menu: held, it shows the path's powers; with
        /// CTRL it spends a path point on the path.
        /// </summary>
        private static readonly Dictionary<Keys, string> PathKeys = new()
        {
            { Keys.X, "Shadow" }, { Keys.L, "Life" }, { Keys.D, "Death" }, { Keys.A, "Stars" },
            { Keys.H, "Heat" }, { Keys.B, "Body" }, { Keys.R, "Reality" }, { Keys.G, "Light" },
        };

        /// <summary>
        /// The buttons of the character menu, shown only while it is open.
        /// </summary>
        private static Button[] MenuButtons => new[] { ManageImbuements, ToggleAutoTurnOn, EditCharacter, PartyManagement, ToggleShowImbuements };

        /// <summary>
        /// The play screen's buttons that the open menu covers, given back when it closes.
        /// </summary>
        private static List<Button> ButtonsUnderMenu = new();

        /// <summary>
        /// The character menu (the "Open Menu" button or [TAB] in play) over the play screens, and
        /// the screens it leads to: imbuements, the party and the appearance. While the menu is
        /// open the play screen under it takes no input.
        /// </summary>
        partial void RegisterCharacterMenu()
        {
            ButtonActions[Inventory] = () => SetCharacterMenu(!InInventory);
            ButtonActions[ToggleShowImbuements] = () => ShowImbuements = !ShowImbuements;
            ButtonActions[ToggleAutoTurnOn] = () =>
            {
                AutoTurnOn = !AutoTurnOn;
                ToggleAutoTurnOn.Text = $"Auto-Enable [{(AutoTurnOn ? "X" : " ")}]";
            };
            foreach (var (button, state) in new[] { (ManageImbuements, "imbuementmanage"), (PartyManagement, "partymanagement"), (EditCharacter, "charedit") })
            {
                ButtonActions[button] = () => { LastStoredGameStateForMenu = GameState; SwitchState(state); };
            }
            foreach (Button back in new[] { ReturnFromImbuements, ReturnFromPartyManage, ReturnFromClothingThing })
            {
                ButtonActions[back] = () => SwitchState(LastStoredGameStateForMenu);
            }

            foreach (string state in Inventory.States.Where(s => s != "otherturn" && StateUpdates.ContainsKey(s)).ToList())
            {
                Action update = StateUpdates[state];
                StateUpdates[state] = () => { if (!InInventory) update(); };
            }
            EveryFrameUpdates.Add(UpdateCharacterMenu);
            OverlayDraws.Add(() => { if (InInventory && Inventory.States.Contains(GameState)) DrawCharacterMenu(); });

            StateUpdates["imbuementmanage"] = () =>
            {
                Imbuement clicked = Clicked() ? ImbuementRects.FirstOrDefault(r => r.Item1.Contains(ScaledMouse)).Item2 : null;
                if (clicked != null)
                {
                    clicked.IsActive = !clicked.IsActive;
                }
            };
            StateUpdates["partymanagement"] = UpdatePartyManagement;
            StateUpdates["charedit"] = UpdateAppearance;
            StateDraws["imbuementmanage"] = DrawImbuements;
            StateDraws["partymanagement"] = DrawPartyManagement;
            StateDraws["charedit"] = DrawAppearance;
        }

        /// <summary>
        /// Opens or closes the character menu: the button reads "Return" at the top centre while
        /// it is open, the inventory starts on its first page, and the play screen's buttons are
        /// covered.
        /// </summary>
        internal static void SetCharacterMenu(bool open)
        {
            InInventory = open;
            Inventory.Text = open ? "Return" : "Open Menu";
            (Inventory.Hitbox.X, Inventory.Hitbox.Y) = open ? (1174, 256) : (400, 212);
            CurrentObjectPage = 0;
            ButtonsUnderMenu.ForEach(b => b.InvisibleLock = false);
            ButtonsUnderMenu = open ? Buttons.Where(b => !b.InvisibleLock && b != Inventory && !MenuButtons.Contains(b) && b.States.Intersect(Inventory.States).Any()).ToList() : new();
            ButtonsUnderMenu.ForEach(b => b.InvisibleLock = true);
            if (open)
            {
                SFX.Add(OpenInv);
                UpdateAbilitiesBasedOnArchitect(MostRecentPartyTurnArchitect);
            }
            ProgressTutorial(open ? 35 : 37);
        }

        /// <summary>
        /// The menu's buttons show with it; it closes when play leaves the district (or ends). In
        /// play, [TAB] opens and closes it; while it is open CTRL + / - pages the inventory and
        /// CTRL with a path key spends a path point.
        /// </summary>
        private void UpdateCharacterMenu()
        {
            foreach (Button b in MenuButtons)
            {
                b.InvisibleLock = !InInventory;
            }
            bool play = Inventory.States.Contains(GameState);
            if (InInventory && !play && !new[] { "imbuementmanage", "partymanagement", "charedit" }.Contains(GameState) && StateToSwitchTo == "")
            {
                SetCharacterMenu(false);
            }
            if (!play || StateToSwitchTo != "")
            {
                return;
            }
            if (KeysNewlyPressed.Contains(Keys.Tab))
            {
                SetCharacterMenu(!InInventory);
            }
            KeyboardState keyboard = Keyboard.GetState();
            if (!InInventory || !(keyboard.IsKeyDown(Keys.LeftControl) || keyboard.IsKeyDown(Keys.RightControl)))
            {
                return;
            }
            if (KeysNewlyPressed.Any(k => k == Keys.OemPlus || k == Keys.Add))
            {
                CurrentObjectPage = Math.Min(MaximumObjectPage, CurrentObjectPage + 1);
            }
            if (KeysNewlyPressed.Any(k => k == Keys.OemMinus || k == Keys.Subtract))
            {
                CurrentObjectPage = Math.Max(0, CurrentObjectPage - 1);
            }
            foreach (Keys key in KeysNewlyPressed.Where(PathKeys.ContainsKey))
            {
                LevelPath(MostRecentPartyTurnArchitect, PathKeys[key]);
            }
        }

        /// <summary>
        /// The level of one of the architect's eight paths.
        /// </summary>
        private static ref int PathLevel(Architect a, string path)
        {
            switch (path)
            {
                case "Shadow": return ref a.PathOfShadowLevel;
                case "Life": return ref a.PathOfLifeLevel;
                case "Death": return ref a.PathOfDeathLevel;
                case "Stars": return ref a.PathOfStarsLevel;
                case "Heat": return ref a.PathOfHeatLevel;
                case "Body": return ref a.PathOfBodyLevel;
                case "Light": return ref a.PathOfLightLevel;
                default: return ref a.PathOfRealityLevel;
            }
        }

        /// <summary>
        /// The path points a party member has yet to spend: one for each level past the first.
        /// </summary>
        internal static int UnspentPathPoints(Architect a)
        {
            return a.Level - 1 - PathKeys.Values.Sum(path => PathLevel(a, path));
        }

        /// <summary>
        /// Spends a path point on the path, which unlocks its powers and abilities as the level
        /// rises; without a point to spend it says so.
        /// </summary>
        internal static void LevelPath(Architect a, string path)
        {
            if (UnspentPathPoints(a) <= 0)
            {
                MakeObservation($"{Capitalize(a.ReferredToNames[0])} has no path point to spend; the next comes with level {a.Level + 1}.", Color.Yellow, new List<Entity> { a });
                return;
            }
            int level = ++PathLevel(a, path);
            MakeObservation($"{Capitalize(a.ReferredToNames[0])} follows the Path of {path} to level {level}.", Color.Gold, new List<Entity> { a });
            UpdateAbilitiesBasedOnArchitect(a);
            ProgressTutorial(36);
        }

        /// <summary>
        /// Every power of a path with the level that unlocks it, as GetUnlockedPathAbilities
        /// gives them level by level.
        /// </summary>
        private static List<string> PathPowers(Architect a, string path)
        {
            ref int level = ref PathLevel(a, path);
            int kept = level;
            List<string> powers = new List<string>();
            for (int l = 1; l <= 8; l++)
            {
                level = l - 1;
                List<string> before = GetUnlockedPathAbilities(a);
                level = l;
                powers.AddRange(GetUnlockedPathAbilities(a).Except(before).Select(p => $"Level {l}: {p}"));
            }
            level = kept;
            return powers;
        }

        /// <summary>
        /// The character menu of the party member whose turn it is: level, stats and
        /// proficiencies (hover one for what it does), the hands and what is worn (left); the
        /// paths, the powers reached and what the abilities cost (centre; a held path key shows
        /// that path's powers); the inventory, a page at a time (right).
        /// </summary>
        private void DrawCharacterMenu()
        {
            Architect a = MostRecentPartyTurnArchitect;
            StatRects.Clear();
            ProficiencyRects.Clear();
            _spriteBatch.Draw(InventoryGUI, new Rectangle(0, 0, 2560, 1440), Color.White);
            DrawLatestObservation();

            _spriteBatch.DrawString(Shibafont, $"{Capitalize(a.ReferredToNames[0])}, level {a.Level}", new Vector2(50, 30), Color.White);
            _spriteBatch.DrawString(BabyShibafont, $"Energy {Math.Round(a.Energy)}   next level at {CalculateXpNeeded(a.Level + 1)} experience", new Vector2(50, 80), Color.LightGray);
            int y = 130;
            foreach (var (name, value, help) in new[] { ("Strength", a.Strength.ToString(), StrButton.Text), ("Agility", a.Speed.ToString("0.##"), AglButton.Text), ("Dexterity", a.Dexterity.ToString(), DexButton.Text), ("Focus", a.Focus.ToString(), FocButton.Text) })
            {
                string line = $"{name} {value}";
                _spriteBatch.DrawString(BabyShibafont, line, new Vector2(50, y), Color.White);
                StatRects[new Rectangle(50, y, (int)BabyShibafont.MeasureString(line).X, 28)] = help;
                y += 30;
            }
            y += 20;
            _spriteBatch.DrawString(BabyShibafont, "Proficiencies", new Vector2(50, y), Color.LightGray);
            foreach (var (name, xp) in a.Proficiencies)
            {
                y += 30;
                string line = $"{Capitalize(name)} {a.GetProficiency(name)}";
                _spriteBatch.DrawString(BabyShibafont, line, new Vector2(50, y), Color.White);
                ProficiencyRects[new Rectangle(50, y, (int)BabyShibafont.MeasureString(line).X, 28)] = name;
            }
            y += 60;
            Drawer.DrawHandState(a.MainInteractionAppendage, a.MainHeldObject, true, new Vector2(50, y), a.OffHeldObject == null);
            Drawer.DrawHandState(a.OffInteractionAppendage, a.OffHeldObject, false, new Vector2(50, y + 45), a.MainHeldObject == null);
            _spriteBatch.DrawString(BabyShibafont, a.Clothing.Count == 0 ? "Wearing nothing" : "Wearing", new Vector2(50, y + 100), Color.LightGray);
            for (int worn = 0; worn < a.Clothing.Count; worn++)
            {
                _spriteBatch.DrawString(BabyShibafont, Capitalize(a.Clothing[worn].ReferredToNames[0]), new Vector2(50, y + 130 + 30 * worn), Color.White);
            }
            string hovered = StatRects.FirstOrDefault(r => r.Key.Contains(ScaledMouse)).Value;
            string proficiency = ProficiencyRects.FirstOrDefault(r => r.Key.Contains(ScaledMouse)).Value;
            if (proficiency != null)
            {
                int level = a.GetProficiency(proficiency);
                hovered = $"{Capitalize(proficiency)}: {a.Proficiencies.First(p => p.Item1 == proficiency).Item2} experience, {CalculateXpNeeded(level + 1)} for level {level + 1}";
            }
            if (hovered != null)
            {
                _spriteBatch.DrawString(BabyShibafont, hovered, new Vector2(50, 1110), Color.LightYellow);
            }

            _spriteBatch.DrawString(Shibafont, "Inventory", new Vector2(1900, 30), Color.White);
            var items = SortPreservingIndentedGroups(CondenseAndStructureList(a.Inventory, SplitMode));
            Drawer.ShowChronicleObjectPage(_spriteBatch, items, new Vector2(1900, 80), BabyShibafont, CurrentObjectPage, InventoryItemsPerPage, -1);

            DrawCenteredText(_spriteBatch, "Paths", 40, Shibafont, Color.White);
            DrawCenteredText(_spriteBatch, "Hold a path's key [ ] to see its powers; CTRL and the key follow it a level further.", 100, BabyShibafont, Color.LightGray);
            DrawCenteredText(_spriteBatch, $"Path points to spend: {Math.Max(0, UnspentPathPoints(a))}", 140, BabyShibafont, UnspentPathPoints(a) > 0 ? Color.Gold : Color.LightGray);
            int i = 0;
            foreach (var (key, path) in PathKeys)
            {
                DrawPath(_spriteBatch, BabyShibafont, $"[{key}] Path of {path}", PathLevel(a, path), 340 + 36 * i++, Color.White);
            }
            KeyboardState keyboard = Keyboard.GetState();
            Keys held = PathKeys.Keys.FirstOrDefault(keyboard.IsKeyDown);
            if (PathKeys.TryGetValue(held, out string heldPath) && !keyboard.IsKeyDown(Keys.LeftControl) && !keyboard.IsKeyDown(Keys.RightControl))
            {
                _spriteBatch.DrawString(BabyShibafont, $"The Path of {heldPath}", new Vector2(720, 650), Color.Gold);
                DrawAbilities(_spriteBatch, PathPowers(a, heldPath), new Vector2(720, 690), BabyShibafont, 30);
                return;
            }
            _spriteBatch.DrawString(BabyShibafont, "Powers", new Vector2(720, 650), Color.LightGray);
            List<string> powers = GetUnlockedPathAbilities(a);
            DrawAbilities(_spriteBatch, powers, new Vector2(720, 690), BabyShibafont, 30);
            y = 700 + 30 * powers.Count;
            foreach (string ability in categoryActions["abilities"])
            {
                var (cost, effects) = GetAbilityDescription(ability, a);
                if (cost == "n/")
                {
                    continue;
                }
                string line = $"{CapitalizeWords(ability)}: {cost}";
                _spriteBatch.DrawString(BabyShibafont, line, new Vector2(720, y), Color.White);
                if (new Rectangle(720, y, (int)BabyShibafont.MeasureString(line).X, 28).Contains(ScaledMouse))
                {
                    DrawCenteredText(_spriteBatch, effects, 1120, BabyShibafont, Color.LightYellow);
                }
                y += 30;
            }
        }

        /// <summary>
        /// The imbuements of the acting party member, its own and those of all it carries: a
        /// click switches one on or off (only those switched on work).
        /// </summary>
        private void DrawImbuements()
        {
            Architect a = MostRecentPartyTurnArchitect;
            ImbuementRects.Clear();
            DrawCenteredText(_spriteBatch, "Imbuements", 60, Shibafont, Color.White);
            DrawCenteredText(_spriteBatch, "Click an imbuement to switch it on or off.", 150, BabyShibafont, Color.LightGray);
            List<Imbuement> imbuements = a.AllImbuements.Concat(a.Inventory.SelectMany(o => o.Imbuements)).Distinct().ToList();
            if (imbuements.Count == 0)
            {
                DrawCenteredText(_spriteBatch, "Nothing you carry is imbued.", 360, BabyShibafont, Color.White);
            }
            for (int i = 0; i < imbuements.Count; i++)
            {
                Imbuement imbuement = imbuements[i];
                Color color = imbuement.IsActive ? Color.White : Color.Gray;
                string owner = imbuement.ImbuedObject?.ReferredToNames.FirstOrDefault() ?? a.ReferredToNames[0];
                Rectangle row = DrawCenteredTextAtPosition(_spriteBatch, $"[{(imbuement.IsActive ? "X" : " ")}] {Capitalize(owner)}: {imbuement.GetDescription()}", 1280, 360 + 40 * i, BabyShibafont, color);
                ImbuementRects.Add((row, imbuement, color));
            }
            DrawLatestObservation();
        }

        /// <summary>
        /// A click on a party member lets that member take the turn (when alive and not busy), or
        /// in travel order mode ([T]) puts it at the head of the party, where it leads.
        /// </summary>
        private void UpdatePartyManagement()
        {
            if (KeysNewlyPressed.Contains(Keys.T))
            {
                MassTravelOrderMode = !MassTravelOrderMode;
            }
            Architect chosen = Clicked() ? ArchitectRects.FirstOrDefault(r => r.Item1.Contains(ScaledMouse)).Item2 : null;
            if (chosen == null)
            {
                return;
            }
            Party party = GameWorld.GamePlayerAssociation.ActiveParty;
            string name = Capitalize(chosen.ReferredToNames[0]);
            if (MassTravelOrderMode)
            {
                party.Architects.Remove(chosen);
                party.Architects.Insert(0, chosen);
                party.Leader = chosen;
                MakeObservation($"{name} now leads the party.", Color.White, new List<Entity> { chosen });
                return;
            }
            string why = !chosen.IsAlive ? "is dead" : chosen.CooldownCycles > 0 ? $"is still busy for {chosen.CooldownCycles} cycles" : null;
            if (why != null)
            {
                MakeObservation($"{name} {why}.", Color.Yellow, new List<Entity> { chosen });
                return;
            }
            MostRecentPartyTurnArchitect = chosen;
            MakeObservation($"{name} takes the turn.", Color.White, new List<Entity> { chosen });
        }

        /// <summary>
        /// The party in its travel order, each member with a short look at them (ready to act or
        /// busy); the one whose turn it is stands out, the dead are greyed.
        /// </summary>
        private void DrawPartyManagement()
        {
            Party party = GameWorld.GamePlayerAssociation.ActiveParty;
            ArchitectRects.Clear();
            DrawCenteredText(_spriteBatch, "Party", 60, Shibafont, Color.White);
            DrawCenteredText(_spriteBatch, MassTravelOrderMode ? "Travel order mode [T]: click a member to put them at the head of the party." : "Click a member to have them take the turn. [T] sets the travel order.", 150, BabyShibafont, Color.LightGray);
            for (int i = 0; i < party.Architects.Count; i++)
            {
                Architect a = party.Architects[i];
                Rectangle box = new Rectangle(100 + 400 * (i % 6), 360 + 520 * (i / 6), 360, 480);
                Color color = !a.IsAlive ? Color.Gray : a == MostRecentPartyTurnArchitect ? Color.Gold : Color.White;
                _spriteBatch.Draw(whiteRect, box, color * (box.Contains(ScaledMouse) ? 0.35f : 0.2f));
                Drawer.DrawArchitect(a, box.Center.X - 60, box.Y + 20, 0.4, false, false);
                DrawRosterQuicklook(_spriteBatch, $"{i + 1}. {Capitalize(a.ReferredToNames[0])}, level {a.Level} {a.Race.Name} {a.Profession}, energy {Math.Round(a.Energy)}, {(!a.IsAlive ? "dead" : a.CooldownCycles > 0 ? $"busy for {a.CooldownCycles} cycles" : "ready")}", box.Center.X, box.Bottom - 60, BabyShibafont, color);
                ArchitectRects.Add((box, a, color));
            }
            DrawLatestObservation();
        }

        /// <summary>
        /// Where hair style number i is shown on the appearance screen.
        /// </summary>
        private static Rectangle HairRect(int i) => new Rectangle(700 + 100 * i, 200, 60, 200);

        /// <summary>
        /// A click on a hair style takes it; a click on a colour beside a worn item dyes the item
        /// with a dye of that colour from the inventory.
        /// </summary>
        private void UpdateAppearance()
        {
            if (!Clicked())
            {
                return;
            }
            for (int i = 0; i < 4; i++)
            {
                if (HairRect(i).Contains(ScaledMouse))
                {
                    MostRecentPartyTurnArchitect.HairID = i;
                }
            }
            foreach (var (item, _, swatches) in StoredClothingButtons)
            {
                int colour = swatches.FindIndex(s => s.Contains(ScaledMouse));
                if (colour >= 0)
                {
                    DyeWornItem(item, Colors[colour]);
                }
            }
        }

        /// <summary>
        /// Dyes a worn item, which uses up a dye of that colour from the inventory; without one
        /// it says so.
        /// </summary>
        internal void DyeWornItem(Object item, string color)
        {
            if (!HasDyeInInventory(color))
            {
                MakeObservation($"You have no {color} dye to dye the {item.ReferredToNames[0]} with.", Color.Yellow, new List<Entity> { item });
                return;
            }
            item.DyedColor = color;
            RemoveSpecifiedDyeFromInventory(color);
            MakeObservation($"You dye the {item.ReferredToNames[0]} {color}.", ColorConverter[color], new List<Entity> { item });
        }

        /// <summary>
        /// The acting party member in the mirror, the four hair styles, and each worn item with
        /// the colours to dye it (those of the dyes carried are bright).
        /// </summary>
        private void DrawAppearance()
        {
            Architect a = MostRecentPartyTurnArchitect;
            StoredClothingButtons.Clear();
            DrawCenteredText(_spriteBatch, "Appearance", 40, Shibafont, Color.White);
            Drawer.DrawArchitect(a, 200, 200, 1.0, false, true);
            string plate = a.Race.Name == "luminarch" ? "white" : a.Race.Name == "nightfell" ? "black" : "gray";
            int hair = a.HairID;
            _spriteBatch.DrawString(BabyShibafont, "Hair", new Vector2(700, 150), Color.LightGray);
            for (int i = 0; i < 4; i++)
            {
                _spriteBatch.Draw(whiteRect, HairRect(i), (i == hair ? Color.Gold : Color.White) * 0.25f);
                a.HairID = i;
                Drawer.DrawSkinTone(a, plate, HairRect(i), false);
            }
            a.HairID = hair;

            List<string> dyes = GetAvailableDyes();
            _spriteBatch.DrawString(BabyShibafont, "Dyes carried: " + (dyes.Count == 0 ? "none" : FormatList(dyes)) + ". Click a colour beside a worn item to dye it.", new Vector2(1100, 150), Color.LightGray);
            for (int i = 0; i < a.Clothing.Count; i++)
            {
                Object item = a.Clothing[i];
                Rectangle row = new Rectangle(1100, 200 + 90 * i, 1400, 80);
                Drawer.DrawClothingItem(new Vector2(row.X, row.Y), item, 0.08f, false, a, false);
                _spriteBatch.DrawString(BabyShibafont, Capitalize(item.ReferredToNames[0]), new Vector2(row.X + 40, row.Y + 25), Color.White);
                List<Rectangle> swatches = Colors.Select((c, j) => new Rectangle(row.X + 500 + 55 * j, row.Y + 20, 45, 45)).ToList();
                for (int j = 0; j < Colors.Count; j++)
                {
                    _spriteBatch.Draw(PaintThingT, swatches[j], ColorConverter[Colors[j]] * (dyes.Contains(Colors[j]) ? 1f : 0.25f));
                }
                StoredClothingButtons.Add((item, row, swatches));
            }
            DrawLatestObservation();
        }

        /// <summary>
        /// The newest line of the observation log, at the foot of the menu and its screens.
        /// </summary>
        private void DrawLatestObservation()
        {
            TextStorage latest = Announcements.LastOrDefault();
            if (latest != null)
            {
                DrawCenteredText(_spriteBatch, latest.Data, 1380, BabyShibafont, latest.Color);
            }
        }
    }
}
