/*
 * Checks picking up, taking, dropping and placing objects, and the other object commands, in one
 * room of a small chronicle-mode world with Ada as the only architect. Commands go through
 * CommandProcessor.RunCommand by way of Run. Pickups go through Game1.ChooseItemToPickUp and the
 * quick-loot button. When a stack needs a quantity, the game moves to a try state, and ClickAt
 * drives its update with a click on the one, half or all rectangle. A finished action leaves
 * GameState at "otherturn" and a refusal leaves it at "partyturn", so tests set "partyturn" again
 * before the next action.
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
    /// Picking up, taking, dropping and placing through the quantity screens, and the object
    /// actions, in a room of a small world.
    /// </summary>
    [Collection("game")]
    public class ItemTests : IDisposable
    {
        private readonly Material iron = new Material("iron", "metal", "gray");
        private readonly Material oak = new Material("oak", "wood", "brown");
        /// <summary>
        /// Ada's room: Lying puts objects here, and the asserts read room.Objects.
        /// </summary>
        private readonly Room room = new Room();
        private readonly Architect ada;

        public ItemTests(GameFixture fixture)
        {
            // Block 24 of a fresh district plus the room give Ada an indoor position; she is also
            // listed among the room's architects.
            Game1.GameWorld = new World(2, 2, 5) { GameMode = "chronicle" };
            Game1.GameWorld.Materials["flesh"] = new Material("flesh", "bone", "pink");
            Race human = new Race { Name = "human" };
            Game1.GameWorld.HumanoidRaces.Add(human);
            var district = new District { Name = "Lowgate" };
            Block block = district.DistrictMap[24];
            ada = new Architect("Ada", "female", human, 0, "farmer", new EntityList<Object>(), null, null, null, district, 1) { Block = block, Room = room };
            room.Architects.Add(ada);
            Game1.GameWorld.GamePlayerAssociation = new PlayerAssociation { ActiveParty = new Party() };
            Game1.GameWorld.GamePlayerAssociation.ActiveParty.Architects.Add(ada);
            Game1.LoadedArchitects = new List<Architect> { ada };
            Game1.ArchitectIndex = 0;
            Game1.MostRecentPartyTurnArchitect = ada;
            // Every test begins on the party's turn with an empty log, so the last announcement is
            // the one the test caused.
            Game1.GameState = "partyturn";
            Game1.Announcements.Clear();
        }

        public void Dispose()
        {
            Game1.LoadedArchitects = new List<Architect>();
            Game1.MostRecentPartyTurnArchitect = null;
            // Closes any pickup notice and relocks its confirm button, which belongs to the shared
            // game and would otherwise keep showing in the next test.
            Game1.IsInGui = false;
            Game1.PickupConfirm.InvisibleLock = true;
        }

        private Object Lying(string type, Material material)
        {
            // Each call makes a separate one-material object in the room. Several objects of one
            // type lying there are what the pickup tests treat as a stack.
            var o = new Object(null, type, new EntityList<Material> { material }, null) { Room = room };
            room.Objects.Add(o);
            return o;
        }

        /// <summary>
        /// A click at the point in the current state's update, as the loop gives it.
        /// </summary>
        private static void ClickAt(Point p)
        {
            // A released previous state and a pressed current state make the frame read as a fresh
            // left click. The mouse is released again after the update so the click does not
            // repeat.
            Game1.previousMouseState = new MouseState();
            Game1.MouseState = new MouseState(p.X, p.Y, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            Game1.ScaledMouse = p;
            Game1.StateUpdates[Game1.GameState]();
            Game1.MouseState = new MouseState();
        }

        /// <summary>
        /// id serves both as the command and as the last argument, and the subjects become the
        /// command's entity list.
        /// </summary>
        private static bool Run(Architect a, string id, params Entity[] subjects) => CommandProcessor.RunCommand(a, id, subjects.ToList(), Game1.LoadedArchitects, Game1.GameWorld, Game1.r, id);

        private int Count(IEnumerable<Object> objects, string type) => objects.Count(o => o.Type == type);

        [Fact]
        public void AStackIsPickedUpByOneHalfAndAllAndTheTurnPasses()
        {
            // Seven bandages: half takes four, rounding 3.5 up; one more makes five; all then
            // takes the remaining two, leaving seven carried and the room empty.
            Object first = Enumerable.Range(0, 7).Select(_ => Lying("bandage", oak)).ToList()[0];

            // With more than one bandage lying there, the call returns true and opens the quantity
            // screen instead of picking up at once.
            Assert.True(Game1.ChooseItemToPickUp(first, false));
            Assert.Equal("trypickup", Game1.GameState);
            ClickAt(Game1.PickUpHalfR.Center);
            Assert.Equal(4, Count(ada.Inventory, "bandage"));
            Assert.Equal("otherturn", Game1.GameState);

            Game1.GameState = "partyturn";
            Game1.ChooseItemToPickUp(room.Objects[0], false);
            ClickAt(Game1.PickUpOneR.Center);
            Assert.Equal(5, Count(ada.Inventory, "bandage"));

            Game1.GameState = "partyturn";
            Game1.ChooseItemToPickUp(room.Objects[0], false);
            ClickAt(Game1.PickUpAllR.Center);
            Assert.Equal(7, Count(ada.Inventory, "bandage"));
            Assert.Empty(room.Objects);
        }

        [Fact]
        public void ShiftTakesTheStackAndEscapeOrAClickBesideCancels()
        {
            Lying("bandage", oak);
            Object second = Lying("bandage", oak);
            Game1.ChooseItemToPickUp(second, false);
            // An update with no input keeps the quantity screen open. A click at (100, 100),
            // outside its buttons, cancels with nothing taken.
            Game1.StateUpdates["trypickup"]();
            Assert.Equal("trypickup", Game1.GameState);
            ClickAt(new Point(100, 100));
            Assert.Equal("partyturn", Game1.GameState);
            Assert.Empty(ada.Inventory);

            // Passing true takes the whole stack of two without the screen.
            Game1.ChooseItemToPickUp(second, true);
            Assert.Equal(2, Count(ada.Inventory, "bandage"));
        }

        [Fact]
        public void AnItemTooHeavyToLiftIsRefusedAndTheTurnGoesOn()
        {
            // A table is too heavy: it stays in the room, the turn is not spent, and the log says
            // why.
            Object table = Lying("table", oak);
            Game1.ChooseItemToPickUp(table, false);
            Assert.Contains(table, room.Objects);
            Assert.Equal("partyturn", Game1.GameState);
            Assert.Equal("one item was too heavy to pick up.", Game1.Announcements.Last().Data);
        }

        [Fact]
        public void SweepingTheRoomPicksUpEveryLooseObjectEvenADroppedMetalScytheButTheFurnitureAndIsRefusedOutside()
        {
            Object bandage = Lying("bandage", oak), chair = Lying("chair", oak);
            // The scythe is held and then dropped through the command, so it lies in the room
            // beside the bandage and the chair.
            Object scythe = ada.MainHeldObject = new Object(null, "scythe", new EntityList<Material> { iron }, null);
            Run(ada, "drop_item", scythe);
            Game1.GameState = "partyturn";
            // Quick loot takes each loose object, the bandage and then the scythe, leaves the
            // chair, and ends the turn.
            Game1.ButtonActions[Game1.QuickLoot]();
            Assert.Equal(new[] { bandage, scythe }, ada.Inventory);
            Assert.Equal(new[] { chair }, room.Objects);
            Assert.Equal("otherturn", Game1.GameState);

            Game1.GameState = "partyturn";
            Game1.ButtonActions[Game1.QuickLoot]();
            // A second sweep finds only the chair and reports that nothing loose is left.
            Assert.Equal("Nothing loose lies in this room.", Game1.Announcements.Last().Data);

            // A null room puts Ada outside. Quick loot is then refused, and the bandage on the
            // block stays where it is.
            CommandProcessor.Relocate(ada, null);
            ada.Block.Objects.Add(bandage = new Object(null, "bandage", new EntityList<Material> { oak }, null) { Block = ada.Block });
            Game1.ButtonActions[Game1.QuickLoot]();
            Assert.Equal("You are not inside a structure.", Game1.Announcements.Last().Data);
            Assert.Contains(bandage, ada.Block.Objects);
            Assert.Equal("partyturn", Game1.GameState);
        }

        [Fact]
        public void AWeaponShowsThePickUpNoticeUntilItsOk()
        {
            // A longsword goes straight into the inventory but opens a notice that holds the party
            // turn until the confirm button is pressed. That button then clears the notice lines
            // and ends the turn.
            Object sword = Lying("longsword", iron);
            Game1.ChooseItemToPickUp(sword, false);
            Assert.Contains(sword, ada.Inventory);
            Assert.True(Game1.IsInGui);
            Assert.Equal("partyturn", Game1.GameState);
            Assert.True(Game1.PickupConfirm.IsActive("partyturn"));

            Game1.ButtonActions[Game1.PickupConfirm]();
            Assert.False(Game1.IsInGui);
            Assert.Empty(Game1.ItemPickupGuiLines);
            Assert.Equal("otherturn", Game1.GameState);
        }

        [Fact]
        public void ThingsAreTakenFromAContainerIntoTheHandsAndPlacedBack()
        {
            Object chest = Lying("chest", oak);
            var daggers = Enumerable.Range(0, 2).Select(_ => new Object(null, "dagger", new EntityList<Material> { iron }, null)).ToList();
            chest.ContainedObjects.AddRange(daggers);

            // Taking all from the chest fills both hands, main hand first, and empties the chest.
            Assert.True(Run(ada, "take_item_from", daggers[0], chest));
            Assert.Equal("trytake", Game1.GameState);
            ClickAt(Game1.TakeAllR.Center);
            Assert.Equal(daggers, new[] { ada.MainHeldObject, ada.OffHeldObject });
            Assert.Empty(chest.ContainedObjects);
            Assert.Equal("otherturn", Game1.GameState);

            Game1.GameState = "partyturn";
            // Placing the off-hand dagger back into the chest frees that hand.
            Assert.True(Run(ada, "place_item_in", daggers[1], chest));
            Assert.Equal(new[] { daggers[1] }, chest.ContainedObjects);
            Assert.Null(ada.OffHeldObject);
            Assert.Equal("otherturn", Game1.GameState);

            Game1.GameState = "partyturn";
            // A dagger cannot go into itself, and nothing can be taken from a barrel that does not
            // hold it. Both refusals keep the party turn.
            Assert.False(Run(ada, "place_item_in", daggers[0], daggers[0]));
            Assert.False(Run(ada, "take_item_from", daggers[1], Lying("barrel", oak)));
            Assert.Equal("partyturn", Game1.GameState);
        }

        [Fact]
        public void DroppingPutsHeldAndCarriedThingsInTheRoomAndEndsTheTurn()
        {
            // One held mace and three carried make four. Dropping half puts two in the room and
            // leaves two in the inventory, and each dropped mace has its Room set to this room.
            ada.MainHeldObject = new Object(null, "mace", new EntityList<Material> { iron }, null);
            ada.Inventory.AddRange(Enumerable.Range(0, 3).Select(_ => new Object(null, "mace", new EntityList<Material> { iron }, null)));

            // The drop starts from the held mace, which leaves the hand at once, before the
            // quantity screen opens.
            Assert.True(Run(ada, "drop_item", ada.MainHeldObject));
            Assert.Null(ada.MainHeldObject);
            Assert.Equal("trydrop", Game1.GameState);
            ClickAt(Game1.DropHalfR.Center);
            Assert.Equal(2, Count(room.Objects, "mace"));
            Assert.Equal(2, Count(ada.Inventory, "mace"));
            Assert.All(room.Objects, o => Assert.Same(room, o.Room));
            Assert.Equal("otherturn", Game1.GameState);
        }

        [Fact]
        public void WearingAndWieldingShowOnTheArchitect()
        {
            var helmet = new Object(null, "helmet", new EntityList<Material> { iron }, null);
            var sword = new Object(null, "longsword", new EntityList<Material> { iron }, null);
            var pike = new Object(null, "pike", new EntityList<Material> { iron }, null);
            ada.Inventory.AddRange(new[] { helmet, sword, pike });

            // A helmet can be worn, but a longsword cannot.
            Assert.True(Run(ada, "wear_item", helmet));
            Assert.Contains(helmet, ada.Clothing);
            Assert.DoesNotContain(helmet, ada.Inventory);
            Assert.False(Run(ada, "wear_item", sword));

            // Wielding a second weapon replaces the held one and returns the first to the
            // inventory.
            Assert.True(Run(ada, "wield_item", sword));
            Assert.Same(sword, ada.MainHeldObject);
            Assert.True(Run(ada, "wield_item", pike));
            Assert.Same(pike, ada.MainHeldObject);
            Assert.Contains(sword, ada.Inventory);

            // Taking off the helmet and holstering the pike add each to the inventory after the
            // sword. Holstering a pike that is no longer held is refused.
            Assert.True(Run(ada, "remove_worn_item", helmet));
            Assert.True(Run(ada, "holster_item", pike));
            Assert.Equal(new[] { sword, helmet, pike }, ada.Inventory);
            Assert.Empty(ada.Clothing);
            Assert.False(Run(ada, "holster_item", pike));
        }

        [Fact]
        public void UsingAThingChangesItOrSaysWhyNot()
        {
            ada.Bleeding = 5;
            var bandage = new Object(null, "bandage", new EntityList<Material> { oak }, null);
            var crystal = new Object(null, "invocation crystal", new EntityList<Material> { iron }, null);
            ada.Inventory.AddRange(new[] { bandage, crystal });
            Object console = Lying("console", iron);

            // A bandage stops bleeding of 5 and is used up; a console can be neither consumed nor
            // ignited.
            Assert.True(Run(ada, "consume", bandage));
            Assert.Equal(0, ada.Bleeding);
            Assert.DoesNotContain(bandage, ada.Inventory);
            Assert.False(Run(ada, "consume", console));
            Assert.False(Run(ada, "ignite", console));

            // Toggling records the console's new state and who toggled it.
            Assert.True(Run(ada, "toggle_console", console));
            Assert.True(console.ConsoleOn);
            Assert.Same(ada, console.LastToggler);

            // An invocation crystal is spent to learn one invocation and sets three cooldown
            // cycles.
            Assert.True(Run(ada, "invoke_crystal", crystal));
            Assert.Single(ada.Invocations);
            Assert.Empty(ada.Inventory);
            Assert.Equal(3, ada.CooldownCycles);

            ada.Inventory.Add(new Object(null, "tea crate", new EntityList<Material> { oak }, null));
            // Brewing the tea crate yields a drink made of the crate's oak.
            Assert.True(Run(ada, "brew", ada.Inventory[0]));
            Assert.Equal(new[] { oak }, ada.Inventory.Single(o => o.Type == "drink").Materials);
        }

        [Fact]
        public void DiggingNeedsOpenGroundAndATool()
        {
            var coin = new Object(null, "cube", new EntityList<Material> { iron }, null);
            ada.Inventory.Add(coin);
            // Indoors, burying is refused even before any tool is checked.
            Assert.False(Run(ada, "bury_something", coin));
            Assert.Equal("You can't dig indoors.", Game1.Announcements.Last().Data);

            // Outside and without a tool, digging is refused. A shovel held in the main hand
            // allows both burying and digging, and digging moves the buried object onto the
            // block's ground.
            CommandProcessor.Relocate(ada, null);
            Assert.False(Run(ada, "dig"));
            Assert.Equal("You need a shovel or a pickaxe to dig.", Game1.Announcements.Last().Data);

            ada.MainHeldObject = new Object(null, "shovel", new EntityList<Material> { iron }, null);
            Assert.True(Run(ada, "bury_something", coin));
            Assert.Equal(new[] { coin }, ada.Block.BuriedObjects);
            Assert.True(Run(ada, "dig"));
            Assert.Empty(ada.Block.BuriedObjects);
            Assert.Contains(coin, ada.Block.Objects);
        }
    }
}
