using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Lightrealm
{
    /// <summary>
    /// A being with a will: the player's party and everyone else in the world. It stands in a
    /// place (Location, District, Block and maybe a Room of a Structure), has a body of
    /// BodyParts, stats, proficiencies, path levels, equipment and opinions of the others, and
    /// counts down its conditions in cycles (ten cycles make a second).
    /// </summary>
    [Serializable]
    public class Architect : Entity
    {
        private static readonly string[] BodyPlan = { "head", "neck", "torso", "left shoulder", "right shoulder", "left arm", "right arm", "left hand", "right hand", "left leg", "right leg", "left foot", "right foot" };
        private static readonly string[] ProficiencyNames = { "slashing", "piercing", "bashing", "thrashing", "parrying", "blocking", "dodging", "disarming", "redirection", "throwing" };
        private static readonly List<string> Fighters = new() { "commander", "mercenary", "soldier", "sentry" };
        private static readonly Dictionary<string, string[]> Comments = new()
        {
            { "onjoin", new[] { "Lead the way.", "Glad to be walking with you." } },
            { "usebody", new[] { "Who needs a blade?", "Feel that light!" } },
            { "usestars", new[] { "The stars answer!", "Look up!" } },
            { "notdodge", new[] { "Got you!", "That one landed." } },
            { "dodge", new[] { "Too slow.", "Missed me!" } },
            { "ontreasure", new[] { "Now that is a find.", "Look at this!" } },
            { "exchange", new[] { "A fair trade.", "Pleasure doing business." } },
        };

        // Place
        public Location Location;
        public District District;
        public Block Block;
        public Room Room;
        public Structure Structure;
        public Structure OnTopOfStructure;
        public Location HomeLocation;
        /// <summary>Where the architect is heading; compared with its place to tell if it moves.</summary>
        public (Location, District, Block, Room) Target;
        /// <summary>Where a fractalized architect comes back: location, district, block, structure, room.</summary>
        public (Location, District, Block, Structure, Room) RematerializeLocation;
        /// <summary>"north", "east", "south", "west", "outside" or the GUID of the structure being entered.</summary>
        public string CurrentlyMovingPlace = "";
        /// <summary>How it goes on foot: "walk", "sneak" or "sprint"; "prone" while it lies down.</summary>
        public string Stance = "walk";
        public Room SearchRoom;
        public double YLevelInFeet;
        /// <summary>Cycles spent of the ten seconds of flight the wind gift gives; they come back on the ground.</summary>
        public int FlightCyclesUsed;

        // Who it is
        public Race Race;
        public string Sex;
        public string Profession;
        public int Level;
        public bool IsAlive = true;
        public Group Group;
        public Entity AssignedFaction;
        public List<string> OppositionTags = new();
        public List<Entity> CultureBank = new();
        public List<string> Invocations = new();
        /// <summary>The day (cycle over 864000) of the architect's last mindreave; once daily.</summary>
        public int MindreaveDay = -1;
        /// <summary>Whether the architect has had its one degravitation (+1 Dexterity).</summary>
        public bool Degravitated;
        /// <summary>The spells and skills the architect has learnt, from the world's lists.</summary>
        public List<Entity> Spells = new();
        public List<Entity> Skills = new();
        /// <summary>Those it always tells the truth (the spell of truthfulness).</summary>
        public List<Architect> TruthfulTo = new();
        /// <summary>An immortal architect does not die when its energy runs out.</summary>
        public bool Immortal;
        public bool Bound;
        public bool TerminalTalk;
        public bool HookSupposedToBeAlive;
        public bool ImportantThisLoad;
        public bool TutorialSickness;
        public int LocationsVisited;
        /// <summary>Words heard from the speech recogniser, gathered for the next command.</summary>
        public string Prompt;

        // Appearance
        /// <summary>The architect whose looks this one shows (itself unless shapeshifted).</summary>
        public Architect ArchitectILookLike;
        public int HairID;
        public string Brand;
        public string BrandColor;
        public string ColossalColoring;
        /// <summary>Colour name of the companion orb drawn beside the architect, or "nocomp".</summary>
        public string CompanionColor = "nocomp";
        public bool Invisible;
        /// <summary>While set, every attack on the architect slices through a shadow.</summary>
        public bool InvisibleCheck;
        public bool Protected;

        // Body and stats
        public List<Object> BodyParts = new();
        public Object MainInteractionAppendage;
        public Object OffInteractionAppendage;
        public int Strength;
        public int Dexterity;
        public int Focus;
        /// <summary>Agility: raises reaction chances and scales how long actions take.</summary>
        public double Speed = 1;
        /// <summary>Life force; an architect whose energy runs out dies.</summary>
        public double Energy = 100;
        /// <summary>Multiplier on attack power (1 = no change).</summary>
        public double ExtraAttackPowerPercentage = 1;
        public int SpellcastingPower;
        /// <summary>Proficiency names with the experience gathered in each.</summary>
        public List<(string, int)> Proficiencies = new();
        private int experience;
        public int PathOfShadowLevel;
        public int PathOfLifeLevel;
        public int PathOfDeathLevel;
        public int PathOfStarsLevel;
        public int PathOfHeatLevel;
        public int PathOfBodyLevel;
        public int PathOfLightLevel;
        public int PathOfRealityLevel;

        // Equipment
        public Object MainHeldObject;
        public Object OffHeldObject;
        public List<Object> Inventory = new();
        public List<Object> Clothing = new();
        public List<Object> ShadowStorage = new();
        public Entity CarryingEntity;
        public bool HasBeenKitted;
        public Object SelectedContainer;
        public Object SelectedContainerForPlacing;
        public string TryPickUpItemType = "";
        public List<Material> TryPickUpMaterials = new();
        public string TryDropItemType = "";
        public List<Material> TryDropMaterials = new();
        public string TryTakeItemType = "";
        public List<Material> TryTakeMaterials = new();
        public string TryPlaceItemType = "";
        public EntityList<Material> TryPlaceMaterials = new();

        // Relations
        private Dictionary<int, int> opinions = new();
        public EntityList<Architect> KnownArchitects = new();
        public List<Architect> ShieldTokens = new();
        public EntityHashSet<Architect> ArchitectsWhoSurrenderedToMe = new();
        public List<Architect> ArchitectsWhoISurrenderedTo = new();
        private List<string> companionKeysGiven = new();
        /// <summary>The architects drawn around this one, with their distance and angle.</summary>
        public List<Architect> _architects = new();
        public List<float> _distances = new();
        public List<float> _rotations = new();

        // Task
        public string Task = "";
        public int CyclesLeftInTask;
        public Architect TargetArchitect;
        public string CurrentStudyTopic;
        public string CurrentContemplationTopic;
        public Entity CurrentlyParticipatingGame;

        // Combat state and cycle counters
        public int CombatCycles;
        public int CooldownCycles;
        public int TimeSinceAttacked;
        public bool Focused;
        public bool AbjuredThisDistrict;
        public bool QuickStrikeReady;
        public bool DropKickReady;
        public bool SeveringStrikeReady;
        public bool BodySlamReady;
        public bool LegSweepReady;
        /// <summary>Initiated skills waiting for the next attack: it lands twice; if fatal, it hurts the hostiles nearby.</summary>
        public bool DoubleStrikeReady;
        public bool FinaleReady;
        public int CyclesSinceJump;
        public int DivineMight;
        public int DivineProtection;
        public int Bleeding;
        public int FireSeconds;
        public int BlindCycles;
        /// <summary>Cycles left of an initiated concentration (+1 Focus), and of a summoned architect's stay.</summary>
        public int ConcentrationCycles;
        public int SummonCycles;
        public int BoostedCycles;
        public int DestabilizedCycles;
        public int FractalCycles;
        public int HoldCycles;
        public int RadiantCycles;
        public int ReactionBoostCycles;
        public int UnconsciousCycles;

        private static Random Rand => (Random)Game1.GameWorld?.rnd ?? Game1.r;

        private bool InPlayerParty => Game1.GameWorld?.GamePlayerAssociation?.ActiveParty?.Architects.Contains(this) == true;

        /// <summary>
        /// A new architect of the given race and profession at the given level, with rolled stats,
        /// looks and proficiencies, its level's path points spent, and a full body. Handedness 1
        /// makes it left-handed. Its kit is given later by KitOutArchitect.
        /// </summary>
        public Architect(string name, string sex, Race race, int handedness, string profession, EntityList<Object> inventory, Object mainHeldObject, Object offHeldObject, Location location, District district, int level) : base(name)
        {
            Sex = sex;
            Race = race;
            Profession = profession;
            Inventory = inventory;
            MainHeldObject = mainHeldObject;
            OffHeldObject = offHeldObject;
            Location = HomeLocation = location;
            District = district;
            Level = level;
            if (string.IsNullOrWhiteSpace(name))
            {
                AddReferredToName("the unknown " + race.Name);
            }
            ArchitectILookLike = this;
            Strength = Rand.Next(2, 6) + level / 2;
            Dexterity = Rand.Next(2, 6) + level / 2;
            Focus = Rand.Next(2, 6) + level / 2;
            HairID = Rand.Next(4);
            Brand = Game1.BrandIDs[Rand.Next(Game1.BrandIDs.Count)];
            BrandColor = Game1.Colors[Rand.Next(Game1.Colors.Count)];
            ColossalColoring = Game1.Colors[Rand.Next(Game1.Colors.Count)];
            foreach (string proficiency in ProficiencyNames)
            {
                Proficiencies.Add((proficiency, (int)Game1.CalculateXPneeded(Rand.Next(2, 4) + level / 3)));
            }
            experience = (int)Game1.CalculateXPneeded(level);
            for (int i = 1; i < level; i++)
            {
                RaiseRandomPath();
            }
            PopulateSelf(false);
            if (handedness == 1)
            {
                (MainInteractionAppendage, OffInteractionAppendage) = (OffInteractionAppendage, MainInteractionAppendage);
            }
        }

        /// <summary>
        /// Every imbuement working on the architect: its own and those of what it holds and wears.
        /// </summary>
        public List<Imbuement> AllImbuements => Imbuements.Concat(Clothing.Append(MainHeldObject).Append(OffHeldObject).Where(o => o != null).SelectMany(o => o.Imbuements)).ToList();

        /// <summary>
        /// A quest may only hook onto a living architect.
        /// </summary>
        public override bool IsValidQuestTarget()
        {
            return base.IsValidQuestTarget() && IsAlive;
        }

        /// <summary>
        /// Builds the body when it has none (stone for the construct races, spectre for shades,
        /// flesh otherwise), with the right hand as the main appendage. With locate set, the
        /// architect has just been put into a loaded district: its place is read from the block or
        /// room of the party's districts that lists it.
        /// </summary>
        public void PopulateSelf(bool locate)
        {
            if (BodyParts.Count == 0)
            {
                World world = Game1.GameWorld;
                Material material = world.ConstructRaces.Contains(Race) ? world.Stones[Rand.Next(world.Stones.Count)] : Race.Name == "shade" ? world.Spectre : world.Materials["flesh"];
                foreach (string part in BodyPlan)
                {
                    BodyParts.Add(new Object(this, part, new EntityList<Material> { material }, true, false, this, null, 0, false, null));
                }
                MainInteractionAppendage = FindBodyPart("right hand");
                OffInteractionAppendage = FindBodyPart("left hand");
            }
            if (!locate)
            {
                return;
            }
            foreach (Block b in Game1.GameWorld.GamePlayerAssociation.ActiveParty.Architects.Where(p => p.District != null).SelectMany(p => p.District.DistrictMap).Distinct())
            {
                Room room = b.Structures.SelectMany(s => s.Rooms).FirstOrDefault(r => r.Architects.Contains(this));
                if (room != null || b.Architects.Contains(this))
                {
                    Block = b;
                    Room = room;
                    Structure = b.Structures.FirstOrDefault(s => s.Rooms.Contains(room));
                    District = b.District;
                    Location = b.District.Location;
                }
            }
        }

        /// <summary>
        /// Dresses the architect from the clothing tables (humanoids only) and arms it as its
        /// profession implies: fighters and "genericN" kits get a weapon, from tier 2 a shield, from
        /// tier 3 a chestplate and helmet and from tier 4 gauntlets; some trades get their tool.
        /// </summary>
        public void KitOutArchitect(string profession)
        {
            HasBeenKitted = true;
            World world = Game1.GameWorld;
            List<Material> metals = world.Materials.Values.Where(m => m.Type == "metal").ToList();
            Object Make(string type, Material material) => new Object(this, type, new EntityList<Material> { material }, null);
            Object Metal(string type) => Make(type, metals[Rand.Next(metals.Count)]);

            if (world.HumanoidRaces.Contains(Race))
            {
                foreach (List<string> table in new[] { Game1.Headwear, Game1.Neckwear, Game1.Handwear, Game1.Bodywear, Game1.Legwear, Game1.Footwear })
                {
                    string pick = table[Rand.Next(table.Count)];
                    if (pick != "none")
                    {
                        foreach (string piece in pick.Split('/'))
                        {
                            Clothing.Add(Make(piece, world.Cloths[Rand.Next(world.Cloths.Count)]));
                        }
                    }
                }
            }
            string tool = profession switch { "miner" => "pickaxe", "carpenter" => "work axe", "peasant" => "scythe", _ => null };
            if (tool != null)
            {
                Inventory.Add(Metal(tool));
            }
            int tier = profession.StartsWith("generic") ? int.Parse(profession.Substring(7)) : Fighters.Contains(profession) ? Level / 2 + 1 : 0;
            if (tier == 0)
            {
                return;
            }
            List<string> weapons = Game1.AllWeapons.Where(w => w != "shield").ToList();
            MainHeldObject = Metal(weapons[Rand.Next(weapons.Count)]);
            if (tier >= 2 && !MainHeldObject.IsTwoHanded)
            {
                OffHeldObject = Metal("shield");
            }
            if (tier >= 3)
            {
                Clothing.Add(Metal("chestplate"));
                Clothing.Add(Metal("helmet"));
            }
            if (tier >= 4)
            {
                Clothing.Add(Metal("left gauntlet"));
                Clothing.Add(Metal("right gauntlet"));
            }
        }

        public Object FindBodyPart(string bodyPartType)
        {
            return BodyParts.FirstOrDefault(p => p.Type == bodyPartType);
        }

        /// <summary>
        /// Shows the text in the observation log when the player's party can witness it: the
        /// architect is in the active party or shares a party member's room (or block, outside).
        /// </summary>
        public void AnnounceToParty(string data, Color color, List<Entity> entities)
        {
            Party party = Game1.GameWorld?.GamePlayerAssociation?.ActiveParty;
            if (party != null && party.Architects.Any(p => p == this || (Block != null && p.Block == Block && p.Room == Room)))
            {
                Game1.MakeObservation(data, color, entities);
            }
        }

        /// <summary>
        /// Queues a companion hint (the key, with ":extra" when extra is given) while the
        /// companion is enabled; each key is given once.
        /// </summary>
        public void CompanionMessage(string key, string extra = "")
        {
            if (!Game1.DoCompanionThing || companionKeysGiven.Contains(key))
            {
                return;
            }
            companionKeysGiven.Add(key);
            Game1.CompanionMessages.Add(extra == "" ? key : key + ":" + extra);
        }

        /// <summary>
        /// With the given percent chance, the living architect remarks on the situation.
        /// </summary>
        public void TryComment(string situation, int chance)
        {
            if (!IsAlive || Rand.Next(100) >= chance || !Comments.TryGetValue(situation, out string[] lines))
            {
                return;
            }
            AnnounceToParty($"{Game1.Capitalize(ReferredToNames[0])}: \"{lines[Rand.Next(lines.Length)]}\"", Color.LightGreen, new List<Entity> { this });
        }

        public int GetOpinion(Architect other)
        {
            return opinions.TryGetValue(other.ID, out int opinion) ? opinion : 0;
        }

        public void SetOpinion(Architect other, int value)
        {
            opinions[other.ID] = Math.Clamp(value, -100, 100);
        }

        /// <summary>
        /// Every opinion of others is gone (eternal bind).
        /// </summary>
        public void ForgetOpinions()
        {
            opinions.Clear();
        }

        /// <summary>
        /// An exact clone (the spell of echo) that acts on its own: the same looks, stats, paths,
        /// proficiencies and knowledge, with copies of what it carries, wears and holds.
        /// </summary>
        public Architect Echo()
        {
            var twin = new Architect(Name, Sex, Race, MainInteractionAppendage == FindBodyPart("left hand") ? 1 : 0, Profession, new EntityList<Object>(Inventory.Select(Game1.Clone)), MainHeldObject == null ? null : Game1.Clone(MainHeldObject), OffHeldObject == null ? null : Game1.Clone(OffHeldObject), Location, District, Level);
            (twin.Strength, twin.Dexterity, twin.Focus, twin.Speed, twin.Energy, twin.experience) = (Strength, Dexterity, Focus, Speed, Energy, experience);
            (twin.HairID, twin.Brand, twin.BrandColor, twin.ColossalColoring) = (HairID, Brand, BrandColor, ColossalColoring);
            (twin.PathOfShadowLevel, twin.PathOfLifeLevel, twin.PathOfDeathLevel, twin.PathOfStarsLevel) = (PathOfShadowLevel, PathOfLifeLevel, PathOfDeathLevel, PathOfStarsLevel);
            (twin.PathOfHeatLevel, twin.PathOfBodyLevel, twin.PathOfLightLevel, twin.PathOfRealityLevel) = (PathOfHeatLevel, PathOfBodyLevel, PathOfLightLevel, PathOfRealityLevel);
            (twin.Proficiencies, twin.Spells, twin.Skills, twin.Invocations) = (Proficiencies.ToList(), Spells.ToList(), Skills.ToList(), Invocations.ToList());
            twin.Clothing = Clothing.Select(Game1.Clone).ToList();
            twin.ReferredToNames = ReferredToNames.ToList();
            return twin;
        }

        public void ChangeOpinion(Architect other, int amount)
        {
            SetOpinion(other, GetOpinion(other) + amount);
        }

        /// <summary>
        /// The proficiency level reached with the experience gathered in it, on the curve of
        /// Game1.CalculateXPneeded.
        /// </summary>
        public int GetProficiency(string proficiency)
        {
            int xp = Proficiencies.FirstOrDefault(p => p.Item1 == proficiency).Item2;
            int level = 0;
            while (xp >= Game1.CalculateXPneeded(level + 1))
            {
                level++;
            }
            return level;
        }

        /// <summary>
        /// Adds experience to a proficiency and to the architect. Each level the architect reaches
        /// brings a path point: an architect outside the player's party spends it on a random path
        /// at once, a party member's point waits for the player (unspent points are Level - 1 minus
        /// the sum of the path levels).
        /// </summary>
        public void ChangeXP(string proficiency, int amount)
        {
            int before = GetProficiency(proficiency);
            int i = Proficiencies.FindIndex(p => p.Item1 == proficiency);
            if (i < 0)
            {
                Proficiencies.Add((proficiency, 0));
                i = Proficiencies.Count - 1;
            }
            Proficiencies[i] = (proficiency, Proficiencies[i].Item2 + amount);
            if (GetProficiency(proficiency) > before)
            {
                AnnounceToParty($"{Game1.Capitalize(ReferredToNames[0])}'s {proficiency} proficiency rises to {GetProficiency(proficiency)}!", Color.Gold, new List<Entity> { this });
            }
            experience += amount;
            while (experience >= Game1.CalculateXPneeded(Level + 1))
            {
                Level++;
                AnnounceToParty($"{Game1.Capitalize(ReferredToNames[0])} reaches level {Level}!", Color.Gold, new List<Entity> { this });
                if (!InPlayerParty)
                {
                    RaiseRandomPath();
                }
            }
        }

        private void RaiseRandomPath()
        {
            switch (Rand.Next(8))
            {
                case 0: PathOfShadowLevel++; break;
                case 1: PathOfLifeLevel++; break;
                case 2: PathOfDeathLevel++; break;
                case 3: PathOfStarsLevel++; break;
                case 4: PathOfHeatLevel++; break;
                case 5: PathOfBodyLevel++; break;
                case 6: PathOfLightLevel++; break;
                default: PathOfRealityLevel++; break;
            }
        }

        /// <summary>
        /// The chances, from 0 to 100, that the attack lands and that each reaction to it works:
        /// (success, parry, block, duck, jump, roll, disarm, redirect). They grow with the
        /// defender's agility, dexterity and reaction proficiencies, shrink with the attacker's
        /// proficiency, a light weapon and destabilization, and swing by up to 10 with this turn's
        /// reaction modifier. Block and redirect get their proficiency bonus from the caller.
        /// </summary>
        public (int, int, int, int, int, int, int, int) CalculateSuccessChances(Attack attack, int reactionModifierInt, Architect attacker, int attackersProficiency)
        {
            int reaction = (int)(20 + 15 * Speed) + Dexterity * 2 + reactionModifierInt % 21 - 10 - attackersProficiency * 3
                + (ReactionBoostCycles > 0 ? 30 : 0) + (PathOfBodyLevel >= 4 ? 10 : 0) + (PathOfShadowLevel >= 2 ? 5 : 0)
                - (DestabilizedCycles > 0 ? 25 : 0) - (attack.Weapon != null && attack.Weapon.IsLight ? 10 : 0);
            int dodging = GetProficiency("dodging") * 4;
            static int C(int chance) => Math.Clamp(chance, 0, 100);
            return (C(100 - reaction), C(reaction + GetProficiency("parrying") * 4), C(reaction + 10), C(reaction + dodging), C(reaction + dodging - 5),
                C(reaction + dodging - 10), C(reaction + GetProficiency("disarming") * 4 - 20), C(reaction - 10));
        }

        /// <summary>
        /// Sets off the power an imbuement's trigger names: one of the initiated skills ("quick
        /// strike", "dropkick", "severing strike", "body slam", "leg sweep", "backflip"), "divine
        /// might", "divine protection" or "shadows". The announcement names its source (the
        /// imbuement, or the skill initiated with "use skill").
        /// </summary>
        public void ActivatePower(string power, string source = "imbuement")
        {
            switch (power)
            {
                case "quick strike": QuickStrikeReady = true; break;
                case "dropkick": DropKickReady = true; break;
                case "severing strike": SeveringStrikeReady = true; break;
                case "body slam": BodySlamReady = true; break;
                case "leg sweep": LegSweepReady = true; break;
                case "backflip": ReactionBoostCycles += 60; break;
                case "divine might": DivineMight++; break;
                case "divine protection": DivineProtection++; break;
                case "shadows": Invisible = InvisibleCheck = true; break;
                default: return;
            }
            AnnounceToParty($"{Game1.Capitalize(ReferredToNames[0])}'s {source} unleashes {power}!", Color.Aquamarine, new List<Entity> { this });
        }

        /// <summary>
        /// Attacking gives the architect away: it becomes visible again.
        /// </summary>
        public void RuinInvisibility()
        {
            if (Invisible || InvisibleCheck)
            {
                Invisible = InvisibleCheck = false;
                AnnounceToParty($"{Game1.Capitalize(ReferredToNames[0])} steps out of the shadows!", Color.Gray, new List<Entity> { this });
            }
        }

        public void CancelSearch()
        {
            if (SearchRoom != null)
            {
                SearchRoom = null;
                AnnounceToParty($"{Game1.Capitalize(ReferredToNames[0])} stops searching.", Color.Yellow, new List<Entity> { this });
            }
        }

        /// <summary>
        /// The shock of a shock mine (or of a lightning invocation) drains some energy.
        /// </summary>
        public void Shock(Object source)
        {
            Energy -= Rand.Next(2, 6);
            AnnounceToParty($"{Game1.Capitalize(ReferredToNames[0])} is shocked by the {source.ReferredToNames[0]}!", Color.Yellow, new List<Entity> { this, source });
        }

        /// <summary>
        /// After taking things, every shock mine here that the architect does not own goes off.
        /// </summary>
        public void IDidSomethingBadSoScanForShockMines()
        {
            foreach (Object mine in (Room != null ? Room.Objects : Block.Objects).Where(o => o.Type == "shock mine" && o.Owner != this))
            {
                Shock(mine);
            }
        }

        /// <summary>
        /// A dead architect struck down by a spectral bolt rises as the raiser's undead servant
        /// with one chance in the given odds, once the raiser's Path of Death has reached level 6.
        /// </summary>
        public void RaiseFromTheDead(Architect raiser, string name, int pathOfDeathLevel, int odds)
        {
            if (pathOfDeathLevel < 6 || Rand.Next(odds) != 0)
            {
                return;
            }
            IsAlive = true;
            Energy = 20;
            Task = "";
            CyclesLeftInTask = 0;
            TargetArchitect = null;
            SetOpinion(raiser, 100);
            AnnounceToParty($"{Game1.Capitalize(name)} rises again as an undead servant of {raiser.ReferredToNames[0]}!", Color.MediumPurple, new List<Entity> { this, raiser });
        }

        /// <summary>
        /// How far this architect stands from the other one within their area (0 to 5). A newcomer
        /// is given a random distance and angle in the other's ring of drawn architects.
        /// </summary>
        public int GetDistance(Architect other)
        {
            int i = other._architects.IndexOf(this);
            if (i < 0)
            {
                other._architects.Add(this);
                other._distances.Add(Rand.Next(6));
                other._rotations.Add((float)(Rand.NextDouble() * 2 * Math.PI));
                i = other._architects.Count - 1;
            }
            return (int)other._distances[i];
        }
    }
}
