/*
 * Drives Ascendant mode through the static tables of the one Game1 that the "game" collection
 * shares. The constructor generates a 24 by 24 world with three civilizations, passes five years
 * in it, and calls the Ascendant button's action from the mode-choice screen. It then lets the
 * fixture settle, so every test starts in the mode's main state. Press stands for one keystroke:
 * it sets the newly pressed keys, runs the "ascendant" update once and empties them again. Most
 * checks read the association of whatever world is current.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lightrealm;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Lightrealm.Tests
{
    /// <summary>
    /// Ascendant mode on a small generated world with some history: starting it, the cursor, the
    /// selection, giving and taking goods, the years, saving and loading. Saves go to a home of
    /// the tests' own.
    /// </summary>
    [Collection("game")]
    public class AscendantTests : IDisposable
    {
        /// <summary>
        /// Shared with the other classes of the collection; its Settle lets a requested state
        /// switch finish.
        /// </summary>
        private readonly GameFixture fixture;
        private readonly Game1 game;
        /// <summary>
        /// Made with each test instance and disposed in Dispose.
        /// </summary>
        private readonly TestHome home = new TestHome();

        public AscendantTests(GameFixture fixture)
        {
            this.fixture = fixture;
            game = fixture.Game;
            (Game1.CurrentlySelectedWorldWidth, Game1.CurrentlySelectedWorldLength, Game1.NumberOfCivilizations) = (24, 24, 3);
            World w = WorldGenerator.Generate(7);
            // Five passed years give the world history before the mode starts.
            for (int i = 0; i < 5; i++) WorldGenerator.PassYear(w);
            // A switch left pending by an earlier test on the shared game is cleared before the
            // button asks for its own.
            Game1.StateToSwitchTo = "";
            Game1.GameState = "choosegamemode";
            Game1.ButtonActions[Game1.AscendantButton]();
            // Without settling, GameState would still be the mode-choice screen and the first
            // test's check of "ascendant" would fail.
            fixture.Settle();
        }

        public void Dispose() => home.Dispose();

        /// <summary>
        /// Read anew on each use, because loading a save puts a new world in GameWorld (see the
        /// NotSame check in the last test).
        /// </summary>
        private PlayerAssociation Association => Game1.GameWorld.GamePlayerAssociation;

        /// <summary>
        /// Called with no keys, it still runs one update, which the lost-selection test uses to let
        /// the mode notice a stale selection.
        /// </summary>
        private void Press(params Keys[] keys)
        {
            game.KeysNewlyPressed = keys.ToList();
            Game1.StateUpdates["ascendant"]();
            game.KeysNewlyPressed = new List<Keys>();
        }

        [Fact]
        public void TheAscendantButtonMakesTheAssociationOfANationsGovernment()
        {
            Assert.Equal(("ascendant", "ascendant", "main"), (Game1.GameState, Game1.GameWorld.GameMode, Game1.AscendantState));
            Entity government = Association.Associates[0].AssignedFaction;
            Assert.All(Association.Associates, a => Assert.Same(government, a.AssignedFaction));
            // The nation whose capitol's government is the association's faction; its capitol
            // region is where the cursor is expected to start.
            Nation nation = Game1.GameWorld.WorldMap.Select(r => r.Owner).First(n => n?.Capitol.Government == government);
            Assert.Equal((nation.Capitol.Region.X, nation.Capitol.Region.Z), (Association.AscendantX, Association.AscendantZ));
            Assert.Same(Association.Parties[0], Association.ActiveParty);
            Assert.All(Association.Parties, p => Assert.Same(Game1.GameWorld.Groups.Single(g => g.Architects == p.Architects).Leader, p.Leader));
            Assert.Equal(21, Association.Resources.Count);
            Assert.Same(Association.ActiveParty.Architects[0], Game1.MostRecentPartyTurnArchitect);
        }

        [Fact]
        public void TheCursorMovesToAPartyWhichIsSelectedGivenAGoodAndRelievedOfOne()
        {
            Party party = Association.ActiveParty;
            Region at = party.Leader.Location.Region;
            (Association.AscendantX, Association.AscendantZ) = (at.X + 1, at.Z);
            // The cursor starts one region east of the party (X + 1), and A moves it back to at.X.
            Press(Keys.A);
            Assert.Equal((at.X, at.Z), (Association.AscendantX, Association.AscendantZ));
            // Down then Enter selects the party under the cursor and its first architect.
            Press(Keys.Down);
            Press(Keys.Enter);
            Assert.Same(party, game.CurrentlySelectedAscendantParty);
            Architect a = party.Architects[0];
            Assert.Same(a, game.CurrentlySelectedAscendantArchitect);

            Press(Keys.G);
            Assert.Equal("giveitems", Game1.AscendantState);
            fixture.Game.RunOneFrame();
            Press(Keys.Down);
            // Taken before Enter so that Except finds the given good as the only one that left the
            // stockpile; Single fails if none or more than one left.
            List<Object> stock = Association.Resources.ToList();
            Press(Keys.Enter);
            Object given = stock.Except(Association.Resources).Single();
            Assert.Contains(given, a.Inventory);
            Assert.DoesNotContain(given, Association.Resources);
            Assert.Same(a, given.Owner);
            Press(Keys.X);
            Assert.Equal("main", Game1.AscendantState);

            // A good in a bag the architect carries leaves the bag for the stockpile.
            Object bag = new Object(a, "bag", new EntityList<Material> { Game1.GameWorld.Cloths[0] }, a);
            // With the inventory replaced by the bag, the good can only be reached inside a
            // container.
            bag.ContainedObjects.Add(given);
            a.Inventory.Clear();
            a.Inventory.Add(bag);
            Press(Keys.T);
            Press(Keys.Down);
            // The good is taken out of the bag, but the bag stays with the architect.
            Press(Keys.Enter);
            Assert.Contains(given, Association.Resources);
            Assert.Empty(bag.ContainedObjects);
            Assert.Contains(bag, a.Inventory);
            fixture.Game.RunOneFrame();
        }

        [Fact]
        public void GivingWithNothingSelectedIsRefusedAndALostSelectionIsLetGo()
        {
            Press(Keys.G);
            Assert.Equal("main", Game1.AscendantState);
            Assert.StartsWith("Select a party", Game1.Announcements.Last().Data);

            // A new Party, not one of the association's, leaves the selection pointing at nothing
            // the association holds.
            game.CurrentlySelectedAscendantParty = new Party();
            game.CurrentlySelectedAscendantArchitect = Association.ActiveParty.Leader;
            Game1.AscendantState = "takeitems";
            // One empty update is enough to drop the stale selection and leave the take-items
            // state.
            Press();
            Assert.Equal("main", Game1.AscendantState);
            Assert.Null(game.CurrentlySelectedAscendantArchitect);
        }

        [Fact]
        public void AYearPassesWithItsEventsAndGoodsAndWithoutPartiesTheAssociationCollapses()
        {
            int year = WorldGenerator.Year(Game1.GameWorld);
            int events = Game1.GameWorld.HistoricalEvents.Count;
            Press(Keys.Space);
            Assert.Equal(year + 1, WorldGenerator.Year(Game1.GameWorld));
            // From the 21 goods held at the start, one year is expected to bring the count to 42.
            Assert.Equal(42, Association.Resources.Count);
            Assert.Equal(Game1.GameWorld.HistoricalEvents.Last().EventData, Game1.Announcements.Last().Data);
            Assert.True(Game1.GameWorld.HistoricalEvents.Count > events);

            // With every party emptied of architects, the next year ends the association.
            foreach (Party p in Association.Parties) p.Architects = new EntityList<Architect>();
            Press(Keys.Space);
            Assert.Equal("associationcollapse", Game1.GameState);
            Assert.Null(Game1.GameWorld.GamePlayerAssociation);
            fixture.Game.RunOneFrame();
        }

        [Fact]
        public void EscapeLeadsToSavingAndTheSavedGameLoadsBackIntoAscendant()
        {
            // The old world is kept to find its save directory and to compare with the loaded one.
            World w = Game1.GameWorld;
            Press(Keys.Escape);
            fixture.Settle();
            Assert.Equal("optionsmenu", Game1.GameState);
            Assert.False(Game1.SaveAndExitInMenu.InvisibleLock);
            Game1.ButtonActions[Game1.SaveAndExitInMenu]();
            fixture.Settle();
            Assert.Equal("mainscreen", Game1.GameState);

            // Nulled so that the final check shows loading sets the acting architect again.
            Game1.MostRecentPartyTurnArchitect = null;
            game.SelectedDirectory = Game1.SaveDirectoryOf(w);
            // Loads from the directory chosen above.
            Game1.SwitchState("loadinggame");
            fixture.Settle();
            Assert.Equal(("ascendant", "main"), (Game1.GameState, Game1.AscendantState));
            Assert.NotSame(w, Game1.GameWorld);
            Assert.Equal(w.GamePlayerAssociation.Resources.Count, Association.Resources.Count);
            Assert.Same(Association.ActiveParty.Architects[0], Game1.MostRecentPartyTurnArchitect);
        }
    }
}
