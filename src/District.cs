using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    /// <summary>
    /// A district of a location: a 7×7 map of blocks, stored row-major (block x, y at x + y * 7),
    /// the architects who live in it, and the industry it works in. IsLoaded is set while the
    /// district is being played.
    /// </summary>
    [Serializable]
    public class District : Entity
    {
        public Location Location;
        public List<Block> DistrictMap = new List<Block>();
        public List<Architect> DistrictArchitects = new List<Architect>();
        public string Industry;
        public bool IsLoaded;

        /// <summary>
        /// For each of Game1.Industries: the item types it turns out (split at '/') and the kind
        /// (Material.Type) of material they are made of.
        /// </summary>
        private static readonly Dictionary<string, (string types, string material)> Goods = new()
        {
            { "textiles", ("shortsleeve shirt/longsleeve shirt/pants/kilt/hood/cape", "cloth") },
            { "spices", ("spice/salt pouch/pepper pouch/paprika pouch", "cloth") },
            { "metal", ("ingot", "metal") },
            { "jewelry", ("amulet", "gemstone") },
            { "tools", (string.Join("/", Game1.Tools), "metal") },
            { "military", (string.Join("/", Game1.AllWeapons), "metal") },
            { "tea", ("tea crate", "wood") },
            { "coffee", ("coffee crate", "wood") },
            { "wood", ("chair/table/barrel/chest", "wood") },
            { "ceramics", ("big bowl/big pot/big urn/small bowl/small pot/small urn/urn/jar", "stone") },
            { "glassmaking", ("bottle/vial/jar", "glass") },
            { "dye", ("dye", "cloth") },
            { "waspkeeping", ("jar", "glass") },
            { "fuel", ("firewood", "wood") },
            { "masonry", ("brick", "stone") },
            { "healing", ("salve/bandage", "cloth") }
        };

        /// <summary>Makes the district's 49 blocks.</summary>
        public District()
        {
            for (int i = 0; i < 49; i++)
            {
                DistrictMap.Add(new Block { District = this });
            }
        }

        /// <summary>
        /// What the district's workshops make in an industry: count items, each a line
        /// "type,1,material" as ConvertStringToObjects reads it, with a type of the industry and a
        /// world material of the industry's kind.
        /// </summary>
        public List<string> GenerateItems(string industry, int count)
        {
            string[] types = Goods[industry].types.Split('/');
            var materials = Game1.GameWorld.Materials.Values.Where(m => m.Type == Goods[industry].material).ToList();
            var rnd = Game1.GameWorld.rnd;
            var items = new List<string>();
            for (int i = 0; i < count; i++)
            {
                items.Add($"{types[rnd.Next(types.Length)]},1,{materials[rnd.Next(materials.Count)].Name}");
            }
            return items;
        }
    }
}
