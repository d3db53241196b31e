/*
 * Exercises combat through the game's static state. Each test builds a fresh one-region world with
 * Ada in the active party and Bram outside it on the same block. Fights are driven in two ways: by
 * running commands as Ada through CommandProcessor.RunCommand, or by calling the same state update
 * delegates that play uses for other architects' turns and for reactions. Results are read back
 * from announcement text, energy, cooldowns, GameState and StoredAttack. Because the world, loaded
 * architects, announcements and stored attack are static fields on Game1, the constructor resets
 * them for every test. The shared collection keeps these tests from running in parallel with the
 * other classes that use the same statics.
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
    /// A fight on the middle block (24) of a small district: Ada of the party against Bram, who is
    /// not of it. Ada stands first in the turns, Bram second.
    /// </summary>
    [Collection("game")]
    public class CombatTests
    {
        /// <summary>
        /// Its Game receives the simulated key presses that the reaction update reads.
        /// </summary>
        private readonly GameFixture fixture;
        /// <summary>
        /// Both are soldiers of the same race in the same district, built with the same arguments
        /// apart from name and sex, so the tell them apart by party membership, block and per-test
        /// settings.
        /// </summary>
        private readonly Architect ada, bram;
        /// <summary>
        /// The same instance is also assigned to Game1.GameWorld, so commands and state updates act
        /// on the world the tests inspect.
        /// </summary>
        private readonly World w;

        public CombatTests(GameFixture fixture)
        {
            this.fixture = fixture;
            // The static world is assigned before anything else is built, so every location and
            // material below belongs to the world the game code reads.
            w = Game1.GameWorld = new World(1, 1, 21);
            w.Materials["flesh"] = new Material("flesh", "bone", "pink");
            // Iron is looked up by name later, when tests make weapons and thrown items.
            w.Materials["iron"] = new Material("iron", "metal", "gray");
            var archaix = new Race { Name = "archaix", Type = "humanoid" };
            var location = new Location { Name = "Testholm", Region = w.WorldMap[0] };
            var district = new District { Location = location, Name = "the Old Quarter" };
            location.Districts.Add(district);
            // Each architect is then placed by setting its Block and also adding it to that
            // block's list; the tests move architects the same two-step way.
            ada = new Architect("Ada", "female", archaix, 0, "soldier", new EntityList<Object>(), null, null, location, district, 3);
            bram = new Architect("Bram", "male", archaix, 0, "soldier", new EntityList<Object>(), null, null, location, district, 3);
            (ada.Block = district.DistrictMap[24]).Architects.Add(ada);
            (bram.Block = district.DistrictMap[24]).Architects.Add(bram);
            // Only Ada is in the party, which makes Bram one of the others whose turns run in the
            // otherturn state.
            var party = new Party { Leader = ada };
            party.Architects.Add(ada);
            w.GamePlayerAssociation = new PlayerAssociation { ActiveParty = party };
            // Ada is at index 0 and Bram at index 1; BramsTurn depends on this order when it sets
            // ArchitectIndex to 1.
            Game1.LoadedArchitects = new List<Architect> { ada, bram };
            Game1.ArchitectIndex = 0;
            Game1.MostRecentPartyTurnArchitect = ada;
            // Both are static, so they are cleared here to keep one test's pending attack or
            // messages from satisfying the next test's checks.
            Game1.StoredAttack = null;
            Game1.Announcements.Clear();
            // Bram has had his word with Ada this visit, so his turns are about the fight alone.
            Game1.MessagesThisLoad = new List<Message> { new Message { Sender = bram, Reciever = ada, Reply = "" } };
        }

        /// <summary>
        /// Runs a command as Ada with the given subjects, passing the command id again as the final
        /// argument. It returns whether the command was accepted; refusals come back false.
        /// </summary>
        private bool Run(string command, params Entity[] subjects) => CommandProcessor.RunCommand(ada, command, subjects.ToList(), Game1.LoadedArchitects, w, Game1.r, command);

        /// <summary>
        /// Matches case-insensitively against every announcement made since the last clear, not
        /// only the newest one, so a fragment said earlier in the same test still counts.
        /// </summary>
        private bool Told(string words) => Game1.Announcements.Any(t => t.Data.Contains(words, StringComparison.OrdinalIgnoreCase));

        /// <summary>Bram's turn comes (Ada sits out a cooldown): the others' turns run as in play.</summary>
        private void BramsTurn()
        {
            (ada.CooldownCycles, bram.CooldownCycles, Game1.ArchitectIndex, Game1.GameState) = (100, 0, 1, "otherturn");
            // Runs the otherturn handler once. The tests then read GameState: reaction means Bram
            // attacked and Ada must respond, partyturn means he let control pass back.
            Game1.StateUpdates["otherturn"]();
        }

        [Fact]
        public void AttacksBareHandedAndWithAWeaponLandOnADefenderWhoCannotReact()
        {
            // Unconscious Bram cannot react, so the attack resolves at once, and his single point
            // of divine protection is spent on the first hit.
            bram.UnconsciousCycles = 10;
            bram.DivineProtection = 1;
            Assert.True(Run("basic_attack", bram));
            Assert.True(Told("avoided by bram's divine protection"));
            // The protection drops from 1 to 0 while his energy stays at the full 100.
            Assert.Equal((0, 100d), (bram.DivineProtection, bram.Energy));

            // The identical second attack finds no protection left, so it lands and costs Ada a
            // cooldown.
            Assert.True(Run("basic_attack", bram));
            Assert.True(bram.Energy < 100);
            Assert.True(Told("ada attacks bram's"));
            Assert.True(ada.CooldownCycles > 0);

            // The sword is made Ada's main held object because the item attack only accepts what
            // the attacker holds.
            var sword = new Object(ada, "longsword", new EntityList<Material> { w.Materials["iron"] }, ada);
            ada.MainHeldObject = sword;
            // Her slashing proficiency is read before the strike so the test can check that
            // striking with the sword raises it.
            int slashing = ada.Proficiencies.First(p => p.Item1 == "slashing").Item2;
            double energy = bram.Energy;
            // The subjects go in the order body part first, item second; the next test shows the
            // reverse order is refused.
            Assert.True(Run("attack_body_part_with_item", bram.FindBodyPart("head"), sword));
            Assert.True(bram.Energy < energy);
            Assert.True(Told("with iron longsword"));
            Assert.True(ada.Proficiencies.First(p => p.Item1 == "slashing").Item2 > slashing);
        }

        [Fact]
        public void AnAttackIsRefusedOffReachOrWithWhatIsNotInHand()
        {
            // Bram, not Ada, holds the axe, so Ada's strike with it is refused.
            var axe = new Object(bram, "battle axe", new EntityList<Material> { w.Materials["iron"] }, bram);
            bram.MainHeldObject = axe;
            Assert.False(Run("attack_body_part_with_item", bram.FindBodyPart("head"), axe));
            Assert.True(Told("only strike with what you hold"));
            // Putting an item where the body part belongs gets its own refusal.
            Assert.False(Run("attack_body_part_with_item", axe, ada.FindBodyPart("right hand")));
            Assert.True(Told("is not a body part"));

            // Moving Bram to block 0 takes both steps, removing him from his old block's list and
            // adding him to the new one.
            bram.Block.Architects.Remove(bram);
            (bram.Block = ada.District.DistrictMap[0]).Architects.Add(bram);
            Assert.False(Run("basic_attack", bram));
            Assert.True(Told("bram is not here"));
            // A refused attack leaves Bram's energy untouched at 100.
            Assert.Equal(100, bram.Energy);
        }

        [Fact]
        public void AHostileArchitectAttacksAndEachReactionChoiceIsTheOneResolved()
        {
            // A negative opinion of Ada makes Bram attack on his turn; the next test shows that
            // with a neutral opinion he does not.
            bram.SetOpinion(ada, -75);
            // Each reaction key is paired with a fragment that its resolution must announce. D1
            // through D8 and Enter are each tried once.
            var words = new (Keys key, string said)[]
            {
                (Keys.D2, "unable to parry"), (Keys.D3, "blocked by the item"), (Keys.D4, "duck"), (Keys.D5, "jump"),
                (Keys.D6, "roll"), (Keys.D7, "disarm"), (Keys.D8, "redirect"), (Keys.D1, "energy"), (Keys.Enter, "bram attacks"),
            };
            foreach (var (key, said) in words)
            {
                // Energy and announcements are reset every round so one reaction's damage or text
                // cannot pass the next round's checks.
                ada.Energy = 100;
                Game1.Announcements.Clear();
                BramsTurn();
                Assert.Equal("reaction", Game1.GameState);
                // The stored attack names Bram as attacker and a target whose Creator is Ada.
                Assert.Same(bram, Game1.StoredAttack.Attacker);
                Assert.Same(ada, Game1.StoredAttack.Target.Creator);

                // The key is placed where the reaction update reads input, and then that update
                // runs once.
                fixture.Game.KeysNewlyPressed = new List<Keys> { key };
                Game1.StateUpdates["reaction"]();
                // Whatever the choice, control returns to otherturn and the stored attack is
                // cleared.
                Assert.Equal("otherturn", Game1.GameState);
                Assert.Null(Game1.StoredAttack);
                // The failure message lists every announcement, so a wrong key can be traced.
                Assert.True(Told(said), $"{key}: {string.Join(" | ", Game1.Announcements.Select(t => t.Data))}");
            }
        }

        [Fact]
        public void OnlyAHostileArchitectAttacksAndASurrenderEndsTheFight()
        {
            // With a neutral opinion and no task, Bram's turn hands control straight back to the
            // party.
            BramsTurn();
            Assert.Equal("partyturn", Game1.GameState);

            // Bram starts on block 26 with a killtarget task against Ada. In one turn he reaches
            // her block and opens a reaction, so a task alone provokes an attack.
            bram.Block.Architects.Remove(bram);
            (bram.Block = ada.District.DistrictMap[26]).Architects.Add(bram);
            (bram.Task, bram.TargetArchitect) = ("killtarget", ada);
            BramsTurn();
            Assert.Same(ada.Block, bram.Block);
            Assert.Equal("reaction", Game1.GameState);
            (bram.Task, bram.TargetArchitect, Game1.StoredAttack) = ("", null, null);

            // Bram is made hostile again, but once Ada has surrendered to him, she is recorded in
            // his ArchitectsWhoSurrenderedToMe and his turn passes with no attack stored.
            bram.SetOpinion(ada, -75);
            Assert.True(Run("surrender", bram));
            Assert.True(Told("stay put"));
            Assert.Contains(ada, bram.ArchitectsWhoSurrenderedToMe);
            BramsTurn();
            Assert.Equal("partyturn", Game1.GameState);
            Assert.Null(Game1.StoredAttack);
        }

        [Fact]
        public void AChallengeStartsADuelAndABeatenFoeYieldsToADemand()
        {
            // A challenge gets a spoken answer from Bram and sets his task to disabletarget aimed
            // at Ada, so his next turn opens a reaction.
            Assert.True(Run("challenge", bram));
            Assert.True(Told("I don't think I can"));
            Assert.Equal(("disabletarget", ada), (bram.Task, bram.TargetArchitect));
            BramsTurn();
            Assert.Equal("reaction", Game1.GameState);
            // The pending attack is dropped by hand rather than resolved, which leaves Ada free to
            // act.
            Game1.StoredAttack = null;

            // At full energy Bram refuses the demand. Lowered to 20 energy, he yields, is recorded
            // as having surrendered to Ada, and his task is cleared.
            Assert.True(Run("demand_surrender", bram));
            Assert.True(Told("Never!"));
            Assert.DoesNotContain(bram, ada.ArchitectsWhoSurrenderedToMe);
            bram.Energy = 20;
            Assert.True(Run("demand_surrender", bram));
            Assert.True(Told("I yield"));
            Assert.Contains(bram, ada.ArchitectsWhoSurrenderedToMe);
            Assert.Equal("", bram.Task);
        }

        [Fact]
        public void AThrownItemFliesAtTheTargetAndLandsWhenTheWorldMovesOn()
        {
            // The brick is iron and carried by Ada. Throwing it moves it from her inventory onto
            // the block's objects with Bram as its airborne target.
            var rock = new Object(ada, "brick", new EntityList<Material> { w.Materials["iron"] }, ada);
            ada.Inventory.Add(rock);
            Assert.True(Run("throw_item_at", rock, bram));
            Assert.DoesNotContain(rock, ada.Inventory);
            Assert.Contains(rock, ada.Block.Objects);
            Assert.Same(bram, rock.AirborneTarget);

            // Resolving the block's thrown objects clears the target; the test accepts either a
            // dodge or a hit.
            Game1.HandleThrownObjects(ada.Block.Objects, ada.Block.Architects, ada.Block);
            Assert.Null(rock.AirborneTarget);
            Assert.True(Told("avoids the") || Told("integrity damage"));

            // Thrown at a weaker object, the rock takes the object's integrity off it.
            var cup = new Object(bram, "cup", new EntityList<Material> { w.Materials["flesh"] }, bram);
            // The cup must be on the block for the thrown rock to be resolved against it.
            ada.Block.Objects.Add(cup);
            (rock.Integrity, cup.Integrity, rock.AirborneTarget, rock.Thrower) = (100, 10, cup, ada);
            // With the rock's integrity at 100 against the cup's 10, the collision leaves the
            // cup's integrity below zero.
            Game1.HandleThrownObjects(ada.Block.Objects, ada.Block.Architects, ada.Block);
            Assert.True(Told("collided into"));
            Assert.True(cup.Integrity < 0);
        }

        [Fact]
        public void AStarFallsOnTheFoesSideAndAFailedRedirectTakesTheAttackersBlow()
        {
            // Cato is a second party member on the same block, given a killtarget task but no
            // target architect.
            var cato = new Architect("Cato", "male", ada.Race, 0, "soldier", new EntityList<Object>(), null, null, ada.Location, ada.District, 3) { Task = "killtarget" };
            (cato.Block = ada.Block).Architects.Add(cato);
            w.GamePlayerAssociation.ActiveParty.Architects.Add(cato);
            (ada.PathOfStarsLevel, bram.UnconsciousCycles, w.Energy) = (2, 10, new Material("energy", "metaphysic", "yellow"));
            // With Path of Stars level 2 and an energy material set on the world, Ada's basic
            // attack on unconscious Bram also leaves exactly one star on the block aimed at Bram.
            Assert.True(Run("basic_attack", bram));
            Assert.Same(bram, ada.Block.Objects.Single(o => o.Type == "star").AirborneTarget);

            // Ada, who has no skill with her sword, no dexterity and little agility, cannot turn
            // Bram's mighty blow aside: it lands as hard as one she sustains.
            (bram.UnconsciousCycles, ada.MainHeldObject, ada.Dexterity, ada.Speed) = (0, new Object(ada, "longsword", new EntityList<Material> { w.Materials["iron"] }, ada), 0, 0.5);
            ada.Proficiencies.RemoveAll(p => p.Item1 == "slashing");
            bram.Proficiencies.RemoveAll(p => p.Item1 == "bashing");
            // Proficiencies are name and level pairs, so Bram's bashing entry is replaced by
            // removing it and adding a new pair.
            bram.Proficiencies.Add(("bashing", 1000000000));
            bram.SetOpinion(ada, -75);
            // Blow resets Ada to 100 energy, lets Bram attack, answers with the given key, and
            // returns the energy she lost.
            double Blow(Keys reaction)
            {
                ada.Energy = 100;
                BramsTurn();
                fixture.Game.KeysNewlyPressed = new List<Keys> { reaction };
                Game1.StateUpdates["reaction"]();
                return 100 - ada.Energy;
            }
            double sustained = Blow(Keys.D1);
            // The failed redirect (D8) must cost exactly as much as simply taking the blow (D1).
            Assert.Equal(sustained, Blow(Keys.D8));
            Assert.True(Told("redirect of iron longsword failed"));
        }

        [Fact]
        public void ASpentDefenderDiesAndAPartyBeatenToTheLastIsDead()
        {
            // Unconscious Bram with 1 energy cannot survive a basic attack.
            bram.UnconsciousCycles = 10;
            bram.Energy = 1;
            Assert.True(Run("basic_attack", bram));
            Assert.False(bram.IsAlive);
            Assert.True(Told("bram dies"));

            (bram.IsAlive, bram.Energy, bram.UnconsciousCycles) = (true, 100, 0);
            // Bram is revived and made hostile while Ada is left at 1 energy; taking his blow with
            // D1 kills her.
            bram.SetOpinion(ada, -75);
            ada.Energy = 1;
            BramsTurn();
            fixture.Game.KeysNewlyPressed = new List<Keys> { Keys.D1 };
            Game1.StateUpdates["reaction"]();
            Assert.False(ada.IsAlive);
            // The next otherturn update finds the only party member dead and switches the game to
            // the dead state.
            Game1.StateUpdates["otherturn"]();
            Assert.Equal("dead", Game1.GameState);
        }

        [Fact]
        public void TheArenaPutsAFighterAmongOpponentsWhoComeForThem()
        {
            // The arena is started from the world generation screen through its button, with
            // width, length and civilization count set for the run and restored afterwards.
            Game1.GameState = "worldgenscreen";
            var settings = (Game1.CurrentlySelectedWorldWidth, Game1.CurrentlySelectedWorldLength, Game1.NumberOfCivilizations);
            (Game1.CurrentlySelectedWorldWidth, Game1.CurrentlySelectedWorldLength, Game1.NumberOfCivilizations) = (64, 64, 2);
            Game1.ButtonActions[Game1.CombatSimButton]();
            (Game1.CurrentlySelectedWorldWidth, Game1.CurrentlySelectedWorldLength, Game1.NumberOfCivilizations) = settings;
            // ApplyStateSwitch is called ten times before the checks; by then the arena must have
            // reached partyturn.
            for (int i = 0; i < 10; i++) Game1.ApplyStateSwitch();
            // The fighter is read from Game1.GameWorld rather than w, since the arena builds its
            // own world.
            Architect fighter = Game1.GameWorld.GamePlayerAssociation.ActiveParty.Leader;
            Assert.True(Game1.CombatSimActive);
            Assert.Same(Game1.CombatDistrict, fighter.District);
            Assert.Same(Game1.CombatLocation, Game1.CombatRegion.Location);
            List<Architect> opponents = Game1.LoadedArchitects.Where(a => a != fighter).ToList();
            // Every loaded architect other than the fighter counts as an opponent. There must be
            // exactly three, each with a killtarget task aimed at the fighter and a weapon in
            // hand.
            Assert.Equal(3, opponents.Count);
            Assert.All(opponents, a => Assert.True(a.TargetArchitect == fighter && a.Task == "killtarget" && a.MainHeldObject.IsWeapon));
            Assert.Equal("partyturn", Game1.GameState);
        }
    }
}
