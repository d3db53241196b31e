using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// The most turns of other architects (or spent cooldown cycles) taken in one frame, so
        /// that the screen keeps drawing while the world runs.
        /// </summary>
        private const int TurnsPerFrame = 2000;

        /// <summary>
        /// Where the 7×7 map of the district is drawn (bottom left), and the size of its blocks.
        /// </summary>
        private const int DistrictMapX = 400, DistrictMapY = 1160, DistrictBlockSize = 30;

        /// <summary>
        /// The D-pad: each click point with the short name of its direction.
        /// </summary>
        private static (string, Point)[] DPad => new[] { ("NW", GoNW), ("NE", GoNE), ("E", GoE), ("W", GoW), ("SW", GoSW), ("SE", GoSE) };

        /// <summary>
        /// What an architect outside the party does on its own turn before it goes about its idle
        /// business; acted tells that it did something.
        /// </summary>
        partial void ActOnOwnTurn(Architect a, ref bool acted);

        /// <summary>
        /// Play in a district: the turns of the party and of everyone else, the action tabs and
        /// pinned actions, the command builder and the typed command.
        /// </summary>
        partial void RegisterPlay()
        {
            foreach (var (category, actions) in categoryActions)
            {
                foreach (string id in actions.Select(action => action.Replace(' ', '_')))
                {
                    CommandIDToCategory[id] = (CommandIDToCategory.TryGetValue(id, out string[] categories) ? categories : Array.Empty<string>()).Append(category).ToArray();
                }
            }
            PinnedActions.AddRange(DefaultCommands);

            StateUpdates["partyturn"] = UpdatePartyTurn;
            StateUpdates["otherturn"] = UpdateOtherTurn;
            StateDraws["partyturn"] = DrawPlayScreen;
            StateDraws["otherturn"] = DrawPlayScreen;

            ButtonActions[GoBackCMDBuild] = () =>
            {
                if (SelectedEntities.Count == 0)
                {
                    ResetCommandBuilder();
                    return;
                }
                SelectedEntities.RemoveAt(SelectedEntities.Count - 1);
                CurrentSubjectIndex--;
                UpdateSubjects();
            };
            ButtonActions[PrevCMDBuild] = () => CurrentCommandBuilderPage = Math.Max(0, CurrentCommandBuilderPage - 1);
            ButtonActions[NextCMDBuild] = () => CurrentCommandBuilderPage = Math.Min(Math.Max(0, MaxCommandBuilderPage - 1), CurrentCommandBuilderPage + 1);
            ButtonActions[QuickEscape] = () =>
            {
                Object door = MostRecentPartyTurnArchitect.Room?.Objects.OfType<Door>().FirstOrDefault(d => d.IsQuickestExit);
                if (GameState == "partyturn")
                {
                    Act(MostRecentPartyTurnArchitect, door != null ? "enter" : "leave_structure", door != null ? new List<Entity> { door } : new List<Entity>());
                }
            };
            // Every loose object in the room (what a click would pick up) is picked up, a kind at a
            // time; the turn passes on once, as after any pick-up.
            ButtonActions[QuickLoot] = () =>
            {
                Architect a = MostRecentPartyTurnArchitect;
                if (GameState != "partyturn")
                {
                    return;
                }
                if (a.Room == null)
                {
                    MakeObservation("You are not inside a structure.", Color.Yellow, new EntityList<Entity>());
                    return;
                }
                List<Object> loose = a.Room.Objects.Where(o => o is not Door && !FurnitureItems.Contains(o.Type)).ToList();
                if (loose.Count == 0)
                {
                    MakeObservation("Nothing loose lies in this room.", Color.Yellow, new EntityList<Entity>());
                    return;
                }
                int turn = ArchitectIndex;
                MoveItems(count =>
                {
                    foreach (Object o in loose.Where((o, i) => !loose.Take(i).Any(p => p.Type == o.Type && p.Materials.SequenceEqual(o.Materials))))
                    {
                        ArchitectIndex = turn;
                        (a.TryPickUpItemType, a.TryPickUpMaterials) = (o.Type, o.Materials.ToList());
                        PickUpItems(count);
                    }
                }, loose.Count);
            };
        }

        /// <summary>
        /// The entity that stands for a direction in commands ("move ~"), kept among the world's
        /// extra entities.
        /// </summary>
        private static Entity Direction(string name)
        {
            Entity direction = GameWorld.ExtraEntities.FirstOrDefault(e => e.Metadata == "direction" && e.Name == name);
            if (direction == null)
            {
                direction = new Entity(name) { Metadata = "direction" };
                GameWorld.ExtraEntities.Add(direction);
            }
            return direction;
        }

        /// <summary>
        /// Runs a command for the architect whose turn it is, with its subjects, and ends the turn
        /// when it was carried out (the architect then sits out the cooldown it took while the
        /// others act), unless the command led on to another screen.
        /// </summary>
        private static void Act(Architect a, string command, List<Entity> subjects)
        {
            bool done = ExecuteCommand(a, command, subjects);
            ResetCommandBuilder();
            SubjectPrompt = "";
            if (done && GameState == "partyturn" && StateToSwitchTo == "")
            {
                GameState = "otherturn";
            }
        }

        /// <summary>
        /// Starts the command of a clicked action: at once when it takes no subject, otherwise by
        /// listing the subjects for its first slot, those mentioned lately first.
        /// </summary>
        private static void StartCommand(Architect a, string command)
        {
            if (command == "enter") ProgressTutorial(8);
            if (command == "pet") ProgressTutorial(13);
            if (!RecognizedCommands.TryGetValue(command, out var known) || known.Item2.Count == 0)
            {
                Act(a, command, new List<Entity>());
                return;
            }
            ResetCommandBuilder();
            SelectedCommand = command;
            CommandBuilderStage = "pickingsubjects";
            SubjectPrompt = "";
            RecentlyMentionedEntities = Announcements.TakeLast(30).SelectMany(t => t.Entities).Distinct().ToList();
            UpdateSubjects();
        }

        /// <summary>
        /// Takes a subject for the command being built; the last one runs the command.
        /// </summary>
        private static void PickSubject(Architect a, Entity subject)
        {
            SelectedEntities.Add(subject);
            CurrentSubjectIndex++;
            SubjectPrompt = "";
            if (SelectedEntities.Count >= RecognizedCommands[SelectedCommand].Item2.Count)
            {
                Act(a, SelectedCommand, SelectedEntities.ToList());
            }
            else
            {
                UpdateSubjects();
            }
        }

        /// <summary>
        /// A typed command: the subjects it names are found among everything the architect can
        /// name, and their names (with an article before them) give way to "~" in the phrase that
        /// is recognised (a phrase known as typed is taken as it is).
        /// </summary>
        private static void RunTypedCommand(Architect a, string text)
        {
            text = text.Trim();
            List<Entity> subjects = new List<Entity>();
            string phrase = text.ToLower();
            if (RecognizeCommand(text) == null)
            {
                subjects = FilterSubjectsForCommandPart(text, CollectAllSubjects(a, ""), a, out Dictionary<string, Entity> named);
                foreach (string name in named.Keys.OrderByDescending(n => n.Length))
                {
                    phrase = Regex.Replace(phrase, @"\b" + Regex.Escape(name) + @"\b", "~");
                }
                phrase = Regex.Replace(phrase, @"\b(the|a|an) ~", "~");
            }
            Act(a, phrase, subjects);
        }

        /// <summary>
        /// A click on an entity in the scene or a list acts on it at once: a structure or door is
        /// entered, the exit door left by, a loose object picked up.
        /// </summary>
        private static void ClickEntity(Architect a, Entity entity)
        {
            string command = entity switch
            {
                Structure or Door => "enter",
                Object exit when exit.Type == "exit door" => "leave_structure",
                Object item when (a.Room != null ? a.Room.Objects : a.Block.Objects).Contains(item) && !FurnitureItems.Contains(item.Type) => "pick_up_item",
                _ => null,
            };
            if (command != null)
            {
                Act(a, command, new List<Entity> { entity });
            }
        }

        /// <summary>
        /// The party member's turn: hovering the tabs, typing a command ([Enter] to start and to
        /// run it, [Esc] to drop it), the direction keys, and clicks on the D-pad, an action
        /// (CTRL pins or unpins it), a listed subject or an entity.
        /// </summary>
        private void UpdatePartyTurn()
        {
            Architect me = MostRecentPartyTurnArchitect;
            foreach (string direction in KeyDirections.Values.Distinct())
            {
                Direction(direction);
            }
            bool picking = CommandBuilderStage == "pickingsubjects";
            GoBackCMDBuild.InvisibleLock = PrevCMDBuild.InvisibleLock = NextCMDBuild.InvisibleLock = !picking;
            if (IsInGui || StateToSwitchTo != "")
            {
                return;
            }
            Drawer.UpdateTabs();
            KeyboardState keyboard = Keyboard.GetState();
            bool ctrl = keyboard.IsKeyDown(Keys.LeftControl) || keyboard.IsKeyDown(Keys.RightControl);

            if (picking && ctrl)
            {
                string typed = TypeInto(SubjectPrompt);
                if (typed != SubjectPrompt)
                {
                    SubjectPrompt = typed;
                    UpdateSubjects();
                }
            }
            else if (ActiveKeyboard)
            {
                me.Prompt = TypeInto(me.Prompt ?? "");
            }
            if (KeysNewlyPressed.Contains(Keys.Enter))
            {
                string typed = me.Prompt;
                me.Prompt = "";
                ActiveKeyboard = !ActiveKeyboard && string.IsNullOrWhiteSpace(typed);
                if (!string.IsNullOrWhiteSpace(typed))
                {
                    RunTypedCommand(me, typed);
                }
                return;
            }
            if (KeysNewlyPressed.Contains(Keys.Escape))
            {
                ActiveKeyboard = false;
                me.Prompt = "";
                ResetCommandBuilder();
                return;
            }
            if (!ActiveKeyboard && !ctrl)
            {
                Keys key = KeysNewlyPressed.FirstOrDefault(k => KeyDirections.ContainsKey(k));
                if (KeyDirections.TryGetValue(key, out string way))
                {
                    Act(me, "move_direction", new List<Entity> { Direction(way) });
                    return;
                }
            }

            if (!Clicked() || Buttons.ToList().Any(b => b.IsActive(GameState) && b.Hitbox.Contains(ScaledMouse)))
            {
                return;
            }
            foreach (var (rect, command) in RectToString)
            {
                if (rect.Contains(ScaledMouse))
                {
                    if (!ctrl)
                    {
                        StartCommand(me, command);
                    }
                    else if (!PinnedActions.Remove(command))
                    {
                        PinnedActions.Add(command);
                        if (command == "pet") ProgressTutorial(15);
                    }
                    return;
                }
            }
            if (picking)
            {
                List<Entity> page = RelevantEntities.Skip(CurrentCommandBuilderPage * 20).Take(20).ToList();
                foreach (var (i, rect) in dynamicHitboxes)
                {
                    if (i < page.Count && rect.Contains(ScaledMouse))
                    {
                        PickSubject(me, page[i]);
                        return;
                    }
                }
            }
            foreach (var (shortName, point) in picking ? Array.Empty<(string, Point)>() : DPad)
            {
                if (Vector2.Distance(point.ToVector2(), ScaledMouse.ToVector2()) < 40)
                {
                    Act(me, "move_direction", new List<Entity> { Direction(ConvertShortDirectionToName(shortName)) });
                    return;
                }
            }
            Entity clicked = EntityHitboxes.LastOrDefault(h => h.hitbox.Contains(ScaledMouse)).entity;
            if (clicked != null && !picking)
            {
                ClickEntity(me, clicked);
            }
            else if (clicked != null && RelevantEntities.Contains(clicked))
            {
                PickSubject(me, clicked);
            }
        }

        /// <summary>
        /// The others' turns, in the order of LoadedArchitects: one with cooldown left sits out a
        /// cycle of it; an architect outside the party acts (ActOnOwnTurn) or goes about its task
        /// and its way; and the turn passes on (IncrementAndCycleWorld). A living party member
        /// without cooldown gets the turn. Each turn passed runs a cycle of the architect's timed
        /// skills and gifts (PassCycle).
        /// </summary>
        private void UpdateOtherTurn()
        {
            Party party = GameWorld.GamePlayerAssociation.ActiveParty;
            for (int turns = 0; turns < TurnsPerFrame && GameState == "otherturn" && LoadedArchitects.Count > 0; turns++)
            {
                if (ArchitectIndex >= LoadedArchitects.Count)
                {
                    ArchitectIndex = 0;
                }
                Architect a = LoadedArchitects[ArchitectIndex];
                bool inParty = party.Architects.Contains(a);
                if (inParty && a.IsAlive && a.CooldownCycles == 0)
                {
                    MostRecentPartyTurnArchitect = a;
                    GameState = "partyturn";
                    return;
                }
                CommandProcessor.PassCycle(a);
                if (a.CooldownCycles > 0)
                {
                    a.CooldownCycles--;
                }
                else if (!inParty && a.IsAlive)
                {
                    bool acted = false;
                    ActOnOwnTurn(a, ref acted);
                    acted = acted || TryAddressParty(a);
                    if (!acted)
                    {
                        GoAbout(a);
                    }
                }
                IncrementAndCycleWorld();
            }
        }

        /// <summary>
        /// The idle turn of an architect outside the party: its task runs down, and while it is
        /// not where its Target is it heads there, out of its structure, across the district
        /// block by block and into the room.
        /// </summary>
        private static void GoAbout(Architect a)
        {
            if (a.CyclesLeftInTask > 0 && --a.CyclesLeftInTask == 0)
            {
                a.Task = "";
            }
            var (_, district, block, room) = a.Target;
            if (a.UnconsciousCycles > 0 || block == null || district != a.District || (block == a.Block && room == a.Room))
            {
                return;
            }
            if (a.Room != null)
            {
                a.AnnounceToParty($"{Capitalize(a.ReferredToNames[0])} leaves.", Color.White, new List<Entity> { a });
                CommandProcessor.Relocate(a, null);
                a.AnnounceToParty($"{Capitalize(a.ReferredToNames[0])} comes outside.", Color.White, new List<Entity> { a });
            }
            else if (block != a.Block)
            {
                int from = a.District.DistrictMap.IndexOf(a.Block), to = a.District.DistrictMap.IndexOf(block);
                int dx = Math.Sign(to % 7 - from % 7), dz = Math.Sign(to / 7 - from / 7);
                CommandProcessor.Step(a, (dz < 0 ? "north" : dz > 0 ? "south" : "") + (dx > 0 ? "east" : dx < 0 ? "west" : ""));
            }
            else
            {
                a.AnnounceToParty($"{Capitalize(a.ReferredToNames[0])} goes inside.", Color.White, new List<Entity> { a });
                CommandProcessor.Relocate(a, room);
                a.AnnounceToParty($"{Capitalize(a.ReferredToNames[0])} comes in.", Color.White, new List<Entity> { a });
            }
            a.CooldownCycles += 20;
        }

        /// <summary>
        /// The play screen: the scene of the block or room with its structures, architects and
        /// objects; who is near, the structures and objects here; the acting architect's energy
        /// and hands; the observation log; the district map with the D-pad and the surrounding
        /// world; the action tabs, pinned actions, the subject list and the typed command.
        /// </summary>
        private void DrawPlayScreen()
        {
            Architect me = MostRecentPartyTurnArchitect;
            if (me?.Block == null)
            {
                return;
            }
            bool inside = me.Room != null;
            Party party = GameWorld.GamePlayerAssociation.ActiveParty;
            _spriteBatch.Draw(inside ? InStructureGUI : GUI, new Rectangle(0, 0, 2560, 1440), Color.White);

            Region region = me.Location?.Region;
            if (region != null)
            {
                // DrawTiles lays the segment out from RegionXMod/RegionYMod; they are moved so that
                // the party's region sits at the centre of the surroundings map (bottom right).
                (int x, int y) = (RegionXMod, RegionYMod);
                (RegionXMod, RegionYMod) = (2150 - 3 * TileXDistance * 2, 1070 - 3 * TileZDistance * 2);
                Drawer.DrawTiles(region.X, region.Z, 11, 11, 2f, 5, true);
                (RegionXMod, RegionYMod) = (x, y);
                _spriteBatch.End();
                _spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null, null, scaleMatrix);
            }

            _spriteBatch.Draw(inside ? RoomT : OutsideT, new Rectangle(700, 480, 1150, 800), Color.White);
            string place = inside ? (me.Structure != null ? me.Structure.ReferredToNames[0] : "a structure") : me.Block.GetTextDescription();
            DrawCenteredText(_spriteBatch, $"{Capitalize(place)} - {me.District.Name}, {me.Location?.Name}", 12, BabyShibafont, Color.White);

            EntityList<Architect> nearby = inside ? me.Room.Architects : me.Block.Architects;
            EntityList<Object> objects = inside ? me.Room.Objects : me.Block.Objects;
            var uniqueArchitects = GetUniqueArchitects(nearby);
            var scene = new List<(Entity entity, Rectangle rect)>();
            if (!inside)
            {
                scene.AddRange(me.Block.Structures.Select(s => ((Entity)s, GetStructureHitbox(s))));
            }
            scene.AddRange(nearby.Select(a => ((Entity)a, GetEntityHitbox(a))));
            scene.AddRange(objects.Select(o => ((Entity)o, GetEntityHitbox(o))));
            scene.RemoveAll(e => e.rect.IsEmpty);
            scene.Sort(Drawer.CompareDrawOrder);
            scene.Reverse();
            foreach (var (entity, rect) in scene)
            {
                switch (entity)
                {
                    case Structure s:
                        _spriteBatch.Draw(StructureSheet, rect, StructureRects[Drawer.GetDrawStructureType(s)], Color.White);
                        break;
                    case Architect a:
                        Drawer.DrawArchitect(a, rect.X, rect.Y, 0.2, rect.Center.X > DrawCenterX, false);
                        break;
                    case Object o when FurnitureRects.TryGetValue(o.Type, out Rectangle furniture):
                        _spriteBatch.Draw(FurnitureSheet, rect, furniture, Color.White);
                        break;
                    case Object o:
                        Point cell = ItemIndex.TryGetValue(o.Type, out Point c) ? c : Point.Zero;
                        _spriteBatch.Draw(ItemGridTexture, rect, new Rectangle(cell.X * 64, cell.Y * 64, 64, 64), Color.White);
                        break;
                }
                DrawCenteredTextAtPosition(_spriteBatch, entity.ReferredToNames.FirstOrDefault() ?? "", rect.Center.X, rect.Bottom + 10, BabyShibafont, Color.White);
                EntityHitboxes.Add((rect, entity));
            }

            _spriteBatch.DrawString(Shibafont, Capitalize(me.ReferredToNames[0]), new Vector2(50, 20), Color.White);
            float light = (float)Math.Clamp(me.Energy / 100, 0.15, 1);
            _spriteBatch.Draw(HealthGuiT, HealRect, new Color(light, light, light));
            _spriteBatch.DrawString(BabyShibafont, $"Energy {Math.Round(me.Energy)}   {(me.Stance == "prone" ? "lying down" : me.Stance + "ing")}{(me.Invisible ? ", hidden" : "")}{(me.OnTopOfStructure != null ? ", on " + me.OnTopOfStructure.ReferredToNames[0] : "")}", new Vector2(50, 75), Color.White);
            Drawer.DrawHandState(me.MainInteractionAppendage, me.MainHeldObject, true, new Vector2(50, 110), me.OffHeldObject == null);
            Drawer.DrawHandState(me.OffInteractionAppendage, me.OffHeldObject, false, new Vector2(50, 160), me.MainHeldObject == null);

            _spriteBatch.DrawString(BabyShibafont, "Nearby", new Vector2(700, 50), Color.LightGray);
            DrawContinuous(_spriteBatch, uniqueArchitects, new Vector2(700, 80), BabyShibafont, 20);
            if (!inside)
            {
                _spriteBatch.DrawString(BabyShibafont, "Structures", new Vector2(1900, 30), Color.LightGray);
                DrawEntityNames(new Vector2(1850, -40), new EntityList<Entity>(me.Block.Structures), "Structures");
            }
            _spriteBatch.DrawString(BabyShibafont, "Objects", new Vector2(1900, 320), Color.LightGray);
            DrawEntityNames(new Vector2(1850, 250), new EntityList<Entity>(objects), "Objects");

            Drawer.DrawAnnouncements();
            DrawDistrictMap(me, party);

            DrawTabs(_spriteBatch, CMDPullUpT);
            DrawTabActions(_spriteBatch, BabyShibafont, Color.White);
            DrawPinnedActionsPanel(_spriteBatch, BabyShibafont, Color.White);

            dynamicHitboxes.Clear();
            if (CommandBuilderStage == "pickingsubjects" && SelectedEntities.Count < RecognizedCommands[SelectedCommand].Item3.Count)
            {
                List<Entity> page = RelevantEntities.Skip(CurrentCommandBuilderPage * 20).Take(20).ToList();
                _spriteBatch.Draw(ThisListT, new Rectangle(780, 560, 1100, 500), new Color(40, 40, 40));
                Drawer.DrawItemColumns(page.Select(GetDisplayName).ToList(), 800, 580, 30, 0, BabyShibafont, page);
                _spriteBatch.DrawString(BabyShibafont, $"Page {CurrentCommandBuilderPage + 1} of {Math.Max(1, MaxCommandBuilderPage)}{(SubjectPrompt != "" ? $"   searching \"{SubjectPrompt}\"" : "")}", new Vector2(1240, 1012), Color.White);
            }
            string prompt = ActiveKeyboard || !string.IsNullOrEmpty(me.Prompt) ? $"> {me.Prompt}_" : "[Enter] type a command   [Q W E A D Z X C] or the arrows: move   hover the tabs below for actions";
            _spriteBatch.DrawString(BabyShibafont, prompt, new Vector2(660, 1352), ActiveKeyboard ? Color.White : Color.LightGray);
        }

        /// <summary>
        /// The district's 7×7 blocks (bottom left): the party's block marked, an exclamation on
        /// blocks where others are out in the open; the way the acting architect is moving beside
        /// it, and the D-pad.
        /// </summary>
        private void DrawDistrictMap(Architect me, Party party)
        {
            for (int i = 0; i < me.District.DistrictMap.Count; i++)
            {
                Block b = me.District.DistrictMap[i];
                Rectangle tile = new Rectangle(DistrictMapX + i % 7 * DistrictBlockSize, DistrictMapY + i / 7 * DistrictBlockSize, DistrictBlockSize - 2, DistrictBlockSize - 2);
                _spriteBatch.Draw(DistrictTileMap, tile, DistrictRects[b.Structures.Count > 1 ? "manybuildings" : b.Structures.Count == 1 ? "buildings" : "emptyplains"], Color.White);
                if (b == me.Block)
                {
                    _spriteBatch.Draw(Tiles96, tile, TileRects96["cursor"], Color.LimeGreen);
                }
                else if (b.Architects.Any(a => !party.Architects.Contains(a)))
                {
                    _spriteBatch.Draw(ExclamationT, tile, Color.Red);
                }
            }
            if (KeyDirections.ContainsValue(me.CurrentlyMovingPlace))
            {
                _spriteBatch.DrawString(BabyShibafont, $"Moving {me.CurrentlyMovingPlace}: halfway to the next block", new Vector2(DistrictMapX + 7 * DistrictBlockSize + 10, DistrictMapY), Color.LightGreen);
            }

            _spriteBatch.Draw(me.Room != null ? MoveMapInStructureT : MoveMapFrameT, new Rectangle(820, 655, 270, 220), Color.White);
            foreach (var (shortName, point) in DPad)
            {
                Rectangle button = new Rectangle(point.X - 30, point.Y - 30, 60, 60);
                _spriteBatch.Draw(GuideT, button, button.Contains(ScaledMouse) ? Color.LightGray : Color.DarkGray);
                DrawCenteredTextAtPosition(_spriteBatch, shortName, point.X, point.Y, BabyShibafont, Color.White);
            }
        }
    }
}
