using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Lightrealm
{
    /// <summary>
    /// A continent and everything in it: the hex map of regions (Width × Length, row-major by Z),
    /// its peoples, places, things and history, the ledger of every entity by ID, the random
    /// source that drives it, and the player's association once a game is played in it. A world
    /// is named "The Continent of …", and its save file carries that name.
    /// </summary>
    [Serializable]
    public class World : Entity
    {
        /// <summary>Every entity of the world by ID; filled from the field initialiser on, so that the world registers itself.</summary>
        public Dictionary<int, Entity> EntityLedger = new Dictionary<int, Entity>();
        public int NextUniqueID = 1;
        /// <summary>Saved apart in GameRandom.json (System.Random, its base, cannot go in the binary save).</summary>
        [NonSerialized] public SerializableRandom rnd;
        public int Width;
        public int Length;
        public List<Region> WorldMap = new List<Region>();
        public List<float> ElevationNoiseValues = new List<float>();
        public List<Hyperregion> HyperRegions = new List<Hyperregion>();
        /// <summary>The time of the world, in tenths of a second.</summary>
        public double Cycle;
        /// <summary>"chronicle" or "ascendant".</summary>
        public string GameMode;
        public PlayerAssociation GamePlayerAssociation;
        /// <summary>Drawn anew every round; shared by all reaction chances of that round.</summary>
        public int ReactionModifierInt;

        public List<Location> AllLocations = new List<Location>();
        /// <summary>Location types that count as settlements.</summary>
        public List<string> SettlementTypes = new List<string>();
        /// <summary>Location types drawn by their layout rather than by race and type.</summary>
        public List<string> ProcgenStructures = new List<string>();
        public List<Entity> StructureTypes = new List<Entity>();
        public List<Group> Groups = new List<Group>();
        public List<Faction> AllFactions = new List<Faction>();
        public List<Entity> Civilizations = new List<Entity>();
        public List<Architect> AllHistoricalArchitects = new List<Architect>();
        /// <summary>The architects behind the world's calamity; the search for a character leaves them out unless evil is included.</summary>
        public List<Architect> Calamity = new List<Architect>();
        /// <summary>Architects and objects that are dematerialized, waiting to come back.</summary>
        public List<Architect> FractalArchitects = new List<Architect>();
        public List<Object> FractalObjects = new List<Object>();
        public List<Event> HistoricalEvents = new List<Event>();
        public List<Quest> AllQuests = new List<Quest>();
        public List<Entity> QuestConsoles = new List<Entity>();
        public List<Entity> AllArtifacts = new List<Entity>();

        /// <summary>Every race; HumanoidRaces and ConstructRaces list two kinds of them.</summary>
        public List<Entity> Races = new List<Entity>();
        public List<Race> HumanoidRaces = new List<Race>();
        public List<Race> ConstructRaces = new List<Race>();
        public EntityList<Entity> AllBodyParts = new EntityList<Entity>();

        public Dictionary<string, Material> Materials = new Dictionary<string, Material>();
        public List<Material> Stones = new List<Material>();
        public List<Material> Gemstones = new List<Material>();
        public List<Material> Cloths = new List<Material>();
        public List<Material> Sheets = new List<Material>();
        public Material Archaeon;
        public Material Energy;
        public Material Flame;
        public Material Spectre;
        public List<Entity> CoreMaterials = new List<Entity>();

        public List<Entity> AllSpells = new List<Entity>();
        public List<Entity> AllSkills = new List<Entity>();
        public List<Entity> AllLegendarySpells = new List<Entity>();
        public List<Entity> Domains = new List<Entity>();
        public List<Entity> Blights = new List<Entity>();
        /// <summary>The world's own state of blight; a region whose Blight differs from it is blighted.</summary>
        public Entity Purity;
        public Entity DarkDeity;
        public Entity LightDeity;
        public List<Entity> TimeLengths = new List<Entity>();
        public List<Entity> ExtraEntities = new List<Entity>();

        /// <summary>
        /// Makes an empty continent of width × length regions, named from its seed.
        /// </summary>
        public World(int width, int length, int seed)
        {
            Width = width;
            Length = length;
            rnd = new SerializableRandom(seed);
            for (int z = 0; z < length; z++)
            {
                for (int x = 0; x < width; x++)
                {
                    WorldMap.Add(new Region { X = x, Z = z });
                }
            }
            Name = "The Continent of " + GenerateUniqueName("1S2s", this, rnd);
            AddReferredToName(Name);
        }

        /// <summary>
        /// Gives an entity a name that no other entity of the world has, and returns it. The kind
        /// spells the name out: each letter draws a piece from a name list (S syllables, F first
        /// names, L last names, W words, N name suffixes), as many times as the number before it
        /// says (once with none), capitalised when the letter is upper case; any other character,
        /// such as a space, is kept. "1S3s 1S2s" makes two words of four and three syllables.
        /// </summary>
        public string GenerateUniqueName(string kind, Entity e, SerializableRandom rnd)
        {
            var lists = new Dictionary<char, List<string>>
            {
                ['s'] = Game1.Syllables,
                ['f'] = Game1.FirstNames,
                ['l'] = Game1.LastNames,
                ['w'] = Game1.Words,
                ['n'] = Game1.NameSuffixes
            };
            string name;
            do
            {
                var sb = new StringBuilder();
                int count = 0;
                foreach (char c in kind)
                {
                    if (char.IsDigit(c))
                    {
                        count = count * 10 + (c - '0');
                    }
                    else if (lists.TryGetValue(char.ToLower(c), out var list))
                    {
                        for (int i = 0; i < Math.Max(count, 1); i++)
                        {
                            string piece = list[rnd.Next(list.Count)].Trim().ToLower();
                            sb.Append(char.IsUpper(c) ? Game1.Capitalize(piece) : piece);
                        }
                        count = 0;
                    }
                    else
                    {
                        sb.Append(c);
                    }
                }
                name = sb.ToString();
            }
            while (EntityLedger.Values.Any(other => other != e && other.Name == name));
            e.Name = name;
            e.AddReferredToName(name);
            return name;
        }

        /// <summary>
        /// The race of the given name, or null when the world has none.
        /// </summary>
        public Race GetRace(string name)
        {
            return Races.OfType<Race>().FirstOrDefault(r => r.Name == name);
        }

        /// <summary>
        /// A named artifact of great power: a magical item of a gemstone with one imbuement per
        /// level, each unleashing a power on its bearer when a combat event happens, at the
        /// artifact's level. It joins the world's artifacts.
        /// </summary>
        public Entity MagicalSuperLoot(int level)
        {
            string[] triggers = { "onattack", "ondamage", "onparry", "onblock", "onduck", "onjump", "onroll", "onredirect" };
            string[] powers = { "quick strike", "dropkick", "severing strike", "body slam", "leg sweep", "backflip", "divine might", "divine protection", "shadows" };
            var loot = new Object(null, Game1.PossibleMagicalItems[rnd.Next(Game1.PossibleMagicalItems.Count)], new EntityList<Material> { Gemstones[rnd.Next(Gemstones.Count)] }, null);
            GenerateUniqueName("1S2s", loot, rnd);
            for (int i = 0; i < level; i++)
            {
                loot.Imbuements.Add(new Imbuement(true, triggers[rnd.Next(triggers.Length)], powers[rnd.Next(powers.Length)], level, level, loot));
            }
            // One artifact in three is a focus that teaches a legendary spell.
            loot.SpecialKnowledge = rnd.Next(3) == 0 ? AllLegendarySpells[rnd.Next(AllLegendarySpells.Count)] : null;
            AllArtifacts.Add(loot);
            return loot;
        }
    }
}
