using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lightrealm;
using Xunit;

namespace Lightrealm.Tests
{
    [Collection("game")]
    public class TutorialTests : IDisposable
    {
        private readonly GameFixture fixture;

        public TutorialTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        public void Dispose()
        {
            Game1.TutorialActive = false;
            Game1.TutorialPhase = 0;
        }

        private Architect Me => Game1.MostRecentPartyTurnArchitect;

        private static Entity East => Game1.GameWorld.ExtraEntities.First(e => e.Metadata == "direction" && e.Name == "east");

        private bool Do(string command, params Entity[] subjects)
        {
            Me.CooldownCycles = 0;
            return Game1.ExecuteCommand(Me, command, subjects.ToList());
        }

        private void Start(Button from)
        {
            Game1.GameState = from == Game1.TutorialFromWorldGenScreen ? "worldgenscreen" : "tutorialask";
            var clock = System.Diagnostics.Stopwatch.StartNew();
            Game1.ButtonActions[from]();
            Console.WriteLine($"tutorial made in {clock.ElapsedMilliseconds} ms");
            fixture.Settle();
        }

        [Fact]
        public void TheTutorialFromTheWorldSettingsStartsInKetaraAndWalksOnWithThePlayer()
        {
            Start(Game1.TutorialFromWorldGenScreen);
            Assert.Equal(("partyturn", true, 1), (Game1.GameState, Game1.TutorialActive, Game1.TutorialPhase));
            Assert.Same(Game1.TutorialDistrict.DistrictMap[22], Me.Block);
            Assert.Same(Game1.TutorialLocation, Game1.TutorialRegion.Location);
            Assert.Contains(Game1.LoadedArchitects, a => a.Race.Name == "nightfell" && a.Block == Game1.TutorialDistrict.DistrictMap[24]);
            Assert.Contains(Game1.TutorialDistrict.DistrictMap[26].Structures, s => s.Name == "Ketara Avarne");
            Assert.False(Game1.TutorialContinue.InvisibleLock);

            for (int step = 2; step <= 4; step++)
            {
                Game1.ButtonActions[Game1.TutorialContinue]();
                fixture.Game.RunOneFrame();
                Assert.Equal(step, Game1.TutorialPhase);
            }
            Assert.True(Game1.TutorialContinue.InvisibleLock);
            Do("move_direction", East);
            Assert.Equal(5, Game1.TutorialPhase);
            Do("move_direction", East);
            Assert.Equal(6, Game1.TutorialPhase);
            Assert.Single(Me.Block.Structures);
        }
    }
}
