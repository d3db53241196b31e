using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// The world the tutorial was offered from, whose player's party waits on its map while
        /// the tutorial is played; play goes back to it when the tutorial ends. Null when the
        /// tutorial was started from the world settings.
        /// </summary>
        private static World WorldBeforeTutorial;

        /// <summary>
        /// The blocks of the tutorial's district, all on its middle row: where the party starts,
        /// the house (with the shiba, a door 0 and the sword), the tailor outside, and Ketara
        /// Avarne (with the mercenary), each east of the last.
        /// </summary>
        private const int TutorialStartBlock = 22, TutorialHouseBlock = 23, TutorialTailorBlock = 24, TutorialKetaraBlock = 26;

        /// <summary>
        /// The states in which the tutorial's text is shown over the screen (its box lies over the
        /// bottom of the play screen); on the travel map only its last step is.
        /// </summary>
        private static readonly string[] TutorialStates = { "partyturn", "otherturn", "reaction" };

        /// <summary>
        /// The tutorial: its offer and its start from the world settings, its Continue, its text,
        /// and its end.
        /// </summary>
        partial void RegisterTutorial()
        {
            ButtonActions[TutorialAskStartButton] = () => StartTutorial(GameWorld);
            ButtonActions[TutorialFromWorldGenScreen] = () => StartTutorial(null);
            ButtonActions[TutorialContinue] = () => ProgressTutorial(TutorialPhase);
            TutorialContinue.InvisibleLock = true;

            EveryFrameUpdates.Add(UpdateTutorial);
            OverlayDraws.Add(() =>
            {
                // A raised action tab under the text box is left uncovered (the Continue with it).
                bool tabRaised = new[] { conversationTabRect, informationTabRect, requestsTabRect, engagementTabRect, combatTabRect, movementTabRect }.Any(tab => tab.Y != 1380);
                if (GameState == "travelmenu" ? TutorialPhase == 40 : TutorialStates.Contains(GameState) && !tabRaised)
                {
                    Drawer.DrawTutorialText();
                }
                else
                {
                    TutorialContinue.InvisibleLock = true;
                }
            });
        }

        /// <summary>
        /// The step the party's leaving the district leads to (40) ends the tutorial: it is not
        /// offered again, and play goes back to the world it was offered from. Its last text stays
        /// over the travel map until the party leaves it. A return to the title, or a load, ends a
        /// tutorial left unfinished.
        /// </summary>
        private static void UpdateTutorial()
        {
            if (TutorialActive && TutorialPhase == 40)
            {
                TutorialActive = false;
                TutorialDone = true;
                if (WorldBeforeTutorial != null)
                {
                    GameWorld = WorldBeforeTutorial;
                    WorldBeforeTutorial = null;
                    Party party = GameWorld.GamePlayerAssociation.ActiveParty;
                    MostRecentPartyTurnArchitect = party.Leader;
                    LoadedArchitects = party.Architects.ToList();
                    ArchitectIndex = 0;
                    UpdateTravelButtons();
                }
            }
            else if (TutorialPhase == 40 && !TutorialActive && StateToSwitchTo == "" && GameState != "travelmenu" && GameState != "savinggame")
            {
                TutorialPhase = 0;
            }
            else if (TutorialActive && (GameState == "mainscreen" || GameState == "loadinggame"))
            {
                (TutorialActive, TutorialPhase, WorldBeforeTutorial) = (false, 0, null);
            }
        }

        /// <summary>
        /// Starts the tutorial in a world of its own, made from the world settings (without its
        /// history): on an open region of it stands Ketara, a village of one district whose middle
        /// row holds the places, people and things the steps name. Its player is a new architect
        /// (not of the nightfell, whom the steps name by the tailor's name), whose party starts on
        /// the west of that row, one level's path point still to spend.
        /// </summary>
        private void StartTutorial(World offeredFrom)
        {
            WorldBeforeTutorial = offeredFrom;
            World w = WorldGenerator.Generate(r.Next());
            w.GameMode = "chronicle";
            List<Race> others = w.HumanoidRaces.Where(race => race.Name != "nightfell").ToList();
            Race PickRace() => others[w.rnd.Next(others.Count)];
            string Named() => Capitalize(FirstNames[w.rnd.Next(FirstNames.Count)].Trim().ToLower()) + " " + Capitalize(LastNames[w.rnd.Next(LastNames.Count)].Trim().ToLower());

            List<Region> open = w.WorldMap.Where(region => region.Location == null && region.Biome != "ocean").ToList();
            TutorialRegion = open[w.rnd.Next(open.Count)];
            TutorialLocation = new Location { Region = TutorialRegion, Type = "village", PrimaryRace = w.GetRace("nightfell"), Name = "Ketara", Explored = true };
            TutorialLocation.AddReferredToName(TutorialLocation.Name);
            TutorialRegion.Location = TutorialLocation;
            TutorialRegion.Explored = true;
            w.AllLocations.Add(TutorialLocation);
            TutorialDistrict = new District { Location = TutorialLocation, Name = "Lower Ketara", Industry = "textiles" };
            TutorialDistrict.AddReferredToName(TutorialDistrict.Name);
            TutorialDistrict.DistrictMap.ForEach(b => b.Biome = TutorialRegion.Biome);
            TutorialLocation.Districts.Add(TutorialDistrict);

            Structure house = TutorialStructure(TutorialDistrict.DistrictMap[TutorialHouseBlock], "house", "the " + Named().Split(' ').Last() + " house", 2);
            house.HouseIndex = 1;
            Room hall = house.Rooms[0], back = house.Rooms[1];
            TutorialDoor(house.Block, hall, back, "east", "door 0");
            TutorialDoor(house.Block, back, hall, "west", "door 0");
            back.Objects.Add(new Object(null, "shortsword", new EntityList<Material> { w.Materials["steel"] }, null) { Room = back, Block = house.Block });
            Structure ketara = TutorialStructure(TutorialDistrict.DistrictMap[TutorialKetaraBlock], "tavern", "Ketara Avarne", 1);

            TutorialResident(new Architect("", Sexes[w.rnd.Next(Sexes.Count)], w.GetRace("shiba"), 0, "shiba", new EntityList<Object>(), null, null, TutorialLocation, TutorialDistrict, 1), house.Block, hall);
            TutorialResident(new Architect(Named(), "female", w.GetRace("nightfell"), 0, "tailor", new EntityList<Object>(), null, null, TutorialLocation, TutorialDistrict, 2), TutorialDistrict.DistrictMap[TutorialTailorBlock], null);
            Architect mercenary = TutorialResident(new Architect(Named(), "male", PickRace(), 0, "mercenary", new EntityList<Object>(), null, null, TutorialLocation, TutorialDistrict, 1), ketara.Block, ketara.Rooms[0]);
            mercenary.KitOutArchitect(mercenary.Profession);
            // He falls to a blow, always takes it, and his head is open to it.
            mercenary.Energy = 5;
            mercenary.TutorialSickness = true;
            mercenary.FindBodyPart("head").UpdateExposure(50);

            Architect player = new Architect(Named(), Sexes[CurrentlySelectingSex], PickRace(), CurrentlySelectingHandedness ? 0 : 1, "adventurer", new EntityList<Object>(), null, null, TutorialLocation, TutorialDistrict, 1);
            player.KitOutArchitect(player.Profession);
            TakeControlOf(player);
            mercenary.SetOpinion(player, -100);
            player.ChangeXP("slashing", (int)(CalculateXPneeded(2) - CalculateXPneeded(1)));

            TutorialActive = true;
            TutorialPhase = 1;
            LoadDistrict(TutorialDistrict);
            Block start = TutorialDistrict.DistrictMap[TutorialStartBlock];
            player.Block.Architects.Remove(player);
            start.Architects.Add(player);
            player.Block = start;
        }

        /// <summary>
        /// A building of the tutorial's district on the block, named, with its rooms; the first
        /// has the exit door, the quickest way out.
        /// </summary>
        private static Structure TutorialStructure(Block b, string type, string name, int rooms)
        {
            Structure s = new Structure { Block = b, Type = type, Variant = 1, DrawIndex = 1, Name = name };
            s.AddReferredToName(name);
            b.Structures.Add(s);
            b.District.Location.AllStructures.Add(s);
            for (int i = 0; i < rooms; i++)
            {
                s.Rooms.Add(new Room());
            }
            TutorialDoor(b, s.Rooms[0], null, "south", null);
            return s;
        }

        /// <summary>
        /// An oak door of the room on the block, into another room (named, when a name is given,
        /// by that name first) or, when to is null, out of the building.
        /// </summary>
        private static void TutorialDoor(Block b, Room room, Room to, string direction, string name)
        {
            Door door = new Door
            {
                Type = to == null ? "exit door" : "door",
                Materials = new EntityList<Material> { GameWorld.Materials["oak"] },
                SourceRoom = room,
                DestinationRoom = to,
                Direction = direction,
                Number = room.Objects.OfType<Door>().Count() + 1,
                IsQuickestExit = to == null,
                Integrity = 60,
                Room = room,
                Block = b,
            };
            door.UpdateNames(true);
            if (name != null)
            {
                door.ReferredToNames.Insert(0, name);
            }
            room.Objects.Add(door);
        }

        /// <summary>
        /// Puts an architect of the tutorial's district on its block, in the room or out in the
        /// open.
        /// </summary>
        private static Architect TutorialResident(Architect a, Block b, Room room)
        {
            (a.Block, a.Room, a.Structure) = (b, room, room == null ? null : b.Structures.First(s => s.Rooms.Contains(room)));
            (room != null ? room.Architects : b.Architects).Add(a);
            TutorialDistrict.DistrictArchitects.Add(a);
            return a;
        }
    }
}
