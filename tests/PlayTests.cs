/*
 * Plays turns in a hand-built one-tile world instead of a generated one, so every block, room and
 * door is known in advance. xUnit builds a new instance for each test, so the constructor rebuilds
 * the world and resets the static Game1 turn state: loaded district and architects, turn index,
 * state "partyturn", command builder and announcements. Tests act through the fixture's key
 * presses and clicks or by typing into Ada's prompt. After a party action that spends time the
 * state is "otherturn", and OthersTakeTheirTurns runs that state's update once so non-party
 * architects move.
 */
using System.Collections.Generic;
using System.Linq;
using Lightrealm;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Lightrealm.Tests
{
    /// <summary>
    /// Play in a small district: Ada of the party stands on the middle block (24) beside the
    /// Gilded Tankard, whose hall has the exit door and a door down to the cellar; Bo, who is not
    /// of the party, stands two blocks east.
    /// </summary>
    [Collection("game")]
    public class PlayTests
    {
        private readonly GameFixture fixture;
        private readonly Architect ada, bo;
        private readonly District district;
        private readonly Structure inn;
        private readonly Room hall, cellar;
        private readonly Door cellarDoor;

        public PlayTests(GameFixture fixture)
        {
            this.fixture = fixture;
            // Replaces any world left by another test; everything below hangs off this one.
            Game1.GameWorld = new World(1, 1, 11);
            World w = Game1.GameWorld;
            // One elevation value for the one tile, matching the one-per-tile count the generation
            // tests check.
            w.ElevationNoiseValues.Add(100);
            var nightfell = new Race { Name = "nightfell", Color = "purple", RaceLetter = "n" };
            var wood = new Material("oak", "wood", "brown");
            w.Materials["flesh"] = new Material("flesh", "bone", "pink");
            w.HumanoidRaces.Add(nightfell);
            (w.LightDeity, w.DarkDeity) = (new Entity("Lumen"), new Entity("Umbra"));
            var location = new Location { Name = "Testholm", Region = w.WorldMap[0] };
            w.WorldMap[0].Biome = "plains";
            district = new District { Location = location, Name = "the Old Quarter" };
            location.Districts.Add(district);
            ada = new Architect("Ada", "female", nightfell, 0, "farmer", new EntityList<Object>(), null, null, location, district, 1);
            bo = new Architect("Bo", "male", nightfell, 0, "farmer", new EntityList<Object>(), null, null, location, district, 1);
            var party = new Party { Leader = ada };
            party.Architects.Add(ada);
            // Ada's party is the active one, which is how the turn code tells her apart from Bo.
            w.GamePlayerAssociation = new PlayerAssociation { ActiveParty = party };
            (ada.Block = district.DistrictMap[24]).Architects.Add(ada);
            (bo.Block = district.DistrictMap[26]).Architects.Add(bo);

            hall = new Room();
            cellar = new Room();
            inn = new Structure { Name = "the Gilded Tankard", Type = "tavern", Variant = 1, DrawIndex = 1, Block = district.DistrictMap[24], Rooms = { hall, cellar } };
            inn.AddReferredToName(inn.Name);
            district.DistrictMap[24].Structures.Add(inn);
            // Every door but the one into the cellar is a quickest exit, so each room has exactly
            // one, as the generation tests require.
            Door Door(Room from, Room to, string type, string direction) => new Door { Type = type, Materials = { wood }, SourceRoom = from, DestinationRoom = to, Direction = direction, Room = from, IsQuickestExit = to != cellar };
            hall.Objects.Add(Door(hall, null, "exit door", "south"));
            hall.Objects.Add(cellarDoor = Door(hall, cellar, "door", "down"));
            cellar.Objects.Add(Door(cellar, hall, "door", "up"));
            foreach (Door d in hall.Objects.Concat(cellar.Objects).Cast<Door>())
            {
                d.UpdateNames(true);
            }

            // Marks the district as loaded so turns and drawing work on it without a load step.
            Game1.LastLoadedDistrict = district;
            district.IsLoaded = true;
            Game1.LoadedArchitects = new List<Architect> { ada, bo };
            Game1.LoadedArchitectsToRemove = new List<Architect>();
            // Index 0 and the most recent party architect make Ada the one whose turn it is.
            Game1.ArchitectIndex = 0;
            Game1.MostRecentPartyTurnArchitect = ada;
            Game1.StateToSwitchTo = "";
            Game1.GameState = "partyturn";
            Game1.ResetCommandBuilder();
            Game1.Announcements.Clear();
            // Bo has had his word with Ada this visit, so his turns are about walking alone.
            Game1.MessagesThisLoad = new List<Message> { new Message { Sender = bo, Reciever = ada, Reply = "" } };
        }

        private void Press(params Keys[] keys) => fixture.Press(keys);

        /// <summary>
        /// The command goes into Ada's prompt and Enter submits it, as typing would.
        /// </summary>
        private void Type(string command)
        {
            ada.Prompt = command;
            Press(Keys.Enter);
        }

        private static void Click(Point at) => GameFixture.Click(at);

        private static void OthersTakeTheirTurns()
        {
            // Checks that the party's action passed the turn before running one update of the
            // other-turn state directly, without a frame.
            Assert.Equal("otherturn", Game1.GameState);
            Game1.StateUpdates["otherturn"]();
        }

        /// <summary>
        /// The newest announcement, where refusals and narration land.
        /// </summary>
        private static string LastObservation => Game1.Announcements.Last().Data;

        [Fact]
        public void OthersActWhileThePartyMemberSitsOutTheCooldownOfItsStep()
        {
            // Bo's target is Ada's block 24, two blocks west of his, so he sets off west.
            bo.Target = (district.Location, district, district.DistrictMap[24], null);
            double cycle = Game1.GameWorld.Cycle;

            // The first press only starts the step: direction east, a 20-cycle cooldown, and the
            // turn passes to others.
            Press(Keys.D);
            Assert.Equal("east", ada.CurrentlyMovingPlace);
            Assert.Equal(20, ada.CooldownCycles);
            OthersTakeTheirTurns();
            Assert.Equal("partyturn", Game1.GameState);
            Assert.Same(ada, Game1.MostRecentPartyTurnArchitect);
            // The world clock moves on by the 20 cycles Ada sits out.
            Assert.Equal(cycle + 20, Game1.GameWorld.Cycle);
            Assert.Equal("west", bo.CurrentlyMovingPlace);

            Game1.SFX.Clear();
            // The second press finishes the step onto block 25 and plays one of the step sounds.
            Press(Keys.D);
            Assert.Same(district.DistrictMap[25], ada.Block);
            Assert.Contains(Game1.SFX, Game1.StepSounds.Contains);
            OthersTakeTheirTurns();
            Assert.Same(district.DistrictMap[25], bo.Block);
            // Bo also steps from 26 to 25, joining Ada's block, which is announced as his arrival.
            Assert.Contains(Game1.Announcements, a => a.Data == "Bo arrives.");

            bo.CooldownCycles = 100;
            Game1.GameState = "otherturn";
            Game1.ArchitectIndex = 1;
            // With a cooldown of 100, one update only takes a cycle off Bo, and the index goes
            // from the last of the two loaded architects back to 0.
            OthersTakeTheirTurns();
            Assert.Equal(99, bo.CooldownCycles);
            Assert.Equal(0, Game1.ArchitectIndex);
        }

        [Fact]
        public void TheDPadWalksToTheEdgeAndOffTheMapToTheTravelMenu()
        {
            ada.Block.Architects.Remove(ada);
            (ada.Block = district.DistrictMap[27]).Architects.Add(ada);
            Click(Game1.GoE);
            OthersTakeTheirTurns();
            Assert.Contains("toward the edge", LastObservation);
            // A second click past the edge leaves the map: Ada has no block, the district is
            // unloaded, and the travel menu is queued.
            Click(Game1.GoE);
            Assert.Null(ada.Block);
            Assert.False(district.IsLoaded);
            Assert.Equal("travelmenu", Game1.StateToSwitchTo);
            Game1.StateToSwitchTo = "";
        }

        [Fact]
        public void TheMenuAndClicksEnterTheStructureAndGoThroughADoor()
        {
            // A frame is drawn first so RectToString holds the current menu's rectangles for the
            // lookup.
            fixture.Game.RunOneFrame();
            Rectangle enter = Game1.RectToString.First(r => r.Value == "enter").Key;
            // With the inn as the only candidate, "enter" moves to picking subjects.
            Click(enter.Center);
            Assert.Equal("pickingsubjects", Game1.CommandBuilderStage);
            Assert.Equal(new List<Entity> { inn }, Game1.RelevantEntities);
            fixture.Game.RunOneFrame();
            // Another frame lays out the subject choices; the first dynamic hitbox is the inn.
            Click(Game1.dynamicHitboxes[0].Center);
            Assert.Same(hall, ada.Room);
            Assert.Same(inn, ada.Structure);
            OthersTakeTheirTurns();

            fixture.Game.RunOneFrame();
            // The last hitbox drawn for the cellar door is clicked 4 pixels inside its
            // bottom-right corner.
            Rectangle door = Game1.EntityHitboxes.Last(h => h.entity == cellarDoor).hitbox;
            Click(new Point(door.Right - 4, door.Bottom - 4));
            Assert.Same(cellar, ada.Room);
            Assert.Contains(ada, cellar.Architects);
            Assert.DoesNotContain(ada, hall.Architects);
        }

        [Fact]
        public void TypedCommandsRunTheirPhrasesAndTheRulesRefuseWhatCantBeDone()
        {
            Type("juggle the moon");
            // An unknown verb is quoted back and does not spend the turn.
            Assert.Equal("\"juggle the moon\" is not something you know how to do.", LastObservation);
            Assert.Equal("partyturn", Game1.GameState);

            // Refused commands leave the state at "partyturn", so Ada keeps her turn.
            Type("leave");
            Assert.Equal("You are not inside a structure.", LastObservation);
            Type("stand up");
            Assert.Equal("You are already on your feet.", LastObservation);
            Assert.Equal("partyturn", Game1.GameState);

            Type("Enter the Gilded Tankard");
            Assert.Same(hall, ada.Room);
            OthersTakeTheirTurns();
            Type("move north");
            // Moving across the district is refused while inside a structure.
            Assert.Equal("You have to leave the structure before you can cross the district.", LastObservation);
            Type("go through door");
            Assert.Same(cellar, ada.Room);
            OthersTakeTheirTurns();
            Type("leave");
            // The cellar's only door leads up, not out, and leaving needs an exit door in the
            // current room.
            Assert.StartsWith("There is no way out of this room", LastObservation);
            Assert.Equal("partyturn", Game1.GameState);

            // Ada is moved back to the hall by hand, whose exit door lets "leave" put her on block
            // 24.
            ada.Room.Architects.Remove(ada);
            (ada.Room = hall).Architects.Add(ada);
            Type("leave");
            Assert.Null(ada.Room);
            Assert.Contains(ada, district.DistrictMap[24].Architects);
        }
    }
}
