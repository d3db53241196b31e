/*
 * Tests conversation between architects: greetings, asking names, invitations to join, insults,
 * directions, demands for items, and messages another architect puts to the party that the player
 * answers on the reply screen. The constructor resets Game1's static world, loaded architects,
 * messages and announcements, and leaves the game in partyturn, so each test starts on Ada's turn.
 * Most steps run commands as Ada. They check the result through announcement text and through what
 * the commands change: known-architect lists, opinions, party membership and map marks. The last
 * two tests call TryAddressParty, PutMessage and MessageWorldEdit directly.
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
    /// Ada of the party and Bram, a nightfell tailor who is not of it, on the middle block (24)
    /// of the Old Quarter of Testholm; the tower Ketara Avarne stands on the block east of them.
    /// Farhaven lies 5 regions east of Testholm, Distantia 20.
    /// </summary>
    [Collection("game")]
    public class ConversationTests
    {
        /// <summary>
        /// Its Game receives the key pressed on the reply screen.
        /// </summary>
        private readonly GameFixture fixture;
        private readonly Architect ada, bram;
        private readonly World w;
        /// <summary>
        /// The tower stands on block 25, next to the architects' block 24, and is the target of the
        /// nearby-directions check.
        /// </summary>
        private readonly Structure tower;
        private readonly Location farhaven, distantia;

        public ConversationTests(GameFixture fixture)
        {
            this.fixture = fixture;
            w = Game1.GameWorld = new World(30, 1, 22);
            w.Materials["flesh"] = new Material("flesh", "bone", "pink");
            w.Materials["iron"] = new Material("iron", "metal", "gray");
            // Place puts a new location on the world-map region with the given index.
            Location Place(string name, int x) => new Location { Name = name, Region = w.WorldMap[x] };
            var testholm = Place("Testholm", 0);
            (farhaven, distantia) = (Place("Farhaven", 5), Place("Distantia", 20));
            // The three locations are registered with the world as well as created.
            w.AllLocations.AddRange(new[] { testholm, farhaven, distantia });
            var district = new District { Location = testholm, Name = "the Old Quarter" };
            testholm.Districts.Add(district);
            // The tower is linked both ways: its Block is set and it is added to that block's
            // structures.
            tower = new Structure { Name = "Ketara Avarne", Block = district.DistrictMap[25] };
            district.DistrictMap[25].Structures.Add(tower);
            // Full names matter, because greetings and name answers quote them and the assertions
            // match the lowercased text.
            ada = new Architect("Ada Vell", "female", new Race { Name = "archaix", Type = "humanoid" }, 0, "soldier", new EntityList<Object>(), null, null, testholm, district, 3);
            bram = new Architect("Bram Oster", "male", new Race { Name = "nightfell", Type = "humanoid" }, 0, "tailor", new EntityList<Object>(), null, null, testholm, district, 3);
            (ada.Block = district.DistrictMap[24]).Architects.Add(ada);
            (bram.Block = district.DistrictMap[24]).Architects.Add(bram);
            var party = new Party { Name = "Ada's party", Leader = ada };
            party.Architects.Add(ada);
            w.GamePlayerAssociation = new PlayerAssociation { ActiveParty = party };
            // Ada is at index 0 and Bram at index 1.
            Game1.LoadedArchitects = new List<Architect> { ada, bram };
            Game1.ArchitectIndex = 0;
            Game1.MostRecentPartyTurnArchitect = ada;
            // Clearing MessagesThisLoad lets Bram address the party afresh in each test.
            Game1.MessagesThisLoad.Clear();
            Game1.Announcements.Clear();
            Game1.GameState = "partyturn";
        }

        /// <summary>
        /// Runs a command as Ada and returns whether it was accepted.
        /// </summary>
        private bool Run(string command, params Entity[] subjects) => CommandProcessor.RunCommand(ada, command, subjects.ToList(), Game1.LoadedArchitects, w, Game1.r, command);

        /// <summary>
        /// Matches case-insensitively against any announcement since the last clear.
        /// </summary>
        private bool Told(string words) => Game1.Announcements.Any(t => t.Data.Contains(words, StringComparison.OrdinalIgnoreCase));

        /// <summary>The player presses the key on the reply screen.</summary>
        private void Answer(Keys key)
        {
            // The key is set, the reply update runs once, and the list is emptied so a later
            // update does not see the same press again.
            fixture.Game.KeysNewlyPressed = new List<Keys> { key };
            Game1.StateUpdates["messagereply"]();
            fixture.Game.KeysNewlyPressed = new List<Keys>();
        }

        [Fact]
        public void AskingANameMakesTheTwoKnownToEachOtherAndGreetingsUseIt()
        {
            // Before names are exchanged, Bram greets Ada as a stranger; the greeting also puts
            // Ada on cooldown.
            Assert.True(Run("greet", bram));
            Assert.True(Told("bram oster: \"hello, stranger.\""));
            Assert.True(ada.CooldownCycles > 0);
            // Asking a name adds each architect to the other's KnownArchitects. After that, the
            // greeting uses Ada's full name and recall_information, run with no subjects, lists
            // Bram.
            Assert.True(Run("ask_name", bram));
            Assert.True(Told("ada vell: \"what is your name?\""));
            Assert.True(Told("\"my name is bram oster.\""));
            Assert.Contains(bram, ada.KnownArchitects);
            Assert.Contains(ada, bram.KnownArchitects);
            Assert.True(Run("greet", bram));
            Assert.True(Told("hello, ada vell."));
            Assert.True(Run("recall_information"));
            Assert.True(Told("you know bram oster"));
        }

        [Fact]
        public void AStrangerAndTheInsultedRefuseToJoinAnAcquaintanceJoins()
        {
            // A stranger refuses to join.
            Assert.True(Run("ask_them_join", bram));
            Assert.True(Told("\"no, i will not.\""));
            Assert.DoesNotContain(bram, w.GamePlayerAssociation.ActiveParty.Architects);

            // Once names are known, one insult drops Bram's opinion from 10 to 8, while from 5 the
            // same insult drops it to -95. At -95 the request is accepted as a command but Bram
            // stays out of the party.
            Run("ask_name", bram);
            bram.SetOpinion(ada, 10);
            Assert.True(Run("insult", bram));
            Assert.True(Told("how could you say that?"));
            Assert.Equal(8, bram.GetOpinion(ada));
            bram.SetOpinion(ada, 5);
            Run("insult", bram);
            Assert.Equal(-95, bram.GetOpinion(ada));
            Assert.True(Run("ask_them_join", bram));
            Assert.DoesNotContain(bram, w.GamePlayerAssociation.ActiveParty.Architects);

            // At opinion 0 an acquainted Bram joins and the join is recorded in the world's
            // history; asking again returns false because he is already a member.
            bram.SetOpinion(ada, 0);
            Assert.True(Run("ask_them_join", bram));
            Assert.True(Told("i would be honored"));
            Assert.Contains(bram, w.GamePlayerAssociation.ActiveParty.Architects);
            Assert.Contains(w.HistoricalEvents, e => e.EventData.EndsWith("Bram Oster joined Ada's party."));
            Assert.False(Run("ask_them_join", bram));
            Assert.True(Told("is already in your party"));
        }

        [Fact]
        public void DirectionsPointAcrossTheDistrictAndMarkNearPlacesOnTheMap()
        {
            (Game1.TutorialActive, Game1.TutorialPhase) = (true, 24);
            // Run through ExecuteCommand with the tutorial on at phase 24, asking the way to the
            // tower moves the tutorial to phase 25.
            Assert.True(Game1.ExecuteCommand(ada, "ask_directions", new List<Entity> { bram, tower }));
            // The tutorial is switched off before the next commands run.
            Game1.TutorialActive = false;
            Assert.Equal(25, Game1.TutorialPhase);
            Assert.True(Told("\"ketara avarne is to the east.\""));

            // Farhaven, at region 5, gets a distance and a map update: it and its region become
            // explored and the region joins the party's marked regions.
            Assert.True(Run("ask_directions", bram, farhaven));
            Assert.True(Told("farhaven lies 5 regions to the east. [map updated]"));
            Assert.True(farhaven.Explored && farhaven.Region.Explored);
            Assert.Contains(farhaven.Region, w.GamePlayerAssociation.ActiveParty.CurrentlyMarkedRegions);

            // Distantia, at region 20, gets no answer and stays unexplored.
            Assert.True(Run("ask_directions", bram, distantia));
            Assert.True(Told("\"i don't know.\""));
            Assert.False(distantia.Explored);
        }

        [Fact]
        public void AnItemIsHandedOverOnlyAfterASurrender()
        {
            // The needle is made by and carried by Bram.
            var needle = new Object(bram, "needle", new EntityList<Material> { w.Materials["iron"] }, bram);
            bram.Inventory.Add(needle);
            // Without a surrender, Bram refuses and keeps the needle.
            Assert.True(Run("demand_item", bram, needle));
            Assert.True(Told("\"no, i will not.\""));
            Assert.Contains(needle, bram.Inventory);

            // Once Bram is recorded as having surrendered to Ada, he hands the needle over. It
            // leaves his inventory and lands among his block's objects rather than in Ada's
            // inventory.
            bram.ArchitectsWhoISurrenderedTo.Add(ada);
            Assert.True(Run("demand_item", bram, needle));
            Assert.True(Told("okay! i'll hand over the"));
            Assert.DoesNotContain(needle, bram.Inventory);
            Assert.Contains(needle, bram.Block.Objects);

            // A second demand fails because he no longer carries it.
            Assert.False(Run("demand_item", bram, needle));
            Assert.True(Told("does not have that"));
        }

        [Fact]
        public void AMessagePutToThePartyIsAnsweredOnTheReplyScreen()
        {
            Game1.GameState = "otherturn";
            // TryAddressParty is retried, up to 100000 times, until it succeeds. Success switches
            // the game to the reply screen with Bram's question announced.
            for (int i = 0; i < 100000 && !Game1.TryAddressParty(bram); i++) { }
            Assert.Equal("messagereply", Game1.GameState);
            Assert.True(Told("bram oster: \"what is your name?\""));
            // D1 answers with Ada's name, which makes her known to Bram and returns control to
            // otherturn.
            Answer(Keys.D1);
            Assert.True(Told("ada vell: \"my name is ada vell.\""));
            Assert.Contains(ada, bram.KnownArchitects);
            Assert.Equal("otherturn", Game1.GameState);
            // After that exchange, 2000 further attempts all fail, so Bram does not address the
            // party again.
            for (int i = 0; i < 2000; i++)
            {
                Assert.False(Game1.TryAddressParty(bram));
            }

            // PutMessage queues Bram's request to join, and setting the state by hand opens the
            // reply screen. D2 declines and D1 accepts.
            Game1.PutMessage(bram, ada, "ask_to_join", new EntityList<Entity>());
            Game1.GameState = "messagereply";
            Answer(Keys.D2);
            Assert.True(Told("ada vell: \"no, i will not.\""));
            Assert.DoesNotContain(bram, w.GamePlayerAssociation.ActiveParty.Architects);
            Game1.PutMessage(bram, ada, "ask_to_join", new EntityList<Entity>());
            Game1.GameState = "messagereply";
            Answer(Keys.D1);
            Assert.True(Told("\"yes, welcome to ada's party.\""));
            Assert.Contains(bram, w.GamePlayerAssociation.ActiveParty.Architects);
        }

        [Fact]
        public void MessageWorldEditActsOnlyOnAReplyThatBeginsWithItsTrigger()
        {
            // A reply that has the name phrase only partway through changes nothing, while one
            // that starts with it in capitals makes Bram known, so the match is at the start and
            // ignores case.
            Game1.MessageWorldEdit(ada, bram, "ask_name", new EntityList<Entity>(), "Well, my name is Bram.", new EntityList<Location>(), new EntityList<Architect>());
            Assert.DoesNotContain(bram, ada.KnownArchitects);
            Game1.MessageWorldEdit(ada, bram, "ask_name", new EntityList<Entity>(), "MY NAME IS Bram.", new EntityList<Location>(), new EntityList<Architect>());
            Assert.Contains(bram, ada.KnownArchitects);
            // This acceptance of Ada's ask_them_join puts Bram into her party.
            Game1.MessageWorldEdit(ada, bram, "ask_them_join", new EntityList<Entity>(), "If it means I spend my days at your side, then yes!", new EntityList<Location>(), new EntityList<Architect>());
            Assert.Contains(bram, w.GamePlayerAssociation.ActiveParty.Architects);

            // Outside the party, the one who joins becomes a member of the other's group.
            Architect[] others = new[] { "Cato", "Dara", "Edo" }.Select(n => new Architect(n, "male", bram.Race, 0, "tailor", new EntityList<Object>(), null, null, bram.Location, bram.District, 3)).ToArray();
            // Cato invites Dara with ask_them_join, and Edo asks Dara with ask_to_join. All three
            // then share Cato's group, which lists them in the order Cato, Dara, Edo.
            Game1.MessageWorldEdit(others[0], others[1], "ask_them_join", new EntityList<Entity>(), "I would be honored.", new EntityList<Location>(), new EntityList<Architect>());
            Game1.MessageWorldEdit(others[2], others[1], "ask_to_join", new EntityList<Entity>(), "Yes, welcome to our group.", new EntityList<Location>(), new EntityList<Architect>());
            Assert.Equal(others, others[0].Group.Architects);
            Assert.All(others, o => Assert.Same(others[0].Group, o.Group));
        }
    }
}
