using System;

namespace Lightrealm
{
    /// <summary>
    /// A stuff things are made of, shared by every object of it (objects compare their material
    /// lists by reference). Type is the kind of stuff ("metal", "stone", "gemstone", "wood",
    /// "leather", "cloth", "sheet", "glass", "bone", "metaphysic", ...) and decides how strong,
    /// heavy, valuable and loud an object of it is; Color is a colour name that
    /// Game1.ColorConverter knows.
    /// </summary>
    [Serializable]
    public class Material
    {
        public string Name;
        public string Type;
        public string Color;

        public Material(string name, string type, string color)
        {
            Name = name;
            Type = type;
            Color = color;
        }
    }
}
