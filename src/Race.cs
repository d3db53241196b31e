using System;

namespace Lightrealm
{
    /// <summary>
    /// A people of the world (archaix, luminarch, nightfell, shade, the construct races...).
    /// Name is lower case; Color is a colour name that Game1.ColorConverter knows and tints the
    /// single sprite of a non-humanoid race; RaceLetter heads the race's rows in the list of
    /// nearby architects.
    /// </summary>
    [Serializable]
    public class Race : Entity
    {
        public string Color;
        public string RaceLetter;
    }
}
