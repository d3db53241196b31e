/*
 * Drives new-game setup and world generation through Game1's static settings, its ButtonActions
 * table and the shared fixture's game loop. Screen tests press buttons, then advance frames with
 * StepUntil until GameState reaches a target. Other tests call WorldGenerator directly and check
 * determinism or the invariants that drawing, commands and saving read. Every Game1 setting is
 * static, so each test runs inside WithSmallWorlds, which snapshots the world settings and
 * restores them afterwards.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Lightrealm;
using Microsoft.Xna.Framework;
using Xunit;

namespace Lightrealm.Tests
{
    /// <summary>
    /// The "game" collection makes xUnit run these tests one at a time with PlayTests and
    /// QuestTests, which mutate the same static Game1 state.
    /// </summary>
    [Collection("game")]
    public class NewGameTests
    {
        /// <summary>
        /// Supplied by xUnit for the collection; its Game is the live instance whose RunOneFrame
        /// advances states and fills hitbox tables.
        /// </summary>
        private readonly GameFixture fixture;

        public NewGameTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Runs a test on small worlds and puts the world settings back afterwards.
        /// </summary>
        private static void WithSmallWorlds(System.Action test)
        {
            // Snapshots all nine settings as one tuple so the finally block can restore them even
            // when an assertion inside the test throws.
            var saved = (Game1.CurrentlySelectedWorldAge, Game1.CurrentlySelectedGrievanceType, Game1.NumberOfCivilizations, Game1.ProsperityMultiplier, Game1.UseSideQuests, Game1.CurrentlySelectedWorldWidth, Game1.CurrentlySelectedWorldLength, Game1.CurrentlySelectedWorldSize, Game1.SeedPrompt);
            // Actions that need other sizes or civilization counts override these inside the test,
            // and the finally restores them too.
            Game1.CurrentlySelectedWorldWidth = Game1.CurrentlySelectedWorldLength = 24;
            Game1.NumberOfCivilizations = 4;
            try
            {
                test();
            }
            finally
            {
                (Game1.CurrentlySelectedWorldAge, Game1.CurrentlySelectedGrievanceType, Game1.NumberOfCivilizations, Game1.ProsperityMultiplier, Game1.UseSideQuests, Game1.CurrentlySelectedWorldWidth, Game1.CurrentlySelectedWorldLength, Game1.CurrentlySelectedWorldSize, Game1.SeedPrompt) = saved;
                // The side-quest button's label is not in the snapshot, so it is rebuilt from the
                // restored flag; otherwise a test that toggled it would leave the label showing
                // the wrong state.
                Game1.SideQuests.Text = Game1.UseSideQuests ? "[X]" : "[ ]";
            }
        }

        private void StepUntil(string state)
        {
            // Bounded at 400 frames so a state that is never reached fails the assert below
            // instead of hanging the run.
            for (int i = 0; i < 400 && Game1.GameState != state; i++)
            {
                fixture.Game.RunOneFrame();
            }
            Assert.Equal(state, Game1.GameState);
        }

        [Fact]
        public void NewGameGoesFromTheSettingsThroughHistoryToAGameMode()
        {
            WithSmallWorlds(() =>
            {
                Game1.GameState = "worldgenscreen";
                // Ten presses push the age to its floor of 25 (the range test shows the floor), so
                // history runs 25 years, as asserted below.
                for (int i = 0; i < 10; i++) Game1.ButtonActions[Game1.DecreaseContinentAge]();
                Game1.SeedPrompt = "1234";
                // Starting only queues the switch: StateToSwitchTo is "generatehistory" while the
                // world is still at year 0.
                Game1.ButtonActions[Game1.StartGeneration]();
                Assert.Equal(("generatehistory", 0), (Game1.StateToSwitchTo, WorldGenerator.Year(Game1.GameWorld)));
                Assert.StartsWith("The Continent of ", Game1.GameWorld.Name);
                StepUntil("choosegamemode");
                Assert.Equal(25, WorldGenerator.Year(Game1.GameWorld));
                // Year is whole years of Cycle, so 25 years means exactly 25 × CyclesPerYear
                // cycles.
                Assert.Equal(25 * WorldGenerator.CyclesPerYear, Game1.GameWorld.Cycle);

                Game1.ButtonActions[Game1.ChronicleButton]();
                StepUntil("choosepreferences");
                Assert.Equal("chronicle", Game1.GameWorld.GameMode);
                // Passing a quarter century queues another history run on the same world.
                Game1.ButtonActions[Game1.PassQuarterCentury]();
                Assert.Equal("generatehistory", Game1.StateToSwitchTo);
                // GameState is already "choosepreferences" before the queued switch happens, so
                // StepUntil would return at once; this loop also waits for the pending switch to
                // clear.
                for (int i = 0; i < 400 && (Game1.StateToSwitchTo != "" || Game1.GameState != "choosepreferences"); i++) fixture.Game.RunOneFrame();
                // 25 years from generation plus 25 more gives year 50.
                Assert.Equal(("choosepreferences", 50), (Game1.GameState, WorldGenerator.Year(Game1.GameWorld)));

                // Returning to the mode screen by hand tries the other mode on the same world.
                Game1.GameState = "choosegamemode";
                Game1.ButtonActions[Game1.AscendantButton]();
                Assert.Equal(("ascendant", "main", "ascendant"), (Game1.GameWorld.GameMode, Game1.AscendantState, Game1.StateToSwitchTo));
                // Clears the pending switch and parks on the main screen so the next test does not
                // start inside ascendant mode.
                Game1.StateToSwitchTo = "";
                Game1.GameState = "mainscreen";
            });
        }

        [Fact]
        public void StopGenerationEarlyEndsHistoryWhereItIs()
        {
            WithSmallWorlds(() =>
            {
                Game1.GameState = "worldgenscreen";
                // The age is left at its current value here, which is above the year where history
                // is stopped.
                Game1.ButtonActions[Game1.StartGeneration]();
                StepUntil("generatehistory");
                Game1.ButtonActions[Game1.StopGenEarly]();
                // The year is read straight after stopping; the next assert shows that later
                // frames do not advance it.
                int year = WorldGenerator.Year(Game1.GameWorld);
                StepUntil("choosegamemode");
                Assert.True(year < Game1.CurrentlySelectedWorldAge);
                Assert.Equal(year, WorldGenerator.Year(Game1.GameWorld));
                Game1.GameState = "mainscreen";
            });
        }

        [Fact]
        public void WorldSettingsStayInTheirRangesAndTheSeedIsTyped()
        {
            WithSmallWorlds(() =>
            {
                var buttons = new[] { Game1.DecreaseContinentAge, Game1.CalamitySelectionDown, Game1.NumberOfCivsDown, Game1.ProsperityDown, Game1.SizeDown };
                // Fifty presses each is more than any range needs, so every setting ends clamped
                // at its floor.
                foreach (Button b in buttons) for (int i = 0; i < 50; i++) Game1.ButtonActions[b]();
                // Floors: age 25, calamity 0, one civilization, prosperity 0.25, size 0, which
                // sets both width and length to 64.
                Assert.Equal((25, 0, 1, 0.25, 0, 64, 64), (Game1.CurrentlySelectedWorldAge, Game1.CurrentlySelectedGrievanceType, Game1.NumberOfCivilizations, Game1.ProsperityMultiplier, Game1.CurrentlySelectedWorldSize, Game1.CurrentlySelectedWorldWidth, Game1.CurrentlySelectedWorldLength));
                foreach (Button b in new[] { Game1.IncreaseContinentAge, Game1.CalamitySelectionUp, Game1.NumberOfCivsUp, Game1.ProsperityUp, Game1.SizeUp }) for (int i = 0; i < 50; i++) Game1.ButtonActions[b]();
                // Ceilings: age 500, the last threat type, one civilization per entry in
                // Game1.Colors, prosperity 3.0, and size 2 giving 192 by 128.
                Assert.Equal((500, Game1.ThreatTypes.Count - 1, Game1.Colors.Count, 3.0, 2, 192, 128), (Game1.CurrentlySelectedWorldAge, Game1.CurrentlySelectedGrievanceType, Game1.NumberOfCivilizations, Game1.ProsperityMultiplier, Game1.CurrentlySelectedWorldSize, Game1.CurrentlySelectedWorldWidth, Game1.CurrentlySelectedWorldLength));

                bool sideQuests = Game1.UseSideQuests;
                // The button flips the flag and rewrites its own label to match.
                Game1.ButtonActions[Game1.SideQuests]();
                Assert.Equal((!sideQuests, sideQuests ? "[ ]" : "[X]"), (Game1.UseSideQuests, Game1.SideQuests.Text));

                // A twelve-character seed does not grow when a digit key arrives, while "abc"
                // takes the 3, so typing stops at twelve characters.
                Game1.SeedPrompt = "123456789012";
                fixture.Game.KeysNewlyPressed = new List<Microsoft.Xna.Framework.Input.Keys> { Microsoft.Xna.Framework.Input.Keys.D3 };
                // Calls the screen's update directly once, so it reads KeysNewlyPressed without
                // running a whole frame.
                Game1.StateUpdates["worldgenscreen"]();
                Assert.Equal("123456789012", Game1.SeedPrompt);
                Game1.SeedPrompt = "abc";
                Game1.StateUpdates["worldgenscreen"]();
                Assert.Equal("abc3", Game1.SeedPrompt);
                // Empties the key list so later frames do not keep typing into the seed.
                fixture.Game.KeysNewlyPressed = new List<Microsoft.Xna.Framework.Input.Keys>();
            });
        }

        /// <summary>A record of a world that differs when anything generated differs.</summary>
        private static string Fingerprint(World w)
        {
            // Joins the name, the first letter of each region's biome, each location's name, type
            // and population, each architect's name, profession and level, and every event's text;
            // biomes that share a first letter are not told apart.
            return string.Join("|", w.Name, string.Concat(w.WorldMap.Select(r => r.Biome[0])), string.Join(",", w.AllLocations.Select(l => l.Name + l.Type + l.TruePopulation())),
                string.Join(",", w.AllHistoricalArchitects.Select(a => a.Name + a.Profession + a.Level)), string.Join(",", w.HistoricalEvents.Select(e => e.EventData)));
        }

        [Fact]
        public void OneSeedMakesOneWorldAndOtherSettingsAnother()
        {
            WithSmallWorlds(() =>
            {
                // Ten yearly passes make the determinism check cover the yearly simulation as well
                // as generation.
                string Make(int seed)
                {
                    World w = WorldGenerator.Generate(seed);
                    for (int i = 0; i < 10; i++) WorldGenerator.PassYear(w);
                    return Fingerprint(w);
                }
                string first = Make(77);
                Assert.Equal(first, Make(77));
                // Seed 78 with the same settings must give a different world.
                Assert.NotEqual(first, Make(78));
                // These runs reuse seed 77, so the remaining differences come from prosperity and
                // then the civilization count.
                Game1.ProsperityMultiplier = 3;
                Assert.NotEqual(first, Make(77));
                Game1.ProsperityMultiplier = 1;
                Game1.NumberOfCivilizations = 2;
                Assert.NotEqual(first, Make(77));
            });
        }

        [Fact]
        public void GeneratedHistoryHoldsWhatTheRestOfTheGameReads()
        {
            WithSmallWorlds(() =>
            {
                // Picks the kidnapper threat so the generated world must contain a faction of that
                // type.
                Game1.CurrentlySelectedGrievanceType = Game1.ThreatTypes.IndexOf("kidnapper");
                Game1.UseSideQuests = true;
                Game1.CurrentlySelectedWorldWidth = Game1.CurrentlySelectedWorldLength = 20;
                World w = WorldGenerator.Generate(3);
                Assert.NotEmpty(w.Calamity);
                Assert.Contains(w.AllFactions, f => f.Type == "kidnapper");
                Assert.NotEmpty(w.AllQuests);
                // Twenty years of simulation change the world before the checks, so the rules are
                // tested after history has acted too.
                for (int i = 0; i < 20; i++) WorldGenerator.PassYear(w);

                var game = fixture.Game;
                // GetField returns null when no private instance field has this name, and GetValue
                // then throws, so a renamed field fails here.
                var rects = typeof(Game1).GetField("TileRects64", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game) as Dictionary<string, Rectangle>;
                var biomes = typeof(Game1).GetField("TileRects96", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game) as Dictionary<string, Rectangle>;
                var structureRects = typeof(Game1).GetField("StructureRects", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game) as Dictionary<string, Rectangle>;
                // Gathers every colour name the world can show: materials, races, hyper-regions,
                // owned regions' owners and coloured locations.
                var colours = w.Materials.Values.Select(m => m.Color).Concat(w.Races.OfType<Race>().Select(r => r.Color)).Concat(w.HyperRegions.Select(h => h.Color))
                    .Concat(w.WorldMap.Where(r => r.Owner != null).Select(r => r.Owner.EntityColor)).Concat(w.AllLocations.Where(l => l.Color != null).Select(l => l.Color));
                // The colour name is the failure message, so a missing converter entry names
                // itself.
                Assert.All(colours, c => Assert.True(Game1.ColorConverter.ContainsKey(c), c));
                // One elevation value per tile, so a 20 by 20 world holds 400.
                Assert.Equal(w.Width * w.Length, w.ElevationNoiseValues.Count);
                // Land regions need both a tile in TileRects96 and gathering options; ocean is
                // exempt from both.
                Assert.All(w.WorldMap, r => Assert.True(biomes.ContainsKey(r.Biome) && Game1.biomeGatheringOptions.ContainsKey(r.Biome) || r.Biome == "ocean", r.Biome));
                // Procedural-structure locations are drawn by their Layout key; others by race
                // name plus type, e.g. "nightfell" and "tavern" give "nightfelltavern".
                Assert.All(w.AllLocations, l => Assert.True(w.ProcgenStructures.Contains(l.Type) ? rects.ContainsKey(l.Layout) : rects.ContainsKey(l.PrimaryRace.Name + l.Type), l.Type));
                Assert.Contains(w.AllLocations, l => w.SettlementTypes.Contains(l.Type) && l.TruePopulation() > 0);

                foreach (Structure s in w.AllLocations.SelectMany(l => l.AllStructures))
                {
                    // Mirrors the drawing key: the listed types inside a location with a Layout
                    // use that layout; otherwise Type plus Variant if that key exists, such as
                    // "tavern1", else the bare Type.
                    string drawn = !string.IsNullOrEmpty(s.Block.District.Location.Layout) && new[] { "library", "prison", "tomb", "gallery", "armory", "observatory", "conservatory" }.Contains(s.Type) ? s.Block.District.Location.Layout : structureRects.ContainsKey(s.Type + s.Variant) ? s.Type + s.Variant : s.Type;
                    Assert.True(structureRects.ContainsKey(drawn), drawn);
                    Assert.InRange(s.DrawIndex, 1, 6);
                    // Each DrawIndex from 1 to 6 may appear only once among a block's structures.
                    Assert.Single(s.Block.Structures, o => o.DrawIndex == s.DrawIndex);
                    foreach (Room room in s.Rooms)
                    {
                        List<Door> doors = room.Objects.OfType<Door>().ToList();
                        // Exactly one door per room is marked as the quickest exit.
                        Assert.Single(doors, d => d.IsQuickestExit);
                        // A door sits in its own room, leads outside (null) or to a room of the
                        // same structure, and its direction must have an inverse.
                        Assert.All(doors, d => Assert.True(d.SourceRoom == room && (d.DestinationRoom == null || s.Rooms.Contains(d.DestinationRoom)) && Game1.InvertDoorDirection.ContainsKey(d.Direction)));
                        // Door numbers must be unique within a room.
                        Assert.Equal(doors.Count, doors.Select(d => d.Number).Distinct().Count());
                    }
                }

                // A lookup over every district's architect list lets the loop check that each
                // living architect is listed exactly once world-wide.
                var listed = w.AllLocations.SelectMany(l => l.Districts).SelectMany(d => d.DistrictArchitects).ToLookup(a => a);
                foreach (Architect a in w.AllHistoricalArchitects.Where(a => a.IsAlive))
                {
                    Assert.Contains(a, a.District.DistrictArchitects);
                    Assert.Single(listed[a]);
                    Assert.Equal(a.District.Location, a.Location);
                    // An architect in a room must be in that room's list, the room in their
                    // structure, and the structure on their block; otherwise their block must list
                    // them.
                    Assert.True(a.Room != null ? a.Room.Architects.Contains(a) && a.Structure.Rooms.Contains(a.Room) && a.Structure.Block == a.Block : a.Block.Architects.Contains(a));
                }
                // A dead architect may stay in a district list only when an event records their
                // mysterious death.
                Assert.DoesNotContain(w.AllLocations.SelectMany(l => l.Districts).SelectMany(d => d.DistrictArchitects), a => !a.IsAlive && !w.HistoricalEvents.Any(e => e.EventData.EndsWith(a.Name + " died under mysterious circumstances.")));
                Assert.All(w.Groups.Where(g => g.Type == "trading"), g => Assert.True(g.TradeRoute.Count >= 2));
                Assert.All(w.AllFactions.Where(f => f.CurrentPlan != null), f => Assert.True(f.CurrentPlan.ObjectiveEntities[0].Count > 0 && new[] { "GI", "ESP", "CI", "SVT", "RB", "GT" }.Contains(f.CurrentPlan.ObjectiveTypes[0])));
                Assert.All(w.AllQuests, q => Assert.False(q.Failed));
                Assert.Equal((11, 16, 7), (w.AllSkills.Count, w.AllSpells.Count, w.AllLegendarySpells.Count));
                // Lore objects are the contents of room objects that carry SpecialKnowledge; both
                // books of spells and scrolls of skills must turn up.
                var lore = w.AllLocations.SelectMany(l => l.AllStructures).SelectMany(s => s.Rooms).SelectMany(r => r.Objects).SelectMany(o => o.ContainedObjects).Where(o => o.SpecialKnowledge != null).ToList();
                Assert.Contains(lore, o => o.Type == "book" && w.AllSpells.Contains(o.SpecialKnowledge));
                Assert.Contains(lore, o => o.Type == "skill scroll" && w.AllSkills.Contains(o.SpecialKnowledge));

                using var stream = new MemoryStream();
                // Serializing the whole world graph throws if any object reachable from it is of a
                // type not marked serializable.
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, w);
                Assert.True(stream.Length > 0);
            });
        }
    }
}
