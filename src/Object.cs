using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Lightrealm
{
    /// <summary>
    /// A thing of the world: an item, a piece of furniture, a projectile or an architect's body
    /// part. What it is follows from its type and its materials: its names ("iron sword"), its
    /// weight in grams, its integrity, and whether it is a weapon, something to wear, to consume,
    /// to write on or to put things in. An object at zero integrity or less is destroyed.
    /// </summary>
    [Serializable]
    public class Object : Entity
    {
        /// <summary>
        /// The damage type of each weapon and tool type; tools (Game1.Tools) hit with it but are
        /// not weapons.
        /// </summary>
        private static readonly Dictionary<string, string> DamageTypes = new()
        {
            { "shortsword", "slashing" }, { "longsword", "slashing" }, { "battle axe", "slashing" }, { "greataxe", "slashing" },
            { "work axe", "slashing" }, { "scythe", "slashing" },
            { "knife", "piercing" }, { "dagger", "piercing" }, { "rapier", "piercing" }, { "spear", "piercing" }, { "pike", "piercing" },
            { "pickaxe", "piercing" },
            { "mace", "bashing" }, { "war hammer", "bashing" }, { "shield", "bashing" }, { "staff", "bashing" }, { "shovel", "bashing" },
            { "whip", "thrashing" }, { "flail", "thrashing" }, { "chain", "thrashing" }, { "scourge", "thrashing" },
        };
        private static readonly HashSet<string> TwoHandedTypes = new() { "greataxe", "pike", "war hammer", "staff", "scythe" };
        private static readonly HashSet<string> LightTypes = new() { "knife", "dagger", "rapier", "whip" };
        private static readonly HashSet<string> ConsumableTypes = new()
        {
            "drink", "portion", "salve", "bandage", "spice", "salt pouch", "pepper pouch", "paprika pouch", "isodust pouch",
            "coffee crate", "tea crate", "fragment",
        };
        private static readonly HashSet<string> ContainerTypes = new()
        {
            "big bowl", "big chalice", "big cup", "big mug", "big pot", "big urn", "small bowl", "small chalice", "small cup",
            "small mug", "small pot", "small urn", "urn", "jar", "bottle", "vial", "chest", "barrel", "bin", "keg", "bookcase",
            "tool rack", "weapon rack", "armor stand", "shadow fountain",
        };
        /// <summary>
        /// Everything an architect can wear: each piece of Game1's outfit lists, plus the armour
        /// and garments that those lists do not hand out.
        /// </summary>
        private static readonly HashSet<string> WearableTypes = new[] { Game1.Headwear, Game1.Neckwear, Game1.Handwear, Game1.Bodywear, Game1.Legwear, Game1.Footwear }
            .SelectMany(list => list).SelectMany(entry => entry.Split('/')).Where(type => type != "none")
            .Concat(new[] { "helmet", "chestplate", "left gauntlet", "right gauntlet", "robe", "skirt", "leggings", "undergarment", "brassiere", "large hat" })
            .ToHashSet();
        /// <summary>
        /// Per material type: strength (0 to 10), density (times the type's base weight) and value.
        /// Unlisted types count as (3, 1, 1).
        /// </summary>
        private static readonly Dictionary<string, (double Strength, double Density, int Value)> MaterialProperties = new()
        {
            { "metal", (10, 3, 5) }, { "gemstone", (8, 1, 20) }, { "stone", (7, 2.5, 1) }, { "bone", (5, 1, 2) },
            { "wood", (4, 0.7, 1) }, { "leather", (3, 0.5, 2) }, { "glass", (2, 1.5, 3) }, { "cloth", (1, 0.3, 1) },
            { "sheet", (1, 0.2, 1) }, { "metaphysic", (0, 0, 15) },
        };

        public EntityList<Material> Materials = new();
        public Entity Owner;
        public Entity Creator;
        public Block Block;
        public Room Room;
        public string Description = "";
        public int Integrity;
        public int Rarity;
        public bool IsBodyPart;
        public bool IsWeapon;
        public string DamageType = "";
        public bool IsWearable;
        public bool IsConsumable;
        public bool IsContainer;
        public bool IsWritable;
        public bool IsGeneralGood;
        public bool IfTrueUseInIfFalseUseOn;
        public List<Object> ContainedObjects = new();
        public string LetterContent;
        public string CompositionContent;
        public string AmuletGift = "";
        public string DyedColor = "none";
        public bool ClothingVisible = true;
        /// <summary>
        /// How open a body part stands to a hit, 0 to 100.
        /// </summary>
        public int Exposure;
        public bool MajorArteryIsSevered;
        public bool OopsIDroppedIt;
        public Architect LastToggler;
        public double YLevelInFeet;
        public double YVelocity;
        public double HeatInCelsius = 20;
        public Entity AirborneTarget;
        public int AirbornePower;
        public int AirborneCyclesToHitTarget;
        public Architect Thrower;
        public bool ProjectileAerodynamic;
        public int WeaponMaximumRange;
        public int FireSeconds;
        public int WetCycles;
        public int DestabilizedCycles;
        public int FractalCycles;
        public int PlantCycles;
        public (Location, District, Block, Structure, Room) RematerializeLocation;
        public List<(string, int)> CoverageValues = new();
        public int Coverage;
        public string CoverageName;
        public int Strength;
        public bool Dissipating;
        public bool SpecialLooted;
        public double LatestUpdateCycle;
        public List<string> Tags = new();
        public bool RealityAugmented;
        public Structure TemporaryStructureStorage;
        public List<Architect> AwareArchitects = new();
        public List<string> CarvedSymbols = new();
        public bool Polished;
        public bool Cleaned;
        /// <summary>
        /// Where it is drawn around the centre of the scene.
        /// </summary>
        public double Rotation;
        public double Distance;

        public bool IsTwoHanded => TwoHandedTypes.Contains(Type);
        public bool IsLight => LightTypes.Contains(Type);

        public Object()
        {
            Rotation = Game1.r.NextDouble() * 2 * Math.PI;
            Distance = Game1.r.Next(200, 400);
        }

        public Object(Entity owner, string type, EntityList<Material> materials, Architect creator)
            : this(owner, type, materials, false, false, creator, null, 0, false, null)
        {
        }

        /// <summary>
        /// Makes a complete object of the given type and materials, lying in the given room or
        /// block (the caller puts it in their object lists) or held by its owner.
        /// </summary>
        public Object(Entity owner, string type, EntityList<Material> materials, bool isBodyPart, bool isGeneralGood, Architect creator, Room room, int rarity, bool specialLooted, Block block) : this()
        {
            Owner = owner;
            Type = type;
            Materials = materials;
            IsBodyPart = isBodyPart;
            IsGeneralGood = isGeneralGood;
            Creator = creator;
            Room = room;
            Rarity = rarity;
            SpecialLooted = specialLooted;
            Block = block;
            IsWeapon = DamageTypes.TryGetValue(type, out DamageType) && !Game1.Tools.Contains(type);
            DamageType ??= "";
            IsWearable = WearableTypes.Contains(type);
            IsConsumable = ConsumableTypes.Contains(type);
            IsContainer = ContainerTypes.Contains(type);
            IsWritable = Game1.WrittenObjectTypes.Contains(type) || type == "skill scroll";
            bool isFurniture = Game1.FurnitureItems.Contains(type);
            int baseGrams = isFurniture ? 30000 : isBodyPart ? 1000 : IsTwoHanded ? 2000 : DamageType != "" ? 1200 : IsWearable ? 500 : 200;
            Weight = (int)(baseGrams * Materials.Select(m => Properties(m).Density).DefaultIfEmpty(1).Average());
            Integrity = isBodyPart ? 100 : (int)(20 + 10 * FindObjectGenericStrength());
            if (isFurniture)
            {
                Distance = Game1.r.Next(400, 500);
            }
            UpdateNames(true);
        }

        private static (double Strength, double Density, int Value) Properties(Material material)
        {
            return MaterialProperties.TryGetValue(material.Type, out var properties) ? properties : (3, 1, 1);
        }

        /// <summary>
        /// Rebuilds the names it is referred to by (clearing the old ones when reset is true): a
        /// body part first by its architect's possessive ("Ada's left hand"), then every object by
        /// its materials and type ("iron sword"), its own name if it has one, and its type.
        /// </summary>
        public void UpdateNames(bool reset)
        {
            if (reset)
            {
                ReferredToNames.Clear();
            }
            if (IsBodyPart && !string.IsNullOrEmpty(Creator?.Name))
            {
                string possessive = Creator.Name + (Creator.Name.EndsWith("s") ? "' " : "'s ") + Type;
                if (!ReferredToNames.Contains(possessive))
                {
                    ReferredToNames.Add(possessive);
                }
            }
            AddReferredToName((Game1.FormatMaterialList(Materials) + " " + Type).Trim());
            AddReferredToName(Name);
            AddReferredToName(Type);
        }

        /// <summary>
        /// The average strength of its materials, 0 (metaphysic) to 10 (metal).
        /// </summary>
        public double FindObjectGenericStrength()
        {
            return Materials.Select(m => Properties(m).Strength).DefaultIfEmpty(0).Average();
        }

        /// <summary>
        /// Its worth in market stars: its materials, raised by rarity, plus imbuements and whatever
        /// it contains; at least 1.
        /// </summary>
        public int Value()
        {
            int worth = Materials.Sum(m => Properties(m).Value) * (1 + Rarity) + 10 * Imbuements.Count + ContainedObjects.Sum(o => o.Value());
            return Math.Max(1, worth);
        }

        /// <summary>
        /// Queues the sound of handling it: pages for writings, otherwise the sound of its first
        /// material.
        /// </summary>
        public void PlaySound()
        {
            SoundEffect sound = IsWritable ? Game1.TurnPage : Materials.FirstOrDefault()?.Type switch
            {
                "metal" => Game1.Metal,
                "glass" or "gemstone" or "stone" => Game1.LightMetalOrGlass,
                "leather" => Game1.Leather,
                _ => Game1.Cloth,
            };
            Game1.SFX.Add(sound);
        }

        /// <summary>
        /// Changes how exposed a body part is, kept within 0 to 100.
        /// </summary>
        public void UpdateExposure(int exposure)
        {
            Exposure = Math.Clamp(Exposure + exposure, 0, 100);
        }

        /// <summary>
        /// A hit by a thrown or colliding object.
        /// </summary>
        public List<TextStorage> TakeDamageFromObject(Object o, int power)
        {
            return TakeDamageFromObject(o, power, o.Thrower, "impact");
        }

        /// <summary>
        /// A hit with the given power by attackingWith. As ConvertPowerToEffectsString predicts, it
        /// takes 20 integrity, and a body part's architect bleeds 2 and loses 10 energy, each
        /// scaled by the weapon type's modifiers (GetModifiers), the power factor (1 + power x
        /// 0.05) and the weapon's material factor (1 + strength x 0.05). Returns the lines to
        /// announce; whether it is destroyed is announced by the caller.
        /// </summary>
        public List<TextStorage> TakeDamageFromObject(Object attackingWith, int power, Architect attacker, string verb)
        {
            var (_, integrityModifier, bleedingModifier, energyModifier) = Game1.GetModifiers(attackingWith.DamageType);
            double factor = (1 + power * 0.05) * (1 + attackingWith.FindObjectGenericStrength() * 0.05);
            int integrityDamage = (int)(20 * integrityModifier * factor);
            Integrity -= integrityDamage;
            var lines = new List<TextStorage>
            {
                new TextStorage($"The {verb} deals {integrityDamage} integrity damage to {ReferredToNames[0]}.", Color.OrangeRed, new List<Entity> { this }),
            };
            if (IsBodyPart && Creator is Architect architect)
            {
                int bleeding = (int)(2 * bleedingModifier * factor);
                int energyLoss = (int)(10 * energyModifier * factor);
                architect.Bleeding += bleeding;
                architect.Energy -= energyLoss;
                lines.Add(new TextStorage($"{Game1.Capitalize(architect.ReferredToNames[0])} bleeds {bleeding} and loses {energyLoss} energy.", Color.Red, new List<Entity> { architect }));
            }
            return lines;
        }

        /// <summary>
        /// Tells the player when a party member is where this object is: in its room, else its
        /// block, or, when it lies in neither, with the architect who owns it.
        /// </summary>
        public void AnnounceToParty(string data, Color color, List<Entity> entities)
        {
            Room room = Room;
            Block block = Block;
            if (block == null && Owner is Architect holder)
            {
                room = holder.Room;
                block = holder.Block;
            }
            if (Game1.GameWorld.GamePlayerAssociation.ActiveParty.Architects.Any(a => room != null ? a.Room == room : a.Block == block))
            {
                Game1.MakeObservation(data, color, entities);
            }
        }

        /// <summary>
        /// One cycle of what happens to it by itself: it dries (which puts out fire), burns (losing
        /// integrity until the fire goes out), steadies and sheds plants. Fire going out is told
        /// only when the party is present; bearer is the architect carrying it, null when it lies
        /// in a block or room.
        /// </summary>
        public void UpdateSelfActionsAndSuch(Architect bearer, bool partyPresent)
        {
            LatestUpdateCycle = Game1.GameWorld.Cycle;
            if (WetCycles > 0)
            {
                WetCycles--;
                FireSeconds = 0;
            }
            if (DestabilizedCycles > 0)
            {
                DestabilizedCycles--;
            }
            if (PlantCycles > 0)
            {
                PlantCycles--;
            }
            if (FireSeconds > 0)
            {
                FireSeconds--;
                Integrity -= 2;
                if (FireSeconds == 0 && partyPresent)
                {
                    string text = $"The fire on the {ReferredToNames[0]} goes out.";
                    if (bearer != null)
                    {
                        bearer.AnnounceToParty(text, Color.Gray, new List<Entity> { this });
                    }
                    else
                    {
                        AnnounceToParty(text, Color.Gray, new List<Entity> { this });
                    }
                }
            }
        }
    }
}
