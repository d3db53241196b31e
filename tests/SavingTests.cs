/*
 * These tests drive saving, loading, deleting and death through Game1's button actions and state
 * machine, and most presses are followed by fixture.Settle so that a queued state switch takes
 * effect before the asserts. PlayedWorld builds a world and points Game1's static globals
 * (GameWorld, LoadedArchitects, ArchitectIndex, MostRecentPartyTurnArchitect) at it. Saves land
 * under SaveDirectoryOf(world) inside the temporary home that TestHome gives each test instance,
 * and they are read back either with LoadGame or with the load menu's Play button. Game1's statics
 * are shared, so the class sits in the "game" collection with the other test classes marked the
 * same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lightrealm;
using Xunit;

namespace Lightrealm.Tests
{
    /// <summary>
    /// Saving, loading, deleting and reading saved worlds, and death. SaveGame writes into
    /// Documents/LightrealmData: the tests give the process a home of its own for that.
    /// </summary>
    [Collection("game")]
    public class SavingTests : IDisposable
    {
        private readonly GameFixture fixture;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh temporary HOME. The
        /// field initializer runs before the constructor body.
        /// </summary>
        private readonly TestHome home = new TestHome();

        public SavingTests(GameFixture fixture)
        {
            this.fixture = fixture;
            // Clears any state switch left queued by an earlier test in the collection, so that
            // Settle does not carry it into this one.
            Game1.StateToSwitchTo = "";
        }

        /// <summary>
        /// Restoring HOME and deleting the temporary folder also removes every save the test wrote.
        /// </summary>
        public void Dispose() => home.Dispose();

        /// <summary>
        /// A small world in the middle of play: Ardin, carrying a longsword, leads the party from
        /// the explored town of Tovel.
        /// </summary>
        private World PlayedWorld(int seed)
        {
            // A 4 by 4 map has 16 regions, so index 5 below is well inside it.
            World w = new World(4, 4, seed);
            Game1.GameWorld = w;
            w.GameMode = "chronicle";
            w.Materials["flesh"] = new Material("flesh", "flesh", "coral");
            Race race = new Race { Name = "archaix" };
            w.Races.Add(race);
            w.HumanoidRaces.Add(race);
            Location home = new Location { Name = "Tovel", Region = w.WorldMap[5], Explored = true };
            home.Region.Location = home;
            home.Districts.Add(new District { Name = "Lowtown", Location = home });
            Architect ardin = new Architect("Ardin", "male", race, 0, "scholar", new EntityList<Object>(), null, null, home, home.Districts[0], 2);
            ardin.Inventory.Add(new Object(ardin, "longsword", new EntityList<Material> { w.Materials["flesh"] }, ardin));
            Party party = new Party { Name = "Ardin's party", Leader = ardin, originalLeader = ardin, MapCursorX = 1, MapCursorZ = 1 };
            party.Architects.Add(ardin);
            w.GamePlayerAssociation = new PlayerAssociation { ActiveParty = party };
            w.GamePlayerAssociation.Parties.Add(party);
            w.HistoricalEvents.Add(new Event("Ardin founded Tovel.", home.Region, new List<Entity> { ardin }, "significant"));
            // The tests that load check for this cycle, 4321, to prove they got back the saved
            // state.
            w.Cycle = 4321;
            // These three globals are what the first test expects to see restored, now pointing at
            // the loaded copy of Ardin.
            Game1.MostRecentPartyTurnArchitect = ardin;
            Game1.LoadedArchitects = new List<Architect> { ardin };
            Game1.ArchitectIndex = 0;
            return w;
        }

        [Fact]
        public void ASavedWorldLoadsFromTheTitleWithItsPartyItemsCycleAndRandom()
        {
            World w = PlayedWorld(11);
            Game1.GameState = "travelmenu";
            // Save and Exit is pressed from the travel menu, and after Settle it is expected to
            // land on the main screen.
            Game1.ButtonActions[Game1.SaveAndExitTravel]();
            fixture.Settle();
            Assert.Equal("mainscreen", Game1.GameState);
            string dir = Game1.SaveDirectoryOf(w);
            // The folder name is built from the leader, the party and the world name, with the
            // name's first letter replaced by "t". For example, a world named "The Continent of
            // Ka" would give "Legacy of Ardin, leader of Ardin's party in the Continent of Ka".
            Assert.Equal("Legacy of Ardin, leader of Ardin's party in t" + w.Name.Substring(1), Path.GetFileName(dir));
            Assert.True(File.Exists(Path.Combine(dir, w.Name + ".bin")));
            // The draw happens after the save. A loaded world whose first draw matches this one
            // shows that the generator's position was saved with the world, not reseeded.
            int nextDraw = w.rnd.Next(1000000);
            // With GameWorld cleared, the test cannot pass by finding the old world still in
            // place.
            Game1.GameWorld = null;

            Game1.ButtonActions[Game1.LoadGameButton]();
            fixture.Settle();
            Assert.Equal("loadinggamemenu", Game1.GameState);
            // Opening the load menu is expected to list the new save among SavedWorldDirectories.
            Assert.Contains(dir, Game1.SavedWorldDirectories);
            fixture.Game.SelectedDirectory = dir;
            Game1.ButtonActions[Game1.PlayButton]();
            fixture.Settle();

            Assert.Equal("travelmenu", Game1.GameState);
            World loaded = Game1.GameWorld;
            Assert.NotSame(w, loaded);
            Assert.Equal(4321, loaded.Cycle);
            // The ledger entry under the world's own ID must be the loaded world, not the one that
            // was saved.
            Assert.Same(loaded, loaded.EntityLedger[loaded.ID]);
            Assert.Equal(nextDraw, loaded.rnd.Next(1000000));
            Architect ardin = loaded.GamePlayerAssociation.ActiveParty.Leader;
            Assert.Equal("Ardin", ardin.Name);
            Assert.Equal("flesh longsword", ardin.Inventory.Single().ReferredToNames[0]);
            // Equal compares the list's items, so LoadedArchitects must now hold the loaded Ardin
            // object.
            Assert.Equal(new[] { ardin }, Game1.LoadedArchitects);
            Assert.Same(ardin, Game1.MostRecentPartyTurnArchitect);
        }

        [Fact]
        public void AGeneratedWorldWithItsHistoryAndPlayerSurvivesTheBinarySave()
        {
            (Game1.CurrentlySelectedWorldWidth, Game1.CurrentlySelectedWorldLength, Game1.NumberOfCivilizations) = (24, 24, 3);
            World w = WorldGenerator.Generate(8);
            // Ten passed years give the world a real history of locations, architects and events
            // to round-trip.
            for (int i = 0; i < 10; i++) WorldGenerator.PassYear(w);
            Architect a = w.AllHistoricalArchitects.First(x => x.IsAlive);
            Party party = new Party { Name = a.Name + "'s party", Leader = a, originalLeader = a };
            party.Architects.Add(a);
            w.GamePlayerAssociation = new PlayerAssociation { ActiveParty = party };
            w.GameMode = "chronicle";

            Game1.SaveGame(w, true);
            Game1.LoadGame(Game1.SaveDirectoryOf(w));
            World loaded = Game1.GameWorld;
            Assert.NotSame(w, loaded);
            // The counts of locations, architects and events must survive unchanged, while the
            // loaded ledger is expected to hold exactly one entry more than the original.
            Assert.Equal((w.AllLocations.Count, w.AllHistoricalArchitects.Count, w.HistoricalEvents.Count, w.EntityLedger.Count + 1), (loaded.AllLocations.Count, loaded.AllHistoricalArchitects.Count, loaded.HistoricalEvents.Count, loaded.EntityLedger.Count));
            Assert.Equal(a.Name, loaded.GamePlayerAssociation.ActiveParty.Leader.Name);
            // Settles any state switch queued by LoadGame, so it does not reach the next test.
            fixture.Settle();
        }

        [Fact]
        public void AFolderWithoutAWorldIsRefusedOnTheLoadMenu()
        {
            string dir = Path.Combine(Game1.DocumentsFolderPath, "a folder without a world");
            Directory.CreateDirectory(dir);
            // The folder holds a file but no world .bin, so it must be refused with "Invalid
            // Directory". The game state and GameWorld stay as they were.
            File.WriteAllText(Path.Combine(dir, "ExtraData.txt"), "1");
            World before = Game1.GameWorld;
            fixture.Game.SelectedDirectory = dir;
            Game1.GameState = "loadinggamemenu";

            Game1.ButtonActions[Game1.PlayButton]();
            fixture.Settle();
            Assert.Equal("loadinggamemenu", Game1.GameState);
            Assert.Contains("Invalid Directory", Game1.LoadMenuMessage);
            Assert.Same(before, Game1.GameWorld);

            // A world file that holds something other than a world is refused before it is made.
            using (var stream = File.Create(Path.Combine(dir, "The Continent of Ka.bin")))
            {
                // The stream is a valid binary serialization of a StringBuilder. The refusal
                // therefore has to come from the type read back, which the message names.
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, new System.Text.StringBuilder("Ka"));
            }
            fixture.Game.SelectedDirectory = dir;
            Game1.ButtonActions[Game1.PlayButton]();
            fixture.Settle();
            Assert.Equal("loadinggamemenu", Game1.GameState);
            Assert.Contains("A saved world holds no System.Text.StringBuilder", Game1.LoadMenuMessage);
            Assert.Same(before, Game1.GameWorld);
        }

        [Fact]
        public void ASaveThatFailsKeepsTheLastSaveAndTakesThePlayerBackToSayWhy()
        {
            World w = PlayedWorld(14);
            // The first save succeeds with cycle 4321, and that save is the one that must survive.
            Assert.True(Game1.SaveGame(w, false));
            string dir = Game1.SaveDirectoryOf(w);
            // A file stands where the new save is made, so the save fails.
            File.WriteAllText(dir + "_incomplete", "");
            w.Cycle = 9999;
            Game1.GameState = "travelmenu";
            Game1.ButtonActions[Game1.SaveAndExitTravel]();
            fixture.Settle();
            // On failure the player stays on the travel menu, and the failure reason is put in
            // LastTravelActMsg.
            Assert.Equal("travelmenu", Game1.GameState);
            Assert.StartsWith("The world could not be saved", Game1.LastTravelActMsg);

            File.Delete(dir + "_incomplete");
            // Removing the blocking file and then loading gives back cycle 4321, the state of the
            // first save.
            Game1.LoadGame(dir);
            Assert.Equal(4321, Game1.GameWorld.Cycle);
            fixture.Settle();
        }

        [Fact]
        public void ASavesHistoryIsReadWithItsSignificantEventsAndTheSaveCanBeDeleted()
        {
            string dir = Path.Combine(Game1.DocumentsFolderPath, "LightrealmData", "The Continent of Ka");
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, "history.txt"), new[] { "Historical Events of The Continent of Ka", "", "[2/1]Ka was founded.", "[11/0]A storm passed." });
            fixture.Game.SelectedDirectory = dir;
            Game1.GameState = "loadinggamemenu";

            Game1.ButtonActions[Game1.ViewHistoryButton]();
            fixture.Settle();
            Assert.Equal("viewhistory", Game1.GameState);
            // "[2/1]" yields the bare text with true, while "[11/0]" at index 3 yields false.
            // Entries keep the line's index in the file.
            Assert.Equal(("Ka was founded.", true), fixture.Game.CurrentlyViewingHistory[2]);
            Assert.Equal(("A storm passed.", false), fixture.Game.CurrentlyViewingHistory[3]);
            Game1.ButtonActions[Game1.ReturnToTitleFromHistory]();
            fixture.Settle();

            fixture.Game.SelectedDirectory = dir;
            // No Settle is needed here: the folder is gone as soon as the action returns, and the
            // selection has moved off it.
            Game1.ButtonActions[Game1.DeleteButton]();
            Assert.False(Directory.Exists(dir));
            Assert.NotEqual(dir, fixture.Game.SelectedDirectory);
        }

        [Fact]
        public void LeavingALocationAutosavesOnlyWhenTheLastSaveIsOlderThanTheChosenAge()
        {
            World w = PlayedWorld(13);
            Game1.MaxAutosaveAge = 5;
            // LastSave is set 4 minutes ago against a limit of 5, so leaving the location must not
            // save and no save folder appears.
            Game1.LastSave = DateTime.Now.AddMinutes(-4);
            Game1.GameState = "partyturn";
            // Switching from partyturn to travelmenu is how these tests leave a location.
            Game1.SwitchState("travelmenu");
            fixture.Settle();
            Assert.Equal("travelmenu", Game1.GameState);
            Assert.False(Directory.Exists(Game1.SaveDirectoryOf(w)));

            // At 6 minutes, the last save is older than the limit, so the same switch autosaves.
            Game1.LastSave = DateTime.Now.AddMinutes(-6);
            Game1.GameState = "partyturn";
            Game1.SwitchState("travelmenu");
            fixture.Settle();
            Assert.Equal("travelmenu", Game1.GameState);
            Assert.True(Directory.Exists(Game1.SaveDirectoryOf(w)));
            // The autosave leaves the live world registered under its own ID.
            Assert.Same(w, w.EntityLedger[w.ID]);
            // Sets the limit to 200 so that the 5-minute limit does not carry into later tests
            // that share the static.
            Game1.MaxAutosaveAge = 200;
        }

        [Fact]
        public void WhenThePartyDiesTheCycleResumesFromTheLastSaveOrThePlayerReturnsToTitle()
        {
            World w = PlayedWorld(12);
            Architect ardin = w.GamePlayerAssociation.ActiveParty.Leader;
            ardin.IsAlive = false;
            Game1.GameState = "partyturn";
            // With the leader dead, advancing the world puts the game into the "dead" state.
            Game1.IncrementAndCycleWorld();
            Assert.Equal("dead", Game1.GameState);
            fixture.Game.RunOneFrame();
            // No save exists yet, so after one frame the Try Again button is locked and only
            // returning to the title is offered.
            Assert.True(Game1.DeadTryAgain.InvisibleLock);
            Game1.ButtonActions[Game1.DeadReturn]();
            fixture.Settle();
            Assert.Equal("mainscreen", Game1.GameState);

            ardin.IsAlive = true;
            // Ardin is saved alive, then killed again, so Try Again now has a save to return to.
            Game1.SaveGame(w, false);
            ardin.IsAlive = false;
            Game1.GameState = "dead";
            fixture.Game.RunOneFrame();
            Assert.False(Game1.DeadTryAgain.InvisibleLock);
            Game1.ButtonActions[Game1.DeadTryAgain]();
            fixture.Settle();
            Assert.Equal("travelmenu", Game1.GameState);
            // Try Again reloads that save, which brings back a living leader on the travel menu.
            Assert.True(Game1.GameWorld.GamePlayerAssociation.ActiveParty.Leader.IsAlive);
        }
    }
}
