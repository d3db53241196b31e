/*
 * Drives the state machine of the shared game. Buttons request a state change, SwitchState queues
 * it, and ApplyStateSwitch carries it out only after a run of calls, so tests step frames through
 * the fixture before checking GameState. The class also checks that confirmed settings are read
 * back by LoadSettings and that buttons show only in their own states.
 */
using System.Reflection;
using Lightrealm;
using Xunit;

namespace Lightrealm.Tests
{
    [Collection("game")]
    public class GameLoopTests
    {
        private readonly GameFixture fixture;

        public GameLoopTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void SettingsOpensFromTitleAndConfirmReturnsThere()
        {
            using var home = new TestHome();
            Game1.GameState = "mainscreen";
            Game1.ButtonActions[Game1.SettingsButton]();
            // The button only requests the switch, so GameState still reads "mainscreen" until
            // frames have run.
            Assert.Equal("mainscreen", Game1.GameState);
            fixture.Settle();
            Assert.Equal("optionsmenu", Game1.GameState);

            Game1.ButtonActions[Game1.ConfirmSettings]();
            fixture.Settle();
            Assert.Equal("mainscreen", Game1.GameState);
        }

        [Fact]
        public void SwitchStateWaitsUntilTheCoverIsFullAndKeepsAPendingSwitch()
        {
            Game1.GameState = "mainscreen";
            Game1.SwitchState("credits");
            Game1.SwitchState("optionsmenu");
            // Nine calls leave the state unchanged and the tenth applies credits. The second
            // request, made without true, is dropped in favour of the pending one.
            for (int i = 0; i < 9; i++) Game1.ApplyStateSwitch();
            Assert.Equal("mainscreen", Game1.GameState);
            Game1.ApplyStateSwitch();
            Assert.Equal("credits", Game1.GameState);
            Assert.Equal("", Game1.StateToSwitchTo);

            // With true, a later request replaces the pending one, so after ten calls the state is
            // optionsmenu.
            Game1.SwitchState("mainscreen", true);
            Game1.SwitchState("optionsmenu", true);
            for (int i = 0; i < 10; i++) Game1.ApplyStateSwitch();
            Assert.Equal("optionsmenu", Game1.GameState);
        }

        [Fact]
        public void ConfirmedSettingsAreReadBackAtTheNextStartAndApplied()
        {
            using var home = new TestHome();
            Game1.MusicVolume = 37;
            Game1.CurrentResolutionIndex = Game1.CommonResolutions.FindIndex(r => r.width == 1920 && r.height == 1080);
            fixture.Game.LastStoredGameStateForMenu = "mainscreen";
            Game1.ButtonActions[Game1.ConfirmSettings]();
            // Confirming also queues a return to the stored menu state; clearing it keeps that
            // switch from firing in a later test.
            Game1.StateToSwitchTo = "";

            Game1.MusicVolume = 100;
            Game1.CurrentResolutionIndex = 0;
            // LoadSettings is private and static, so it is invoked by reflection with no target,
            // after both values were overwritten.
            typeof(Game1).GetMethod("LoadSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Assert.Equal(37, Game1.MusicVolume);
            Game1.ButtonActions[Game1.ApplyResolutionChanges]();
            Assert.Equal(1920, fixture.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);

            // The resolution is set back to 2560 wide, the layout size that the fixture's clicks
            // assume.
            Game1.CurrentResolutionIndex = Game1.CommonResolutions.FindIndex(r => r.width == 2560);
            Game1.ButtonActions[Game1.ApplyResolutionChanges]();
        }

        [Fact]
        public void ButtonsShowOnlyInTheirStatesUnlessLocked()
        {
            Assert.True(Game1.NewGameButton.IsActive("mainscreen"));
            Assert.False(Game1.NewGameButton.IsActive("credits"));
            // The lock hides the button even in its own state. It is released afterwards because
            // the button belongs to the shared game.
            Game1.NewGameButton.InvisibleLock = true;
            Assert.False(Game1.NewGameButton.IsActive("mainscreen"));
            Game1.NewGameButton.InvisibleLock = false;
        }
    }
}
