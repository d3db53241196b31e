/*
 * Each test builds a 3 by 3 world (seed 41) with Ada and Bo in the party and Bram outside it. It
 * adds a "shade" race for the animate spell, one spell entity per SkillSpellDescriptions key, and
 * sets Ada's focus to 4. Most casts go through Game1.ExecuteCommand via Cast, while the first test
 * also types a spell into Ada's prompt. Lying places an ownerless object on Ada's block for spells
 * that need things to act on.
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
    /// Ada plays, with Bo in her party, on the middle block (24) of a small district; Bram, who is
    /// not of the party, stands beside them. The world knows each spell of SkillSpellDescriptions.
    /// </summary>
    [Collection("game")]
    public class SpellsTests
    {
        private readonly GameFixture fixture;
        private readonly Architect ada, bo, bram;
        private readonly World w;

        public SpellsTests(GameFixture fixture)
        {
            this.fixture = fixture;
            Architect[] people = TestWorld.Make(3, 41, 2, "Ada", "Bo", "Bram");
            (ada, bo, bram) = (people[0], people[1], people[2]);
            w = Game1.GameWorld;
            w.Races.Add(new Race { Name = "shade", Color = "gray", RaceLetter = "s" });
            w.AllSpells.AddRange(Game1.SkillSpellDescriptions.Keys.Select(k => new Entity(k) { Type = "spell" }));
            ada.Focus = 4;
            // Clears SFX so that the sound assert sees only this test's sounds.
            Game1.SFX.Clear();
        }

        private Entity Spell(string name) => w.AllSpells.First(s => s.Name == name);

        /// <summary>
        /// The command name is picked from the target count: one target gives "cast_(1_Target)",
        /// and three give "cast_(3_Targets)". The spell entity always comes first in the list.
        /// </summary>
        private bool Cast(string spell, params Entity[] targets) => Game1.ExecuteCommand(ada, targets.Length == 1 ? "cast_(1_Target)" : $"cast_({targets.Length}_Targets)", targets.Prepend(Spell(spell)).ToList());

        private Object Lying(string type)
        {
            // The object has no owner and is added to what lies at Ada's location.
            var o = new Object(null, type, new EntityList<Material> { w.Materials["flesh"] }, null) { Block = ada.Block };
            Game1.ObjectsHere(ada).Add(o);
            return o;
        }

        private static bool Told(string words) => Game1.Announcements.Any(t => t.Data.Contains(words));

        [Fact]
        public void ASpellIsLearntFromABookAndCastWhenTypedAtItsCost()
        {
            Object book = Lying("book");
            book.SpecialKnowledge = Spell("water bolt");
            ada.Prompt = "cast water bolt at bram";
            fixture.Press(Keys.Enter);
            Assert.True(Told("You do not know the spell water bolt"));

            // Reading a book whose SpecialKnowledge is a spell teaches Ada that spell.
            Assert.True(Game1.ExecuteCommand(ada, "read_object", new List<Entity> { book }));
            Assert.Contains(Spell("water bolt"), ada.Spells);
            (Game1.GameState, ada.CooldownCycles, ada.Energy, bram.Invocations) = ("partyturn", 0, 100, new List<string> { "siphoning" });
            ada.Prompt = "cast water bolt at bram";
            fixture.Press(Keys.Enter);
            Assert.Equal("otherturn", Game1.GameState);
            // Water bolt costs 8 energy and a 15-cycle cooldown. It blinds Bram and damages every
            // body part.
            Assert.Equal(100 - 8, ada.Energy);
            Assert.Equal(15, ada.CooldownCycles);
            Assert.True(bram.BlindCycles > 0 && bram.BodyParts.All(p => p.Integrity < 100));
            // Bram holds the siphoning invocation and must keep more than 91 energy after the
            // bolt.
            Assert.True(bram.Energy > 100 - (5 + 4));
            Assert.Contains(Game1.WaterBolt, Game1.SFX);

            // With energy equal to the 8 the spell cost, the cast is refused.
            ada.Energy = 8;
            Assert.False(Cast("water bolt", bram));
            Assert.True(Told("lack the energy for water bolt"));
        }

        [Fact]
        public void AnEtherealRuptureCastAtAFocusTearsTheLandWhereTheCursorIsSent()
        {
            ada.Spells.Add(Spell("ethereal rupture"));
            // Ethereal rupture is refused at a person and accepted at a staff lying on the block.
            Assert.False(Cast("ethereal rupture", bram));
            Assert.True(Told("must be cast at a spellcasting focus"));

            Assert.True(Cast("ethereal rupture", Lying("staff")));
            fixture.Settle();
            Assert.Equal("triggerrupture", Game1.GameState);
            fixture.Press(Keys.D);
            // The cursor starts at X 1 over Testholm's region, and pressing D moves it to 2.
            Assert.Equal(2, w.GamePlayerAssociation.ActiveParty.MapCursorX);
            fixture.Press(Keys.Enter);
            // Confirming turns every region of this 3 by 3 map ethereal. After Settle the game is
            // back in partyturn with the cursor at X 1.
            Assert.All(w.WorldMap, r => Assert.Equal("ethereal", r.Biome));
            fixture.Settle();
            Assert.Equal("partyturn", Game1.GameState);
            Assert.Equal(1, w.GamePlayerAssociation.ActiveParty.MapCursorX);
        }

        [Fact]
        public void OnlyAWeakenedTargetIsHeldOrExpelledAndExtractBringsItBack()
        {
            ada.Spells.AddRange(new[] { Spell("hold"), Spell("expel"), Spell("extract") });
            Assert.False(Cast("hold", bram));
            Assert.True(Told("too strong"));
            // A refused hold costs Ada no energy.
            Assert.Equal(100, ada.Energy);

            // Lowering Bram's energy to 40 makes him weak enough to hold and then expel.
            bram.Energy = 40;
            Assert.True(Cast("hold", bram));
            Assert.True(bram.HoldCycles > 0);
            Assert.True(Cast("expel", bram));
            // Expel moves Bram onto the fractal plane list and off Ada's block.
            Assert.Contains(bram, w.FractalArchitects);
            Assert.DoesNotContain(bram, ada.Block.Architects);
            Assert.True(Cast("extract", bram));
            // Extract brings him back with FractalCycles at 0. Bo was never expelled, so
            // extracting her is refused.
            Assert.Equal(0, bram.FractalCycles);
            Assert.False(Cast("extract", bo));
            Assert.True(Told("not on the fractal plane"));
        }

        [Fact]
        public void TheDeadAreRaisedImmortalOrAsAShadeAndTheLivingCannotBe()
        {
            ada.Spells.AddRange(new[] { Spell("resurrect"), Spell("animate"), Spell("echo") });
            Assert.False(Cast("resurrect", bram));
            Assert.True(Told("Bram is alive"));

            (bram.IsAlive, bram.BodyParts[0].Integrity) = (false, 1);
            Assert.True(Cast("resurrect", bram));
            Assert.True(bram.IsAlive && bram.Immortal && bram.BodyParts[0].Integrity > 1);
            // At energy -5 a strike still cannot kill the now immortal Bram.
            bram.Energy = -5;
            Game1.Strike(ada, bram.BodyParts[2], ada.MainInteractionAppendage);
            Assert.True(bram.IsAlive);

            bo.IsAlive = false;
            Assert.True(Cast("animate", bo));
            Assert.True(bo.IsAlive);
            // Animate raises Bo as a member of the shade race added in the constructor.
            Assert.Equal("shade", bo.Race.Name);
            Assert.True(Cast("echo", bram));
            // Echo appends a twin to LoadedArchitects, with Bram's race and strength, on Ada's
            // block.
            Architect twin = Game1.LoadedArchitects.Last();
            Assert.True(twin != bram && twin.Race == bram.Race && twin.Strength == bram.Strength && ada.Block.Architects.Contains(twin));
        }

        [Fact]
        public void TruthfulnessAndEternalBindOverrideWhatTheTargetThinks()
        {
            ada.Spells.AddRange(new[] { Spell("truthfulness"), Spell("eternal bind") });
            bram.SetOpinion(ada, -80);
            var question = new Message { Sender = ada, Reciever = bram, MessageID = "ask_name" };
            // At opinion -80, Bram answers a name question with a direct refusal, and truthfulness
            // makes him answer truthfully.
            Assert.Equal("directrefusal", Game1.ChooseManner(question));
            Assert.True(Cast("truthfulness", bram));
            Assert.Equal("truthful", Game1.ChooseManner(question));

            bram.SetOpinion(bo, 50);
            Assert.True(Cast("eternal bind", bram));
            // Eternal bind sets Bram's opinion of Ada to 100, resets his opinion of Bo from 50 to
            // 0 and adds him to the party.
            Assert.Equal(100, bram.GetOpinion(ada));
            Assert.Equal(0, bram.GetOpinion(bo));
            Assert.Contains(bram, w.GamePlayerAssociation.ActiveParty.Architects);
        }

        [Fact]
        public void TremorSparesItsTargetsAndForceThrowHurlsTheRestAtTheFirst()
        {
            ada.Spells.AddRange(new[] { Spell("tremor"), Spell("force throw"), Spell("shatter") });
            Assert.True(Cast("tremor", ada, bo));
            // Tremor spares the architects it targets, Ada and Bo, and destabilizes Bram.
            Assert.True(bram.DestabilizedCycles > 0 && ada.DestabilizedCycles == 0 && bo.DestabilizedCycles == 0);

            Object rock = Lying("rock"), cup = Lying("cup");
            // Force throw needs objects after the first target. The rock and cup are hurled at
            // Bram with Ada as the thrower.
            Assert.False(Cast("force throw", bram));
            Assert.True(Cast("force throw", bram, rock, cup));
            Assert.True(rock.AirborneTarget == bram && cup.Thrower == ada);

            ada.Inventory.Add(rock);
            ada.MainHeldObject = cup;
            Game1.ObjectsHere(ada).RemoveAll(o => o == rock || o == cup);
            // Shatter refuses the cup Ada holds in her main hand and destroys the rock in her
            // inventory.
            Assert.False(Cast("shatter", cup));
            Assert.True(Cast("shatter", rock));
            Assert.DoesNotContain(rock, ada.Inventory);
        }
    }
}
