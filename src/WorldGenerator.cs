using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    /// <summary>
    /// Builds a continent from the settings of the world generation screen, then makes its history
    /// a year at a time. Every chance is drawn from the world's own random source, so one seed
    /// makes one world.
    /// </summary>
    public static class WorldGenerator
    {
        /// <summary>Cycles (tenths of a second) in a year; a month is a twelfth of it.</summary>
        public const double CyclesPerYear = 290304000;

        /// <summary>The stuffs of the world: name, kind (Material.Type) and colour name.</summary>
        private static readonly (string Name, string Type, string Color)[] MaterialTable =
        {
            ("flesh", "flesh", "peachpuff"),
            ("iron", "metal", "gray"), ("copper", "metal", "chocolate"), ("bronze", "metal", "peru"), ("silver", "metal", "silver"), ("gold", "metal", "gold"), ("steel", "metal", "lightsteelblue"),
            ("ruby", "gemstone", "crimson"), ("sapphire", "gemstone", "royalblue"), ("emerald", "gemstone", "mediumseagreen"), ("amethyst", "gemstone", "mediumpurple"), ("topaz", "gemstone", "orange"), ("opal", "gemstone", "lavender"),
            ("granite", "stone", "darkgray"), ("marble", "stone", "whitesmoke"), ("basalt", "stone", "dimgray"), ("sandstone", "stone", "tan"), ("slate", "stone", "slategray"), ("obsidian", "stone", "black"),
            ("bone", "bone", "ivory"),
            ("oak", "wood", "saddlebrown"), ("pine", "wood", "burlywood"), ("birch", "wood", "wheat"), ("ebony", "wood", "darkslategray"),
            ("leather", "leather", "sienna"), ("hide", "leather", "tan"),
            ("glass", "glass", "lightcyan"), ("ice", "ice", "lightblue"), ("sand", "sand", "sandybrown"), ("fiber", "fiber", "darkkhaki"),
            ("linen", "cloth", "linen"), ("wool", "cloth", "beige"), ("silk", "cloth", "lavenderblush"), ("cotton", "cloth", "white"), ("hemp", "cloth", "khaki"), ("velvet", "cloth", "darkred"), ("felt", "cloth", "darkolivegreen"),
            ("parchment", "sheet", "antiquewhite"), ("vellum", "sheet", "oldlace"), ("paper", "sheet", "white"),
            ("archaeon", "metaphysic", "aquamarine"), ("energy", "metaphysic", "yellow"), ("flame", "metaphysic", "orangered"), ("spectre", "metaphysic", "ghostwhite"),
        };

        /// <summary>The peoples of the world: name, colour name, race letter and kind.</summary>
        private static readonly (string Name, string Color, string Letter, string Kind)[] RaceTable =
        {
            ("archaix", "gray", "A", "humanoid"), ("luminarch", "white", "L", "humanoid"), ("nightfell", "black", "N", "humanoid"),
            ("isofractal", "white", "I", "construct"), ("photonexus", "gold", "P", "construct"), ("icosidodecahedron", "white", "O", "construct"), ("hypernexus", "cyan", "H", "construct"),
            ("shade", "black", "S", "shade"), ("shadeheart", "purple", "E", "shade"),
            ("wyrm", "white", "W", "colossal"), ("shobe", "white", "B", "colossal"), ("serpent", "white", "R", "colossal"), ("cnidriarch", "white", "C", "colossal"), ("quetzal", "white", "Q", "colossal"),
            ("shiba", "orange", "D", "animal"),
        };

        /// <summary>Settlement types from the smallest to the largest, with the districts each has.</summary>
        private static readonly List<string> SettlementKinds = new() { "camp", "village", "town", "city" };
        private static readonly int[] DistrictsOfKind = { 1, 1, 2, 3 };
        /// <summary>The population a district of each settlement type holds before it grows crowded.</summary>
        private static readonly int[] CrowdOfKind = { 6, 10, 12, 14 };

        /// <summary>
        /// Each kind of site (a location drawn by its layout): its main building, the buildings
        /// beside it (drawn with the layout's sprite), and the professions of those who keep it.
        /// A keeper whose profession names a race is of that race.
        /// </summary>
        private static readonly Dictionary<string, (string Main, string[] Buildings, string[] Keepers)> Sites = new()
        {
            { "fortress", ("fortress", new[] { "armory", "prison" }, new[] { "soldier", "commander", "sentry" }) },
            { "stronghold", ("stronghold", new[] { "armory", "prison" }, new[] { "soldier", "commander" }) },
            { "keep", ("keep", new[] { "armory" }, new[] { "soldier", "knight" }) },
            { "bastion", ("bastion", new[] { "armory" }, new[] { "soldier", "sentry" }) },
            { "fort", ("fort", new[] { "prison" }, new[] { "soldier" }) },
            { "outpost", ("outpost", new string[0], new[] { "sentry", "scout" }) },
            { "monastery", ("monastery", new[] { "library" }, new[] { "priest", "scholar" }) },
            { "sanctum", ("sanctum", new[] { "library", "observatory" }, new[] { "sorcerer", "archmage" }) },
            { "spire", ("spire", new[] { "observatory" }, new[] { "warlock", "sorcerer" }) },
            { "tower", ("tower", new[] { "library" }, new[] { "scholar", "archmage" }) },
            { "towers", ("towers", new[] { "observatory" }, new[] { "scholar", "enchanter" }) },
            { "commune", ("commune", new[] { "conservatory" }, new[] { "gardener", "druidcrafter" }) },
            { "monument", ("monument", new[] { "tomb" }, new string[0]) },
            { "pyramid", ("pyramid", new[] { "tomb" }, new string[0]) },
            { "hoard", ("hoard", new[] { "tomb" }, new string[0]) },
            { "archway", ("archway", new[] { "gallery" }, new string[0]) },
            { "hallway", ("hallway", new[] { "gallery" }, new string[0]) },
            { "toroid", ("toroid", new[] { "observatory" }, new string[0]) },
            { "isofractalcore", ("core", new string[0], new[] { "icosidodecahedron", "sentry", "sentry" }) },
            { "isofractalgarrison", ("core", new string[0], new[] { "sentry" }) },
            { "photonexuscore", ("core", new string[0], new[] { "hypernexus", "sentry", "sentry" }) },
            { "photonexusgarrison", ("core", new string[0], new[] { "sentry" }) },
            { "shadecore", ("heart", new string[0], new[] { "heart", "shadebeast", "cluster" }) },
            { "shadegarrison", ("core", new string[0], new[] { "shadebeast", "cluster" }) },
        };
        private static readonly string[] AncientSites = { "monument", "pyramid", "hoard", "archway", "hallway", "toroid", "isofractalcore", "isofractalgarrison", "photonexuscore", "photonexusgarrison", "shadecore", "shadegarrison" };
        private static readonly string[] BuiltSites = { "fortress", "keep", "bastion", "fort", "outpost", "monastery", "sanctum", "spire", "tower", "towers", "commune" };

        /// <summary>What furnishes a room of each kind of building.</summary>
        private static readonly Dictionary<string, string[]> Furnishings = new()
        {
            { "house", new[] { "bed", "table", "chair", "chest", "rug", "plant", "barrel" } },
            { "big house", new[] { "bed", "table", "chair", "chest", "bookcase", "rug", "armor stand" } },
            { "market", new[] { "table", "barrel", "chest", "bin" } },
            { "tavern", new[] { "table", "chair", "keg", "barrel" } },
            { "shrine", new[] { "altar", "pedestal", "plant" } },
            { "forge", new[] { "forge", "tool rack", "weapon rack", "barrel" } },
            { "library", new[] { "bookcase", "table", "chair" } },
            { "watchtower", new[] { "weapon rack", "chair", "table" } },
            { "scum", new[] { "bin", "rug", "chair" } },
            { "dock", new[] { "barrel", "raft", "chest" } },
            { "armory", new[] { "weapon rack", "armor stand", "tool rack" } },
            { "prison", new[] { "chair", "bin" } },
            { "tomb", new[] { "altar", "pedestal", "chest" } },
            { "observatory", new[] { "table", "pedestal", "bookcase" } },
            { "gallery", new[] { "pedestal", "pillar", "rug" } },
            { "conservatory", new[] { "plant", "bush", "tree" } },
            { "core", new[] { "console", "pillar" } },
            { "heart", new[] { "shadow fountain", "pillar", "console" } },
        };
        private static readonly HashSet<string> StoneFurniture = new() { "altar", "pedestal", "pillar", "forge", "well", "shadow fountain", "console" };
        /// <summary>Buildings whose rooms are floors stacked on one another.</summary>
        private static readonly HashSet<string> TallBuildings = new() { "watchtower", "tower", "towers", "spire", "big house" };
        private static readonly string[] Directions = { "north", "east", "south", "west" };

        private static World W => Game1.GameWorld;
        private static T Pick<T>(IList<T> list) => list[W.rnd.Next(list.Count)];
        private static bool Chance(int oneIn) => W.rnd.Next(oneIn) == 0;
        private static List<Material> OfType(string type) => W.Materials.Values.Where(m => m.Type == type).ToList();

        /// <summary>
        /// A name of capitalised words, one drawn from each list (the name lists that
        /// World.GenerateUniqueName draws from), for the many things whose names need not be
        /// unique: people, districts, buildings and plans.
        /// </summary>
        private static string Compose(params List<string>[] lists) => string.Join(" ", lists.Select(list => Game1.Capitalize(Pick(list).Trim().ToLower())));

        /// <summary>
        /// Makes a continent of the chosen size from the seed, with its land, peoples, materials,
        /// civilizations, ancient sites, factions and groups (and side quests when they are on),
        /// as it stands in its first year. It becomes Game1.GameWorld and is returned; its
        /// history is made with PassYear.
        /// </summary>
        public static World Generate(int seed)
        {
            var w = new World(Game1.CurrentlySelectedWorldWidth, Game1.CurrentlySelectedWorldLength, seed);
            Game1.GameWorld = w;
            w.SettlementTypes.AddRange(SettlementKinds);
            w.ProcgenStructures.AddRange(Sites.Keys.Append("ruins"));
            foreach (var (name, type, color) in MaterialTable)
            {
                w.Materials[name] = new Material(name, type, color);
            }
            w.Stones = OfType("stone");
            w.Gemstones = OfType("gemstone");
            w.Cloths = OfType("cloth");
            w.Sheets = OfType("sheet");
            w.Archaeon = w.Materials["archaeon"];
            w.Energy = w.Materials["energy"];
            w.Flame = w.Materials["flame"];
            w.Spectre = w.Materials["spectre"];
            w.CoreMaterials.AddRange(OfType("metaphysic").Select(m => new Entity(m.Name) { Type = "material" }));
            foreach (var (name, color, letter, kind) in RaceTable)
            {
                var race = new Race { Name = name, Type = kind, Color = color, RaceLetter = letter };
                race.AddReferredToName(name);
                w.Races.Add(race);
                if (kind == "humanoid") w.HumanoidRaces.Add(race);
                if (kind == "construct") w.ConstructRaces.Add(race);
            }
            foreach (string type in Furnishings.Keys.Concat(Sites.Values.Select(s => s.Main)).Distinct())
            {
                w.StructureTypes.Add(new Entity(type) { Type = "structure type" });
            }
            // Each skill or spell of SkillSpellDescriptions: the skills are initiated, the spells
            // cast; those from ethereal rupture on are the legendary ones.
            bool legendary = false;
            foreach (string name in Game1.SkillSpellDescriptions.Keys)
            {
                legendary |= name == "ethereal rupture";
                var knowledge = new Entity(name) { Type = Game1.SkillSpellDescriptions[name].Contains("(Initiate with") ? "skill" : "spell" };
                (knowledge.Type == "skill" ? w.AllSkills : legendary ? w.AllLegendarySpells : w.AllSpells).Add(knowledge);
            }
            w.Purity = new Entity("purity");
            w.LightDeity = new Entity { Type = "deity" };
            w.GenerateUniqueName("1S2s", w.LightDeity, w.rnd);
            w.DarkDeity = new Entity { Type = "deity" };
            w.GenerateUniqueName("1S3s", w.DarkDeity, w.rnd);
            MakeLand(w);

            List<string> colors = Game1.ShuffleNew(Game1.Colors);
            for (int i = 0; i < Game1.NumberOfCivilizations; i++)
            {
                Region start = FreeRegion(w, null, Math.Max(8, (int)Math.Sqrt(w.Width * w.Length / (double)Game1.NumberOfCivilizations) / 2), true);
                if (start == null) break;
                FoundCivilization(w, start, Pick(w.HumanoidRaces), colors[i % colors.Count]);
            }
            foreach (Object part in w.AllHistoricalArchitects.FirstOrDefault()?.BodyParts ?? new List<Object>())
            {
                w.AllBodyParts.Add(new Entity(part.Type) { Type = "body part", Metadata = part.Type });
            }
            for (int i = 0; i < w.Width * w.Length / 1500 + 2; i++)
            {
                Region r = FreeRegion(w, null, 4, false);
                if (r != null) BuildSite(w, r, Pick(AncientSites), null, null);
            }
            MakeCalamity(w);
            foreach (Region r in Game1.ShuffleNew(w.WorldMap).Take(w.HyperRegions.Count))
            {
                r.Units.Add(new Unit { Type = "colossal" });
            }
            UpdateTerritory(w);
            if (Game1.UseSideQuests)
            {
                for (int i = 0; i < Math.Max(3, w.AllLocations.Count / 4); i++)
                {
                    AddQuest(w);
                }
            }
            return w;
        }

        /// <summary>
        /// One year of history: architects are born, grow, die and move; settlements gain
        /// wealth, grow and found new ones; wealthy cities raise sites; groups form, trade and
        /// break up; factions devise plans that succeed or are foiled; the calamity acts through
        /// its plans; colossals roam; worn-out quests give way to new ones; and nations' borders
        /// follow their settlements. The year's events are put in the order of their months, and
        /// the world's Cycle moves on by a year.
        /// </summary>
        public static void PassYear(World w)
        {
            Game1.GameWorld = w;
            int firstEvent = w.HistoricalEvents.Count;
            List<Architect> alive = w.AllHistoricalArchitects.Where(a => a.IsAlive).ToList();
            foreach (Architect a in alive)
            {
                if (a.Race.Type is "humanoid" or "animal" && Chance(100))
                {
                    Die(w, a, Pick(Game1.DeathCauses));
                    continue;
                }
                if (Chance(3))
                {
                    a.ChangeXP(Pick(a.Proficiencies).Item1, w.rnd.Next(a.MainHeldObject != null ? 90 : 36));
                }
            }
            List<Location> settlements = w.AllLocations.Where(l => w.SettlementTypes.Contains(l.Type)).ToList();
            int room = w.WorldMap.Count(r => r.Biome != "ocean") / 90 - settlements.Count;
            foreach (Location l in settlements)
            {
                GrowSettlement(w, l, ref room);
            }
            FormGroups(w);
            List<Architect> makers = alive.Where(a => a.IsAlive && a.Level >= 3 && (a.Profession == "craftsman" || a.Profession == "blacksmith")).ToList();
            if (makers.Count > 0 && Chance(3))
            {
                Architect maker = Pick(makers);
                var artifact = (Object)w.MagicalSuperLoot(w.rnd.Next(1, 4));
                artifact.Owner = artifact.Creator = maker;
                maker.Inventory.Add(artifact);
                Record(w, $"{maker.Name} crafted {artifact.Name}, a {artifact.ReferredToNames[0]}.", maker.Location, new List<Entity> { maker, artifact }, true);
            }
            ILookup<Entity, Architect> byFaction = alive.ToLookup(a => a.AssignedFaction);
            foreach (Faction f in w.AllFactions.ToList())
            {
                AdvanceFaction(w, f, byFaction[f].Where(a => a.IsAlive && !a.Bound && a.AssignedFaction == f).ToList());
            }
            foreach (Region r in w.WorldMap.Where(r => r.Units.Count > 0).ToList())
            {
                foreach (Unit u in r.Units.ToList())
                {
                    Region next = Pick(Around(w, r, 1).ToList());
                    r.Units.Remove(u);
                    next.Units.Add(u);
                }
            }
            foreach (Quest q in w.AllQuests.ToList())
            {
                var (obsolete, reason) = q.Obsolete();
                if (obsolete)
                {
                    q.Dissolve(reason);
                    AddQuest(w);
                }
            }
            UpdateTerritory(w);
            List<Event> year = w.HistoricalEvents.Skip(firstEvent).OrderBy(e => int.Parse(e.EventData[1..e.EventData.IndexOf('/')])).ToList();
            w.HistoricalEvents.RemoveRange(firstEvent, year.Count);
            w.HistoricalEvents.AddRange(year);
            w.Cycle += CyclesPerYear;
        }

        /// <summary>The year the world's history has reached.</summary>
        public static int Year(World w) => (int)(w.Cycle / CyclesPerYear);

        private static void Record(World w, string text, Location where, List<Entity> who, bool significant = false)
        {
            w.HistoricalEvents.Add(new Event($"({w.rnd.Next(1, 13)}/{Year(w)}) {Game1.Capitalize(text)}", where?.Region, who, significant ? "significant" : ""));
        }

        // ---------------------------------------------------------------- land

        /// <summary>
        /// Raises the land out of layered noise, lowest at the edges so that the sea surrounds
        /// it, and gives each region its elevation, its biome (by height, latitude and
        /// moisture), its hyperregion (the nearest of a few seeds) and the world's purity.
        /// </summary>
        private static void MakeLand(World w)
        {
            double[] height = Noise(w), moisture = Noise(w);
            for (int i = 0; i < height.Length; i++)
            {
                Region r = w.WorldMap[i];
                double dx = (r.X + 0.5) / w.Width * 2 - 1, dz = (r.Z + 0.5) / w.Length * 2 - 1;
                height[i] = height[i] * 0.8 + 0.45 - (dx * dx + dz * dz) * 0.55;
            }
            double sea = height.OrderBy(h => h).ElementAt(height.Length * 2 / 5);
            double top = height.Max();
            var colors = Game1.ShuffleNew(Game1.Colors);
            int seeds = Math.Clamp(w.Width * w.Length / 2048, 3, 10);
            for (int i = 0; i < seeds; i++)
            {
                w.HyperRegions.Add(new Hyperregion { Color = colors[i] });
            }
            List<Region> centres = Game1.ShuffleNew(w.WorldMap).Take(seeds).ToList();
            for (int i = 0; i < height.Length; i++)
            {
                Region r = w.WorldMap[i];
                double h = (height[i] - sea) / (top - sea);
                double cold = Math.Abs((r.Z + 0.5) / w.Length * 2 - 1) + Math.Max(0, h) * 0.5;
                double wet = moisture[i];
                r.Biome = h < 0 ? "ocean" : h > 0.8 ? "snowpeak" : h > 0.62 ? "mountain" : cold > 0.85 ? "tundra" : cold > 0.7 ? "taiga"
                    : cold < 0.35 && wet < 0.45 ? "desert" : wet > 0.58 ? "forest" : wet > 0.47 ? "lightforest" : "plains";
                w.ElevationNoiseValues.Add((float)Math.Clamp(h < 0 ? 100 + h * 60 : 110 + h * 146, 20, 256));
                r.Hyperregion = w.HyperRegions[Enumerable.Range(0, seeds).OrderBy(s => HexDistance(r, centres[s])).First()];
                r.Blight = w.Purity;
            }
        }

        /// <summary>
        /// Smooth noise from 0 to 1 over the map: octaves of random lattices, from cells a third of
        /// the map wide down to cells of four regions, each twice as fine and half as strong as
        /// the last, blended with smoothstep.
        /// </summary>
        private static double[] Noise(World w)
        {
            var values = new double[w.Width * w.Length];
            double amplitude = 1, total = 0;
            for (int cell = Math.Max(w.Width, w.Length) / 3; cell >= 4; cell /= 2, amplitude /= 2)
            {
                int nx = w.Width / cell + 2, nz = w.Length / cell + 2;
                var lattice = new double[nx, nz];
                for (int x = 0; x < nx; x++)
                    for (int z = 0; z < nz; z++)
                        lattice[x, z] = w.rnd.NextDouble();
                for (int i = 0; i < values.Length; i++)
                {
                    double fx = (double)(i % w.Width) / cell, fz = (double)(i / w.Width) / cell;
                    int x0 = (int)fx, z0 = (int)fz;
                    double tx = fx - x0, tz = fz - z0;
                    tx = tx * tx * (3 - 2 * tx);
                    tz = tz * tz * (3 - 2 * tz);
                    double top = lattice[x0, z0] + (lattice[x0 + 1, z0] - lattice[x0, z0]) * tx;
                    double bottom = lattice[x0, z0 + 1] + (lattice[x0 + 1, z0 + 1] - lattice[x0, z0 + 1]) * tx;
                    values[i] += amplitude * (top + (bottom - top) * tz);
                }
                total += amplitude;
            }
            return values.Select(v => v / total).ToArray();
        }

        /// <summary>The number of steps between two regions of the hex map (odd rows shifted right).</summary>
        private static int HexDistance(Region a, Region b)
        {
            int dq = a.X - (a.Z - (a.Z & 1)) / 2 - (b.X - (b.Z - (b.Z & 1)) / 2), dr = a.Z - b.Z;
            return (Math.Abs(dq) + Math.Abs(dr) + Math.Abs(dq + dr)) / 2;
        }

        /// <summary>The regions within the radius of a region, the region itself included.</summary>
        private static IEnumerable<Region> Around(World w, Region c, int radius)
        {
            for (int z = Math.Max(0, c.Z - radius); z <= Math.Min(w.Length - 1, c.Z + radius); z++)
                for (int x = Math.Max(0, c.X - radius - 1); x <= Math.Min(w.Width - 1, c.X + radius + 1); x++)
                    if (HexDistance(c, w.WorldMap[x + z * w.Width]) <= radius)
                        yield return w.WorldMap[x + z * w.Width];
        }

        /// <summary>
        /// A random land region, near the given one (within 3 to spacing steps) or anywhere when
        /// none is given, with no location within spacing steps when near is null (else within
        /// two). A settlement needs low ground. Null when none is found.
        /// </summary>
        private static Region FreeRegion(World w, Region near, int spacing, bool settlement)
        {
            for (int tries = 0; tries < 400; tries++)
            {
                int gap = near == null ? Math.Max(2, spacing - tries / 40) : 2;
                Region r = near == null ? Pick(w.WorldMap) : w.WorldMap[Math.Clamp(near.X + w.rnd.Next(-spacing, spacing + 1), 0, w.Width - 1) + Math.Clamp(near.Z + w.rnd.Next(-spacing, spacing + 1), 0, w.Length - 1) * w.Width];
                if (r.Biome == "ocean" || (settlement && (r.Biome == "mountain" || r.Biome == "snowpeak")) || (near != null && HexDistance(r, near) < 3)
                    || Around(w, r, gap).Any(o => o.Location != null))
                    continue;
                return r;
            }
            return null;
        }

        // ---------------------------------------------------------------- places

        /// <summary>
        /// A civilization rises: its government, its nation (in the given colour) with a capital
        /// town, and a village or two around it.
        /// </summary>
        private static void FoundCivilization(World w, Region start, Race race, string color)
        {
            var government = new Faction { Type = "government" };
            w.GenerateUniqueName("the 1S2s 1W", government, w.rnd);
            w.AllFactions.Add(government);
            w.Civilizations.Add(government);
            Location capital = Settle(w, start, "town", race, government);
            start.Owner = new Nation { Capitol = capital, EntityColor = color };
            List<Architect> founders = capital.Districts[0].DistrictArchitects.Where(a => a.Race.Type == "humanoid").Take(3).ToList();
            foreach (Architect a in founders)
            {
                a.AssignedFaction = government;
            }
            government.SatelliteGroups.Add(new Group(new EntityList<Architect>(founders), "satellite", founders[0], capital));
            Record(w, $"{founders[0].Name} founded {government.Name} at {capital.Name}.", capital, new List<Entity> { founders[0], government, capital }, true);
            for (int i = w.rnd.Next(1, 3); i > 0; i--)
            {
                Region r = FreeRegion(w, start, 6, true);
                if (r != null) Settle(w, r, Chance(2) ? "village" : "camp", race, government);
            }
            if (Chance(2))
            {
                var syndicate = new Faction { Type = "syndicate" };
                w.GenerateUniqueName("the 1W 1S1s", syndicate, w.rnd);
                w.AllFactions.Add(syndicate);
                List<Architect> members = capital.Districts.Last().DistrictArchitects.Where(a => a.AssignedFaction == null && a.Race.Type == "humanoid").Take(3).ToList();
                if (members.Count == 0) return;
                foreach (Architect a in members)
                {
                    a.AssignedFaction = syndicate;
                    a.Profession = Pick(new[] { "thief", "rogue", "spy" });
                }
                syndicate.SatelliteGroups.Add(new Group(new EntityList<Architect>(members), "satellite", members[0], capital));
            }
        }

        /// <summary>
        /// A new location on the region: its name, districts, buildings and people. A settlement
        /// of the given type and race under the government; a coastal town or city gets a port.
        /// </summary>
        private static Location Settle(World w, Region region, string type, Race race, Entity government)
        {
            var l = NewLocation(w, region, type, race, government);
            l.Wealth = w.rnd.Next(20, 120);
            if (SettlementKinds.IndexOf(type) >= 2 && Around(w, region, 1).Any(r => r.Biome == "ocean"))
            {
                region.PortName = "Port " + l.Name;
            }
            for (int i = 0; i < DistrictsOfKind[SettlementKinds.IndexOf(type)]; i++)
            {
                BuildDistrict(w, l, type);
            }
            Record(w, $"{l.Name} was settled as a {type} of the {race.Name}.", l, new List<Entity> { l });
            return l;
        }

        /// <summary>
        /// A location on the region, named like no other location (two syllables and a name
        /// suffix, as "Kalorheim"; World.GenerateUniqueName would search every entity of the
        /// world for each name, too slow for the places history keeps founding).
        /// </summary>
        private static Location NewLocation(World w, Region region, string type, Race race, Entity government)
        {
            var l = new Location { Region = region, Type = type, PrimaryRace = race, Government = government };
            do
            {
                l.Name = Game1.Capitalize(string.Concat(new[] { Game1.Syllables, Game1.Syllables, Game1.NameSuffixes }.Select(list => Pick(list).Trim().ToLower())));
            }
            while (w.AllLocations.Any(o => o.Name == l.Name));
            l.AddReferredToName(l.Name);
            region.Location = l;
            w.AllLocations.Add(l);
            return l;
        }

        private static District NewDistrict(World w, Location l)
        {
            var d = new District { Location = l, Industry = Pick(Game1.Industries) };
            d.Name = Compose(Game1.Words, Game1.Words);
            d.AddReferredToName(d.Name);
            foreach (Block b in d.DistrictMap)
            {
                b.Biome = l.Region.Biome;
            }
            l.Districts.Add(d);
            return d;
        }

        /// <summary>
        /// A district of a settlement: a well at its centre, its buildings (none for a camp) and
        /// the people who live there. A port's first district has a dock on its southern shore.
        /// </summary>
        private static void BuildDistrict(World w, Location l, string type)
        {
            District d = NewDistrict(w, l);
            Block centre = d.DistrictMap[24];
            Put(w, "well", centre, null);
            foreach (Block b in d.DistrictMap.Where(b => Chance(4)))
            {
                Put(w, Pick(new[] { "tree", "bush" }), b, null);
            }
            int size = SettlementKinds.IndexOf(type);
            if (size > 0)
            {
                AddBuildings(w, d, size);
            }
            if (!string.IsNullOrEmpty(l.Region.PortName) && l.Districts.Count == 1)
            {
                for (int x = 0; x < 7; x++)
                {
                    d.DistrictMap[42 + x].Biome = "ocean";
                }
                Name(AddStructure(w, d.DistrictMap[38], "dock", 0, 1), "");
            }
            for (int i = w.rnd.Next(CrowdOfKind[size] / 2, CrowdOfKind[size]); i > 0; i--)
            {
                Birth(w, d);
            }
        }

        /// <summary>
        /// Raises the buildings of a settlement district of the given size (village 1, town 2,
        /// city 3): family houses all over, and the market, tavern and shrine on the blocks at
        /// its centre; towns and cities add a forge, a library, slums and a watchtower.
        /// </summary>
        private static void AddBuildings(World w, District d, int size)
        {
            List<Block> middle = d.DistrictMap.Where(b => Game1.DeterminePointLocation(9, 9, d.DistrictMap.IndexOf(b) % 7 + 1, d.DistrictMap.IndexOf(b) / 7 + 1) == PointLocation.Center).ToList();
            foreach (string type in new[] { "market", "tavern", "shrine" }.Take(size + 1))
            {
                Name(AddStructure(w, Pick(middle), type, w.rnd.Next(1, 4), w.rnd.Next(1, 3)), "");
            }
            var extras = new List<string>();
            if (size >= 2) extras.AddRange(new[] { "forge", "library", "scum", "watchtower" });
            if (size >= 3) extras.AddRange(new[] { "big house", "scum", "market" });
            foreach (string type in extras)
            {
                Name(AddStructure(w, Pick(d.DistrictMap), type, w.rnd.Next(1, 4), w.rnd.Next(1, 4)), "");
            }
            for (int i = w.rnd.Next(3, 4 + size * 3); i > 0; i--)
            {
                Structure house = AddStructure(w, Pick(d.DistrictMap), "house", w.rnd.Next(1, 4), w.rnd.Next(1, 4));
                Name(house, " house");
                if (house != null)
                {
                    house.HouseIndex = d.DistrictMap.Sum(b => b.Structures.Count(s => s.Type == "house"));
                }
            }
        }

        /// <summary>Names a building (when there is one): "the Amber Anchor", or with an ending after a family name, "the Ashford house".</summary>
        private static void Name(Structure s, string ending)
        {
            if (s == null) return;
            s.Name = "the " + (ending == "" ? Compose(Game1.Words, Game1.Words) : Compose(Game1.LastNames) + ending);
            s.AddReferredToName(s.Name);
        }

        /// <summary>
        /// A building of the given type on the block (in a free one of the six draw slots; null
        /// when the block already has four buildings), with its rooms joined by doors and furnished. The first room has
        /// the exit; every later room opens onto an earlier one (a floor above it in a tall
        /// building), and its door back is the quickest way out.
        /// </summary>
        private static Structure AddStructure(World w, Block b, string type, int variant, int rooms)
        {
            if (b.Structures.Count >= 4) return null;
            int slot = Pick(Enumerable.Range(1, 6).Where(i => b.Structures.All(s => s.DrawIndex != i)).ToList());
            var s = new Structure { Block = b, Type = type, Variant = variant, DrawIndex = slot };
            b.Structures.Add(s);
            b.District.Location.AllStructures.Add(s);
            for (int i = 0; i < rooms; i++)
            {
                var room = new Room();
                s.Rooms.Add(room);
                if (i == 0)
                {
                    AddDoor(w, b, room, null, Pick(Directions), true);
                }
                else
                {
                    Room from = TallBuildings.Contains(type) ? s.Rooms[i - 1] : s.Rooms[w.rnd.Next(i)];
                    List<string> free = Directions.Where(d => from.Objects.OfType<Door>().All(o => o.Direction != d)).ToList();
                    string direction = TallBuildings.Contains(type) || free.Count == 0 ? "up" : Pick(free);
                    AddDoor(w, b, from, room, direction, false);
                    AddDoor(w, b, room, from, Game1.InvertDoorDirection[direction], true);
                }
                string[] pool = Furnishings[Furnishings.ContainsKey(type) ? type : "house"];
                for (int n = w.rnd.Next(1, 4); n > 0; n--)
                {
                    Object piece = Put(w, Pick(pool), b, room);
                    if (piece.Type == "console")
                    {
                        piece.ConsoleOn = Chance(2);
                        w.GenerateUniqueName("the 1S2s", piece, w.rnd);
                        w.QuestConsoles.Add(piece);
                    }
                }
                if (type == "market")
                {
                    foreach (string good in b.District.GenerateItems(b.District.Industry, w.rnd.Next(3, 8)))
                    {
                        foreach (Object o in Game1.ConvertStringToObjects(good))
                        {
                            o.Room = room;
                            o.Block = b;
                            room.Objects.Add(o);
                        }
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// A door in a room toward another room (or outside when to is null) in the direction;
        /// a door outside is an exit door, a way up or down a staircase.
        /// </summary>
        private static void AddDoor(World w, Block b, Room room, Room to, string direction, bool quickestExit)
        {
            var door = new Door
            {
                Type = to == null ? "exit door" : direction == "up" ? "staircase" : direction == "down" ? "downstaircase" : "door",
                Materials = new EntityList<Material> { Pick(OfType("wood")) },
                SourceRoom = room,
                DestinationRoom = to,
                Direction = direction,
                Number = room.Objects.OfType<Door>().Count() + 1,
                IsQuickestExit = quickestExit,
                Integrity = 60,
                Room = room,
                Block = b,
            };
            door.UpdateNames(true);
            room.Objects.Add(door);
        }

        /// <summary>
        /// A piece of furniture in the room (or on the block when room is null), of stone, cloth
        /// or wood as its kind is, holding what such a piece holds: books on a bookcase, arms on a
        /// rack or stand, and the district's goods in a chest, barrel or bin.
        /// </summary>
        private static Object Put(World w, string type, Block b, Room room)
        {
            Material material = Pick(OfType(StoneFurniture.Contains(type) ? "stone" : type == "rug" ? "cloth" : "wood"));
            var o = new Object(null, type, new EntityList<Material> { material }, null) { Room = room, Block = b };
            (room != null ? room.Objects : b.Objects).Add(o);
            List<Material> metals = OfType("metal");
            Object Held(string itemType, Material m) => new Object(o, itemType, new EntityList<Material> { m }, null);
            for (int n = w.rnd.Next(0, 4); n > 0; n--)
            {
                switch (type)
                {
                    case "bookcase":
                        // One book in five teaches a spell, and one more a skill, on a skill scroll.
                        int lore = w.rnd.Next(5);
                        Object book = Held(lore == 1 ? "skill scroll" : "book", Pick(w.Sheets));
                        book.SpecialKnowledge = lore == 0 ? Pick(w.AllSpells) : lore == 1 ? Pick(w.AllSkills) : null;
                        book.Name = Game1.GenerateBookName(book.SpecialKnowledge?.Name ?? Pick(Game1.MagicSchools.Concat(Game1.CultureSchools).Concat(Game1.ScienceSchools).Append(b.District.Location.Name.ToLower()).ToList()));
                        book.AddReferredToName(book.Name);
                        o.ContainedObjects.Add(book);
                        break;
                    case "weapon rack":
                        o.ContainedObjects.Add(Held(Pick(Game1.AllWeapons), Pick(metals)));
                        break;
                    case "tool rack":
                        o.ContainedObjects.Add(Held(Pick(Game1.Tools), Pick(metals)));
                        break;
                    case "armor stand":
                        o.ContainedObjects.Add(Held(Pick(new[] { "helmet", "chestplate", "left gauntlet", "right gauntlet" }), Pick(metals)));
                        break;
                    case "chest":
                    case "barrel":
                    case "bin":
                        o.ContainedObjects.AddRange(Game1.ConvertStringToObjects(b.District.GenerateItems(b.District.Industry, 1)[0]));
                        break;
                }
            }
            return o;
        }

        /// <summary>
        /// A site of the given kind on the region: its main building at the centre of its one
        /// district, the buildings beside it, its keepers (of the race, or of the race their
        /// profession names) and, in a tomb, an artifact. Under a government it takes a colour
        /// of the nation's family of colours; otherwise it is white.
        /// </summary>
        private static Location BuildSite(World w, Region region, string kind, Race race, Faction government)
        {
            var (main, buildings, keepers) = Sites[kind];
            Race people = race ?? w.GetRace(kind.Replace("core", "").Replace("garrison", ""));
            var l = NewLocation(w, region, kind, people, government);
            l.Layout = kind;
            Nation nation = government == null ? null : Nations(w).FirstOrDefault(n => n.Capitol.Government == government);
            l.Color = nation == null ? "white" : Pick(Game1.GetFamilyColors(nation.EntityColor));
            District d = NewDistrict(w, l);
            Name(AddStructure(w, d.DistrictMap[24], main, 0, w.rnd.Next(2, 5)), "");
            foreach (string type in buildings)
            {
                Structure s = AddStructure(w, d.DistrictMap[24 + Pick(new[] { -8, -7, -6, -1, 1, 6, 7, 8 })], type, 0, w.rnd.Next(1, 3));
                Name(s, "");
                if (type == "tomb" && s != null)
                {
                    Object loot = (Object)w.MagicalSuperLoot(w.rnd.Next(1, 4));
                    loot.Room = s.Rooms[0];
                    loot.Block = s.Block;
                    s.Rooms[0].Objects.Add(loot);
                }
            }
            foreach (string profession in keepers.Concat(keepers.Take(race == null ? 0 : w.rnd.Next(2, 5))))
            {
                Architect a = Person(w, d, w.GetRace(profession == "heart" ? "shadeheart" : profession) ?? people, profession, w.rnd.Next(2, 7));
                if (government != null) a.AssignedFaction = government;
            }
            Record(w, government == null ? $"{l.Name}, a {kind}, stands from an age before memory." : $"{government.Name} raised {l.Name}, a {kind}.", l, new List<Entity> { l });
            return l;
        }

        // ---------------------------------------------------------------- people

        /// <summary>
        /// A new architect of the district's location, of the race of a living parent there (or
        /// of the location's race), carrying the parent's family name, with a profession of the
        /// district's industry or of the common or notable trades, kitted out and placed at the
        /// parent's side or elsewhere in the district; now and then a shiba joins a family's house.
        /// </summary>
        private static void Birth(World w, District d)
        {
            List<Architect> kin = d.DistrictArchitects.Where(a => a.IsAlive && a.Race.Type == "humanoid").ToList();
            Architect parent = kin.Count > 0 ? Pick(kin) : null;
            Race race = parent?.Race ?? (Chance(8) ? Pick(w.HumanoidRaces) : d.Location.PrimaryRace);
            string profession = w.rnd.Next(6) switch
            {
                0 or 1 => Game1.IndustryToProfession[d.Industry],
                2 => Pick(Game1.WeightedRandomArchitectProfessions),
                _ => Pick(Game1.WeightedRandomNormalProfessions),
            };
            string family = parent?.Name.Split(' ').Last() ?? Compose(Game1.LastNames);
            Architect child = Person(w, d, race, profession, w.rnd.Next(1, Game1.WeightedRandomArchitectProfessions.Contains(profession) ? 6 : 4), Compose(Game1.FirstNames) + " " + family);
            if (parent != null && Chance(2))
            {
                Place(child, d, parent.Block, parent.Structure, parent.Room);
            }
            if (Chance(3))
            {
                child.Inventory.AddRange(Game1.ConvertStringToObjects(d.GenerateItems(d.Industry, 1)[0]));
            }
            if (Chance(12) && d.DistrictMap.Any(b => b.Structures.Any(s => s.Type == "house")))
            {
                Structure home = Pick(d.DistrictMap.SelectMany(b => b.Structures).Where(s => s.Type == "house").ToList());
                Place(Person(w, d, w.GetRace("shiba"), "shiba", 1, ""), d, home.Block, home, home.Rooms[0]);
            }
        }

        /// <summary>
        /// An architect of the district (named, or unknown when the name is empty), kitted out
        /// for the profession, at home in the district's location and placed in it.
        /// </summary>
        private static Architect Person(World w, District d, Race race, string profession, int level, string name = null)
        {
            name ??= race.Type == "humanoid" ? Compose(Game1.FirstNames, Game1.LastNames) : "";
            var a = new Architect(name, Pick(Game1.Sexes), race, Chance(10) ? 1 : 0, profession, new EntityList<Object>(), null, null, d.Location, d, level);
            a.KitOutArchitect(profession);
            w.AllHistoricalArchitects.Add(a);
            List<Structure> buildings = d.DistrictMap.SelectMany(b => b.Structures).ToList();
            Structure s = buildings.Count > 0 && Chance(2) ? Pick(buildings) : null;
            Place(a, d, s?.Block ?? Land(d), s, s == null ? null : Pick(s.Rooms));
            return a;
        }

        /// <summary>A block of the district that is not under water.</summary>
        private static Block Land(District d) => Pick(d.DistrictMap.Where(b => b.Biome != "ocean").ToList());

        /// <summary>Moves an architect to a block (and room of a structure, or the open) of a district.</summary>
        private static void Place(Architect a, District d, Block b, Structure s, Room room)
        {
            a.District?.DistrictArchitects.Remove(a);
            a.Block?.Architects.Remove(a);
            a.Room?.Architects.Remove(a);
            a.Location = d.Location;
            a.District = d;
            a.Block = b;
            a.Structure = s;
            a.Room = room;
            d.DistrictArchitects.Add(a);
            (room != null ? room.Architects : b.Architects).Add(a);
        }

        /// <summary>
        /// An architect dies: it leaves its district, its place and its group, and the cause
        /// (as "fell to their death") goes into history. No corpse of history lies anywhere, so
        /// its body and belongings leave the world with it; its artifacts go to someone of its
        /// district, or lie where it died.
        /// </summary>
        private static void Die(World w, Architect a, string cause)
        {
            a.IsAlive = false;
            a.District?.DistrictArchitects.Remove(a);
            a.Block?.Architects.Remove(a);
            a.Room?.Architects.Remove(a);
            LeaveGroup(w, a);
            Architect heir = a.District?.DistrictArchitects.FirstOrDefault(k => k.IsAlive && k.Race.Type == "humanoid");
            foreach (Object o in a.BodyParts.Concat(a.Clothing).Concat(a.Inventory).Append(a.MainHeldObject).Append(a.OffHeldObject).Where(o => o != null))
            {
                if (!w.AllArtifacts.Contains(o))
                {
                    w.EntityLedger.Remove(o.ID);
                }
                else if (heir != null)
                {
                    heir.Inventory.Add(o);
                    o.Owner = heir;
                }
                else if (a.Block != null)
                {
                    (o.Owner, o.Block, o.Room) = (null, a.Block, a.Room);
                    (a.Room != null ? a.Room.Objects : a.Block.Objects).Add(o);
                }
            }
            a.BodyParts.Clear();
            a.Clothing.Clear();
            a.Inventory.Clear();
            a.MainHeldObject = a.OffHeldObject = a.MainInteractionAppendage = a.OffInteractionAppendage = null;
            Record(w, $"{(a.Name == "" ? Game1.Capitalize(a.ReferredToNames[0]) : a.Name)} {cause} in {a.Location?.Name ?? "the wilds"}.", a.Location, new List<Entity> { a });
        }

        /// <summary>
        /// The architect leaves its group; a group that loses its leader follows its next member,
        /// and one left empty breaks up.
        /// </summary>
        private static void LeaveGroup(World w, Architect a)
        {
            Group g = a.Group;
            if (g == null) return;
            g.Architects.Remove(a);
            a.Group = null;
            if (g.Leader != a) return;
            if (g.Architects.Count > 0)
            {
                g.Leader = g.Architects[0];
                return;
            }
            w.Groups.Remove(g);
            foreach (Faction f in w.AllFactions)
            {
                f.SatelliteGroups.Remove(g);
                if (f.CurrentPlan?.StoredGroup == g) f.CurrentPlan.StoredGroup = null;
            }
        }

        // ---------------------------------------------------------------- settlements

        /// <summary>
        /// A year of a settlement: births up to its crowding, wealth from its people (times the
        /// prosperity setting), growth into the next type when crowded and rich enough (new
        /// buildings, and from a town on a new district; a city only while its government's
        /// cities are fewer than a quarter of its settlements), and, once a crowded village or larger
        /// has long wished to settle and the land has room, colonists founding a camp nearby. A
        /// rich city may raise a site of its nation, one for every four of its settlements.
        /// </summary>
        private static void GrowSettlement(World w, Location l, ref int room)
        {
            int size = SettlementKinds.IndexOf(l.Type);
            int people = l.TruePopulation();
            if (people == 0)
            {
                Record(w, $"{l.Name} lies abandoned.", l, new List<Entity> { l });
                l.Layout = "lost" + l.Type;
                l.Type = "ruins";
                l.Color = "gray";
                Govern(w, l, null);
                return;
            }
            int crowd = CrowdOfKind[size] * l.Districts.Count;
            foreach (District d in l.Districts)
            {
                int living = d.DistrictArchitects.Count(a => a.IsAlive);
                if (living > 0 && w.rnd.NextDouble() < living * (people < crowd ? 0.03 : 0.01))
                {
                    Birth(w, d);
                }
            }
            l.Wealth += (int)(people * w.rnd.Next(1, 4) * Game1.ProsperityMultiplier);
            l.ColonizationDesire = Math.Max(0, l.ColonizationDesire + (size > 0 && people >= crowd ? 1 : -1));
            l.IsSavingUpToSettle = l.ColonizationDesire >= 15;
            int cost = new[] { 100, 400, 1500 }[Math.Min(size, 2)];
            if (size < 3 && people >= crowd && l.Wealth >= cost
                && (size < 2 || Places(w, l.Government, "city") * 4 < Places(w, l.Government, null)))
            {
                l.Wealth -= cost;
                l.Type = SettlementKinds[size + 1];
                if (size >= 1)
                {
                    BuildDistrict(w, l, l.Type);
                }
                else
                {
                    AddBuildings(w, l.Districts[0], 1);
                }
                Record(w, $"{l.Name} grew into a {l.Type}.", l, new List<Entity> { l });
            }
            if (l.IsSavingUpToSettle && room > 0 && l.Wealth >= 300)
            {
                Region r = FreeRegion(w, l.Region, 7, true);
                if (r != null)
                {
                    l.Wealth -= 300;
                    room--;
                    l.ColonizationDesire = 0;
                    l.IsSavingUpToSettle = false;
                    Location colony = NewLocation(w, r, "camp", l.PrimaryRace, l.Government);
                    District d = NewDistrict(w, colony);
                    List<Architect> settlers = l.Districts.SelectMany(x => x.DistrictArchitects).Where(a => a.IsAlive && !a.Bound && a.Group == null).Take(w.rnd.Next(3, 6)).ToList();
                    foreach (Architect a in settlers)
                    {
                        a.HomeLocation = colony;
                        Place(a, d, Land(d), null, null);
                    }
                    Record(w, $"Settlers from {l.Name} founded {colony.Name}.", colony, new List<Entity> { l, colony });
                }
            }
            if (size == 3 && l.Wealth >= 1200 && l.Government is Faction f && f.Type == "government"
                && Places(w, f, "site") * 4 < Places(w, f, null))
            {
                Region r = FreeRegion(w, l.Region, 6, false);
                if (r != null)
                {
                    l.Wealth -= 1000;
                    BuildSite(w, r, Pick(BuiltSites), l.PrimaryRace, f);
                }
            }
        }

        /// <summary>How many sites (type "site"), settlements of a type, or settlements (null) a government rules.</summary>
        private static int Places(World w, Entity government, string type)
        {
            return w.AllLocations.Count(l => l.Government == government && (type == "site" ? Sites.ContainsKey(l.Type) : type == null ? w.SettlementTypes.Contains(l.Type) : l.Type == type));
        }

        // ---------------------------------------------------------------- nations

        /// <summary>The nations that own land, in the order of the map.</summary>
        private static List<Nation> Nations(World w) => w.WorldMap.Select(r => r.Owner).Where(n => n != null).Distinct().ToList();

        /// <summary>
        /// Redraws the borders: every location governed by a nation's government (a ruling
        /// faction without a nation founds one) owns its own region and, for a settlement, the
        /// land around it (one step for a camp or village, two for a town, three for a city),
        /// the largest first. A nation whose government rules nothing any more falls.
        /// </summary>
        private static void UpdateTerritory(World w)
        {
            List<Nation> nations = Nations(w);
            foreach (Region r in w.WorldMap)
            {
                r.Owner = null;
            }
            var ruled = w.AllLocations.Where(l => l.Government is Faction f && f.Type != "syndicate").OrderByDescending(l => SettlementKinds.IndexOf(l.Type)).ToList();
            foreach (Location l in ruled)
            {
                Nation n = nations.FirstOrDefault(x => x.Capitol.Government == l.Government);
                if (n == null && w.SettlementTypes.Contains(l.Type))
                {
                    n = new Nation { Capitol = l, EntityColor = ((Faction)l.Government).Type == "government" ? Pick(Game1.Colors) : "darkred" };
                    nations.Add(n);
                }
                if (n != null) l.Region.Owner = n;
            }
            foreach (Location l in ruled.Where(l => l.Region.Owner != null))
            {
                foreach (Region r in Around(w, l.Region, new[] { 1, 1, 2, 3 }[Math.Max(0, SettlementKinds.IndexOf(l.Type))]).Where(r => r.Owner == null && r.Biome != "ocean"))
                {
                    r.Owner = l.Region.Owner;
                }
            }
        }

        /// <summary>
        /// Hands a location to a new government (null for none). A nation losing its capital
        /// moves it to the largest settlement its government still holds, if there is one.
        /// </summary>
        private static void Govern(World w, Location l, Entity government)
        {
            Nation n = l.Region.Owner;
            if (n != null && n.Capitol == l)
            {
                n.Capitol = w.AllLocations.Where(o => o != l && o.Government == l.Government && w.SettlementTypes.Contains(o.Type)).OrderByDescending(o => SettlementKinds.IndexOf(o.Type)).FirstOrDefault() ?? l;
            }
            l.Government = government;
        }

        // ---------------------------------------------------------------- groups and factions

        /// <summary>
        /// Groups form in settlements: traders set out on a trade route through the nearest
        /// settlements, mercenaries band together, and restless folk leave as adventurers.
        /// </summary>
        private static void FormGroups(World w)
        {
            List<Location> settlements = w.AllLocations.Where(l => w.SettlementTypes.Contains(l.Type)).ToList();
            if (settlements.Count < 2 || !Chance(2)) return;
            Location home = Pick(settlements);
            List<Architect> free = home.Districts.SelectMany(d => d.DistrictArchitects).Where(a => a.IsAlive && !a.Bound && a.Group == null && a.AssignedFaction == null && w.HumanoidRaces.Contains(a.Race)).ToList();
            string kind = Pick(new[] { "trader", "mercenary", "adventurer" });
            List<Architect> members = free.Where(a => kind == "adventurer" || Game1.ConvertArchitectToGroupType.GetValueOrDefault(a.Profession) == Game1.ConvertArchitectToGroupType[kind]).Take(w.rnd.Next(2, 5)).ToList();
            if (members.Count < 2) return;
            foreach (Architect a in members.Where(a => kind == "adventurer"))
            {
                a.Profession = "adventurer";
            }
            var group = new Group(new EntityList<Architect>(members), Game1.ConvertArchitectToGroupType[kind], members[0], home);
            if (group.Type == "trading")
            {
                group.TradeRoute.AddRange(settlements.Where(l => l != home).OrderBy(l => HexDistance(l.Region, home.Region)).Take(w.rnd.Next(1, 4)));
            }
            Record(w, $"{members[0].Name} gathered {(group.Type == "trading" ? "a trading company" : group.Type == "mercenary" ? "a mercenary band" : "an adventuring party")} in {home.Name}.", home, members.Cast<Entity>().Append(group).ToList());
        }

        /// <summary>
        /// A year of a faction: it recruits when short of living members, and either devises a
        /// plan against a settlement or sees its current plan through: a third of the time the
        /// plan ends, succeeding (more often for a calamity) or foiled, with an initiator lost.
        /// </summary>
        private static void AdvanceFaction(World w, Faction f, List<Architect> members)
        {
            Location base_ = w.AllLocations.FirstOrDefault(l => l.Government == f && l.TruePopulation() > 0)
                ?? f.SatelliteGroups.SelectMany(g => g.TradeRoute).FirstOrDefault(l => l.TruePopulation() > 0);
            if (members.Count < 3 && base_ != null)
            {
                Architect recruit = base_.Districts.SelectMany(d => d.DistrictArchitects).FirstOrDefault(a => a.IsAlive && !a.Bound && a.AssignedFaction == null && w.HumanoidRaces.Contains(a.Race));
                if (recruit != null)
                {
                    recruit.AssignedFaction = f;
                    LeaveGroup(w, recruit);
                    Group band = f.SatelliteGroups.FirstOrDefault();
                    if (band == null)
                    {
                        f.SatelliteGroups.Add(new Group(new EntityList<Architect> { recruit }, "satellite", recruit, base_));
                    }
                    else
                    {
                        band.Architects.Add(recruit);
                        recruit.Group = band;
                    }
                    if (Game1.CalamityIdeologicalObsessionMapping.ContainsKey(f.Type)) w.Calamity.Add(recruit);
                    members.Add(recruit);
                }
            }
            Plan plan = f.CurrentPlan;
            if (plan == null)
            {
                if (members.Count > 0 && Chance(4)) Devise(w, f, members);
                return;
            }
            if (!Chance(3)) return;
            f.CurrentPlan = null;
            if (plan.Foiled().foiled || w.rnd.Next(4) >= (Game1.CalamityIdeologicalObsessionMapping.ContainsKey(f.Type) ? 3 : 2))
            {
                Architect lost = Pick(plan.PlanInitiators);
                if (lost.IsAlive) Die(w, lost, "was killed when " + plan.Name + " failed");
                Record(w, $"{plan.Name} of {f.Name} was foiled at {plan.PlanLocation.Name}.", plan.PlanLocation, new List<Entity> { plan, f, plan.PlanLocation });
                return;
            }
            plan.Complete = true;
            for (int i = 0; i < plan.ObjectiveTypes.Count; i++)
            {
                Carry(w, f, plan, plan.ObjectiveTypes[i], plan.ObjectiveEntities[i]);
            }
        }

        /// <summary>
        /// A faction's new plan against a settlement (of another nation, for a government): some
        /// of its members start it, helped by its satellite group. A government razes, kidnaps or
        /// gathers intelligence; a syndicate steals or kidnaps; a calamity does what its kind
        /// does. A kidnapping or theft with no one or nothing there to take becomes gathering
        /// intelligence, and half the plans gather intelligence first.
        /// </summary>
        private static void Devise(World w, Faction f, List<Architect> members)
        {
            List<Location> targets = w.AllLocations.Where(l => w.SettlementTypes.Contains(l.Type) && l.TruePopulation() > 0 && (f.Type != "government" || l.Government != f)).ToList();
            if (targets.Count == 0) return;
            Location target = f.Type == "government" ? targets.OrderBy(l => HexDistance(l.Region, members[0].Location.Region)).Take(3).ElementAt(w.rnd.Next(Math.Min(3, targets.Count))) : Pick(targets);
            string main = f.Type switch
            {
                "government" => Pick(new[] { "RB", "CI", "GI" }),
                "syndicate" => Pick(new[] { "SVT", "GT", "CI" }),
                "kidnapper" => "CI",
                "corruptor" or "disease" or "diplomancer" or "inciter" => "ESP",
                _ => "RB",
            };
            var plan = new Plan { Name = "the " + Compose(Game1.Words, Game1.Words), PlanLocation = target, StoredGroup = f.SatelliteGroups.FirstOrDefault() };
            plan.AddReferredToName(plan.Name);
            plan.PlanInitiators.AddRange(members.Take(w.rnd.Next(1, 4)));
            List<Architect> people = target.Districts.SelectMany(d => d.DistrictArchitects).Where(a => a.IsAlive && a.IsValidQuestTarget()).ToList();
            List<Entity> loot = people.SelectMany(a => a.Inventory).Where(o => w.AllArtifacts.Contains(o)).Cast<Entity>().ToList();
            Entity aim = main switch
            {
                "CI" when people.Count > 0 => Pick(people),
                "SVT" or "GT" when loot.Count > 0 => Pick(loot),
                _ => target,
            };
            if (aim == target && main is "CI" or "SVT" or "GT")
            {
                main = "GI";
            }
            if (main != "GI" && Chance(2))
            {
                plan.ObjectiveTypes.Add("GI");
                plan.ObjectiveEntities.Add(new List<Entity> { target });
            }
            plan.ObjectiveTypes.Add(main);
            plan.ObjectiveEntities.Add(new List<Entity> { aim });
            f.CurrentPlan = plan;
            Record(w, $"{f.Name} set {plan.Name} in motion against {target.Name}.", target, new List<Entity> { f, plan, target });
        }

        /// <summary>
        /// What one objective of a successful plan does: a kidnapping binds its victim and takes
        /// them to a prison of the faction (or to the initiator's home); a theft puts the stolen
        /// thing in the initiator's hands; a razing kills most of a settlement, which a government
        /// or a dominating calamity then takes over; intelligence lets a corrupting calamity blight
        /// the land, a diseased one sicken the people and a persuading one win the government.
        /// </summary>
        private static void Carry(World w, Faction f, Plan plan, string code, List<Entity> aims)
        {
            Location target = plan.PlanLocation;
            Architect initiator = plan.PlanInitiators[0];
            var who = new List<Entity> { f, plan, target };
            switch (code)
            {
                case "CI" when aims[0] is Architect victim && victim.IsAlive:
                    victim.Bound = true;
                    LeaveGroup(w, victim);
                    Structure prison = w.AllLocations.Where(l => l.Government == f).SelectMany(l => l.AllStructures).FirstOrDefault(s => s.Type == "prison");
                    District hold = prison?.Block.District ?? initiator.HomeLocation?.Districts.FirstOrDefault() ?? victim.District;
                    Place(victim, hold, prison?.Block ?? Land(hold), prison, prison?.Rooms[0]);
                    Record(w, $"{victim.Name} was kidnapped from {target.Name} by {f.Name}.", target, who.Append(victim).ToList(), true);
                    break;
                case "SVT" or "GT" when aims[0] is Object thing && thing.Owner is Architect holder:
                    holder.Inventory.Remove(thing);
                    initiator.Inventory.Add(thing);
                    thing.Owner = initiator;
                    Record(w, $"{initiator.Name} stole {thing.Name} in {target.Name}.", target, who.Append(thing).ToList());
                    break;
                case "RB":
                    foreach (Architect a in target.Districts.SelectMany(d => d.DistrictArchitects).Where(a => a.IsAlive).ToList().Where(a => Chance(2)))
                    {
                        Die(w, a, "was slain in the razing of " + target.Name);
                    }
                    Record(w, $"{f.Name} razed {target.Name}.", target, who, true);
                    if ((f.Type == "government" || f.Type == "dominator") && target.TruePopulation() > 0)
                    {
                        Record(w, $"{f.Name} seized {target.Name} from {target.Government?.Name ?? "no one"}.", target, who, true);
                        Govern(w, target, f);
                    }
                    break;
                case "ESP" when f.Type == "corruptor":
                    var blight = w.Blights.FirstOrDefault() ?? new Entity("the blight of " + f.Name) { Type = "blight" };
                    if (!w.Blights.Contains(blight)) w.Blights.Add(blight);
                    foreach (Region r in Around(w, target.Region, 2))
                    {
                        r.Blight = blight;
                    }
                    Record(w, $"{f.Name} blighted the land around {target.Name}.", target, who.Append(blight).ToList(), true);
                    break;
                case "ESP" when f.Type == "disease":
                    foreach (Architect a in target.Districts.SelectMany(d => d.DistrictArchitects).Where(a => a.IsAlive).ToList().Where(a => Chance(4)))
                    {
                        Die(w, a, "died of the plague of " + f.Name);
                    }
                    Record(w, $"A plague spread by {f.Name} swept {target.Name}.", target, who, true);
                    break;
                case "ESP" when f.Type == "diplomancer" || f.Type == "inciter":
                    Record(w, $"{f.Name} turned {target.Name} against {target.Government?.Name ?? "its people"}.", target, who, true);
                    Govern(w, target, f);
                    break;
                default:
                    Record(w, $"{f.Name} gathered intelligence on {target.Name}.", target, who);
                    break;
            }
        }

        /// <summary>
        /// The calamity chosen on the world generation screen ("random" picks one kind): a
        /// faction of its kind, led from a stronghold far from the first civilization by a
        /// powerful architect, with a group of its followers named by
        /// Game1.CalamityIdeologicalObsessionMapping. Its people make up World.Calamity.
        /// </summary>
        private static void MakeCalamity(World w)
        {
            string kind = Game1.ThreatTypes[Game1.CurrentlySelectedGrievanceType];
            if (kind == "non-cataclysmic") return;
            if (kind == "random") kind = Pick(Game1.CalamityIdeologicalObsessionMapping.Keys.ToList());
            Region lair = FreeRegion(w, null, 10, false);
            if (lair == null) return;
            var calamity = new Faction { Type = kind };
            w.GenerateUniqueName("the 1S2s 1W", calamity, w.rnd);
            w.AllFactions.Add(calamity);
            Location hold = BuildSite(w, lair, Pick(new[] { "stronghold", "sanctum", "spire" }), Pick(w.HumanoidRaces), calamity);
            List<Architect> followers = hold.Districts[0].DistrictArchitects.ToList();
            Architect leader = Person(w, hold.Districts[0], Pick(w.HumanoidRaces), "commander", 10);
            leader.AssignedFaction = calamity;
            followers.Insert(0, leader);
            w.Calamity.AddRange(followers);
            calamity.SatelliteGroups.Add(new Group(new EntityList<Architect>(followers), Game1.CalamityIdeologicalObsessionMapping[kind], leader, hold));
            Record(w, $"{leader.Name} rose at {hold.Name} as the {kind} of {calamity.Name}.", hold, new List<Entity> { leader, calamity, hold }, true);
        }

        /// <summary>
        /// A side quest of the world, when one can be made: a quest that fails to come together
        /// lets go of the places and hooks it took, and only a whole one joins the world's quests.
        /// </summary>
        private static void AddQuest(World w)
        {
            if (!w.AllLocations.Any(l => w.SettlementTypes.Contains(l.Type) && l.TruePopulation() > 0)) return;
            var quest = new Quest(w);
            if (!quest.Failed)
            {
                w.AllQuests.Add(quest);
                return;
            }
            foreach (Objective o in quest.Objectives)
            {
                o.ObjectiveLocation.Objectives.Remove(o);
                o.Hook.HookedObjective = null;
                o.Hook.AssociatedQuest = null;
                o.AppearingEntity.IAmAFinalPointerThatFollowsAfterThisObjective = null;
            }
        }
    }
}
