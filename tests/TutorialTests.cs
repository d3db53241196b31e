/*
 * Covers the tutorial, which is started by clicking its buttons and letting the fixture settle.
 * The first test checks the tutorial district's layout and how its phases advance, only from the
 * matching phase: through TutorialContinue and through commands run with Game1.ExecuteCommand. The
 * second test walks off the district's east edge to finish the tutorial. It then checks that the
 * game goes back to the world and Architect chosen before the tutorial, and that the tutorial is
 * recorded as done in the game data file. Dispose resets the tutorial statics for whichever test
 * runs next in the "game" collection.
 */
using System;
using System.IO;
using System.Linq;
using Lightrealm;
using Xunit;

namespace Lightrealm.Tests
{
    /// <summary>
    /// The tutorial: its world, its steps advanced by what they ask, and its end.
    /// </summary>
    [Collection("game")]
    public class TutorialTests : IDisposable
    {
        private readonly GameFixture fixture;
        /// <summary>
        /// This is the real game data file in the user's Documents folder, so the test that writes
        /// to it keeps and restores the previous contents.
        /// </summary>
        private static readonly string GameData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "LightrealmData", "gamedata.txt");

        public TutorialTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        public void Dispose()
        {
            Game1.TutorialActive = false;
            Game1.TutorialPhase = 0;
            Game1.GameState = "mainscreen";
        }

        private static Architect Me => Game1.MostRecentPartyTurnArchitect;

        /// <summary>
        /// First throws if the world has no "east" direction entity, which stops a test early
        /// rather than passing null to a command.
        /// </summary>
        private static Entity East => Game1.GameWorld.ExtraEntities.First(e => e.Metadata == "direction" && e.Name == "east");

        private static void Do(string command, Entity subject)
        {
            // The cooldown is cleared before each command so back-to-back commands in one test are
            // not gated by cycles passing.
            Me.CooldownCycles = 0;
            Game1.ExecuteCommand(Me, command, new() { subject });
        }

        /// <summary>Clicks the button from the state that shows it, and lets the tutorial's district load.</summary>
        private void Start(Button from, string state)
        {
            Game1.GameState = state;
            Game1.ButtonActions[from]();
            fixture.Settle();
        }

        [Fact]
        public void TheTutorialStartsInKetaraAndItsStepsAdvanceOnlyFromTheirOwnPhase()
        {
            Start(Game1.TutorialFromWorldGenScreen, "worldgenscreen");
            // After one settle, the game is in the party turn at phase 1. The player stands on
            // block 22 with a nightfell on block 24, and the Ketara Avarne structure is on block
            // 26.
            Assert.Equal(("partyturn", true, 1), (Game1.GameState, Game1.TutorialActive, Game1.TutorialPhase));
            Assert.Same(Game1.TutorialDistrict.DistrictMap[22], Me.Block);
            Assert.Same(Game1.TutorialLocation, Game1.TutorialRegion.Location);
            Assert.Contains(Game1.LoadedArchitects, a => a.Race.Name == "nightfell" && a.Block == Game1.TutorialDistrict.DistrictMap[24]);
            Assert.Contains(Game1.TutorialDistrict.DistrictMap[26].Structures, s => s.Name == "Ketara Avarne");
            Assert.True(Game1.TutorialContinue.IsActive("partyturn"));

            // Each click plus one frame advances a single phase, through phase 4. From there
            // Continue is inactive and the steps move on by moving east, to 5 and then 6.
            for (int step = 2; step <= 4; step++)
            {
                Game1.ButtonActions[Game1.TutorialContinue]();
                fixture.Game.RunOneFrame();
                Assert.Equal(step, Game1.TutorialPhase);
            }
            Assert.False(Game1.TutorialContinue.IsActive("partyturn"));
            Do("move_direction", East);
            Assert.Equal(5, Game1.TutorialPhase);
            Do("move_direction", East);
            Assert.Equal(6, Game1.TutorialPhase);

            // Entering the house advances step 9 (enter the structure), not step 8 (click the
            // action); going through door 0 advances step 17, not the step the player is on.
            Structure house = Me.Block.Structures.Single();
            Game1.TutorialPhase = 8;
            Do("enter", house);
            Assert.Equal((8, house), (Game1.TutorialPhase, Me.Structure));
            Game1.TutorialPhase = 17;
            Do("enter", Me.Room.Objects.First(o => o.ReferredToNames[0] == "door 0"));
            Assert.Equal(18, Game1.TutorialPhase);
            Assert.Contains(Me.Room.Objects, o => o.IsWeapon);
            // With the tutorial inactive, progressing is ignored and the phase stays at 18.
            Game1.TutorialActive = false;
            Game1.ProgressTutorial(18);
            Assert.Equal(18, Game1.TutorialPhase);
        }

        [Fact]
        public void LeavingTheDistrictEndsTheTutorialForGoodAndGoesBackToTheWorldItWasOfferedFrom()
        {
            Start(Game1.TutorialFromWorldGenScreen, "worldgenscreen");
            World offeredFrom = Game1.GameWorld;
            Architect chosen = Me;
            // Starting again from the tutorial prompt swaps in a new world. The world held before
            // that is what leaving must restore.
            Start(Game1.TutorialAskStartButton, "tutorialask");
            Assert.NotSame(offeredFrom, Game1.GameWorld);
            // The existing file, if any, is kept so it can be written back in finally. The test
            // deletes the file first so the line it reads was written during this run.
            string before = File.Exists(GameData) ? File.ReadAllText(GameData) : null;
            if (File.Exists(GameData)) File.Delete(GameData);
            try
            {
                Game1.TutorialPhase = 39;
                Game1.LastSave = DateTime.Now;
                // The Architect is moved to block 27 by hand, updating both the block's list and
                // his Block field. From there, two steps east leave the district at phase 39.
                Block edge = Game1.TutorialDistrict.DistrictMap[27];
                Me.Block.Architects.Remove(Me);
                edge.Architects.Add(Me);
                Me.Block = edge;
                Do("move_direction", East);
                Do("move_direction", East);
                fixture.Settle();
                // After settling, the game sits in the travel menu with the tutorial off and the
                // phase at 40. The offered world and the same Architect are back, and the file's
                // first line records the tutorial as done.
                Assert.Equal(("travelmenu", false, 40), (Game1.GameState, Game1.TutorialActive, Game1.TutorialPhase));
                Assert.Same(offeredFrom, Game1.GameWorld);
                Assert.Same(chosen, Me);
                Assert.True(Game1.TutorialDone);
                Assert.Equal("TutorialDone:1", File.ReadLines(GameData).First());

                // One frame on the main screen resets the phase to 0.
                Game1.GameState = "mainscreen";
                fixture.Game.RunOneFrame();
                Assert.Equal(0, Game1.TutorialPhase);
            }
            finally
            {
                // Writes the earlier contents back, or deletes the file if there were none before.
                if (before != null) File.WriteAllText(GameData, before); else if (File.Exists(GameData)) File.Delete(GameData);
            }
        }
    }
}
