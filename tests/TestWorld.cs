using System.Collections.Generic;
using System.Linq;
using Lightrealm;

namespace Lightrealm.Tests
{
    /// <summary>
    /// A small world for a test: nightfell architects of the given names on the middle block (24)
    /// of a district of Testholm, on the middle region; the first partySize of them are the
    /// party, led by the first, whose turn it is, with an empty log.
    /// </summary>
    public static class TestWorld
    {
        public static Architect[] Make(int width, int seed, int partySize, params string[] names)
        {
            World w = Game1.GameWorld = new World(width, width, seed) { GameMode = "chronicle" };
            w.Materials["flesh"] = new Material("flesh", "bone", "pink");
            (w.LightDeity, w.DarkDeity) = (new Entity("Lumen"), new Entity("Umbra"));
            var nightfell = new Race { Name = "nightfell", Color = "purple", RaceLetter = "n" };
            w.HumanoidRaces.Add(nightfell);
            w.Races.Add(nightfell);
            foreach (Region r in w.WorldMap)
            {
                r.Biome = "plains";
                w.ElevationNoiseValues.Add(100);
            }
            var location = new Location { Name = "Testholm", Region = w.WorldMap[w.WorldMap.Count / 2] };
            var district = new District { Location = location, Name = "the Old Quarter", IsLoaded = true };
            location.Districts.Add(district);
            Architect[] people = names.Select(n => new Architect(n, "female", nightfell, 0, "farmer", new EntityList<Object>(), null, null, location, district, 1)).ToArray();
            var party = new Party { Leader = people[0], MapCursorX = location.Region.X, MapCursorZ = location.Region.Z };
            party.Architects.AddRange(people.Take(partySize));
            w.GamePlayerAssociation = new PlayerAssociation { ActiveParty = party };
            foreach (Architect a in people)
            {
                (a.Block = district.DistrictMap[24]).Architects.Add(a);
                district.DistrictArchitects.Add(a);
            }
            Game1.LastLoadedDistrict = district;
            Game1.LoadedArchitects = people.ToList();
            Game1.LoadedArchitectsToRemove = new List<Architect>();
            Game1.ArchitectIndex = 0;
            Game1.MostRecentPartyTurnArchitect = people[0];
            (Game1.StateToSwitchTo, Game1.GameState) = ("", "partyturn");
            Game1.ResetCommandBuilder();
            Game1.Announcements.Clear();
            // The others have had their word with the player this visit.
            Game1.MessagesThisLoad = people.Skip(1).Select(x => new Message { Sender = x, Reciever = people[0], Reply = "" }).ToList();
            return people;
        }
    }
}
