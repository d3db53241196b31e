/*
 * Checks single edge cases of game rules and of the lists other code depends on, each by calling
 * the Game1 method or drawing routine that handles it and asserting on the result or on the static
 * state it leaves. Every test starts from a fresh two-by-two world that the constructor builds and
 * stores in Game1's static fields, with Ada as the only party member and loaded architect. Dispose
 * clears the loaded architects and the tutorial flags afterwards. Drawing cases go through the
 * Draw helper, which reaches private members of the shared game by reflection.
 */
using System.Reflection;
using Lightrealm;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Lightrealm.Tests
{
    /// <summary>
    /// Edge cases of rules and lists that several parts of the game rest on, each through the
    /// method that handles it.
    /// </summary>
    [Collection("game")]
    public class EdgeCaseTests : IDisposable
    {
        /// <summary>
        /// The one game shared by the "game" collection; only Draw uses it, to reach the running
        /// sprite batch and the draw helper.
        /// </summary>
        private readonly GameFixture fixture;
        private readonly Race human = new Race { Name = "human", Color = "tan", RaceLetter = "h" };
        private readonly Material iron = new Material("iron", "metal", "gray");
        private readonly District district = new District { Name = "Lowgate" };
        private readonly Architect ada;

        public EdgeCaseTests(GameFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance of the class for each test, so each test gets its own
            // world. The lines below all write static Game1 fields that later tests would
            // otherwise inherit.
            Game1.GameWorld = new World(2, 2, 5);
            Game1.GameWorld.Materials["flesh"] = new Material("flesh", "bone", "pink");
            Game1.GameWorld.Materials["iron"] = iron;
            Game1.GameWorld.HumanoidRaces.Add(human);
            // Ada is made only after the world, its materials and its race are in place, since a
            // new entity is registered in the ledger of the current world (see FoundationTests).
            ada = new Architect("Ada", "female", human, 0, "farmer", new EntityList<Object>(), null, null, null, district, 1);
            Game1.GameWorld.GamePlayerAssociation = new PlayerAssociation { ActiveParty = new Party() };
            Game1.GameWorld.GamePlayerAssociation.ActiveParty.Architects.Add(ada);
            Game1.LoadedArchitects = new List<Architect> { ada };
            Game1.ArchitectIndex = 0;
            Game1.MostRecentPartyTurnArchitect = ada;
        }

        public void Dispose()
        {
            // Resets the static fields that would otherwise carry Ada and a started tutorial into
            // the next test class.
            Game1.LoadedArchitects = new List<Architect>();
            Game1.MostRecentPartyTurnArchitect = null;
            Game1.TutorialActive = false;
            Game1.TutorialPhase = 0;
        }

        /// <summary>
        /// Calls a drawing method of the game's draw helper inside a begun sprite batch; args gets
        /// the batch.
        /// </summary>
        private void Draw(string method, Func<SpriteBatch, object[]> args)
        {
            // Both fields are private instance members of the fixture's game and are read by
            // reflection. The draw method is then looked up by name as a non-public instance
            // method of the helper.
            var batch = (SpriteBatch)typeof(Game1).GetField("_spriteBatch", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fixture.Game);
            object drawer = typeof(Game1).GetField("Drawer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fixture.Game);
            // Begin before the call and End in finally keep the batch balanced even when the draw
            // throws, since a SpriteBatch left begun would fail on the next Begin.
            batch.Begin();
            try
            {
                // args receives the begun batch so callers can place it among the arguments;
                // callers pass a function returning null for a parameterless method.
                drawer.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(drawer, args(batch));
            }
            finally
            {
                batch.End();
            }
        }

        [Fact]
        public void AThrashingWeaponUsesThrashingProficiency()
        {
            // With bashing at 0 beside thrashing worth level 8, the power can reach 8 only if the
            // flail draws on thrashing.
            ada.Proficiencies.Clear();
            ada.Proficiencies.Add(("bashing", 0));
            // CalculateXPneeded(8) gives the experience for level 8, cast to the int that the
            // proficiency tuples hold.
            ada.Proficiencies.Add(("thrashing", (int)Game1.CalculateXPneeded(8)));
            var flail = new Object(null, "flail", new EntityList<Material> { iron }, null);
            Assert.True(Game1.CalculateAttackPower(ada, flail) >= 8);
        }

        [Fact]
        public void AnAttackWithoutAWeaponIsMadeBareHanded()
        {
            // Bo is put in the district's first block with Ada and given a region, so the punch
            // has a target in reach.
            var bo = new Architect("Bo", "male", human, 0, "farmer", new EntityList<Object>(), null, null, null, district, 1);
            (ada.Block = bo.Block = district.DistrictMap[0]).Architects.AddRange(new[] { ada, bo });
            bo.Location = new Location { Region = Game1.GameWorld.WorldMap[0] };
            Game1.Announcements.Clear();
            // The weapon argument is null, which is the case under test: the attack must still
            // run, set a cooldown on Ada and announce itself.
            Game1.CalculateAttack("punch", ada, bo.FindBodyPart("torso"), "sustain", null);
            Assert.True(ada.CooldownCycles > 0);
            Assert.NotEmpty(Game1.Announcements);
        }

        [Fact]
        public void AnObjectHoldingTwoGroupsSurvivesTheStringRoundTrip()
        {
            // Two identical daggers and a mace form two groups inside the chest. The round trip
            // must keep their order and count, and map each material back to the same iron
            // instance rather than a copy.
            var chest = new Object(null, "chest", new EntityList<Material> { iron }, null);
            chest.ContainedObjects.Add(new Object(null, "dagger", new EntityList<Material> { iron }, null));
            chest.ContainedObjects.Add(new Object(null, "dagger", new EntityList<Material> { iron }, null));
            chest.ContainedObjects.Add(new Object(null, "mace", new EntityList<Material> { iron }, null));

            // Single() also asserts that the string yields exactly one top-level object, the
            // chest, with its contents nested inside it.
            var back = Game1.ConvertStringToObjects(Game1.ConvertObjectToString(chest)).Single();
            Assert.Equal("chest", back.Type);
            Assert.Equal(new[] { "dagger", "dagger", "mace" }, back.ContainedObjects.Select(o => o.Type));
            Assert.All(back.ContainedObjects, o => Assert.Same(iron, o.Materials.Single()));
        }

        [Fact]
        public void HandTextIsCutOnlyWhenLongerThanEighteen()
        {
            // The "RH: " prefix takes four characters. Fourteen letters make eighteen in all and
            // stay whole. Fifteen letters make nineteen and are cut back to fourteen letters
            // followed by "...".
            Object hand = ada.FindBodyPart("right hand");
            Assert.Equal("RH: abcdefghijklmn", Game1.AppendageItemText(hand, new Entity("abcdefghijklmn"), true, true));
            Assert.Equal("RH: abcdefghijklmn...", Game1.AppendageItemText(hand, new Entity("abcdefghijklmno"), true, true));
        }

        [Fact]
        public void TheLastObjectPageIsTheLastFullOne()
        {
            Game1.GameWorld.GameMode = "chronicle";
            var row = ("iron dagger", 1, 0, Color.White, (Object)null);
            // The results fit a page size of 26: 26 rows fill page 0 exactly, and a 27th row
            // spills onto page 1.
            Draw("ShowChronicleObjectPage", b => new object[] { b, Enumerable.Repeat(row, 26).ToList(), Vector2.Zero, Game1.Shibafont, 0, 26, -1 });
            Assert.Equal(0, Game1.MaximumObjectPage);
            Draw("ShowChronicleObjectPage", b => new object[] { b, Enumerable.Repeat(row, 27).ToList(), Vector2.Zero, Game1.Shibafont, 0, 26, -1 });
            Assert.Equal(1, Game1.MaximumObjectPage);
        }

        [Fact]
        public void AnArchitectWhoComesBackToABlockStaysThere()
        {
            // Bo is in both the block's list and its removal list, so the next update applies the
            // removal.
            Block block = district.DistrictMap[10];
            var bo = new Architect("Bo", "male", human, 0, "farmer", new EntityList<Object>(), null, null, null, district, 1);
            block.Architects.Add(bo);
            block.ArchitectsToRemove.Add(bo);
            Game1.UpdateNonPlayerWorld();
            Assert.DoesNotContain(bo, block.Architects);

            // Bo is added back after the removal list was applied. The second update must not
            // remove him again, so that list has to be emptied once it is applied.
            block.Architects.Add(bo);
            Game1.UpdateNonPlayerWorld();
            Assert.Contains(bo, block.Architects);
        }

        [Fact]
        public void WithOneLoadedArchitectTheWorldAdvancesOncePerCall()
        {
            // With one loaded architect, the world cycle and the tick count since load each move
            // by exactly one per IncrementAndCycleWorld call.
            double cycle = Game1.GameWorld.Cycle;
            int ticks = Game1.TicksSinceLoad;
            Game1.IncrementAndCycleWorld();
            Assert.Equal(cycle + 1, Game1.GameWorld.Cycle);
            Assert.Equal(ticks + 1, Game1.TicksSinceLoad);
        }

        [Fact]
        public void AQuestWithoutAPopulatedSettlementFails()
        {
            // Failure is already set when the constructor returns; the small world of this class
            // is expected to offer no populated settlement.
            var quest = new Quest(Game1.GameWorld);
            Assert.True(quest.Failed);
        }

        [Fact]
        public void SubjectColumnsMayListMoreItemsThanEntities()
        {
            // A throwaway command whose second list asks for one object. It is added to the
            // registry so the subject-picking stage has a selected command to draw.
            Game1.RecognizedCommands["column_test"] = (new List<string>(), new List<string> { "object" }, new List<string> { "With what?" });
            Game1.SelectedCommand = "column_test";
            Game1.SelectedEntities = new List<Entity>();
            Game1.CommandBuilderStage = "pickingsubjects";
            try
            {
                var items = new List<string> { "iron dagger", "iron mace", "north", "south" };
                // Four item names are drawn against one entity. The fourth row must still get a
                // hitbox, with its top at 190, which is 100 plus three rows of 30.
                Draw("DrawItemColumns", b => new object[] { items, 100, 100, 30, 0, Game1.Shibafont, new List<Entity> { new Object(null, "dagger", new EntityList<Material> { iron }, null) } });
                Assert.Equal(new Rectangle(630, 190, 400, 30), Game1.dynamicHitboxes[3]);
            }
            finally
            {
                // Restores the command builder and removes the test command even when the draw or
                // the assertion fails.
                Game1.CommandBuilderStage = "none";
                Game1.SelectedCommand = "";
                Game1.RecognizedCommands.Remove("column_test");
            }
        }

        [Fact]
        public void AskingDirectionsWithoutSubjectsIsRefusedAndDoesNotCrash()
        {
            // Asking with no subjects at all must return false instead of throwing.
            Assert.False(Game1.ExecuteCommand(ada, "ask_directions", new List<Entity>()));
        }

        [Fact]
        public void ATutorialStepNamingNobodyNeedsNoNightfell()
        {
            // The continue button's lock is saved before drawing and put back afterwards.
            bool locked = Game1.TutorialContinue.InvisibleLock;
            Game1.TutorialActive = true;
            // Picks the first step other than key 40 whose text has no "[NAME]" placeholder. The
            // test passes as long as drawing that step throws nothing.
            Game1.TutorialPhase = Game1.TutorialSteps.First(s => s.Key != 40 && !s.Value.Item1.Contains("[NAME]")).Key;
            Draw("DrawTutorialText", b => null);
            Game1.TutorialContinue.InvisibleLock = locked;
        }

        [Fact]
        public void TheFlightBoostAbilityIsNamedAsInTheAbilitiesList()
        {
            // Keeps the list held before the update, both as the full catalogue of ability names
            // and to restore the entry afterwards.
            List<string> catalogue = Game1.categoryActions["abilities"];
            ada.Invocations.Add("wind");
            Game1.UpdateAbilitiesBasedOnArchitect(ada);
            // Subset checks that every ability listed after the update, except entries starting
            // with "cast (", also appears in the original catalogue.
            Assert.Subset(catalogue.ToHashSet(), Game1.categoryActions["abilities"].Where(a => !a.StartsWith("cast (")).ToHashSet());
            Game1.categoryActions["abilities"] = catalogue;
        }

        [Fact]
        public void EverySizeHasAnIndexAndAnEnergyMultiplier()
        {
            // Each size's difference from "ethereal" must equal its position in AllSizes, and each
            // size needs a positive energy multiplier.
            for (int i = 0; i < Game1.AllSizes.Count; i++)
            {
                Assert.Equal(i, Game1.SizeDifference(Game1.AllSizes[i], "ethereal"));
                Assert.True(Game1.EnergySizeMultipliers[Game1.AllSizes[i]] > 0);
            }
        }

        [Fact]
        public void DoorSoundsHoldTheLoadedSounds()
        {
            // The list must hold the two door sounds in order, and neither may be null after the
            // fixture has run LoadContent.
            Assert.Equal(new[] { Game1.DoorSound1, Game1.DoorSound2 }, Game1.DoorSounds);
            Assert.All(Game1.DoorSounds, Assert.NotNull);
        }
    }
}
