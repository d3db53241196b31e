/*
 * Tests the character menu on a small world made by TestWorld.Make, whose people come back in the
 * order of the names given. Dispose puts back the shared statics these tests change, because the
 * game is shared across the collection: it closes the menu, sets back the abilities list taken at
 * construction, ends mass travel ordering and returns to party turn. Show picks a menu screen and
 * runs one frame, which fills the rectangle lists (ImbuementRects, ArchitectRects,
 * StoredClothingButtons) that Click then aims at. Told matches any announcement held, not only the
 * newest one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lightrealm;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Lightrealm.Tests
{
    /// <summary>
    /// The character menu of Ada, who plays with Bo in her party on the middle block (24) of a
    /// small district, and Bram, who is not of the party, beside them.
    /// </summary>
    [Collection("game")]
    public class CharacterMenuTests : IDisposable
    {
        private readonly GameFixture fixture;
        private readonly Architect ada, bo, bram;
        private readonly World w;
        /// <summary>
        /// Taken when the test starts and put back under its key in Dispose, after tests that
        /// unlock abilities.
        /// </summary>
        private readonly List<string> abilities = Game1.categoryActions["abilities"];

        public CharacterMenuTests(GameFixture fixture)
        {
            this.fixture = fixture;
            Architect[] people = TestWorld.Make(1, 31, 2, "Ada", "Bo", "Bram");
            (ada, bo, bram) = (people[0], people[1], people[2]);
            w = Game1.GameWorld;
        }

        public void Dispose()
        {
            Game1.SetCharacterMenu(false);
            Game1.categoryActions["abilities"] = abilities;
            Game1.MassTravelOrderMode = false;
            Game1.GameState = "partyturn";
            Game1.StateToSwitchTo = "";
        }

        /// <summary>
        /// The click goes through GameFixture.Click.
        /// </summary>
        private static void Click(Point at) => GameFixture.Click(at);

        /// <summary>Goes to a screen of the menu and draws it once, which lays out what it lists.</summary>
        private void Show(string state)
        {
            Game1.GameState = state;
            fixture.Game.RunOneFrame();
        }

        private static bool Told(string words) => Game1.Announcements.Any(t => t.Data.Contains(words));

        [Fact]
        public void TheMenuOpensOverPlayHidesItsButtonsAndTakesItsInput()
        {
            // Opening the menu renames the Inventory button to Return and hides QuickEscape.
            Game1.ButtonActions[Game1.Inventory]();
            Assert.True(Game1.InInventory);
            Assert.Equal("Return", Game1.Inventory.Text);
            Assert.True(Game1.QuickEscape.InvisibleLock);
            // EditCharacter is checked only after a frame has been drawn with the menu open.
            fixture.Game.RunOneFrame();
            Assert.False(Game1.EditCharacter.InvisibleLock);

            // D pressed in party turn while the menu is open must not start Ada moving, so
            // CurrentlyMovingPlace stays empty.
            fixture.Game.KeysNewlyPressed = new List<Keys> { Keys.D };
            Game1.StateUpdates["partyturn"]();
            Assert.Equal("", ada.CurrentlyMovingPlace);

            Game1.ButtonActions[Game1.EditCharacter]();
            fixture.Settle();
            Assert.Equal("charedit", Game1.GameState);
            // Leaving clothing editing goes back to party turn with the menu still open.
            Game1.ButtonActions[Game1.ReturnFromClothingThing]();
            fixture.Settle();
            Assert.Equal("partyturn", Game1.GameState);
            Assert.True(Game1.InInventory);

            // Tab is handled by the per-frame updates rather than the state update, and it closes
            // the menu, shows QuickEscape again and puts the Inventory button back at its place in
            // play.
            fixture.Game.KeysNewlyPressed = new List<Keys> { Keys.Tab };
            Game1.EveryFrameUpdates.ForEach(update => update());
            fixture.Game.KeysNewlyPressed = new List<Keys>();
            Assert.False(Game1.InInventory);
            Assert.False(Game1.QuickEscape.InvisibleLock);
            Assert.Equal(new Rectangle(400, 212, 212, Button.Height), Game1.Inventory.Hitbox);
        }

        [Fact]
        public void APartyMemberLevelsUpAndSpendsEachPathPointOnAPath()
        {
            // Before any level is gained there is no path point to spend, so the path stays at 0.
            Game1.LevelPath(ada, "Light");
            Assert.Equal(0, ada.PathOfLightLevel);
            Assert.True(Told("no path point"));

            // Adds the XP between the level 1 and level 3 thresholds, and the level check that
            // follows expects 3, which leaves two path points.
            ada.ChangeXP("slashing", (int)(Game1.CalculateXPneeded(3) - Game1.CalculateXPneeded(1)));
            Assert.Equal(3, ada.Level);
            Assert.Equal(2, Game1.UnspentPathPoints(ada));
            Game1.LevelPath(ada, "Light");
            Game1.LevelPath(ada, "Light");
            // A third spend with no points left is refused, so the path stops at 2.
            Game1.LevelPath(ada, "Light");
            Assert.Equal(2, ada.PathOfLightLevel);
            Assert.Equal(0, Game1.UnspentPathPoints(ada));
            // Path of Light level 2 is expected to unlock "evoke blindness" but not "evoke
            // strike".
            Assert.Contains("evoke blindness", Game1.categoryActions["abilities"]);
            Assert.DoesNotContain("evoke strike", Game1.categoryActions["abilities"]);
        }

        [Fact]
        public void OnlyAnUnlockedAbilityWorksAndItCostsWhatItsDescriptionStates()
        {
            // Runs the ability as if Ada had typed "starstrike bram" at him.
            bool Starstrike() => CommandProcessor.RunCommand(ada, "starstrike", new List<Entity> { bram }, Game1.LoadedArchitects, w, Game1.r, "starstrike bram");
            (ada.Level, ada.PathOfStarsLevel, ada.Speed, ada.CooldownCycles) = (10, 5, 1, 0);
            // With Path of Stars at 5 the ability is locked, so it fails without spending energy.
            Assert.False(Starstrike());
            Assert.True(Told("not unlocked starstrike"));
            Assert.Equal(100, ada.Energy);

            ada.PathOfStarsLevel = 6;
            bram.Dexterity = -6;
            // At level 6 it works, and energy is expected to drop from 100 by 12 − 6, to 94, with
            // a cooldown of 15 cycles.
            Assert.True(Starstrike());
            Assert.Equal(100 - (12 - 6), ada.Energy);
            Assert.Equal(15, ada.CooldownCycles);
            Assert.True(bram.Energy < 100);
            Assert.True(bram.DestabilizedCycles > 0);

            // Energy of 5 is below that cost, so the ability is refused.
            ada.Energy = 5;
            Assert.False(Starstrike());
            Assert.True(Told("lack the energy"));
        }

        [Fact]
        public void AClickSwitchesAnImbuementAndTheAutoEnableButtonSetsHowNewOnesStart()
        {
            var sword = new Object(ada, "longsword", new EntityList<Material> { new Material("iron", "metal", "gray") }, ada);
            var haste = new Imbuement(true, "onparry", "backflip", 2, 0, sword) { IsActive = true };
            sword.Imbuements.Add(haste);
            ada.Inventory.Add(sword);
            // Drawing the screen lists the sword's one imbuement, which Single checks before its
            // rectangle is clicked.
            Show("imbuementmanage");
            Click(Game1.ImbuementRects.Single().Item1.Center);
            Assert.False(haste.IsActive);

            // With auto-enable turned off, a newly made imbuement starts inactive and the button
            // shows an empty box.
            Game1.ButtonActions[Game1.ToggleAutoTurnOn]();
            Assert.False(new Imbuement(false, "wielded", "strength", 1, 0, sword).IsActive);
            Assert.Equal("Auto-Enable [ ]", Game1.ToggleAutoTurnOn.Text);
            // A second press puts the setting back as it was before the test.
            Game1.ButtonActions[Game1.ToggleAutoTurnOn]();
        }

        [Fact]
        public void TheActingMemberIsChosenFromTheRosterAndTheTravelOrderRearranged()
        {
            Show("partymanagement");
            // Finds the roster box laid out for an architect by the frame drawn in Show.
            Rectangle BoxOf(Architect a) => Game1.ArchitectRects.Single(r => r.Item2 == a).Item1;
            // While Bo has cooldown cycles left, clicking him leaves Ada acting and announces that
            // he is busy.
            bo.CooldownCycles = 30;
            Click(BoxOf(bo).Center);
            Assert.Same(ada, Game1.MostRecentPartyTurnArchitect);
            Assert.True(Told("Bo is still busy"));

            bo.CooldownCycles = 0;
            Click(BoxOf(bo).Center);
            Assert.Same(bo, Game1.MostRecentPartyTurnArchitect);

            // T puts the roster into rearranging, so the next click on Bo moves him to the front
            // of the travel order and makes him leader.
            fixture.Game.KeysNewlyPressed = new List<Keys> { Keys.T };
            Game1.StateUpdates["partymanagement"]();
            fixture.Game.KeysNewlyPressed = new List<Keys>();
            Click(BoxOf(bo).Center);
            Assert.Equal(new[] { bo, ada }, w.GamePlayerAssociation.ActiveParty.Architects);
            Assert.Same(bo, w.GamePlayerAssociation.ActiveParty.Leader);
        }

        [Fact]
        public void DyeingAWornItemUsesUpADyeFromTheInventoryAndIsRefusedWithoutOne()
        {
            var linen = new Material("linen", "cloth", "white");
            var shirt = new Object(ada, "shortsleeve shirt", new EntityList<Material> { linen }, ada);
            ada.Clothing.Add(shirt);
            var pouch = new Object(ada, "small pot", new EntityList<Material> { linen }, ada);
            // The only red dye sits inside a pot in the inventory, not loose in it.
            pouch.ContainedObjects.Add(new Object(ada, "dye", new EntityList<Material> { new Material("madder", "cloth", "red") }, ada));
            ada.Inventory.Add(pouch);
            Show("charedit");
            // Item3 holds the shirt's colour swatches, indexed in the order of Game1.Colors.
            List<Rectangle> swatches = Game1.StoredClothingButtons.Single(b => b.Item1 == shirt).Item3;

            // No blue dye is held, so the shirt stays undyed and the refusal is announced.
            Click(swatches[Game1.Colors.IndexOf("blue")].Center);
            Assert.Equal("none", shirt.DyedColor);
            Assert.True(Told("no blue dye"));

            // Red is found inside the pot and used up, which empties the pot.
            Click(swatches[Game1.Colors.IndexOf("red")].Center);
            Assert.Equal("red", shirt.DyedColor);
            Assert.Empty(pouch.ContainedObjects);
            // Dyeing red again fails because that one dye is gone.
            Click(swatches[Game1.Colors.IndexOf("red")].Center);
            Assert.True(Told("no red dye"));
        }
    }
}
