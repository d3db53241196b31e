using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        /// <summary>The left edge of the ascendant screen's panel, right of the map.</summary>
        private const int PanelX = 1760;

        /// <summary>
        /// Ascendant mode: the player guides the government of a nation from above the map. Its
        /// members are the associates, its groups and those formed in its settlements are the
        /// parties, and the apprentices of its capital fill the stockpile (Resources). A cursor
        /// moves over the map; a party at the cursor, or one of its architects, is selected and
        /// given goods from the stockpile or relieved of goods; and the years pass.
        /// </summary>
        partial void RegisterAscendant()
        {
            Action chooseAscendant = ButtonActions[AscendantButton];
            ButtonActions[AscendantButton] = () =>
            {
                if (StartAscendant())
                {
                    chooseAscendant();
                }
            };
            StateUpdates["ascendant"] = UpdateAscendant;
            StateDraws["ascendant"] = DrawAscendant;
        }

        /// <summary>
        /// The groups a nation's government fields as parties: its own satellite groups and those
        /// formed in the settlements it governs.
        /// </summary>
        private static List<Group> AscendantGroups(Nation nation)
        {
            return GameWorld.Groups.Where(g => g.Architects.Count > 0 && (((Faction)nation.Capitol.Government).SatelliteGroups.Contains(g) || g.TradeRoute[0].Government == nation.Capitol.Government)).ToList();
        }

        /// <summary>
        /// The nation whose government the association's associates serve.
        /// </summary>
        private static Nation AssociationNation()
        {
            return GameWorld.WorldMap.Select(r => r.Owner).FirstOrDefault(n => n != null && GameWorld.GamePlayerAssociation.Associates.Any(a => a.AssignedFaction == n.Capitol.Government));
        }

        /// <summary>
        /// Makes the association of a nation drawn at random from those whose government has
        /// living members and fields a party: its members are the associates, each of its groups a
        /// party (following the group's members, led by the group's leader), the first party the
        /// active one. The nation's lands are known, the cursor rests on its capital, and the
        /// capital's apprentices stock the stockpile. False when no nation can be led.
        /// </summary>
        private bool StartAscendant()
        {
            List<Nation> nations = GameWorld.WorldMap.Select(r => r.Owner).Where(n => n != null && n.Capitol.Government is Faction f && f.Type == "government").Distinct()
                .Where(n => AscendantGroups(n).Count > 0 && GameWorld.AllHistoricalArchitects.Any(a => a.IsAlive && a.AssignedFaction == n.Capitol.Government)).ToList();
            if (nations.Count == 0)
            {
                return false;
            }
            Nation nation = nations[GameWorld.rnd.Next(nations.Count)];
            var association = new PlayerAssociation { AscendantX = nation.Capitol.Region.X, AscendantZ = nation.Capitol.Region.Z };
            association.Associates.AddRange(GameWorld.AllHistoricalArchitects.Where(a => a.IsAlive && a.AssignedFaction == nation.Capitol.Government));
            foreach (Group g in AscendantGroups(nation))
            {
                Party party = new Party { Name = CapitalizeWords(g.Leader.ReferredToNames[0]) + "'s party", Architects = g.Architects, Leader = g.Leader, originalLeader = g.Leader, MapCursorX = g.Leader.Location.Region.X, MapCursorZ = g.Leader.Location.Region.Z };
                party.AddReferredToName(party.Name);
                association.Parties.Add(party);
                g.Leader.Location.Explored = g.Leader.Location.Region.Explored = true;
            }
            association.ActiveParty = association.Parties[0];
            GameWorld.GamePlayerAssociation = association;
            foreach (Region r in GameWorld.WorldMap.Where(r => r.Owner == nation))
            {
                r.Explored = true;
                if (r.Location != null)
                {
                    r.Location.Explored = true;
                }
            }
            ApprenticeItemChance(nation);
            FollowActiveParty();
            AscendantCursor = 0;
            Announcements.Clear();
            MakeObservation($"You guide {nation.Capitol.Government.Name} from {nation.Capitol.Name}; its apprentices fill your stockpile.", Color.LightGreen, new List<Entity> { nation.Capitol.Government, nation.Capitol });
            return true;
        }

        /// <summary>
        /// The first member of the active party stands for the association where the draw helpers
        /// ask for the acting architect.
        /// </summary>
        private static void FollowActiveParty()
        {
            MostRecentPartyTurnArchitect = GameWorld.GamePlayerAssociation.ActiveParty.Architects[0];
            LoadedArchitects = new List<Architect>(GameWorld.GamePlayerAssociation.ActiveParty.Architects);
            ArchitectIndex = 0;
        }

        /// <summary>
        /// The parties at the cursor (where their leaders stand), each followed by its architects.
        /// </summary>
        private void ListAscendantLedger()
        {
            PlayerAssociation association = GameWorld.GamePlayerAssociation;
            AscendantEntityLedger.Clear();
            foreach (Party p in association.Parties.Where(p => p.Leader.Location != null && p.Leader.Location.Region.X == association.AscendantX && p.Leader.Location.Region.Z == association.AscendantZ))
            {
                AscendantEntityLedger.Add(p);
                AscendantEntityLedger.AddRange(p.Architects);
            }
        }

        /// <summary>
        /// The rows of the stockpile and of what the selected architect carries.
        /// </summary>
        private void ListAscendantItems()
        {
            StructuredStorageList = SortPreservingIndentedGroups(CondenseAndStructureList(GameWorld.GamePlayerAssociation.Resources, SplitMode));
            StructuredArchitectItemList = SortPreservingIndentedGroups(CondenseAndStructureList(CurrentlySelectedAscendantArchitect.Inventory, SplitMode));
            StorageCursor = Math.Clamp(StorageCursor, 0, Math.Max(0, StructuredStorageList.Count - 1));
            ArchitectItemCursor = Math.Clamp(ArchitectItemCursor, 0, Math.Max(0, StructuredArchitectItemList.Count - 1));
        }

        /// <summary>
        /// A selection whose party is gone (a loaded world, a party lost over the years) is let go.
        /// On the main view the cursor moves with the direction keys or a click on a region, Up and
        /// Down go through the parties and architects there and Enter selects one; G gives it goods
        /// of the stockpile, T takes its goods, Space lets a year pass and Escape opens the
        /// settings (and saving). Giving or taking, Up and Down (CTRL + / - a page) go through the
        /// goods, Enter moves one and X goes back.
        /// </summary>
        private void UpdateAscendant()
        {
            FlashTick = (FlashTick + 1) % 100;
            PlayerAssociation association = GameWorld.GamePlayerAssociation;
            if (CurrentlySelectedAscendantParty != null && !(association.Parties.Contains(CurrentlySelectedAscendantParty) && CurrentlySelectedAscendantParty.Architects.Contains(CurrentlySelectedAscendantArchitect)))
            {
                CurrentlySelectedAscendantParty = null;
                CurrentlySelectedAscendantArchitect = null;
                AscendantState = "main";
            }
            if (AscendantState != "main")
            {
                UpdateAscendantItems();
                return;
            }
            Keys step = KeysNewlyPressed.FirstOrDefault(directionOffsets.ContainsKey);
            Region clicked = Clicked() && !Buttons.Any(b => b.IsActive(GameState) && b.Hitbox.Contains(ScaledMouse)) ? GameWorld.WorldMap.FirstOrDefault(r => r.BoundingBox().Contains(ScaledMouse)) : null;
            (int x, int z) = directionOffsets.TryGetValue(step, out var offset) ? (association.AscendantX + offset.Item1, association.AscendantZ + offset.Item2) : clicked != null ? (clicked.X, clicked.Z) : (association.AscendantX, association.AscendantZ);
            if ((x, z) != (association.AscendantX, association.AscendantZ) && x >= 0 && z >= 0 && x < GameWorld.Width && z < GameWorld.Length)
            {
                (association.AscendantX, association.AscendantZ) = (x, z);
                AscendantCursor = 0;
            }
            ListAscendantLedger();
            AscendantCursor = Math.Clamp(AscendantCursor + (KeysNewlyPressed.Contains(Keys.Down) ? 1 : 0) - (KeysNewlyPressed.Contains(Keys.Up) ? 1 : 0), 0, Math.Max(0, AscendantEntityLedger.Count - 1));
            if (KeysNewlyPressed.Contains(Keys.Enter) && AscendantEntityLedger.Count > 0)
            {
                Entity chosen = AscendantEntityLedger[AscendantCursor];
                CurrentlySelectedAscendantParty = chosen as Party ?? association.Parties.First(p => p.Architects.Contains(chosen));
                CurrentlySelectedAscendantArchitect = chosen as Architect ?? CurrentlySelectedAscendantParty.Leader;
            }
            foreach (Keys key in KeysNewlyPressed.Where(k => k == Keys.G || k == Keys.T))
            {
                if (CurrentlySelectedAscendantArchitect == null)
                {
                    MakeObservation("Select a party or one of its architects first: Up, Down and Enter at the cursor.", Color.Yellow, new List<Entity>());
                    continue;
                }
                AscendantState = key == Keys.G ? "giveitems" : "takeitems";
                StorageCursor = ArchitectItemCursor = 0;
                ListAscendantItems();
            }
            if (KeysNewlyPressed.Contains(Keys.Space))
            {
                PassAscendantYear();
            }
            else if (KeysNewlyPressed.Contains(Keys.Escape))
            {
                LastStoredGameStateForMenu = GameState;
                SwitchState("optionsmenu");
            }
        }

        /// <summary>
        /// Giving (from the stockpile to the selected architect) or taking (from the architect to
        /// the stockpile): the good under the cursor leaves its container, or the list it lies in.
        /// </summary>
        private void UpdateAscendantItems()
        {
            if (KeysNewlyPressed.Contains(Keys.X))
            {
                AscendantState = "main";
                return;
            }
            bool give = AscendantState == "giveitems";
            var list = give ? StructuredStorageList : StructuredArchitectItemList;
            bool ctrl = Keyboard.GetState().IsKeyDown(Keys.LeftControl) || Keyboard.GetState().IsKeyDown(Keys.RightControl);
            int step = (KeysNewlyPressed.Contains(Keys.Down) ? 1 : 0) - (KeysNewlyPressed.Contains(Keys.Up) ? 1 : 0)
                + (ctrl ? InventoryItemsPerPage * (KeysNewlyPressed.Count(k => k == Keys.OemPlus || k == Keys.Add) - KeysNewlyPressed.Count(k => k == Keys.OemMinus || k == Keys.Subtract)) : 0);
            int cursor = Math.Clamp((give ? StorageCursor : ArchitectItemCursor) + step, 0, Math.Max(0, list.Count - 1));
            (StorageCursor, ArchitectItemCursor) = give ? (cursor, ArchitectItemCursor) : (StorageCursor, cursor);
            if (!KeysNewlyPressed.Contains(Keys.Enter) || list.Count == 0)
            {
                return;
            }
            Architect a = CurrentlySelectedAscendantArchitect;
            List<Object> stockpile = GameWorld.GamePlayerAssociation.Resources;
            Object o = list[cursor].Item5;
            Object container = give ? GetOpenContainingObject(cursor) : FindOpenContainingObject(cursor, StructuredArchitectItemList);
            (container?.ContainedObjects ?? (give ? stockpile : a.Inventory)).Remove(o);
            (give ? a.Inventory : stockpile).Add(o);
            o.Owner = give ? a : null;
            MakeObservation(give ? $"{a.Name} receives {o.ReferredToNames[0]} from the stockpile." : $"{a.Name} sends {o.ReferredToNames[0]} to the stockpile.", Color.LightGreen, new List<Entity> { a, o });
            ListAscendantItems();
        }

        /// <summary>
        /// A year of the world's history passes and its events are told. Parties follow their
        /// groups: one whose members are all gone is lost, and one whose leader is gone follows its
        /// first member. With no party left the association collapses; otherwise the capital's
        /// apprentices send their goods to the stockpile while the nation stands.
        /// </summary>
        private void PassAscendantYear()
        {
            PlayerAssociation association = GameWorld.GamePlayerAssociation;
            int firstEvent = GameWorld.HistoricalEvents.Count;
            WorldGenerator.PassYear(GameWorld);
            foreach (Event e in GameWorld.HistoricalEvents.Skip(firstEvent))
            {
                MakeObservation(e.EventData, e.Significant ? Color.Gold : Color.LightGray, e.Entities);
            }
            association.Parties.RemoveAll(p => p.Architects.Count == 0);
            if (association.Parties.Count == 0)
            {
                AssocCollapseReason = "Every party of the association has been lost.";
                GameWorld.GamePlayerAssociation = null;
                GameState = "associationcollapse";
                return;
            }
            foreach (Party p in association.Parties.Where(p => !p.Architects.Contains(p.Leader)))
            {
                p.Leader = p.Architects[0];
            }
            if (!association.Parties.Contains(association.ActiveParty))
            {
                association.ActiveParty = association.Parties[0];
            }
            FollowActiveParty();
            Nation nation = AssociationNation();
            if (nation != null)
            {
                ApprenticeItemChance(nation);
            }
        }

        /// <summary>
        /// The map with the association's lands, parties and cursor, the log, what the hovered
        /// region holds, and on the right the year, the stockpile and what is at the cursor, or
        /// the goods being given or taken.
        /// </summary>
        private void DrawAscendant()
        {
            PlayerAssociation association = GameWorld.GamePlayerAssociation;
            Drawer.DrawTiles();
            Drawer.DrawAnnouncements();
            Region hovered = GameWorld.WorldMap.FirstOrDefault(r => r.BoundingBox().Contains(ScaledMouse));
            if (hovered != null && hovered.Explored && (hovered.Location == null || hovered.Location.Explored))
            {
                Drawer.DrawX = PanelX;
                Drawer.DrawY = 40;
                Drawer.DrawRegionInfo();
            }
            int y = 380;
            void Line(string text, Color color)
            {
                _spriteBatch.DrawString(BabyShibafont, text, new Vector2(PanelX, y), color);
                y += 30;
            }
            Region here = GameWorld.WorldMap[association.AscendantX + association.AscendantZ * GameWorld.Width];
            Line($"Year {WorldGenerator.Year(GameWorld)}. The stockpile holds {association.Resources.Count} goods.", Color.White);
            Line(!here.Explored ? "Unknown land" : here.Location != null && here.Location.Explored ? $"{here.Location.Name}, a {here.Location.Type} on the {here.Biome}" : Capitalize(here.Biome), Color.LightGray);
            Architect selected = CurrentlySelectedAscendantArchitect;
            Line(selected == null ? "Nothing selected." : $"Selected: {selected.Name} of {CurrentlySelectedAscendantParty.Name}", Color.Gold);
            y += 20;
            if (AscendantState != "main")
            {
                bool give = AscendantState == "giveitems";
                Line(give ? $"The stockpile, to give to {selected.Name}" : $"What {selected.Name} carries", Color.White);
                int cursor = give ? StorageCursor : ArchitectItemCursor;
                Drawer.ShowChronicleObjectPage(_spriteBatch, give ? StructuredStorageList : StructuredArchitectItemList, new Vector2(PanelX, y), BabyShibafont, cursor / InventoryItemsPerPage, InventoryItemsPerPage, cursor);
                return;
            }
            if (AscendantEntityLedger.Count == 0)
            {
                Line("No party of the association is here.", Color.Gray);
            }
            for (int i = 0; i < AscendantEntityLedger.Count; i++)
            {
                Entity e = AscendantEntityLedger[i];
                string row = e is Party p ? $"{p.Name} ({p.Architects.Count})" : $"    {e.Name}, {((Architect)e).Race.Name} {((Architect)e).Profession}";
                Line((i == AscendantCursor ? "> " : "  ") + row, e == selected || e == CurrentlySelectedAscendantParty ? Color.Gold : Color.White);
            }
            y += 20;
            foreach (string help in new[] { "[QWEADZXC] or a click: move the cursor", "[Up] [Down] [Enter]: select a party or architect here", "[G] give goods   [T] take goods", "[Space] let a year pass   [Esc] settings and saving" })
            {
                Line(help, Color.Gray);
            }
        }
    }
}
