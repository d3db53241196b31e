using Lightrealm;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lightrealm.Tests
{
    /// <summary>
    /// One game for all tests: started as the program starts it (Initialize, LoadContent), then
    /// stepped a frame at a time.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public Game1 Game { get; } = new Game1();

        public GameFixture()
        {
            Game.RunOneFrame();
        }

        /// <summary>
        /// Steps frames until a requested state switch has been applied.
        /// </summary>
        public void Settle()
        {
            for (int i = 0; i < 40; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// The given keys are pressed for one run of the current state's work.
        /// </summary>
        public void Press(params Keys[] keys)
        {
            Game.KeysNewlyPressed = keys.ToList();
            Game1.StateUpdates[Game1.GameState]();
            Game.KeysNewlyPressed = new List<Keys>();
        }

        /// <summary>
        /// A left click at a point of the 2560x1440 layout, for one run of the current state's
        /// work.
        /// </summary>
        public static void Click(Point at)
        {
            Game1.ScaledMouse = at;
            Game1.previousMouseState = new MouseState();
            Game1.MouseState = new MouseState(at.X, at.Y, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            Game1.StateUpdates[Game1.GameState]();
            Game1.MouseState = new MouseState();
        }

        public void Dispose() => Game.Dispose();
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
