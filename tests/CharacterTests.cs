/*
 * Tests choosing whom to play: searching by preferences, finding a person by typed name, picking
 * ranked stats and starting play with a companion. The constructor builds a small world by hand
 * with two humanoid races, one location with one district, and three people. One of them, Belazor,
 * has Bela's race, sex and hand but is also in the Calamity, so she shows only when evil is
 * included. Buttons are called through Game1.ButtonActions and only ask for a state switch; Arrive
 * checks the request and makes the switch by hand, since no frame runs between steps. The last
 * test instead generates a world and plays through to the travel menu.
 */
using System.Collections.Generic;
using System.Linq;
using Lightrealm;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Lightrealm.Tests
{
    [Collection("game")]
    public class CharacterTests
    {
        private readonly GameFixture fixture;
        private Architect ardin, bela, evil;

        public CharacterTests(GameFixture fixture)
        {
            this.fixture = fixture;
            World w = new World(6, 6, 7);
            Game1.GameWorld = w;
            w.Materials["flesh"] = new Material("flesh", "flesh", "coral");
            foreach (string name in new[] { "archaix", "nightfell" })
            {
                Race race = new Race { Name = name };
                w.Races.Add(race);
                w.HumanoidRaces.Add(race);
            }
            Location home = new Location { Name = "Tovel", Region = w.WorldMap[3 + 2 * 6] };
            // The region is linked back to the location so that each can reach the other.
            home.Region.Location = home;
            home.Districts.Add(new District { Name = "Lowtown", Location = home });
            Architect Make(string name, string sex, int race, int hand)
            {
                // Every person made here is added to the world's list of historical architects.
                Architect a = new Architect(name, sex, w.HumanoidRaces[race], hand, "scholar", new EntityList<Object>(), null, null, home, home.Districts[0], 2);
                w.AllHistoricalArchitects.Add(a);
                return a;
            }
            ardin = Make("Ardin", "male", 0, 0);
            bela = Make("Bela", "female", 1, 1);
            evil = Make("Belazor", "female", 1, 1);
            // In the Calamity as well, so searches leave her out until evil is included.
            w.Calamity.Add(evil);
            // These shared statics may still hold values left by other tests of the collection, so
            // they are reset here.
            Game1.IncludeEvil = false;
            Game1.StateToSwitchTo = "";
            fixture.Game.KeysNewlyPressed = new List<Keys>();
            Game1.GameState = "choosepreferences";
        }

        /// <summary>The state a button asked for is the one expected; the game goes there.</summary>
        private static void Arrive(string state)
        {
            Assert.Equal(state, Game1.StateToSwitchTo);
            Game1.GameState = state;
            Game1.StateToSwitchTo = "";
        }

        [Fact]
        public void SearchFindsSomeoneOfThePreferencesOrSaysNoOneFits()
        {
            // Race 1 with sex 0 and this handedness fits none of the three, so a message is set
            // and no state is requested.
            Game1.CurrentlySelectingRace = 1;
            Game1.CurrentlySelectingSex = 0;
            Game1.CurrentlySelectingHandedness = true;
            Game1.ButtonActions[Game1.Search]();
            Assert.NotEqual("", Game1.CharacterChoiceMessage);
            Assert.Equal("", Game1.StateToSwitchTo);

            // Toggling sex and handedness turns the preferences into Bela's, so the search finds
            // her and counts as legitimate.
            Game1.ButtonActions[Game1.ToggleSex]();
            Game1.ButtonActions[Game1.ToggleHandedness]();
            Game1.ButtonActions[Game1.Search]();
            Arrive("architectfound");
            Assert.Same(bela, Game1.TheChosenOne);
            Assert.True(Game1.FoundLegitimately);
        }

        [Fact]
        public void FindPersonNarrowsByTypedNameRefusesBannedNamesAndLeavesOutEvil()
        {
            Game1 game = fixture.Game;
            Game1.ButtonActions[Game1.FindPerson]();
            Arrive("findarchitect");
            // With evil left out, only Ardin and Bela are listed, in the order they were made.
            Assert.Equal(new[] { ardin, bela }, game.ValidSearchArchitects);

            // Typing B and E narrows the list to Bela; including evil then adds Belazor as well.
            game.KeysNewlyPressed = new List<Keys> { Keys.B, Keys.E };
            Game1.StateUpdates["findarchitect"]();
            Assert.Equal(new[] { bela }, game.ValidSearchArchitects);
            Game1.ButtonActions[Game1.IncludeEvilButton]();
            Assert.Equal(new[] { bela, evil }, game.ValidSearchArchitects);

            // Typing X after "se" is refused: the prompt stays "se" and a message is set.
            Game1.OtherPrompt = "se";
            game.KeysNewlyPressed = new List<Keys> { Keys.X };
            Game1.StateUpdates["findarchitect"]();
            Assert.Equal("se", Game1.OtherPrompt);
            Assert.NotEqual("", Game1.CharacterChoiceMessage);

            // "zz" plus Z matches no one, so playing as the topmost row asks for no state.
            Game1.OtherPrompt = "zz";
            game.KeysNewlyPressed = new List<Keys> { Keys.Z };
            Game1.StateUpdates["findarchitect"]();
            Game1.ButtonActions[Game1.PlayAsTopmostArchitect]();
            Assert.Equal("", Game1.StateToSwitchTo);
        }

        [Fact]
        public void TopmostOrAClickedRowIsChosen()
        {
            Game1.ButtonActions[Game1.FindPerson]();
            Arrive("findarchitect");
            // Taking the topmost row picks Ardin but does not count as found legitimately.
            Game1.ButtonActions[Game1.PlayAsTopmostArchitect]();
            Assert.Same(ardin, Game1.TheChosenOne);
            Assert.False(Game1.FoundLegitimately);

            Arrive("architectfound");
            Game1.GameState = "findarchitect";
            // A point the test expects to fall on the second row, Bela's.
            Game1.ScaledMouse = new Point(300, 400 + 44 + 10);
            // Pressed now but not in the previous state counts as a new click.
            Game1.previousMouseState = new MouseState();
            Game1.MouseState = new MouseState(0, 0, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            Game1.StateUpdates["findarchitect"]();
            // Sets the mouse back to released so later updates see no click.
            Game1.MouseState = Game1.previousMouseState;
            Assert.Same(bela, Game1.TheChosenOne);
            Arrive("architectfound");
        }

        [Fact]
        public void InAGeneratedWorldTheRankedStatsApplyAndTheCompanionChoiceMakesTheArchitectThePlayers()
        {
            // Disposed when the test ends, after any save the generated world's play may make.
            using var home = new TestHome();
            Game1 game = fixture.Game;
            (Game1.CurrentlySelectedWorldWidth, Game1.CurrentlySelectedWorldLength, Game1.NumberOfCivilizations) = (24, 24, 3);
            WorldGenerator.Generate(5);
            Game1.ButtonActions[Game1.FindPerson]();
            Arrive("findarchitect");
            // Preferences are copied from the first listed person so the search finds someone; a
            // is then reread from TheChosenOne, since another person may fit too.
            Architect a = game.ValidSearchArchitects[0];
            Game1.CurrentlySelectingRace = Game1.GameWorld.HumanoidRaces.IndexOf(a.Race);
            Game1.CurrentlySelectingSex = Game1.Sexes.IndexOf(a.Sex);
            Game1.CurrentlySelectingHandedness = a.MainInteractionAppendage.Type == "right hand";
            Game1.ButtonActions[Game1.Search]();
            a = Game1.TheChosenOne;
            Arrive("architectfound");
            (int str, int foc, double speed) = (a.Strength, a.Focus, a.Speed);
            Game1.ButtonActions[Game1.ArchFoundButton]();
            Arrive("pickstatpreferences");

            // D1 with two updates is expected to rank Strength, which locks its button; the other
            // six are then ranked by clicking in order.
            game.KeysNewlyPressed = new List<Keys> { Keys.D1 };
            Game1.StateUpdates["pickstatpreferences"]();
            Game1.StateUpdates["pickstatpreferences"]();
            Assert.True(Game1.StrButton.InvisibleLock);
            foreach (Button b in new[] { Game1.DexButton, Game1.EndButton, Game1.CreButton, Game1.ChaButton, Game1.AglButton, Game1.FocButton })
            {
                Game1.ButtonActions[b]();
            }
            // Strength, ranked first, is expected to gain 3, and Focus, ranked last, to lose 3 but
            // not go below 1 (Focus 2 gives max(1, −1) = 1), with Speed down by 0.2.
            Assert.Equal((str + 3, System.Math.Max(1, foc - 3), speed - 0.2), (a.Strength, a.Focus, a.Speed));
            Arrive("decidecompanion");

            // With the tutorial not done, choosing a companion leads to the tutorial question.
            Game1.TutorialDone = false;
            Game1.ButtonActions[Game1.EnableCompanion]();
            Party party = Game1.GameWorld.GamePlayerAssociation.ActiveParty;
            Assert.Equal((a, a, a.Location.Region.X, a.Location.Region.Z), (party.Leader, party.originalLeader, party.MapCursorX, party.MapCursorZ));
            Assert.Equal(new[] { a }, Game1.LoadedArchitects);
            Assert.Same(a, Game1.MostRecentPartyTurnArchitect);
            Assert.Contains("me", a.ReferredToNames);
            Assert.True(Game1.DoCompanionThing);
            Assert.Contains(a.CompanionColor, Game1.Colors);
            Arrive("tutorialask");

            Game1.ButtonActions[Game1.TutorialAskDontAskMeAgainButton]();
            Arrive("travelmenu");
            Assert.False(Game1.VisitThisLocation.InvisibleLock);

            // Visiting moves her out of the room she is in, and she is expected to be on her
            // block's list exactly once.
            Room room = a.Room;
            Assert.Contains(a, room.Architects);
            Game1.ButtonActions[Game1.VisitThisLocation]();
            Assert.DoesNotContain(a, room.Architects);
            Assert.Equal(new[] { a }, a.Block.Architects.Where(a.Equals));
        }
    }
}
