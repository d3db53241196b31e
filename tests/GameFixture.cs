using Lightrealm;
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

        public void Dispose() => Game.Dispose();
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
