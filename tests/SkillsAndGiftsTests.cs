/*
 * Each test gets a fresh one-region world from TestWorld.Make in which only Ada is in the party,
 * and six named skills plus a photonexus race are added to it. Commands reach
 * CommandProcessor.RunCommand either directly (Run, Skill) or by being typed into Ada's prompt and
 * submitted with Enter (Type). Wait hands the turn to the others for a set number of Ada's
 * cooldown cycles by driving the "otherturn" update until the state changes. Dispose puts back the
 * shared abilities list and sets the state to "partyturn", because Game1's statics carry over to
 * the next test in the collection.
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
    /// Skills and the gift and path abilities on the middle block (24) of a small district: Ada of
    /// the party, Bram and Cato, who are not of it.
    /// </summary>
    [Collection("game")]
    public class SkillsAndGiftsTests : IDisposable
    {
        private readonly GameFixture fixture;
        private readonly Architect ada, bram, cato;
        private readonly World w;
        /// <summary>
        /// This captures the list reference at construction, so Dispose can store the same list
        /// back into categoryActions.
        /// </summary>
        private readonly List<string> abilities = Game1.categoryActions["abilities"];

        public SkillsAndGiftsTests(GameFixture fixture)
        {
            this.fixture = fixture;
            // The arguments are width 1, seed 41 and party size 1, so Bram and Cato are on Ada's
            // block but outside her party.
            Architect[] people = TestWorld.Make(1, 41, 1, "Ada", "Bram", "Cato");
            (ada, bram, cato) = (people[0], people[1], people[2]);
            w = Game1.GameWorld;
            // The evoke_nexus test finds the summoned architect by this race name.
            w.Races.Add(new Race { Name = "photonexus", Color = "gold", RaceLetter = "P" });
            foreach (string skill in new[] { "backflip", "double strike", "finale", "deflect", "escape", "concentration" })
            {
                // Skill() picks by name with Single, so each skill name must be added exactly
                // once.
                w.AllSkills.Add(new Entity(skill) { Type = "skill" });
            }
        }

        public void Dispose()
        {
            Game1.categoryActions["abilities"] = abilities;
            Game1.GameState = "partyturn";
        }

        /// <summary>
        /// Ada is always the actor, and the command string is passed a second time as the last
        /// argument.
        /// </summary>
        private bool Run(string command, params Entity[] subjects) => CommandProcessor.RunCommand(ada, command, subjects.ToList(), Game1.LoadedArchitects, w, Game1.r, command);

        private bool Skill(string name) => Run("use_skill", w.AllSkills.Single(s => s.Name == name));

        private void Learn(params string[] skills) => ada.Skills.AddRange(w.AllSkills.Where(s => skills.Contains(s.Name)));

        private void Type(string command)
        {
            (ada.Prompt, Game1.GameState, ada.CooldownCycles) = (command, "partyturn", 0);
            fixture.Press(Keys.Enter);
        }

        /// <summary>The others take their turns while Ada sits out the given cycles.</summary>
        private void Wait(int cycles)
        {
            (ada.CooldownCycles, Game1.ArchitectIndex, Game1.GameState) = (cycles, 0, "otherturn");
            while (Game1.GameState == "otherturn")
            {
                Game1.StateUpdates["otherturn"]();
            }
        }

        /// <summary>
        /// The match ignores case, so "ada strikes twice" matches the capitalized name in the
        /// message.
        /// </summary>
        private static bool Told(string words) => Game1.Announcements.Any(t => t.Data.Contains(words, StringComparison.OrdinalIgnoreCase));

        [Fact]
        public void ATypedInitiateUsesOnlyASkillTheArchitectKnows()
        {
            Type("initiate backflip");
            // An unknown skill only produces a message, leaving Ada's reaction boost at 0.
            Assert.True(Told("don't know the skill backflip"));
            Assert.Equal(0, ada.ReactionBoostCycles);

            Learn("backflip");
            Type("initiate backflip");
            // Once learned, initiate backflip gives 60 cycles of reaction boost, costs a 15-cycle
            // cooldown and ends Ada's turn.
            Assert.Equal(60, ada.ReactionBoostCycles);
            Assert.Equal(15, ada.CooldownCycles);
            Assert.Equal("otherturn", Game1.GameState);
        }

        [Fact]
        public void DoubleStrikeAndFinaleGoOffOnTheNextAttack()
        {
            Learn("double strike", "finale");
            bram.UnconsciousCycles = 10;
            Assert.True(Skill("double strike"));
            Assert.True(Run("basic_attack", bram));
            Assert.True(Told("ada strikes twice"));
            // The next attack uses up the readied double strike.
            Assert.False(ada.DoubleStrikeReady);

            // Cato, hostile to Ada at -100, is expected to lose energy down to 70 when the finale
            // kills Bram, whose energy of 1 makes the attack fatal.
            cato.SetOpinion(ada, -100);
            bram.Energy = 1;
            Assert.True(Skill("finale"));
            Assert.True(Run("basic_attack", bram));
            Assert.False(bram.IsAlive);
            Assert.Equal(70, cato.Energy);
            Assert.False(ada.FinaleReady);
        }

        [Fact]
        public void DeflectEscapeAndConcentrationActAtOnce()
        {
            Learn("deflect", "escape", "concentration");
            int focus = ada.Focus;
            // Concentration adds 1 focus at once, and the bonus is gone after Ada sits out 300
            // cycles.
            Assert.True(Skill("concentration"));
            Assert.Equal(focus + 1, ada.Focus);
            Wait(300);
            Assert.Equal(focus, ada.Focus);

            // Deflect fails when nothing airborne is aimed at Ada. The rock added next is thrown
            // by Bram at her head.
            Assert.False(Skill("deflect"));
            var rock = new Object(null, "rock", new EntityList<Material> { w.Materials["flesh"] }, bram) { AirborneTarget = ada.FindBodyPart("head"), Thrower = bram };
            ada.Block.Objects.Add(rock);
            Assert.True(Skill("deflect"));
            // Deflecting turns the rock back on Bram and makes Ada its thrower.
            Assert.Same(bram, rock.AirborneTarget);
            Assert.Same(ada, rock.Thrower);

            Block block = ada.Block;
            Assert.True(Skill("escape"));
            // Escape moves Ada off her block, and the new block lists her.
            Assert.NotSame(block, ada.Block);
            Assert.Contains(ada, ada.Block.Architects);
        }

        [Fact]
        public void PathAbilitiesSummonANexusThatLeavesAndLiquifyOnceUnlocked()
        {
            var cup = new Object(ada, "cup", new EntityList<Material> { w.Materials["flesh"] }, ada);
            ada.Inventory.Add(cup);
            ada.PathOfRealityLevel = 2;
            // Liquify is locked at Path of Reality level 2 and works at 4, where it removes the
            // cup from Ada's inventory.
            Assert.False(Run("liquify", cup));
            Assert.True(Told("not unlocked liquify"));
            ada.PathOfRealityLevel = 4;
            Assert.True(Run("liquify", cup));
            Assert.Empty(ada.Inventory);

            ada.PathOfLightLevel = 8;
            // At Path of Light level 8 the summoned nexus joins the party, Ada's block and
            // LoadedArchitects.
            Assert.True(Run("evoke_nexus"));
            Architect nexus = w.GamePlayerAssociation.ActiveParty.Architects.Single(a => a.Race.Name == "photonexus");
            Assert.Contains(nexus, ada.Block.Architects);
            Assert.Contains(nexus, Game1.LoadedArchitects);
            // With a 1000-cycle cooldown the nexus sits out the whole 600-cycle wait, and by the
            // end it has left both the party and the block.
            nexus.CooldownCycles = 1000;
            Wait(600);
            Assert.DoesNotContain(nexus, w.GamePlayerAssociation.ActiveParty.Architects);
            Assert.DoesNotContain(nexus, ada.Block.Architects);
        }

        [Fact]
        public void AShapeshifterTakesAnothersLookButIsStillTheOneClicked()
        {
            fixture.Game.RunOneFrame();
            // The number of hitboxes tied to Ada after one frame is the baseline.
            int adasFigures = Game1.EntityHitboxes.Count(h => h.entity == ada);
            ada.Invocations.Add("transformation");
            Assert.True(Run("shapeshift", bram));
            Assert.Same(bram, ada.ArchitectILookLike);
            (Game1.GameState, ada.CooldownCycles) = ("partyturn", 0);
            Game1.Announcements.Clear();
            fixture.Game.RunOneFrame();
            // After Ada shapeshifts into Bram, her figures are still tied to her entity, so
            // clicking them selects Ada.
            Assert.Equal(adasFigures, Game1.EntityHitboxes.Count(h => h.entity == ada));
        }

        [Fact]
        public void FlightRunsOutInTheAirAndRechargesOnTheGround()
        {
            Type("toggle flight");
            // Flight is locked until Ada holds the wind invocation, and a boost fails while she is
            // on the ground.
            Assert.True(Told("not unlocked toggle flight"));
            ada.Invocations.Add("wind");
            Assert.False(Run("flight_boost"));
            Type("toggle flight");
            // Toggling flight lifts Ada to 2 feet, and a boost raises her to 4.
            Assert.Equal(2, ada.YLevelInFeet);
            Assert.True(Run("flight_boost"));
            Assert.Equal(4, ada.YLevelInFeet);

            Wait(100);
            // After 100 cycles aloft her flight runs out, she is back at 0 feet and cannot toggle
            // it on at once. Another 10 cycles on the ground recharge it.
            Assert.Equal(0, ada.YLevelInFeet);
            Assert.True(Told("flight runs out"));
            Assert.False(Run("toggle_flight"));
            Wait(10);
            Assert.True(Run("toggle_flight"));
        }

        [Fact]
        public void MindreaveIsDailyDegravitateOncePerPersonAndCurseLasts()
        {
            ada.Invocations.AddRange(new[] { "mindreaving", "swiftness", "blight" });
            (bram.Task, bram.TargetArchitect) = ("killtarget", ada);
            bram.SetOpinion(ada, -100);
            // Bram is set to kill Ada. Mindreave clears his task and leaves him with no foe.
            Assert.True(Run("mindreave", bram));
            Assert.Equal("", bram.Task);
            Assert.Null(Game1.FoeOf(bram));
            // A second mindreave the same day is refused, and advancing the cycle by 864000 allows
            // it again.
            Assert.False(Run("mindreave", cato));
            w.Cycle += 864000;
            Assert.True(Run("mindreave", cato));

            int dexterity = bram.Dexterity;
            Assert.True(Run("degravitate", bram));
            // Degravitate works once per target and adds exactly 1 to dexterity.
            Assert.False(Run("degravitate", bram));
            Assert.Equal(dexterity + 1, bram.Dexterity);

            int stats = cato.Strength + cato.Dexterity + cato.Focus;
            Assert.True(Run("curse", cato));
            // Curse lowers the sum of strength, dexterity and focus by exactly 1.
            Assert.Equal(stats - 1, cato.Strength + cato.Dexterity + cato.Focus);
        }
    }
}
