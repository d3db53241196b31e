/*
 * Tests crafting, trading, carrying the bound and written compositions by driving the game as a
 * player would. A test types a command into Ada's prompt and presses Enter, presses keys and
 * clicks through the fixture, or calls button actions. It then checks inventories, owners,
 * opinions, the newest announcement and the game state. The constructor resets Game1's world,
 * loaded architects, pending state switch and command builder, and leaves the game in partyturn.
 * Carried builds the items, and the trade tests call fixture.Settle before GameState reflects a
 * requested switch.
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
    /// Crafting, trading, carrying and writing on the middle block (24) of a small district: Ada
    /// of the party and Bo, who is not of it, stand there together.
    /// </summary>
    [Collection("game")]
    public class CraftingAndTradeTests
    {
        /// <summary>
        /// Sends key presses, clicks and frames into the running game.
        /// </summary>
        private readonly GameFixture fixture;
        private readonly Architect ada, bo;
        private readonly District district;
        /// <summary>
        /// The tests compare crafted and traded items against these same material instances.
        /// </summary>
        private readonly Material iron = new Material("iron", "metal", "gray");
        private readonly Material copper = new Material("copper", "metal", "brown");
        private readonly Material glass = new Material("glass", "glass", "white");
        private readonly Material oak = new Material("oak", "wood", "brown");

        public CraftingAndTradeTests(GameFixture fixture)
        {
            this.fixture = fixture;
            // Only flesh is registered in the world's table; the test materials are handed to
            // objects directly.
            World w = Game1.GameWorld = new World(1, 1, 31);
            w.Materials["flesh"] = new Material("flesh", "bone", "pink");
            (w.LightDeity, w.DarkDeity) = (new Entity("Lumen"), new Entity("Umbra"));
            // The world gets one elevation value and a plains biome for its only region.
            w.ElevationNoiseValues.Add(100);
            w.WorldMap[0].Biome = "plains";
            var race = new Race { Name = "nightfell", Color = "purple", RaceLetter = "n", Type = "humanoid" };
            var location = new Location { Name = "Testholm", Region = w.WorldMap[0] };
            district = new District { Location = location, Name = "the Old Quarter" };
            location.Districts.Add(district);
            ada = new Architect("Ada", "female", race, 0, "farmer", new EntityList<Object>(), null, null, location, district, 1);
            bo = new Architect("Bo", "male", race, 0, "farmer", new EntityList<Object>(), null, null, location, district, 1);
            (ada.Block = district.DistrictMap[24]).Architects.Add(ada);
            (bo.Block = district.DistrictMap[24]).Architects.Add(bo);
            var party = new Party { Leader = ada };
            party.Architects.Add(ada);
            w.GamePlayerAssociation = new PlayerAssociation { ActiveParty = party };
            Game1.LoadedArchitects = new List<Architect> { ada, bo };
            Game1.ArchitectIndex = 0;
            Game1.MostRecentPartyTurnArchitect = ada;
            // The pending switch and command builder are static, so they are cleared to keep one
            // test's leftovers from another.
            Game1.StateToSwitchTo = "";
            Game1.GameState = "partyturn";
            Game1.ResetCommandBuilder();
            Game1.Announcements.Clear();
        }

        /// <summary>
        /// Creates a single-material object made by the given architect, puts it in that
        /// architect's inventory, and returns it so the test can follow it between inventories.
        /// </summary>
        private Object Carried(Architect a, string type, Material material)
        {
            var o = new Object(a, type, new EntityList<Material> { material }, null);
            a.Inventory.Add(o);
            return o;
        }

        private void Press(params Keys[] keys) => fixture.Press(keys);

        /// <summary>
        /// Puts the whole command into Ada's prompt and presses Enter once, as if the player had
        /// typed it.
        /// </summary>
        private void Type(string command)
        {
            ada.Prompt = command;
            Press(Keys.Enter);
        }

        private static void Click(Point at) => GameFixture.Click(at);

        /// <summary>
        /// Only the newest announcement, so these checks fail if another message follows the
        /// expected one.
        /// </summary>
        private static string LastObservation => Game1.Announcements.Last().Data;

        [Fact]
        public void CraftingMakesTheRecipeFromTheChosenIngredients()
        {
            // Ada carries two iron ores, one copper ore and an iron pickaxe; the next test shows
            // the bar recipe needs the pickaxe.
            Carried(ada, "ore", iron);
            Carried(ada, "ore", iron);
            Object copperOre = Carried(ada, "ore", copper);
            Carried(ada, "pickaxe", iron);

            // Typing craft enters the crafting state; the letters B, A, R are then pressed and
            // Enter picks the recipe, moving to material selection.
            Type("craft");
            Assert.Equal("crafting", Game1.GameState);
            Press(Keys.B, Keys.A, Keys.R);
            Press(Keys.Enter);
            Assert.Equal("selectmaterials", Game1.CraftingPhase);
            // The following keys choose one iron ore and the copper ore, as the checks below
            // confirm.
            Press(Keys.Enter);
            Press(Keys.Down);
            Press(Keys.Enter);

            // The bar's materials keep the order chosen and give it its name. One iron ore is left
            // over, the copper ore is used up, the turn passes to otherturn, and Ada cools down
            // for 60 cycles.
            Object bar = Assert.Single(ada.Inventory, o => o.Type == "bar");
            Assert.Equal(new[] { iron, copper }, bar.Materials);
            Assert.Equal("iron copper bar", bar.ReferredToNames[0]);
            Assert.Equal(new[] { iron }, ada.Inventory.Where(o => o.Type == "ore").SelectMany(o => o.Materials));
            Assert.DoesNotContain(copperOre, ada.Inventory);
            Assert.Equal("You craft the iron copper bar.", LastObservation);
            Assert.Equal("otherturn", Game1.GameState);
            Assert.Equal(60, ada.CooldownCycles);
        }

        [Fact]
        public void WithoutItsToolOrIngredientsARecipeIsRefused()
        {
            // Two iron ores but no pickaxe, and only one stone.
            Carried(ada, "ore", iron);
            Carried(ada, "ore", iron);
            Carried(ada, "stone", iron);

            Type("craft");
            // Enter on the first recipe, the bar, is refused for lack of its tool. Down and Enter
            // then try the brick, which is refused because it needs two stones. Both refusals stay
            // in selectrecipe and use up nothing.
            Press(Keys.Enter);
            Assert.Equal("You need a tool to craft the bar: pickaxe.", LastObservation);
            Press(Keys.Down);
            Press(Keys.Enter);
            Assert.Equal("To craft the brick you need 2 stones in your inventory.", LastObservation);
            Assert.Equal("selectrecipe", Game1.CraftingPhase);
            Assert.Equal(3, ada.Inventory.Count);

            // Escape leaves crafting without spending the turn: the state is back to partyturn and
            // the cooldown is still 0.
            Press(Keys.Escape);
            Assert.Equal("partyturn", Game1.GameState);
            Assert.Equal(0, ada.CooldownCycles);
        }

        [Fact]
        public void TradesAreMadeAsTheOthersOpinionAndTheValuesAllow()
        {
            Object bottle = Carried(ada, "bottle", glass);
            Object dagger = Carried(ada, "dagger", iron);
            Object knife = Carried(bo, "knife", iron);
            Object staff = Carried(bo, "staff", oak);
            // Row finds the trade hitbox that lists the object on either side, Item2 or Item3, and
            // returns its centre for clicking.
            Point Row(Object o) => Game1.TradeHitboxes.Single(h => h.Item2 == o || h.Item3 == o).Item1.Center;

            // At opinion -1 Bo refuses and no switch is requested. At 0 the trade screen is
            // requested, and Settle carries the switch through.
            bo.SetOpinion(ada, -1);
            Game1.ButtonActions[Game1.TradeButton]();
            Assert.Equal("Bo won't trade with you.", LastObservation);
            Assert.Equal("", Game1.StateToSwitchTo);

            bo.SetOpinion(ada, 0);
            Game1.ButtonActions[Game1.TradeButton]();
            Assert.Equal("tradegui", Game1.StateToSwitchTo);
            fixture.Settle();
            Assert.Equal("tradegui", Game1.GameState);

            // Clicking Bo's knife before choosing an offer only prompts. After the bottle is
            // chosen, the knife is refused because it is valued at 5 against the bottle's 3 at
            // this opinion.
            Click(Row(knife));
            Assert.Equal("First click one of your things to offer for it.", LastObservation);
            Click(Row(bottle));
            Click(Row(knife));
            Assert.Equal("Bo won't give the iron knife (5*) for your glass bottle (3*).", LastObservation);
            Assert.Contains(knife, bo.Inventory);

            // At opinion 70 the same click completes the trade. The items change inventories, the
            // bottle's owner becomes Bo, and the selection is cleared.
            bo.SetOpinion(ada, 70);
            Click(Row(knife));
            Assert.Contains(knife, ada.Inventory);
            Assert.Contains(bottle, bo.Inventory);
            Assert.Same(bo, bottle.Owner);
            Assert.Null(Game1.SelectedTrade);

            // A second pair trades at once, offer first, then Bo's item.
            Click(Row(dagger));
            Click(Row(staff));
            Assert.Contains(staff, ada.Inventory);
            Assert.Contains(Game1.Announcements, t => t.Data == "You trade your iron dagger for Bo's oak staff.");

            // The return button requests a switch to otherturn.
            Game1.ButtonActions[Game1.ReturnTradeButton]();
            Assert.Equal("otherturn", Game1.StateToSwitchTo);
            fixture.Settle();
        }

        [Fact]
        public void AskingToTradeOpensTheTradeScreenWithTheNamedArchitectUnlessItThinksIllOfYou()
        {
            bo.SetOpinion(ada, -1);
            // Either phrasing names Bo. Opinion -1 refuses, and 0 opens the trade screen.
            Type("trade with bo");
            Assert.Equal("Bo won't trade with you.", LastObservation);
            Assert.Equal("", Game1.StateToSwitchTo);

            bo.SetOpinion(ada, 0);
            Type("ask bo to trade");
            Assert.Equal("tradegui", Game1.StateToSwitchTo);
            fixture.Settle();
            // A knife given to Bo after the screen opens shows up among the hitboxes after one
            // Press with no keys.
            Carried(bo, "knife", iron);
            Press();
            Assert.Contains(Game1.TradeHitboxes, h => h.Item3?.Type == "knife");
            Game1.ButtonActions[Game1.ReturnTradeButton]();
            fixture.Settle();
        }

        [Fact]
        public void TheBoundAreCarriedAlongAndFreed()
        {
            // Unbound, Bo refuses to be carried.
            Type("carry bo");
            Assert.Equal("Bo won't let you carry them.", LastObservation);
            Assert.Null(ada.CarryingEntity);

            // Once bound he is carried. After two steps east and one frame, he is on block 25 and
            // has been moved between the two blocks' lists.
            bo.Bound = true;
            Type("carry bo");
            Assert.Same(bo, ada.CarryingEntity);
            CommandProcessor.Step(ada, "east");
            CommandProcessor.Step(ada, "east");
            fixture.Game.RunOneFrame();
            Assert.Same(district.DistrictMap[25], bo.Block);
            Assert.Contains(bo, district.DistrictMap[25].Architects);
            Assert.DoesNotContain(bo, district.DistrictMap[24].Architects);

            // State and cooldown are reset so Ada can act again. Freeing Bo unbinds him, ends the
            // carry and leaves his opinion of Ada at 25; a second free is refused.
            Game1.GameState = "partyturn";
            ada.CooldownCycles = 0;
            Type("free bo");
            Assert.False(bo.Bound);
            Assert.Null(ada.CarryingEntity);
            Assert.Equal(25, bo.GetOpinion(ada));
            Game1.GameState = "partyturn";
            Type("free bo");
            Assert.Equal("Bo is not bound.", LastObservation);
        }

        [Fact]
        public void ACompositionIsWrittenReadAndPerformed()
        {
            Object scroll = Carried(ada, "scroll", new Material("paper", "sheet", "white"));
            // Runs the command id as Ada, passing the id again as the final argument.
            bool Run(string id, params Entity[] subjects) => CommandProcessor.RunCommand(ada, id, subjects.ToList(), Game1.LoadedArchitects, Game1.GameWorld, Game1.r, id);

            // Writing fills the scroll with four parts joined by " / ", adds its name to the names
            // it answers to, and makes Ada its creator. A second write is refused.
            Assert.True(Run("write_composition", scroll));
            Assert.Equal(4, scroll.CompositionContent.Split(" / ").Length);
            Assert.Contains(scroll.Name.ToLower(), scroll.ReferredToNames);
            Assert.Same(ada, scroll.Creator);
            Assert.False(Run("write_composition", scroll));
            Assert.Equal("The paper scroll is already written on.", LastObservation);

            // Reading announces the content in quotes, and performing it raises Bo's opinion of
            // Ada to 5.
            Assert.True(Run("read_object", scroll));
            Assert.Equal($"\"{scroll.CompositionContent}\"", LastObservation);
            Assert.True(Run("perform_composition", scroll));
            Assert.Equal(5, bo.GetOpinion(ada));
            Assert.Equal("Bo listens and thinks the better of you.", LastObservation);

            // An oak log carries no composition, so reading it fails.
            Object log = Carried(ada, "log", new Material("oak", "wood", "brown"));
            Assert.False(Run("read_object", log));
            Assert.Equal("There is nothing to read on the oak log.", LastObservation);
        }
    }
}
