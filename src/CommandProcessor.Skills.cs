using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    public static partial class CommandProcessor
    {
        /// <summary>
        /// The ten seconds of flight that the wind gift gives, in cycles.
        /// </summary>
        private const int FlightCycles = 100;

        /// <summary>
        /// Initiates a skill the architect has learnt (Architect.Skills), as SkillSpellDescriptions
        /// tells it: the strikes, slam, sweep and backflip through ActivatePower, the others here.
        /// </summary>
        private static bool UseSkill(Architect a, Entity skill)
        {
            if (!a.Skills.Contains(skill))
            {
                return Refuse($"You don't know the skill {NameOf(skill)}; skill scrolls teach them.");
            }
            switch (skill.Name)
            {
                case "deflect":
                    return Deflect(a);
                case "escape":
                    return Escape(a);
                case "double strike":
                    a.DoubleStrikeReady = true;
                    break;
                case "finale":
                    a.FinaleReady = true;
                    break;
                case "concentration":
                    if (a.ConcentrationCycles == 0)
                    {
                        a.Focus++;
                    }
                    a.ConcentrationCycles = 300;
                    break;
                default:
                    a.ActivatePower(skill.Name, "skill");
                    return true;
            }
            return Announce(a, skill, $"{Game1.Capitalize(NameOf(a))} initiates {skill.Name}.", null);
        }

        /// <summary>
        /// The projectile here that will soonest hit the architect (or a part of its body) flies
        /// back at its thrower, thrown now by the architect.
        /// </summary>
        private static bool Deflect(Architect a)
        {
            Object projectile = Game1.ObjectsHere(a).Where(o => o.Thrower != null && (o.AirborneTarget == a || a.BodyParts.Contains(o.AirborneTarget as Object))).OrderBy(o => o.AirborneCyclesToHitTarget).FirstOrDefault();
            if (projectile == null)
            {
                return Refuse("Nothing thrown is coming at you.");
            }
            (projectile.AirborneTarget, projectile.Thrower) = (projectile.Thrower, a);
            return Announce(a, projectile, $"{Game1.Capitalize(NameOf(a))} deflects the {NameOf(projectile)} back at {NameOf(projectile.AirborneTarget)}!", null);
        }

        /// <summary>
        /// At once through a random door of the room (out, through a way out), or outside onto a
        /// random neighbouring block of the district.
        /// </summary>
        private static bool Escape(Architect a)
        {
            string why = WhyCantMove(a);
            if (why != null)
            {
                return Refuse(why);
            }
            if (a.Room != null)
            {
                List<Object> doors = a.Room.Objects.Where(o => o is Door || IsWayOut(o)).ToList();
                if (doors.Count == 0)
                {
                    return Refuse("There is no door to escape through.");
                }
                Object door = doors[Game1.r.Next(doors.Count)];
                Tell(a, $"You escape through {NameOf(door)}.", $"{Game1.Capitalize(NameOf(a))} escapes through {NameOf(door)}.", door);
                Relocate(a, (door as Door)?.DestinationRoom);
                return true;
            }
            int i = a.District.DistrictMap.IndexOf(a.Block);
            List<string> ways = new[] { "north", "northeast", "east", "southeast", "south", "southwest", "west", "northwest" }.Where(w =>
            {
                int x = i % 7 + (w.EndsWith("east") ? 1 : w.EndsWith("west") ? -1 : 0), z = i / 7 + (w.StartsWith("south") ? 1 : w.StartsWith("north") ? -1 : 0);
                return x >= 0 && x <= 6 && z >= 0 && z <= 6;
            }).ToList();
            string way = ways[Game1.r.Next(ways.Count)];
            // Already moving that way, the one step brings the architect onto the next block.
            a.CurrentlyMovingPlace = way;
            Step(a, way);
            return true;
        }

        /// <summary>
        /// A finale's fatal attack: every hostile here (one that fights the party, Game1.FoeOf) is
        /// critically hurt on its most exposed part.
        /// </summary>
        internal static void Finale(Architect a)
        {
            List<Architect> hostiles = (a.Room != null ? a.Room.Architects : a.Block.Architects).Where(x => Game1.FoeOf(x) != null).ToList();
            Announce(a, a, $"{Game1.Capitalize(NameOf(a))}'s finale tears into every foe around!", null);
            foreach (Architect foe in hostiles)
            {
                Wound(a, foe, Game1.MostExposedPart(foe), 30, 6, 30);
            }
        }

        /// <summary>
        /// One cycle of an architect's timed skills and gifts: concentration wears off, flight
        /// drains in the air (landing when spent) and recharges on the ground, and a summoned
        /// architect leaves when its time is up; being held, blinded, destabilized or boosted
        /// wears off, and the time since a jump grows.
        /// </summary>
        internal static void PassCycle(Architect a)
        {
            (a.HoldCycles, a.BlindCycles) = (Math.Max(0, a.HoldCycles - 1), Math.Max(0, a.BlindCycles - 1));
            (a.DestabilizedCycles, a.ReactionBoostCycles) = (Math.Max(0, a.DestabilizedCycles - 1), Math.Max(0, a.ReactionBoostCycles - 1));
            a.CyclesSinceJump++;
            if (a.ConcentrationCycles > 0 && --a.ConcentrationCycles == 0)
            {
                a.Focus--;
            }
            if (a.YLevelInFeet > 0 && ++a.FlightCyclesUsed >= FlightCycles)
            {
                a.YLevelInFeet = 0;
                a.AnnounceToParty($"{Game1.Capitalize(NameOf(a))}'s flight runs out; they come down to the ground.", Color.Aquamarine, new List<Entity> { a });
            }
            else if (a.YLevelInFeet == 0 && a.FlightCyclesUsed > 0)
            {
                a.FlightCyclesUsed--;
            }
            if (a.SummonCycles > 0 && --a.SummonCycles == 0)
            {
                a.AnnounceToParty($"{Game1.Capitalize(NameOf(a))} fades away.", Color.Aquamarine, new List<Entity> { a });
                Vanish(a);
            }
        }
    }
}
