using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lightrealm
{
    public static partial class CommandProcessor
    {
        /// <summary>
        /// The abilities of the "abilities" tab that the paths (and the gifts of detection and
        /// transformation) unlock, each with the effect that GetAbilityDescription or its unlock
        /// text (GetUnlockedPathAbilities, GiftDescriptions) gives it; then "use skill", which every
        /// architect has, and the abilities of the other gifts.
        /// </summary>
        static partial void RegisterAbilities()
        {
            Ability("starstrike", "architect", "At whom do you call down the stars?", new() { "starstrike ~", "starstrike /p" }, Foe(Starstrike));
            Ability("starsmite", "architect", "Whom do you smite?", new() { "starsmite ~", "starsmite /p" }, Foe(Starsmite));
            Ability("flamestrike", "architect", "At whom do you throw the heat wave?", new() { "flamestrike ~", "flamestrike /p" }, Foe(Flamestrike));
            Ability("fire spectral bolt", "architect", "At whom do you fire the bolt?", new() { "fire spectral bolt at ~", "spectralize ~", "spectralize /p" }, Foe(SpectralBolt));
            Ability("evoke strike", "architect", "Whom do you strike?", new() { "evoke strike at ~", "evoke strike ~", "evoke strike at /p" }, Foe(EvokeStrike));
            Ability("evoke blindness", "architect", "Whom do you blind?", new() { "evoke blindness at ~", "evoke blindness ~", "blind ~" }, Foe((a, t) =>
            {
                t.BlindCycles += Game1.r.Next(20, 41 + a.Focus * 5);
                return Announce(a, t, $"{Game1.Capitalize(NameOf(a))} evokes a blinding flash at {NameOf(t)}!", Game1.EvokeSpark);
            }));
            Ability("evoke healing", "architect", "Whom do you heal?", new() { "evoke healing on ~", "evoke healing ~", "heal ~", "heal /p" }, Foe((a, t) =>
            {
                t.Energy = Math.Min(100, t.Energy + Game1.r.Next(10, 11 + 5 * a.PathOfLightLevel));
                t.Bleeding = 0;
                return Announce(a, t, $"{Game1.Capitalize(NameOf(a))} evokes a healing light over {NameOf(t)}.", Game1.EvokeSpark);
            }));
            Ability("conjure spark", null, null, new() { "conjure spark", "conjure a spark" }, (a, _) =>
            {
                a.Inventory.Add(new Object(a, "spark", new EntityList<Material> { Game1.GameWorld.Energy }, a));
                return Announce(a, a, $"{Game1.Capitalize(NameOf(a))} conjures a spark.", Game1.ConjureSpark);
            });
            Ability("become shadow", null, null, new() { "become shadow", "become a shadow" }, (a, _) =>
            {
                if (a.Invisible)
                {
                    return Refuse("You are already a shadow.");
                }
                a.Invisible = true;
                return Announce(a, a, $"{Game1.Capitalize(NameOf(a))} fades into the shadows.", Game1.Invisibility);
            });
            Ability("exit invisibility", null, null, new() { "exit invisibility", "become visible" }, (a, _) =>
            {
                if (!a.Invisible)
                {
                    return Refuse("You are not invisible.");
                }
                a.RuinInvisibility();
                return true;
            });
            Ability("raise dead", "architect", "Whom do you raise?", new() { "raise ~", "raise dead ~" }, (a, s) =>
            {
                if (s is not Architect dead || dead.IsAlive || dead.Block != a.Block || dead.Room != a.Room)
                {
                    return Refuse($"Only the dead lying here can be raised.");
                }
                // The raising always works; the level-6 gate and the odds of RaiseFromTheDead are
                // those of the spectral bolt.
                dead.RaiseFromTheDead(a, NameOf(dead), 6, 1);
                return true;
            });
            Ability("tame creature", "architect", "Which creature do you tame?", new() { "tame ~", "pacify ~", "tame creature ~" }, Foe((a, t) =>
            {
                Party party = Game1.GameWorld.GamePlayerAssociation.ActiveParty;
                if (Game1.GameWorld.HumanoidRaces.Contains(t.Race) || party.Architects.Contains(t))
                {
                    return Refuse($"{Game1.Capitalize(NameOf(t))} is not a creature you can tame.");
                }
                if (party.Architects.Count(p => !Game1.GameWorld.HumanoidRaces.Contains(p.Race)) >= a.PathOfLifeLevel)
                {
                    return Refuse($"You can keep no more than {a.PathOfLifeLevel} tamed creatures.");
                }
                party.Architects.Add(t);
                t.SetOpinion(a, 100);
                t.Task = "";
                return Announce(a, t, $"{Game1.Capitalize(NameOf(t))} is tamed and follows {NameOf(a)}.", Game1.Augment);
            }));
            Ability("augment creature", "architect", "Which creature do you augment?", new() { "augment ~", "augment creature ~" }, Foe((a, t) =>
            {
                if (Game1.GameWorld.HumanoidRaces.Contains(t.Race))
                {
                    return Refuse($"{Game1.Capitalize(NameOf(t))} is not a creature.");
                }
                t.Strength++;
                t.Dexterity++;
                return Announce(a, t, $"{Game1.Capitalize(NameOf(a))} tunes {NameOf(t)}: stronger and deft.", Game1.Augment);
            }));
            Ability("heat object", "object", "What do you sear?", new() { "sear ~", "heat ~", "heat object ~" }, Thing((a, o) =>
            {
                o.HeatInCelsius += 20 * a.PathOfHeatLevel;
                return Announce(a, o, $"{Game1.Capitalize(NameOf(a))} sears the {NameOf(o)} to {Math.Round(o.HeatInCelsius)} degrees.", Game1.FlameStrike);
            }));
            Ability("inflame", null, null, new() { "inflame", "inflame myself" }, (a, _) =>
            {
                a.FireSeconds += 10;
                return Announce(a, a, $"{Game1.Capitalize(NameOf(a))} bursts into flame!", Game1.FlameStrike);
            });
            Ability("unflame", null, null, new() { "unflame", "put out my flames" }, (a, _) =>
            {
                if (a.FireSeconds == 0)
                {
                    return Refuse("You are not aflame.");
                }
                a.FireSeconds = 0;
                return Announce(a, a, $"{Game1.Capitalize(NameOf(a))}'s flames die down.", null);
            });
            foreach (int sign in new[] { 1, -1 })
            {
                string way = sign > 0 ? "increase" : "decrease";
                Reality($"{way} weight", o => o.Weight = sign > 0 ? o.Weight * 2 : o.Weight / 2);
                Reality($"{way} temperature", o => o.HeatInCelsius += 50 * sign);
                Reality($"{way} aerodynamics", o => o.ProjectileAerodynamic = sign > 0);
                Reality($"{way} integrity", o => o.Integrity += 10 * sign);
            }
            Ability("split", "object", "What do you duplicate?", new() { "split ~", "duplicate ~" }, Thing((a, o) =>
            {
                List<Object> here = a.Room != null ? a.Room.Objects : a.Block.Objects;
                if (!a.Inventory.Contains(o) && !here.Contains(o))
                {
                    return Refuse($"You can only split what you carry or what lies here.");
                }
                (a.Inventory.Contains(o) ? a.Inventory : here).Add(Game1.Clone(o));
                return Announce(a, o, $"{Game1.Capitalize(NameOf(a))} splits the {NameOf(o)} in two.", null);
            }));
            Ability("blip", "architect", "Whom do you blip?", new() { "blip ~", "blip /p" }, Foe(Blip));
            Ability("peer", "entrance", "What do you peer into?", new() { "peer ~", "peer into ~", "peer through ~" }, (a, s) =>
            {
                List<Room> rooms = s is Door door && door.DestinationRoom != null ? new() { door.DestinationRoom } : s is Structure structure ? structure.Rooms : null;
                if (rooms == null)
                {
                    return Refuse($"You can only peer through a door or into a structure.");
                }
                List<string> seen = rooms.SelectMany(r => r.Architects.Cast<Entity>().Concat(r.Objects)).Select(NameOf).ToList();
                return Announce(a, s, $"Peering into {NameOf(s)}, you see {(seen.Count == 0 ? "no one and nothing" : Game1.FormatList(seen))}.", null);
            });
            Ability("shapeshift", "architect", "Into whom do you shapeshift?", new() { "shapeshift into ~", "shapeshift ~" }, (a, s) =>
            {
                if (s is not Architect model)
                {
                    return Refuse($"You can only take on the look of someone.");
                }
                a.ArchitectILookLike = model;
                return Announce(a, model, model == a ? $"{Game1.Capitalize(NameOf(a))} takes back their own shape." : $"{Game1.Capitalize(NameOf(a))} takes on the look of {NameOf(model)}.", null);
            });
            Ability("use skill", "skill", "Which skill do you initiate?", new() { "initiate ~", "use skill ~" }, UseSkill);
            Ability("evoke nexus", null, null, new() { "evoke nexus", "evoke a nexus", "evoke photonexus" }, EvokeNexus);
            Ability("liquify", "object", "What do you liquify?", new() { "liquify ~" }, Thing((a, o) =>
            {
                if (o is Door || o.Type == "exit door" || !(Game1.ObjectsHere(a).Remove(o) || Release(a, o)))
                {
                    return Refuse("You can only liquify what you carry or what lies here, and no door.");
                }
                return Announce(a, o, $"{Game1.Capitalize(NameOf(a))} liquifies the {NameOf(o)}; it runs off and is gone.", null);
            }));
            Ability("toggle flight", null, null, new() { "toggle flight", "toggle_flight" }, ToggleFlight);
            Ability("flight boost", null, null, new() { "flight boost", "flight_boost", "boost" }, (a, _) =>
            {
                if (a.YLevelInFeet == 0)
                {
                    return Refuse("You are not flying.");
                }
                a.YLevelInFeet += 2;
                return Announce(a, a, $"{Game1.Capitalize(NameOf(a))} boosts up to {a.YLevelInFeet} feet.", null);
            });
            Ability("mindreave", "architect", "Whose mind do you reave?", new() { "mindreave ~", "mindreave /p" }, Foe(Mindreave));
            Ability("curse", "architect", "Whom do you curse?", new() { "curse ~", "curse /p" }, Foe(Curse));
            Ability("degravitate", "architect", "Whom do you degravitate?", new() { "degravitate ~", "degravitate /p" }, Foe((a, t) =>
            {
                if (t.Degravitated)
                {
                    return Refuse($"{Game1.Capitalize(NameOf(t))} has been degravitated before; it works once per person.");
                }
                t.Degravitated = true;
                t.Dexterity++;
                return Announce(a, t, $"{Game1.Capitalize(NameOf(a))} lightens {NameOf(t)}: +1 Dexterity.", null);
            }));
        }

        /// <summary>
        /// Registers an ability with its subject kind and question (none when it takes no
        /// subject); it runs through UseAbility.
        /// </summary>
        private static void Ability(string name, string kind, string prompt, List<string> phrases, Func<Architect, Entity, bool> effect)
        {
            Add(name.Replace(' ', '_'), phrases, kind == null ? new() : new() { kind }, prompt == null ? new() : new() { prompt }, (a, s, u) => UseAbility(a, name, s.FirstOrDefault(), effect));
        }

        /// <summary>
        /// One of the reality path's changes to an object's properties; the object is marked as
        /// altered.
        /// </summary>
        private static void Reality(string name, Action<Object> change)
        {
            Ability(name, "object", $"What do you {name.Split(' ')[0]} the {name.Split(' ')[1]} of?", new() { $"{name} of ~", $"{name} ~" }, Thing((a, o) =>
            {
                change(o);
                o.RealityAugmented = true;
                return Announce(a, o, $"{Game1.Capitalize(NameOf(a))} bends the {name.Split(' ')[1]} of the {NameOf(o)}.", null);
            }));
        }

        /// <summary>
        /// An ability aimed at another living architect here.
        /// </summary>
        private static Func<Architect, Entity, bool> Foe(Func<Architect, Architect, bool> effect) => (a, s) => IsWithinReach(a, s, out Architect target) && effect(a, target);

        /// <summary>
        /// An ability aimed at an object within reach.
        /// </summary>
        private static Func<Architect, Entity, bool> Thing(Func<Architect, Object, bool> effect) => (a, s) => Is(s, "reach", out Object o) && Within(a, o) && effect(a, o);

        /// <summary>
        /// Uses an ability: only one the architect has unlocked (it is in the abilities that
        /// UpdateAbilitiesBasedOnArchitect lists for it), paid for as GetAbilityDescription states
        /// (no energy where it states none).
        /// </summary>
        private static bool UseAbility(Architect a, string name, Entity subject, Func<Architect, Entity, bool> effect)
        {
            Game1.UpdateAbilitiesBasedOnArchitect(a);
            if (!Game1.categoryActions["abilities"].Contains(name))
            {
                return Refuse($"You have not unlocked {name}; follow a path further in the character menu.");
            }
            return Pay(a, name, 0, () => effect(a, subject));
        }

        /// <summary>
        /// Carries out an ability or spell that the architect has the energy for, then pays the
        /// energy and takes the cooldown cycles that GetAbilityDescription states (where it states
        /// none, the energy given and 15 cycles over its speed); nothing is paid when it fails.
        /// </summary>
        private static bool Pay(Architect a, string name, int energyWhereNoneStated, Func<bool> effect)
        {
            Match cost = Regex.Match(Game1.GetAbilityDescription(name, a).abilityCostCooldown, @"Energy, (\d+)\s+Cooldown, ([\d.,]+)");
            int energy = cost.Success ? int.Parse(cost.Groups[1].Value) : energyWhereNoneStated;
            double cooldown = cost.Success ? double.Parse(cost.Groups[2].Value) : 15 / a.Speed;
            if (energy >= a.Energy)
            {
                return Refuse($"You lack the energy for {name} (it takes {energy}).");
            }
            if (!effect())
            {
                return false;
            }
            a.Energy -= energy;
            a.CooldownCycles += (int)Math.Round(cooldown);
            return true;
        }

        /// <summary>
        /// Tells the party what the ability did, with its sound; true.
        /// </summary>
        private static bool Announce(Architect a, Entity about, string what, Microsoft.Xna.Framework.Audio.SoundEffect sound)
        {
            a.AnnounceToParty(what, Color.Aquamarine, new List<Entity> { a, about });
            Game1.SFX.Add(sound);
            return true;
        }

        /// <summary>
        /// Whether the target dodges a projectile: 30% and 5% for each point of its dexterity, as
        /// GetAbilityDescription reckons it.
        /// </summary>
        private static bool Dodged(Architect target, string what)
        {
            bool dodged = Game1.r.Next(100) < 30 + 5 * target.Dexterity;
            if (dodged)
            {
                target.AnnounceToParty($"{Game1.Capitalize(NameOf(target))} dodges the {what}!", Color.LightBlue, new List<Entity> { target });
            }
            return dodged;
        }

        /// <summary>
        /// Harm done by an ability: integrity off a body part (when one is hit), bleeding and
        /// energy; both sides are in combat, the attacker is seen, and a mortal target whose
        /// energy runs out dies.
        /// </summary>
        private static void Wound(Architect a, Architect target, Object part, int integrity, int bleeding, int energy)
        {
            if (part != null)
            {
                part.Integrity -= integrity;
            }
            target.Bleeding += bleeding;
            target.Energy -= energy;
            target.CombatCycles = a.CombatCycles = 50;
            target.ChangeOpinion(a, -10);
            a.RuinInvisibility();
            if (target.IsAlive && target.Energy <= 0 && !target.Immortal)
            {
                target.IsAlive = false;
                target.AnnounceToParty($"{Game1.Capitalize(NameOf(target))} dies!", Color.Red, new List<Entity> { target });
            }
        }

        private static Object RandomPart(Architect target) => target.BodyParts[Game1.r.Next(target.BodyParts.Count)];

        /// <summary>
        /// Two or three stars, each dodged or doing integrity damage, bleeding and energy loss
        /// that grow with focus and dexterity; from path level 4 a hit destabilizes.
        /// </summary>
        private static bool Starstrike(Architect a, Architect t)
        {
            int stars = Game1.r.Next(2, 4), most = (20 + 2 * a.Focus) / 2;
            Announce(a, t, $"{Game1.Capitalize(NameOf(a))} calls down {stars} blazing stars on {NameOf(t)}!", Game1.StarStrike);
            for (int i = 0; i < stars; i++)
            {
                if (!Dodged(t, "star"))
                {
                    Wound(a, t, RandomPart(t), Game1.r.Next(5, most + 1), (int)Math.Floor((4.0 + a.Dexterity / 2.0) / 2), Game1.r.Next(5, most + 1));
                    t.DestabilizedCycles += a.PathOfStarsLevel >= 4 ? Game1.r.Next(10, 31) : 0;
                }
            }
            return true;
        }

        /// <summary>
        /// A laser that harms every body part, with bleeding and energy loss growing with the
        /// path level.
        /// </summary>
        private static bool Starsmite(Architect a, Architect t)
        {
            int level = a.PathOfStarsLevel;
            Announce(a, t, $"{Game1.Capitalize(NameOf(a))} smites {NameOf(t)} with a beam of starlight!", Game1.StarSmite);
            foreach (Object part in t.BodyParts)
            {
                part.Integrity -= Game1.r.Next(10, 16 + level);
            }
            Wound(a, t, null, 0, Game1.r.Next(2, 3 + level), Game1.r.Next(4, 9 + level));
            return true;
        }

        /// <summary>
        /// A flaming projectile at a random body part: damage up to twice the dexterity and the
        /// throwing proficiency, and burning that grows at path levels 6 and 8 (with the caster's
        /// own flames).
        /// </summary>
        private static bool Flamestrike(Architect a, Architect t)
        {
            Announce(a, t, $"{Game1.Capitalize(NameOf(a))} throws a heat wave at {NameOf(t)}!", Game1.FlameStrike);
            if (Dodged(t, "flames"))
            {
                return true;
            }
            int damage = Game1.r.Next(0, 2 * a.Dexterity + a.GetProficiency("throwing") + 1);
            Wound(a, t, RandomPart(t), damage, 0, damage);
            int least = a.PathOfHeatLevel >= 6 ? 2 : 0, most = (a.PathOfHeatLevel >= 6 ? 5 : 3) + (a.PathOfHeatLevel >= 8 ? a.FireSeconds : 0);
            t.FireSeconds += Game1.r.Next(least, most + 1);
            return true;
        }

        /// <summary>
        /// A bolt that drains energy; a target it kills rises as the caster's undead once the Path
        /// of Death reaches level 6.
        /// </summary>
        private static bool SpectralBolt(Architect a, Architect t)
        {
            Announce(a, t, $"{Game1.Capitalize(NameOf(a))} fires a spectral bolt at {NameOf(t)}!", Game1.SpectralBolt);
            if (!Dodged(t, "spectral bolt"))
            {
                Wound(a, t, null, 0, 0, 10 + a.Focus * 2);
                if (!t.IsAlive)
                {
                    t.RaiseFromTheDead(a, NameOf(t), a.PathOfDeathLevel, 1);
                }
            }
            return true;
        }

        /// <summary>
        /// Evokes a carried spark (used up) into a strike on a random body part, with bleeding.
        /// </summary>
        private static bool EvokeStrike(Architect a, Architect t)
        {
            Object spark = a.Inventory.FirstOrDefault(o => o.Type == "spark");
            if (spark == null)
            {
                return Refuse("You need a spark to evoke; conjure one first.");
            }
            a.Inventory.Remove(spark);
            Announce(a, t, $"{Game1.Capitalize(NameOf(a))} evokes the spark into a strike at {NameOf(t)}!", Game1.EvokeSpark);
            Wound(a, t, RandomPart(t), Game1.r.Next(10, 5 * a.PathOfLightLevel + 1), Game1.r.Next(5, 6 + a.PathOfLightLevel), 0);
            return true;
        }

        /// <summary>
        /// A photonexus of the caster's level joins the party by the caster's side and fights for
        /// it until it leaves, a minute later (PassCycle).
        /// </summary>
        private static bool EvokeNexus(Architect a, Entity _)
        {
            Race race = Game1.GameWorld.GetRace("photonexus");
            if (race == null)
            {
                return Refuse("No photonexus answers in this world.");
            }
            Architect nexus = new Architect($"{NameOf(a)}'s photonexus", Game1.Sexes[Game1.r.Next(Game1.Sexes.Count)], race, 0, "sentry", new EntityList<Object>(), null, null, a.Location, a.District, a.Level);
            Summon(a, nexus);
            Enthrall(a, nexus);
            nexus.SummonCycles = 600;
            return Announce(a, nexus, $"{Game1.Capitalize(NameOf(a))} evokes a photonexus to fight at their side.", Game1.EvokeSpark);
        }

        /// <summary>
        /// Takes off (two feet up) while flight time is left, or lands; flying spends the wind
        /// gift's ten seconds, standing recharges them (PassCycle).
        /// </summary>
        private static bool ToggleFlight(Architect a, Entity _)
        {
            if (a.YLevelInFeet > 0)
            {
                a.YLevelInFeet = 0;
                return Announce(a, a, $"{Game1.Capitalize(NameOf(a))} lands.", null);
            }
            if (a.FlightCyclesUsed >= FlightCycles)
            {
                return Refuse("Your flight is spent; stay on the ground a while to recharge it.");
            }
            a.YLevelInFeet = 2;
            return Announce(a, a, $"{Game1.Capitalize(NameOf(a))} takes to the air.", null);
        }

        /// <summary>
        /// Once a day the mindreaver confuses someone: it forgets what it was doing, whom it was
        /// after and its grudge against the mindreaver.
        /// </summary>
        private static bool Mindreave(Architect a, Architect t)
        {
            int today = (int)(Game1.GameWorld.Cycle / 864000);
            if (a.MindreaveDay == today)
            {
                return Refuse("You have already mindreaved today.");
            }
            a.MindreaveDay = today;
            (t.Task, t.CyclesLeftInTask, t.TargetArchitect) = ("", 0, null);
            t.SetOpinion(a, 0);
            return Announce(a, t, $"{Game1.Capitalize(NameOf(a))} reaves {NameOf(t)}'s mind; confused, {NameOf(t)} forgets what they were about.", null);
        }

        /// <summary>
        /// A blight's curse: one random stat of the target drops for good.
        /// </summary>
        private static bool Curse(Architect a, Architect t)
        {
            (string name, Action<Architect> effect)[] curses = { ("weakness", x => x.Strength--), ("clumsiness", x => x.Dexterity--), ("dullness", x => x.Focus--) };
            var (curse, effect) = curses[Game1.r.Next(curses.Length)];
            effect(t);
            return Announce(a, t, $"{Game1.Capitalize(NameOf(a))} curses {NameOf(t)} with lasting {curse}.", null);
        }

        /// <summary>
        /// Blipping takes more than one use: the first leaves the target flickering
        /// (destabilized), a blip while it flickers removes it to the fractal plane, from which
        /// it comes back after a while.
        /// </summary>
        private static bool Blip(Architect a, Architect t)
        {
            if (t.DestabilizedCycles == 0)
            {
                t.DestabilizedCycles += 30;
                return Announce(a, t, $"{Game1.Capitalize(NameOf(t))} flickers; another blip will remove them.", null);
            }
            Banish(a, t);
            return Announce(a, t, $"{Game1.Capitalize(NameOf(t))} blips out of existence!", null);
        }
    }
}
