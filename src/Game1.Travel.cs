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
        /// Hours that pass on the travel map: to cross one region, to stop and gather, to assemble a
        /// raft, to search a region, and to wait a week or a month (28 days, a twelfth of the
        /// 336-day year that Quest counts in cycles).
        /// </summary>
        private const int HoursPerRegion = 4, HoursToGather = 8, HoursToAssembleRaft = 4, HoursToHunt = 24, HoursPerWeek = 7 * 24, HoursPerMonth = 28 * 24;

        /// <summary>
        /// Logs a raft takes; one chance in EncounterOdds, whenever time passes, that something on
        /// the move comes within two regions of the party; the hex radius an ethereal rupture
        /// tears apart.
        /// </summary>
        private const int LogsPerRaft = 4, EncounterOdds = 6, RuptureRadius = 10;

        /// <summary>
        /// The zoomed travel map: a segment of ZoomSegment × ZoomSegment regions around the cursor,
        /// drawn ZoomScale times larger and clipped to ZoomRadius regions.
        /// </summary>
        private const int ZoomSegment = 19, ZoomRadius = 7;
        private const float ZoomScale = 8f;

        /// <summary>
        /// What each gathering option of biomeGatheringOptions yields: the object type, and the
        /// type (or name) of the world material it is made of.
        /// </summary>
        private static readonly Dictionary<string, (string type, string material)> GatheredGoods = new()
        {
            { "Wood", ("log", "wood") }, { "Stone", ("stone", "stone") }, { "Metal", ("ore", "metal") },
            { "Ice", ("cube", "ice") }, { "Sand", ("pile", "sand") }, { "Fiber", ("bunch", "fiber") },
        };

        /// <summary>
        /// What the party sees of a disturbance (a Unit) of each type, and what comes of
        /// approaching it; a type not listed reads as a band.
        /// </summary>
        private static readonly Dictionary<string, (string sighting, string outcome)> Disturbances = new()
        {
            { "traveler", ("A lone traveler walks the road ahead.", "The traveler shares the news of the road and goes on.") },
            { "colossal", ("The ground shakes: something colossal moves across the land ahead.", "The colossal takes no notice of you and lumbers on.") },
            { "band", ("A band of strangers is camped ahead.", "The strangers eye you warily, then break camp and move on.") },
        };

        /// <summary>The party the player moves on the map.</summary>
        private static Party TravelParty => GameWorld.GamePlayerAssociation.ActiveParty;

        /// <summary>The region under the party's map cursor.</summary>
        private static Region CursorRegion => GameWorld.WorldMap[TravelParty.MapCursorX + TravelParty.MapCursorZ * GameWorld.Width];

        /// <summary>
        /// The world map (travelmenu), its actions, the exposition of what the party comes upon,
        /// and the choice of a target for an ethereal rupture (triggerrupture).
        /// </summary>
        partial void RegisterTravel()
        {
            StateUpdates["travelmenu"] = UpdateTravelMenu;
            StateUpdates["triggerrupture"] = UpdateRuptureTarget;
            StateUpdates["exposition"] = () =>
            {
                bool choice = StructureExposition || StoredEvent != null;
                ContinueButton.InvisibleLock = choice;
                ApproachCautiously.InvisibleLock = AvoidTheEncounter.InvisibleLock = !choice;
            };
            StateDraws["travelmenu"] = DrawTravelMap;
            StateDraws["triggerrupture"] = () =>
            {
                Drawer.DrawTiles();
                DrawCenteredText(_spriteBatch, "Choose where the ethereal rupture strikes: Enter to confirm, Escape to cancel.", 20, BabyShibafont, Color.Violet);
            };
            StateDraws["exposition"] = () =>
            {
                if (Exposition.Count > 0)
                {
                    DrawCenteredText(_spriteBatch, Exposition[0].Data, 700, BabyShibafont, Exposition[0].Color);
                }
            };

            ButtonActions[ZoomOut] = () => ZoomOnMap = !ZoomOnMap;
            ButtonActions[DistrictSwitchU] = () => SwitchMapDistrict(-1);
            ButtonActions[DistrictSwitchD] = () => SwitchMapDistrict(1);
            ButtonActions[TravelMessageOK] = () => LargeTravelMessage = null;
            ButtonActions[StopAndGather] = Gather;
            ButtonActions[HuntUnknownLocations] = HuntHiddenLocation;
            ButtonActions[AssembleRaft] = AssembleRaftFromLogs;
            ButtonActions[WaitOneWeek] = () => TravelAct(HoursPerWeek, "A week passes.");
            ButtonActions[WaitOneMonth] = () => TravelAct(HoursPerMonth, "A month passes.");
            ButtonActions[WaitForPlanActive] = AwaitPlan;
            ButtonActions[VisitThisLocation] = Visit;
            ButtonActions[ApproachDisturbance] = () =>
            {
                Exposition = new List<TextStorage> { new TextStorage(DisturbanceText(StoredEvent).sighting, Color.White, new List<Entity>()) };
                StructureExposition = false;
                SwitchState("exposition");
            };
            ButtonActions[ApproachCautiously] = Approach;
            ButtonActions[AvoidTheEncounter] = () =>
            {
                StructureExposition = false;
                Exposition.Clear();
                LastTravelActMsg = "You keep your distance.";
                SwitchState("travelmenu");
            };
            ButtonActions[ContinueButton] = () =>
            {
                Exposition.RemoveAt(0);
                if (Exposition.Count == 0)
                {
                    SwitchState(LastLoadedDistrict?.IsLoaded == true ? "partyturn" : "travelmenu");
                }
            };
        }

        /// <summary>
        /// Keeps the map blinking and the OK of a large message shown while there is one; until it
        /// is dismissed the party stays put. Otherwise a direction key or a click on a
        /// neighbouring region moves the party there.
        /// </summary>
        private void UpdateTravelMenu()
        {
            FlashTick = (FlashTick + 1) % 100;
            TravelMessageOK.InvisibleLock = LargeTravelMessage == null;
            if (LargeTravelMessage == null && MapStep() is (int dx, int dz))
            {
                TravelTo(TravelParty.MapCursorX + dx, TravelParty.MapCursorZ + dz);
            }
        }

        /// <summary>
        /// The step the player asks of the map cursor this frame: the offset of a direction key
        /// (directionOffsets), or of a click on a region one hex from the cursor (and on no
        /// button); null when there is none.
        /// </summary>
        private (int, int)? MapStep()
        {
            foreach (Keys key in KeysNewlyPressed)
            {
                if (directionOffsets.TryGetValue(key, out var offset))
                {
                    return offset;
                }
            }
            if (!Clicked() || Buttons.Any(b => b.IsActive(GameState) && b.Hitbox.Contains(ScaledMouse)))
            {
                return null;
            }
            Party party = TravelParty;
            foreach (var (dx, dz) in directionOffsets.Values.Distinct())
            {
                if (CheckSpatialRelation(party.MapCursorX, party.MapCursorZ, party.MapCursorX + dx, party.MapCursorZ + dz, 1, true) && MapTileRect(party.MapCursorX + dx, party.MapCursorZ + dz).Contains(ScaledMouse))
                {
                    return (dx, dz);
                }
            }
            return null;
        }

        /// <summary>
        /// Where DrawTiles draws region (x, z): on the whole map, or on the zoomed segment around
        /// the cursor.
        /// </summary>
        private Rectangle MapTileRect(int x, int z)
        {
            Party party = TravelParty;
            bool zoomed = ZoomOnMap && GameState == "travelmenu";
            float scale = zoomed ? ZoomScale : 1f;
            int xStep = (int)(TileXDistance * scale), zStep = (int)(TileZDistance * scale);
            int originX = zoomed ? RegionXMod + (ZoomSegment / 2 - 2 - party.MapCursorX) * xStep - (party.MapCursorZ % 2 == 1 ? xStep / 2 : 0) : RegionXMod;
            int originZ = zoomed ? RegionYMod + (ZoomSegment / 2 - 2 - party.MapCursorZ) * zStep : RegionYMod;
            return new Rectangle(originX + x * xStep + (z % 2 == 1 ? xStep / 2 : 0), originZ + z * zStep, (int)(TileSize * scale), (int)(TileSize * scale));
        }

        /// <summary>
        /// Moves the party to region (x, z) if the land allows: not off the map, not into the void,
        /// and onto the ocean only with a raft. The party sees the regions around it and the
        /// settlements on them, and a marked region it reaches stops blinking.
        /// </summary>
        private static void TravelTo(int x, int z)
        {
            if (x < 0 || z < 0 || x >= GameWorld.Width || z >= GameWorld.Length)
            {
                return;
            }
            Region region = GameWorld.WorldMap[x + z * GameWorld.Width];
            if (region.Biome == "void")
            {
                LastTravelActMsg = "Nothing lies that way.";
                return;
            }
            if (region.Biome == "ocean" && !TravelParty.Architects.Any(a => a.Inventory.Any(o => o.Type == "raft")))
            {
                LastTravelActMsg = "You need a raft to cross the ocean.";
                return;
            }
            Party party = TravelParty;
            party.MapCursorX = x;
            party.MapCursorZ = z;
            party.MapCursorDistrict = 0;
            party.CurrentlyMarkedRegions.Remove(region);
            foreach (Region seen in GameWorld.WorldMap.Where(r => Math.Abs(r.X - x) <= 1 && Math.Abs(r.Z - z) <= 1 && CheckSpatialRelation(x, z, r.X, r.Z, 1, true)))
            {
                seen.Explored = true;
                if (seen.Location != null && GameWorld.SettlementTypes.Contains(seen.Location.Type))
                {
                    seen.Location.Explored = true;
                }
            }
            TravelAct(HoursPerRegion, $"You travel for {HoursPerRegion} hours and reach the {region.Biome}.");
        }

        /// <summary>
        /// An act on the map that takes the given hours: they pass, the act is reported, and the
        /// action buttons follow what the party's region now offers.
        /// </summary>
        private static void TravelAct(int hours, string message)
        {
            PassTime(hours);
            LastTravelActMsg = message;
            UpdateTravelButtons();
        }

        /// <summary>
        /// Lets hours pass on the world map (ten cycles make a second). Quests that became obsolete
        /// meanwhile are dissolved, as UpdateNonPlayerWorld does in a district. Now and then
        /// something on the move (EncounterOdds) shows up within two regions of the party, as an
        /// alert on the map; one on the party's own region is the disturbance it may approach.
        /// </summary>
        private static void PassTime(int hours)
        {
            GameWorld.Cycle += hours * 36000.0;
            foreach (Objective o in TravelParty.ActiveObjectives.ToList())
            {
                var obsolete = o.ParentQuest.Obsolete();
                if (obsolete.Item1)
                {
                    o.ParentQuest.Dissolve(obsolete.Item2);
                }
            }

            Party party = TravelParty;
            Random rnd = GameWorld.rnd;
            int x = party.MapCursorX + rnd.Next(-2, 3), z = party.MapCursorZ + rnd.Next(-2, 3);
            if (rnd.Next(EncounterOdds) == 0 && x >= 0 && z >= 0 && x < GameWorld.Width && z < GameWorld.Length && CheckSpatialRelation(party.MapCursorX, party.MapCursorZ, x, z, 2, true))
            {
                List<string> kinds = Disturbances.Keys.ToList();
                Entity faction = GameWorld.AllFactions.Count > 0 ? GameWorld.AllFactions[rnd.Next(GameWorld.AllFactions.Count)] : null;
                GameWorld.WorldMap[x + z * GameWorld.Width].Units.Add(new Unit { Type = kinds[rnd.Next(kinds.Count)], AssignedFaction = faction });
            }
            StoredEvent = CursorRegion.Units.FirstOrDefault(u => u != null);
            if (StoredEvent != null)
            {
                LargeTravelMessage = "Your party notices a disturbance nearby.";
            }
        }

        /// <summary>What the party sees of a disturbance, and what comes of approaching it.</summary>
        private static (string sighting, string outcome) DisturbanceText(Unit unit)
        {
            return Disturbances.TryGetValue(unit.Type ?? "", out var text) ? text : Disturbances["band"];
        }

        /// <summary>
        /// Every living party member gathers one of each thing the region's biome offers.
        /// </summary>
        private static void Gather()
        {
            List<string> options = biomeGatheringOptions[CursorRegion.Biome];
            foreach (Architect a in TravelParty.Architects.Where(a => a.IsAlive))
            {
                foreach (string option in options)
                {
                    var (type, kind) = GatheredGoods[option];
                    List<Material> materials = GameWorld.Materials.Values.Where(m => m.Type == kind || m.Name == kind).ToList();
                    EntityList<Material> made = materials.Count > 0 ? new EntityList<Material> { materials[GameWorld.rnd.Next(materials.Count)] } : new EntityList<Material>();
                    a.Inventory.Add(new Object(a, type, made, a));
                }
            }
            TravelAct(HoursToGather, $"Your party spends {HoursToGather} hours gathering {FormatAndList(options).ToLower()}.");
        }

        /// <summary>
        /// A day's search of the region: it is then deep explored, and a location hidden on it is
        /// found.
        /// </summary>
        private static void HuntHiddenLocation()
        {
            Region region = CursorRegion;
            region.DeepExplored = true;
            bool found = region.Location != null && !region.Location.Explored;
            if (found)
            {
                region.Location.Explored = true;
            }
            TravelAct(HoursToHunt, found ? $"Your search uncovers {region.Location.Name}!" : "You search the region for a day, but find nothing hidden.");
        }

        /// <summary>
        /// Binds LogsPerRaft logs the party carries into a raft for its leader, which lets the
        /// party cross the ocean.
        /// </summary>
        private static void AssembleRaftFromLogs()
        {
            var logs = TravelParty.Architects.SelectMany(a => a.Inventory.Where(o => o.Type == "log").Select(o => (owner: a, log: o))).ToList();
            if (logs.Count < LogsPerRaft)
            {
                LastTravelActMsg = $"A raft takes {LogsPerRaft} logs, and your party carries {logs.Count}. Gather wood first.";
                return;
            }
            foreach (var (owner, log) in logs.Take(LogsPerRaft))
            {
                owner.Inventory.Remove(log);
            }
            Architect leader = TravelParty.Leader;
            leader.Inventory.Add(new Object(leader, "raft", logs[0].log.Materials, leader));
            TravelAct(HoursToAssembleRaft, "Your party binds its logs into a raft.");
        }

        /// <summary>
        /// Waits for the plan aimed at this location, whose initiators are away, to become active:
        /// within a month they come to one of its districts, unless the plan is foiled, in which
        /// case the month passes for nothing.
        /// </summary>
        private static void AwaitPlan()
        {
            Location here = CursorRegion.Location;
            Plan plan = GameWorld.AllFactions.Select(f => f.CurrentPlan).First(p => p != null && p.PlanLocation == here && !here.Districts.Any(d => d.DistrictArchitects.Any(p.PlanInitiators.Contains)));
            var (foiled, reason) = plan.Foiled();
            if (foiled)
            {
                TravelAct(HoursPerMonth, "A month passes and nothing stirs.");
                LargeTravelMessage = reason;
                return;
            }
            int days = GameWorld.rnd.Next(1, 29);
            District district = here.Districts[GameWorld.rnd.Next(here.Districts.Count)];
            foreach (Architect a in plan.PlanInitiators.Where(a => a.IsAlive && !a.Bound))
            {
                a.District?.DistrictArchitects.Remove(a);
                district.DistrictArchitects.Add(a);
                a.Location = here;
                a.District = district;
            }
            TravelAct(days * 24, $"You wait {days} days.");
            LargeTravelMessage = $"Those behind {plan.Name} arrive at {here.Name}, in {district.Name}.";
        }

        /// <summary>Chooses the next (or previous) district of the location under the cursor.</summary>
        private static void SwitchMapDistrict(int step)
        {
            int count = CursorRegion.Location.Districts.Count;
            TravelParty.MapCursorDistrict = (TravelParty.MapCursorDistrict + step + count) % count;
            UpdateTravelButtons();
        }

        /// <summary>
        /// Enters the chosen district of the location under the cursor; a menacing place is first
        /// sized up (approach or avoid).
        /// </summary>
        private void Visit()
        {
            Location here = CursorRegion.Location;
            if (MenacingStructures.Contains(here.Type))
            {
                Exposition = new List<TextStorage> { new TextStorage($"{here.Name} looms ahead. Whoever holds this {here.Type} will not welcome strangers.", Color.OrangeRed, new List<Entity> { here }) };
                StructureExposition = true;
                SwitchState("exposition");
                return;
            }
            LoadDistrict(here.Districts[TravelParty.MapCursorDistrict]);
        }

        /// <summary>
        /// Approaches what the exposition shows: the menacing place is entered; a disturbance is met
        /// and leaves its region (a traveler tells the way to the nearest place the party does not
        /// know yet), and the outcome is told.
        /// </summary>
        private void Approach()
        {
            if (StructureExposition)
            {
                StructureExposition = false;
                LoadDistrict(CursorRegion.Location.Districts[TravelParty.MapCursorDistrict]);
                return;
            }
            Region here = CursorRegion;
            var outcome = new TextStorage(DisturbanceText(StoredEvent).outcome, Color.White, new List<Entity>());
            Location told = StoredEvent.Type != "traveler" ? null : GameWorld.AllLocations.Where(l => !l.Explored).OrderBy(l => Math.Abs(l.Region.X - here.X) + Math.Abs(l.Region.Z - here.Z)).FirstOrDefault();
            if (told != null)
            {
                told.Explored = told.Region.Explored = told.Region.DeepExplored = true;
                TravelParty.CurrentlyMarkedRegions.Add(told.Region);
                outcome = new TextStorage($"The traveler tells you the way to {told.Name}. [Map Updated]", Color.Cyan, new List<Entity> { told });
            }
            here.Units.Remove(StoredEvent);
            StoredEvent = null;
            Exposition = new List<TextStorage> { outcome };
            UpdateTravelButtons();
        }

        /// <summary>
        /// Puts the party into a district: the district is loaded (the last loaded one), the party
        /// stands on an edge block, and everyone who lives there stands where they were (or on a
        /// block at random), in body and, if not yet, kitted out for their profession; they all
        /// take turns, the party first, its leader acting. The hooks of active objectives found
        /// there are loaded. The pointer messages of the party's objectives here are told before
        /// play begins.
        /// </summary>
        public void LoadDistrict(District district)
        {
            // The party leaves the room or block it stands in first (a new party stands where the
            // world's making put it): UnloadDistrict forgets that place without leaving it.
            Party party = TravelParty;
            foreach (Architect a in party.Architects)
            {
                (a.Room?.Architects ?? a.Block?.Architects)?.Remove(a);
            }
            UnloadDistrict();
            PlaceHooks(district);
            List<Block> blocks = district.DistrictMap;
            List<Architect> residents = district.DistrictArchitects.Union(ArchitectsIn(district)).Except(party.Architects).ToList();
            district.IsLoaded = true;
            LastLoadedDistrict = district;

            List<Block> edge = blocks.Where((b, i) => i < 7 || i >= 42 || i % 7 == 0 || i % 7 == 6).ToList();
            Block arrival = edge[GameWorld.rnd.Next(edge.Count)];
            foreach (Architect a in party.Architects)
            {
                (a.Location, a.District, a.Block, a.Room, a.Structure) = (district.Location, district, arrival, null, null);
                arrival.Architects.Add(a);
                a.LocationsVisited++;
            }
            LoadedArchitects = party.Architects.ToList();
            foreach (Architect a in residents)
            {
                if (!ArchitectsIn(district).Contains(a))
                {
                    if (a.Block?.District != district)
                    {
                        (a.Block, a.Room) = (blocks[GameWorld.rnd.Next(blocks.Count)], null);
                    }
                    (a.Room?.Architects ?? a.Block.Architects).Add(a);
                }
                a.PopulateSelf(true);
                if (!a.HasBeenKitted)
                {
                    a.KitOutArchitect(a.Profession);
                }
                LoadedArchitects.Add(a);
            }
            district.DistrictArchitects.RemoveAll(residents.Contains);

            var present = blocks.SelectMany(b => b.Objects.Concat(b.Structures.SelectMany(s => s.Rooms).SelectMany(r => r.Objects))).Cast<Entity>().Concat(LoadedArchitects).ToList();
            LoadedHooks = district.Location.Objectives.Where(o => o.IsActiveObjective && present.Contains(o.Hook)).Select(o => o.Hook).ToList();

            MostRecentPartyTurnArchitect = party.Leader;
            ArchitectIndex = 0;
            TicksSinceLoad = 0;
            MessagesThisLoad.Clear();
            StoredEvent = null;
            Exposition = party.ActiveObjectives.Where(o => o.IsActiveObjective && o.ObjectiveLocation == district.Location && o.PointerMessage != null).Select(o => o.PointerMessage).ToList();
            SwitchState(Exposition.Count > 0 ? "exposition" : "partyturn");
        }

        /// <summary>
        /// Takes the party out of the loaded district, back onto the travel map: everyone else there
        /// returns to the district's roster (keeping their place for the next visit), the objects
        /// destroyed meanwhile leave the world's ledger, and the hooks are unloaded.
        /// </summary>
        public static void UnloadDistrict()
        {
            District district = LastLoadedDistrict;
            if (district == null || !district.IsLoaded)
            {
                return;
            }
            Party party = TravelParty;
            foreach (Block b in district.DistrictMap)
            {
                foreach (EntityList<Architect> present in b.Structures.SelectMany(s => s.Rooms).Select(r => r.Architects).Append(b.Architects))
                {
                    district.DistrictArchitects.AddRange(present.Where(a => !party.Architects.Contains(a) && !district.DistrictArchitects.Contains(a)));
                    present.Clear();
                }
            }
            foreach (Architect a in party.Architects)
            {
                (a.Block, a.Room, a.Structure) = (null, null, null);
            }
            foreach (Object o in ObjectsToDeleteOnUnload)
            {
                GameWorld.EntityLedger.Remove(o.ID);
            }
            ObjectsToDeleteOnUnload.Clear();
            LoadedHooks.Clear();
            district.IsLoaded = false;
            LoadedArchitects = party.Architects.ToList();
            ArchitectIndex = 0;
            UpdateTravelButtons();
        }

        /// <summary>Everyone standing on the district's blocks or in their rooms.</summary>
        private static IEnumerable<Architect> ArchitectsIn(District district)
        {
            return district.DistrictMap.SelectMany(b => b.Architects.Concat(b.Structures.SelectMany(s => s.Rooms).SelectMany(r => r.Architects)));
        }

        /// <summary>
        /// Moves the map cursor to the rupture's target; Enter tears the land around it into the
        /// ethereal, Escape calls it off. Either way the cursor goes back to the party's location
        /// and play resumes there.
        /// </summary>
        private void UpdateRuptureTarget()
        {
            FlashTick = (FlashTick + 1) % 100;
            Party party = TravelParty;
            if (MapStep() is (int dx, int dz) && party.MapCursorX + dx >= 0 && party.MapCursorZ + dz >= 0 && party.MapCursorX + dx < GameWorld.Width && party.MapCursorZ + dz < GameWorld.Length)
            {
                party.MapCursorX += dx;
                party.MapCursorZ += dz;
            }
            if (KeysNewlyPressed.Contains(Keys.Enter))
            {
                foreach (Region r in GameWorld.WorldMap.Where(r => CheckSpatialRelation(party.MapCursorX, party.MapCursorZ, r.X, r.Z, RuptureRadius, true)))
                {
                    r.Biome = "ethereal";
                }
                SFX.Add(EtherealRupture);
            }
            if (KeysNewlyPressed.Contains(Keys.Enter) || KeysNewlyPressed.Contains(Keys.Escape))
            {
                party.MapCursorX = LastLoadedDistrict.Location.Region.X;
                party.MapCursorZ = LastLoadedDistrict.Location.Region.Z;
                SwitchState("partyturn");
            }
        }

        /// <summary>
        /// The travel screen: the whole map (with what the hovered region holds, if the party knows
        /// it) or the zoomed segment around the cursor, the last act, and a large message over it
        /// until OK.
        /// </summary>
        private void DrawTravelMap()
        {
            Party party = TravelParty;
            if (ZoomOnMap)
            {
                Drawer.DrawTiles(party.MapCursorX, party.MapCursorZ, ZoomSegment, ZoomSegment, ZoomScale, ZoomRadius, true);
            }
            else
            {
                Drawer.DrawTiles();
                Region hovered = GameWorld.WorldMap.FirstOrDefault(r => r.BoundingBox().Contains(ScaledMouse));
                if (hovered != null && hovered.Explored && (hovered.Location == null || hovered.Location.Explored))
                {
                    Drawer.DrawX = 1900;
                    Drawer.DrawY = 40;
                    Drawer.DrawRegionInfo();
                }
            }
            _spriteBatch.DrawString(BabyShibafont, LastTravelActMsg, new Vector2(RegionXMod, 1380), Color.White);
            DrawIntrigue();
            if (LargeTravelMessage != null)
            {
                _spriteBatch.Draw(whiteRect, new Rectangle(580, 700, 1400, 280), new Color(0, 0, 0, 230));
                DrawCenteredText(_spriteBatch, LargeTravelMessage, 780, BabyShibafont, Color.White);
            }
        }
    }
}
