using System;
using System.IO;

namespace Lightrealm.Tests
{
    /// <summary>
    /// A home of a test's own, with a Documents folder, so that what the game keeps in
    /// Documents/LightrealmData (settings, the tutorial flag) stays out of the working folder;
    /// the old home comes back when it is disposed.
    /// </summary>
    public sealed class TestHome : IDisposable
    {
        private readonly string home = Environment.GetEnvironmentVariable("HOME");
        private readonly string path = Directory.CreateTempSubdirectory().FullName;

        public TestHome()
        {
            Directory.CreateDirectory(Path.Combine(path, "Documents"));
            Environment.SetEnvironmentVariable("HOME", path);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", home);
            Directory.Delete(path, true);
        }
    }
}
