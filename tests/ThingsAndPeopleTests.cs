/*
 * Checks Architect and Object behaviour on a fresh 4×4 world. The areas covered are proficiency
 * and level gains from experience, body part lookup, one-way opinions and their clamping, damage
 * and exposure on a body part, and naming from materials and imbuement descriptions. xUnit builds
 * a new class instance for every fact, so the constructor replaces the static Game1.GameWorld each
 * time and adds the human race every test relies on.
 */
using Lightrealm;
using Xunit;

namespace Lightrealm.Tests
{
    /// <summary>
    /// Sharing the "game" collection keeps these tests from running in parallel with the other
    /// classes that also overwrite Game1's static state.
    /// </summary>
    [Collection("game")]
    public class ThingsAndPeopleTests
    {
        private readonly Race human = new Race { Name = "human", Color = "tan", RaceLetter = "h" };
        private readonly Material iron = new Material("iron", "metal", "gray");

        /// <summary>
        /// Runs before every fact, so each test starts from its own world. The flesh material and
        /// the human race are registered here before any Architect is built.
        /// </summary>
        public ThingsAndPeopleTests(GameFixture fixture)
        {
            Game1.GameWorld = new World(4, 4, 3);
            Game1.GameWorld.Materials["flesh"] = new Material("flesh", "bone", "pink");
            Game1.GameWorld.HumanoidRaces.Add(human);
        }

        /// <summary>
        /// Builds a farmer of the test's human race with an empty inventory and no location or
        /// district, enough for tests that never travel.
        /// </summary>
        private Architect Person(string name) => new Architect(name, "female", human, 0, "farmer", new EntityList<Object>(), null, null, null, null, 1);

        [Fact]
        public void ExperienceRaisesAProficiencyAtItsThresholdAndTheArchitectsLevel()
        {
            Architect ada = Person("Ada");
            int before = ada.GetProficiency("slashing");
            int levelBefore = ada.Level;
            int xp = ada.Proficiencies.Find(p => p.Item1 == "slashing").Item2;
            // Adds exactly one point less than the next threshold. For example, if
            // CalculateXPneeded(before + 1) were 100 and the stored XP 20, this adds 79, leaving
            // 99 and the old proficiency; the single point after it reaches 100.
            ada.ChangeXP("slashing", (int)Game1.CalculateXPneeded(before + 1) - xp - 1);
            Assert.Equal(before, ada.GetProficiency("slashing"));
            ada.ChangeXP("slashing", 1);
            Assert.Equal(before + 1, ada.GetProficiency("slashing"));

            // A single large grant, worth the level two above the starting one, must also raise
            // the Architect's overall level.
            ada.ChangeXP("slashing", (int)Game1.CalculateXPneeded(levelBefore + 2));
            Assert.True(ada.Level > levelBefore);
        }

        [Fact]
        public void BodyPartsAreFoundByTypeAndOpinionsStayWithinBounds()
        {
            Architect ada = Person("Ada"), bo = Person("Bo");
            Assert.Equal("left hand", ada.FindBodyPart("left hand").Type);
            Assert.Same(ada, ada.FindBodyPart("head").Creator);
            Assert.Null(ada.FindBodyPart("tail"));

            // Opinions start at zero and sum with clamping: 30 + 90 = 120 is held at 100, and
            // setting -500 is held at -100. Bo's opinion of Ada is untouched, so the record
            // belongs to one side only.
            Assert.Equal(0, ada.GetOpinion(bo));
            ada.ChangeOpinion(bo, 30);
            ada.ChangeOpinion(bo, 90);
            Assert.Equal(100, ada.GetOpinion(bo));
            ada.SetOpinion(bo, -500);
            Assert.Equal(-100, ada.GetOpinion(bo));
            Assert.Equal(0, bo.GetOpinion(ada));
        }

        [Fact]
        public void AHitCostsIntegrityAndABodyPartsOwnerEnergy()
        {
            Architect ada = Person("Ada");
            var sword = new Object(null, "longsword", new EntityList<Material> { iron }, null);
            Object arm = ada.FindBodyPart("left arm");
            int integrity = arm.Integrity;
            double energy = ada.Energy;
            // The returned lines are the messages the hit produces; this one hit is expected to
            // give two. The lost energy lands on Ada as owner of the arm, not on the arm.
            var lines = arm.TakeDamageFromObject(sword, 5, ada, "slash");
            Assert.True(arm.Integrity < integrity);
            Assert.True(ada.Energy < energy);
            Assert.Equal(2, lines.Count);

            // Exposure is clamped to 0..100: 80 + 80 = 160 stops at 100, and 100 - 300 stops at 0.
            arm.UpdateExposure(80);
            arm.UpdateExposure(80);
            Assert.Equal(100, arm.Exposure);
            arm.UpdateExposure(-300);
            Assert.Equal(0, arm.Exposure);
        }

        [Fact]
        public void ObjectsAreNamedFromTheirMaterialsAndImbuementsDescribeThemselves()
        {
            var sword = new Object(null, "longsword", new EntityList<Material> { iron }, null);
            // The first referred-to name joins the first material's name and the type, here "iron"
            // + "longsword".
            Assert.Equal("iron longsword", sword.ReferredToNames[0]);
            Assert.True(sword.IsWeapon);
            var imbuement = new Imbuement(true, "onparry", "quick strike", 3, 5, sword);
            // The description must mention both the effect name and the imbued object's type.
            Assert.Contains("quick strike", imbuement.GetDescription());
            Assert.Contains("longsword", imbuement.GetDescription());
        }
    }
}
