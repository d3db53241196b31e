/*
 * Checks the groundwork that the rest of the game uses: entity IDs and ledgers, the serializable
 * random generator, and the announcement log with its capitalizing helper. Unlike the other
 * classes, it sets up no world in its constructor and takes the shared fixture only to join the
 * "game" collection.
 */
using Lightrealm;
using Microsoft.Xna.Framework;
using Newtonsoft.Json;
using Xunit;

namespace Lightrealm.Tests
{
    [Collection("game")]
    public class FoundationTests
    {
        public FoundationTests(GameFixture fixture) { }

        [Fact]
        public void EntitiesAreRegisteredInTheLedgerOfTheWorldBeingMade()
        {
            World previous = Game1.GameWorld;
            // With no world current, new entities go into Game1's temporary ledger. A new world
            // records itself in its own ledger, and once it is current, records each entity made
            // after that. The previous world is put back at the end.
            Game1.GameWorld = null;
            var loose = new Entity("stray thought");
            Assert.Same(loose, Game1.TemporaryEntityLedger[loose.ID]);

            var world = new World(2, 2, 7);
            Assert.Same(world, world.EntityLedger[world.ID]);
            Game1.GameWorld = world;
            var thing = new Entity("pebble");
            Assert.Same(thing, world.EntityLedger[thing.ID]);
            Assert.NotEqual(world.ID, thing.ID);
            Assert.StartsWith("The Continent of ", world.Name);
            Game1.GameWorld = previous;
        }

        [Fact]
        public void TheRandomSequenceGoesOnWhereItStoppedAfterAJsonRoundTrip()
        {
            var rnd = new SerializableRandom(12345);
            for (int i = 0; i < 5; i++) rnd.Next(100);
            var copy = JsonConvert.DeserializeObject<SerializableRandom>(JsonConvert.SerializeObject(rnd));
            // Initialize must run after deserializing and before any draw. The copy then yields
            // the same next five values as the original, which had already drawn five.
            copy.Initialize();
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(rnd.Next(1000), copy.Next(1000));
            }
        }

        [Fact]
        public void ObservationsReachTheLogAndCapitalizeOnlyTouchesTheFirstLetter()
        {
            int before = Game1.Announcements.Count;
            Game1.MakeObservation("the door creaks.", Color.White, new EntityList<Entity>());
            Assert.Equal(before + 1, Game1.Announcements.Count);
            Assert.Equal("the door creaks.", Game1.Announcements[^1].Data);
            Assert.Equal("The door creaks.", Game1.Capitalize("the door creaks."));
            // Capitalize changes only the first character and returns an empty string unchanged.
            Assert.Equal("", Game1.Capitalize(""));
        }
    }
}
