/*
 * Checks voice input on a one-region world: an Architect named Ada stands on block 24 of a
 * district, with an iron sword on the same block. A SpeechRecognizer reading a temporary file is
 * put into the private Recognizer field by reflection, with the SpeechToText field switched on.
 * The test then calls the private HearSpeech method twice, expecting the first heard line to run
 * as a typed command and the blank second line to change nothing. Both fields are switched off and
 * the file is deleted at the end.
 */
using System.Reflection;
using Lightrealm;
using Xunit;

namespace Lightrealm.Tests
{
    /// <summary>
    /// Shares the "game" collection so no other test changes Game1's statics while this one runs.
    /// </summary>
    [Collection("game")]
    public class VoiceTests
    {
        private readonly GameFixture fixture;

        public VoiceTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void HeardWordsRunAsATypedCommandAndSilenceAddsNothing()
        {
            World w = Game1.GameWorld = new World(1, 1, 4);
            var human = new Race { Name = "human", Color = "tan", RaceLetter = "h" };
            (w.LightDeity, w.DarkDeity) = (new Entity("Lumen"), new Entity("Umbra"));
            w.Materials["flesh"] = new Material("flesh", "bone", "pink");
            var district = new District { Location = new Location { Region = w.WorldMap[0] } };
            var ada = new Architect("Ada", "female", human, 0, "farmer", new EntityList<Object>(), null, null, district.Location, district, 1);
            w.GamePlayerAssociation = new PlayerAssociation { ActiveParty = new Party { Leader = ada } };
            w.GamePlayerAssociation.ActiveParty.Architects.Add(ada);
            (ada.Block = district.DistrictMap[24]).Architects.Add(ada);
            // The sword's own Block is set to match the block that lists it.
            ada.Block.Objects.Add(new Object(null, "sword", new EntityList<Material> { new Material("iron", "metal", "gray") }, null) { Block = ada.Block });
            Game1.MostRecentPartyTurnArchitect = ada;
            Game1.LoadedArchitects = new List<Architect> { ada };
            Game1.GameState = "partyturn";
            Game1.StateToSwitchTo = "";

            string heard = Path.GetTempFileName();
            // Two lines, one for each HearSpeech call below: a spoken command, then silence.
            File.WriteAllLines(heard, new[] { "pick up the sword", "" });
            typeof(Game1).GetField("SpeechToText").SetValue(fixture.Game, true);
            typeof(Game1).GetField("Recognizer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fixture.Game, new SpeechRecognizer(heard));
            MethodInfo hear = typeof(Game1).GetMethod("HearSpeech", BindingFlags.NonPublic | BindingFlags.Instance);

            // Hearing "pick up the sword" moves the sword from the block into Ada's inventory, as
            // typing the command would.
            hear.Invoke(fixture.Game, null);
            Assert.Contains(ada.Inventory, o => o.Type == "sword");
            Assert.Empty(ada.Block.Objects);

            // The party turn state is set again before the blank line. Silence must leave Ada's
            // prompt empty and add no announcement.
            Game1.GameState = "partyturn";
            int observations = Game1.Announcements.Count;
            hear.Invoke(fixture.Game, null);
            Assert.Equal("", ada.Prompt);
            Assert.Equal(observations, Game1.Announcements.Count);

            typeof(Game1).GetField("SpeechToText").SetValue(fixture.Game, false);
            File.Delete(heard);
        }
    }
}
