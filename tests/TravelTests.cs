/*
 * Drives the travel menu on a hand-built 8×8 world. Key presses go through the "travelmenu" state
 * update, buttons are clicked through Game1.ButtonActions, and requested state switches are
 * applied with Game1.ApplyStateSwitch. Everything lives in static Game1 fields, so the constructor
 * resets each one and refreshes the travel buttons, and Dispose leaves the game on the main
 * screen. When a test moves the party cursor directly, it must call UpdateTravelButtons itself
 * before reading any button's InvisibleLock or Text. The tests cover movement and its costs, which
 * actions each region offers, gathering and rafts, visiting and unloading districts, roadside
 * disturbances, avoiding a menacing place, waiting on a faction's plan, and the rupture state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lightrealm;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Lightrealm.Tests
{
    /// <summary>
    /// The "game" collection serializes these tests with the other classes that overwrite Game1's
    /// statics, and gives them the shared GameFixture.
    /// </summary>
    [Collection("game")]
    public class TravelTests : IDisposable
    {
        private readonly GameFixture fixture;
        private readonly World w;
        private readonly Party party;
        private readonly Location town, crypt;
        private readonly Architect guard;

        /// <summary>
        /// An 8×8 forest with an ocean at column 6, the two-district town Tovel at (2,2) where the
        /// party stands, and a crypt (a hoard) hidden at (3,3).
        /// </summary>
        public TravelTests(GameFixture fixture)
        {
            this.fixture = fixture;
            // Eight by eight gives 64 regions, indexed x + z * 8.
            w = new World(8, 8, 11);
            Game1.GameWorld = w;
            w.Materials["flesh"] = new Material("flesh", "flesh", "coral");
            w.Materials["oak"] = new Material("oak", "wood", "brown");
            w.Materials["iron"] = new Material("iron", "metal", "gray");
            w.Cloths.Add(new Material("linen", "cloth", "white"));
            w.SettlementTypes.Add("village");
            // One elevation value per region, all equal, so the land has no height differences.
            w.ElevationNoiseValues.AddRange(Enumerable.Repeat(100f, 64));
            w.ProcgenStructures.AddRange(new[] { "hoard", "fortress" });
            Race human = new Race { Name = "archaix", Color = "tan" };
            w.Races.Add(human);
            w.HumanoidRaces.Add(human);
            // Column 6 becomes a north–south strip of ocean that cuts the map, which the raft
            // checks below rely on.
            foreach (Region r in w.WorldMap)
            {
                r.Biome = r.X == 6 ? "ocean" : "forest";
            }
            // Places a location with two districts, Low and High, on the region at x + z * 8; for
            // example (3,3) lands on index 27. The region's Explored flag follows the location's.
            Location Place(string name, string type, int x, int z, bool known)
            {
                Location l = new Location { Name = name, Type = type, Region = w.WorldMap[x + z * 8], Explored = known, PrimaryRace = human, Layout = "hoard", Color = "red" };
                l.Region.Location = l;
                l.Region.Explored = known;
                l.Districts.Add(new District { Name = name + " Low", Location = l });
                l.Districts.Add(new District { Name = name + " High", Location = l });
                w.AllLocations.Add(l);
                return l;
            }
            town = Place("Tovel", "village", 2, 2, true);
            crypt = Place("Ossa", "hoard", 3, 3, false);
            // Both Architects start in Tovel Low. Only the guard is added to the district's own
            // list; the player's Architect joins the map through the party instead.
            Architect me = new Architect("Ardin", "male", human, 0, "scholar", new EntityList<Object>(), null, null, town, town.Districts[0], 2);
            guard = new Architect("Bela", "female", human, 0, "soldier", new EntityList<Object>(), null, null, town, town.Districts[0], 2);
            town.Districts[0].DistrictArchitects.Add(guard);
            party = new Party { Leader = me, MapCursorX = 2, MapCursorZ = 2 };
            party.Architects.Add(me);
            w.GamePlayerAssociation = new PlayerAssociation { ActiveParty = party };
            // These statics outlive a single test, so each is cleared here so no message, event or
            // pending switch leaks in from an earlier test.
            Game1.LastLoadedDistrict = null;
            Game1.LargeTravelMessage = null;
            Game1.StoredEvent = null;
            Game1.StructureExposition = false;
            Game1.StateToSwitchTo = "";
            Game1.GameState = "travelmenu";
            // The travel buttons are computed for the starting cursor at (2,2), the test's first
            // reading point.
            Game1.UpdateTravelButtons();
        }

        public void Dispose()
        {
            Game1.StateToSwitchTo = "";
            Game1.GameState = "mainscreen";
        }

        /// <summary>Applies a requested state switch as the loop does, without drawing frames.</summary>
        private static void ApplySwitch()
        {
            for (int i = 0; i < 20; i++)
            {
                Game1.ApplyStateSwitch();
            }
        }

        /// <summary>
        /// Clearing the large message first makes any message seen afterwards the product of this
        /// key alone. The key is handed to the fixture's game as the only newly pressed key, and
        /// the travel menu's update runs once.
        /// </summary>
        private void Press(Keys key)
        {
            Game1.LargeTravelMessage = null;
            fixture.Game.KeysNewlyPressed = new List<Keys> { key };
            Game1.StateUpdates["travelmenu"]();
        }

        [Fact]
        public void DirectionKeysMoveThePartyAcrossTheMapAsTheLandAllows()
        {
            // The district is set to 1 so the test can see that moving resets it to 0.
            party.MapCursorDistrict = 1;
            double start = w.Cycle;
            // D goes east to (3,2), NumPad2 south to (3,3) and Q north-west back to (2,2). The
            // week wait below is 7 * 24 * 36000 cycles, so each of the three steps costs 4 *
            // 36000. Passing (3,3) explores that region, index 27, but leaves its hidden crypt
            // unknown.
            Press(Keys.D);
            Press(Keys.NumPad2);
            Press(Keys.Q);
            Assert.Equal((2, 2), (party.MapCursorX, party.MapCursorZ));
            Assert.Equal(0, party.MapCursorDistrict);
            Assert.Equal(start + 3 * 4 * 36000, w.Cycle);
            Assert.True(w.WorldMap[3 + 3 * 8].Explored);
            Assert.False(crypt.Explored);

            // At column 0, moving west is refused by the map edge.
            party.MapCursorX = 0;
            Press(Keys.A);
            Assert.Equal(0, party.MapCursorX);

            // East of column 5 lies the ocean strip. Without a raft the move fails with a message
            // that mentions one; once the leader carries a raft, the same key crosses.
            party.MapCursorX = 5;
            Press(Keys.D);
            Assert.Equal(5, party.MapCursorX);
            Assert.Contains("raft", Game1.LastTravelActMsg);
            party.Leader.Inventory.Add(new Object(party.Leader, "raft", new EntityList<Material>(), party.Leader));
            Press(Keys.D);
            Assert.Equal(6, party.MapCursorX);
        }

        [Fact]
        public void EachRegionShowsOnlyTheActionsItAllows()
        {
            // In Tovel the visit button names the location and the current district. Pressing
            // DistrictSwitchU turns it to the High district, and a settled region hides both
            // gathering and hunting.
            Assert.False(Game1.VisitThisLocation.InvisibleLock);
            Assert.Equal("Visit Tovel, Tovel Low", Game1.VisitThisLocation.Text);
            Game1.ButtonActions[Game1.DistrictSwitchU]();
            Assert.Equal("Visit Tovel, Tovel High", Game1.VisitThisLocation.Text);
            Assert.True(Game1.StopAndGather.InvisibleLock);
            Assert.True(Game1.HuntUnknownLocations.InvisibleLock);

            // C moves diagonally to (3,3), where the crypt is still unexplored. Visiting and
            // district switching are therefore hidden, hunting is offered, and a successful hunt
            // reveals the crypt and brings back the visit button.
            Press(Keys.C);
            Assert.True(Game1.VisitThisLocation.InvisibleLock);
            Assert.True(Game1.DistrictSwitchD.InvisibleLock);
            Assert.False(Game1.HuntUnknownLocations.InvisibleLock);
            Game1.ButtonActions[Game1.HuntUnknownLocations]();
            Assert.True(crypt.Explored);
            Assert.False(Game1.VisitThisLocation.InvisibleLock);

            // The cursor is set directly, so the buttons are refreshed by hand. Ocean at column 6
            // offers nothing to gather; forest at column 5 offers wood.
            party.MapCursorX = 6;
            Game1.UpdateTravelButtons();
            Assert.True(Game1.StopAndGather.InvisibleLock);
            party.MapCursorX = 5;
            Game1.UpdateTravelButtons();
            Assert.Equal("Stop and gather Wood", Game1.StopAndGather.Text);
            Assert.False(Game1.StopAndGather.InvisibleLock);
        }

        [Fact]
        public void GatheringWoodBuildsARaftEachGatheredGoodHasItsMaterialAndWaitingPassesTime()
        {
            party.MapCursorX = 5;
            // With no logs, assembling only reports the four logs a raft needs. After four gathers
            // in forest the leader holds four oak logs, and the second assembly turns all of them
            // into a single raft.
            Game1.ButtonActions[Game1.AssembleRaft]();
            Assert.Contains("4 logs", Game1.LastTravelActMsg);
            for (int i = 0; i < 4; i++)
            {
                Game1.ButtonActions[Game1.StopAndGather]();
            }
            Assert.Equal(4, party.Leader.Inventory.Count(o => o.Type == "log" && o.Materials[0].Name == "oak"));
            Game1.ButtonActions[Game1.AssembleRaft]();
            Assert.Single(party.Leader.Inventory, o => o.Type == "raft");
            Assert.DoesNotContain(party.Leader.Inventory, o => o.Type == "log");

            (Game1.CurrentlySelectedWorldWidth, Game1.CurrentlySelectedWorldLength, Game1.NumberOfCivilizations) = (24, 24, 3);
            w.Materials = WorldGenerator.Generate(11).Materials;
            Game1.GameWorld = w;
            // Each gather is taken at region (5,2), index 21, after its biome is swapped. Skip(1)
            // passes over the raft at the front of the inventory, and the expected results run
            // tundra to ice, desert to sand, and plains to fiber.
            foreach (string biome in new[] { "tundra", "desert", "plains" })
            {
                w.WorldMap[5 + 2 * 8].Biome = biome;
                Game1.ButtonActions[Game1.StopAndGather]();
            }
            Assert.Equal(new[] { "ice cube", "sand pile", "fiber bunch" }, party.Leader.Inventory.Skip(1).Select(o => o.Materials[0].Name + " " + o.Type));

            double start = w.Cycle;
            Game1.ButtonActions[Game1.WaitOneWeek]();
            Assert.Equal(start + 7 * 24 * 36000, w.Cycle);
        }

        [Fact]
        public void VisitingLoadsTheDistrictAndLeavingUnloadsIt()
        {
            District low = town.Districts[0];
            // Visiting requests the switch to "partyturn"; only after the switch is applied is
            // Tovel Low loaded. Loading moves both Architects onto blocks in the district and kits
            // the guard. It empties DistrictArchitects while the district is loaded.
            Game1.ButtonActions[Game1.VisitThisLocation]();
            ApplySwitch();
            Assert.Equal("partyturn", Game1.GameState);
            Assert.True(low.IsLoaded);
            Assert.Same(low, Game1.LastLoadedDistrict);
            Assert.Same(party.Leader, Game1.MostRecentPartyTurnArchitect);
            Assert.Contains(party.Leader, party.Leader.Block.Architects);
            Assert.Equal(new[] { party.Leader, guard }, Game1.LoadedArchitects);
            Assert.Contains(guard, guard.Block.Architects);
            Assert.Same(low, guard.Block.District);
            Assert.True(guard.HasBeenKitted);
            Assert.Empty(low.DistrictArchitects);

            // Unloading hands the guard back to the district list and clears the leader's block.
            // The guard keeps his Block reference, but that block no longer lists him, and the
            // visit button comes back.
            Game1.UnloadDistrict();
            Assert.False(low.IsLoaded);
            Assert.Equal(new[] { guard }, low.DistrictArchitects);
            Assert.Null(party.Leader.Block);
            Assert.DoesNotContain(guard, guard.Block.Architects);
            Assert.False(Game1.VisitThisLocation.InvisibleLock);
        }

        [Fact]
        public void ADisturbanceIsApproachedThroughTheExposition()
        {
            // A traveler unit waits at (3,2), index 19. Stepping east onto it stores an event,
            // shows the large message and offers the approach button.
            w.WorldMap[3 + 2 * 8].Units.Add(new Unit { Type = "traveler" });
            Press(Keys.D);
            Assert.NotNull(Game1.StoredEvent);
            Assert.NotNull(Game1.LargeTravelMessage);
            Assert.False(Game1.ApproachDisturbance.InvisibleLock);

            // Approaching switches to the exposition. Until a choice is made, only the approach
            // choices are active and Continue is not.
            Game1.ButtonActions[Game1.ApproachDisturbance]();
            ApplySwitch();
            Assert.Equal("exposition", Game1.GameState);
            Game1.StateUpdates["exposition"]();
            Assert.False(Game1.ContinueButton.IsActive("exposition"));
            Assert.True(Game1.ApproachCautiously.IsActive("exposition"));

            // Approaching cautiously here reveals the crypt, marks its region for the party and
            // clears the units from (3,2). After the next exposition update, only Continue is
            // left, and it returns to the travel menu with the approach button hidden again.
            Game1.ButtonActions[Game1.ApproachCautiously]();
            Assert.True(crypt.Explored);
            Assert.Contains(crypt.Region, party.CurrentlyMarkedRegions);
            Assert.Empty(w.WorldMap[3 + 2 * 8].Units);
            Game1.StateUpdates["exposition"]();
            Assert.True(Game1.ContinueButton.IsActive("exposition"));
            Assert.False(Game1.ApproachCautiously.IsActive("exposition"));
            Game1.ButtonActions[Game1.ContinueButton]();
            ApplySwitch();
            Assert.Equal("travelmenu", Game1.GameState);
            Assert.True(Game1.ApproachDisturbance.InvisibleLock);
        }

        [Fact]
        public void AMenacingPlaceCanBeAvoided()
        {
            // Turning the crypt into a fortress makes visiting it open an exposition rather than
            // load its districts. Avoiding the encounter returns to the travel menu with the
            // district still unloaded.
            crypt.Type = "fortress";
            crypt.Explored = true;
            party.MapCursorX = 3;
            party.MapCursorZ = 3;
            Game1.UpdateTravelButtons();
            Game1.ButtonActions[Game1.VisitThisLocation]();
            ApplySwitch();
            Assert.Equal("exposition", Game1.GameState);
            Game1.StateUpdates["exposition"]();
            Assert.True(Game1.AvoidTheEncounter.IsActive("exposition"));
            Game1.ButtonActions[Game1.AvoidTheEncounter]();
            ApplySwitch();
            Assert.Equal("travelmenu", Game1.GameState);
            Assert.False(crypt.Districts[0].IsLoaded);
        }

        [Fact]
        public void AwaitingAPlanBringsItsInitiatorsToTheLocation()
        {
            // While the plan's only initiator stands in Tovel, the plan's location, there is
            // nothing to wait for and the button stays hidden. Moving the guard to the crypt's
            // High district, in both its list and his own District field, shows the button.
            // Waiting then brings him into one of Tovel's districts, announces the plan by name
            // and hides the button again.
            Plan plan = new Plan { Name = "the Ash Mirven", PlanLocation = town };
            plan.PlanInitiators.Add(guard);
            w.AllFactions.Add(new Faction { CurrentPlan = plan });
            Game1.UpdateTravelButtons();
            Assert.True(Game1.WaitForPlanActive.InvisibleLock);

            town.Districts[0].DistrictArchitects.Remove(guard);
            crypt.Districts[1].DistrictArchitects.Add(guard);
            guard.District = crypt.Districts[1];
            Game1.UpdateTravelButtons();
            Assert.False(Game1.WaitForPlanActive.InvisibleLock);
            Game1.ButtonActions[Game1.WaitForPlanActive]();
            Assert.Contains(guard, town.Districts.SelectMany(d => d.DistrictArchitects));
            Assert.Empty(crypt.Districts[1].DistrictArchitects);
            Assert.Contains("the Ash Mirven", Game1.LargeTravelMessage);
            Assert.True(Game1.WaitForPlanActive.InvisibleLock);
        }

        [Fact]
        public void ARuptureTearsTheLandAroundItsTargetAndPlayResumes()
        {
            // A loaded district is set first, because the rupture runs from within a district. C
            // moves the target cursor to (3,3) without touching the land yet. Enter then turns
            // every region of this small map ethereal, returns the cursor to (2,2) and requests
            // the switch back to "partyturn".
            Game1.LastLoadedDistrict = town.Districts[0];
            Game1.GameState = "triggerrupture";
            fixture.Game.KeysNewlyPressed = new List<Keys> { Keys.C };
            Game1.StateUpdates["triggerrupture"]();
            Assert.Equal((3, 3), (party.MapCursorX, party.MapCursorZ));
            Assert.Equal("forest", w.WorldMap[0].Biome);

            fixture.Game.KeysNewlyPressed = new List<Keys> { Keys.Enter };
            Game1.StateUpdates["triggerrupture"]();
            Assert.All(w.WorldMap, r => Assert.Equal("ethereal", r.Biome));
            Assert.Equal((2, 2), (party.MapCursorX, party.MapCursorZ));
            Assert.Equal("partyturn", Game1.StateToSwitchTo);
        }
    }
}
