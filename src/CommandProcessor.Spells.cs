/*
 * Casting spells: RegisterSpells binds the "cast" phrasings for one to five targets to Cast, which
 * checks that the spell is known and hands Pay an action that runs the spell's effect. That action
 * is ForceThrow or Tremor for those two spells, and Bewitch once per target for every other spell.
 * Bewitch checks reach and whether the target is alive or dead before its per-spell case. The
 * cases share the helpers Soak, Burn, Banish, Detach, Summon, Vanish and Enthrall, and each
 * success ends in Spelled, which tells the party and returns true. Failures report why through Say
 * and stop that target.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    public static partial class CommandProcessor
    {
        /// <summary>
        /// "cast (1 Target)" to "cast (5 Targets)" of the abilities tab (and "cast spell", one
        /// target): a spell the caster has learnt, cast at its targets as SkillSpellDescriptions
        /// tells it, typed as "cast ~ at ~ and ~".
        /// </summary>
        static partial void RegisterSpells()
        {
            // Each pass registers the command for n targets, from one to five.
            for (int n = 1; n <= 5; n++)
            {
                // For n = 3, more is " and ~ and ~", so the phrase "cast ~ at ~ and ~ and ~" has
                // four slots: the spell, then three targets.
                string more = string.Concat(Enumerable.Repeat(" and ~", n - 1));
                var phrases = new List<string> { $"cast ~ at ~{more}", $"cast ~ on ~{more}" };
                // The kinds line up with the slots: "spell" first, then one "target" for each of
                // the n targets.
                var kinds = Enumerable.Repeat("target", n).Prepend("spell").ToList();
                // The prompts follow the same order. For n = 3 the list is "Which spell do you
                // cast?", "At what do you cast it?", then "And at what else?" twice.
                var prompts = Enumerable.Repeat("And at what else?", n - 1).Prepend("At what do you cast it?").Prepend("Which spell do you cast?").ToList();
                // s[0] fills the spell slot and the rest of s fills the targets, so Cast always
                // gets at least one target.
                Command cast = (a, s, u) => Cast(a, s[0], s.Skip(1).ToList());
                // The command names use underscores for the spaces of the abilities-tab labels.
                Add(n == 1 ? "cast_(1_Target)" : $"cast_({n}_Targets)", phrases, kinds, prompts, cast);
                if (n == 1)
                {
                    // "cast spell" reuses the one-target phrases, kinds and prompts.
                    Add("cast_spell", phrases, kinds, prompts, cast);
                }
            }
        }

        /// <summary>
        /// Casts a learnt spell at its targets: it costs the energy and cooldown that
        /// GetAbilityDescription states (where it states none, the energy is its base cooldown
        /// time and the cooldown 15 over the caster's speed), and a target with the gift of
        /// siphoning heals that energy.
        /// </summary>
        private static bool Cast(Architect a, Entity spell, List<Entity> targets)
        {
            // An unknown spell is refused before any energy is spent.
            if (!a.Spells.Contains(spell))
            {
                return Refuse($"You do not know the spell {NameOf(spell)}.");
            }
            // The energy before paying is kept so that siphoners can later be given exactly what
            // the caster lost.
            double before = a.Energy;
            // The value passed to Pay is max(1, 10 - (SpellcastingPower + Focus / 2)). For
            // example, power 3 and focus 4 give 10 - 5 = 5, and the value never drops below 1.
            // ToList makes Bewitch run on every target before Contains(true) checks the results.
            // So one target that can be touched is enough for success, and the other targets still
            // take the spell.
            if (!Pay(a, spell.Name, Math.Max(1, 10 - (a.SpellcastingPower + a.Focus / 2)), () => spell.Name == "force throw" ? ForceThrow(a, targets)
                : spell.Name == "tremor" ? Tremor(a, targets) : targets.Select(t => Bewitch(a, spell.Name, t)).ToList().Contains(true)))
            {
                // When Pay fails, no sound plays and no siphoner gains energy.
                return false;
            }
            // Each spell's sound is the Game1 field named after it ("water bolt", WaterBolt).
            Game1.SFX.Add(typeof(Game1).GetField(string.Concat(spell.Name.Split(' ').Select(Game1.Capitalize))).GetValue(null) as SoundEffect);
            // Only architect targets with the "siphoning" invocation gain energy.
            foreach (Architect siphoner in targets.OfType<Architect>().Where(t => t.Invocations.Contains("siphoning")))
            {
                // Each siphoner gains what the caster spent, capped at 100. For example, a caster
                // going from 60 to 55 raises a siphoner at 98 to min(100, 103) = 100.
                siphoner.Energy = Math.Min(100, siphoner.Energy + before - a.Energy);
            }
            return true;
        }

        /// <summary>
        /// What a spell does to one target; false (said why) when it can't touch it.
        /// </summary>
        private static bool Bewitch(Architect a, string spell, Entity t)
        {
            // At most one of who and what is non-null. Both are null when the target is some other
            // kind of entity.
            Architect who = t as Architect;
            Object what = t as Object;
            // These four spells need a dead architect as their target.
            bool forTheDead = new[] { "revive", "resurrect", "animate", "emergence" }.Contains(spell);
            // && binds tighter than ||. An architect must share the caster's block and room unless
            // the spell is emergence or extract. An object must be within reach or on the fractal
            // plane. Any other kind of entity passes only for expunge.
            if (!(who != null ? spell == "emergence" || spell == "extract" || who.Block == a.Block && who.Room == a.Room || Say($"{Game1.Capitalize(NameOf(who))} is not here.")
                : what != null ? Within(a, what) || Game1.GameWorld.FractalObjects.Contains(what) : spell == "expunge" || Say($"You can't cast {spell} at {NameOf(t)}.")))
            {
                // Say has already told the caster why the target is out of reach.
                return false;
            }
            // A spell for the dead, cast at an object, is refused here.
            if (forTheDead && who == null)
            {
                return Say("Only the dead can be brought back.");
            }
            // This refuses a living target of a spell for the dead, and a dead target of any other
            // spell.
            if (who != null && who.IsAlive == forTheDead)
            {
                return Say($"{Game1.Capitalize(NameOf(who))} is {(who.IsAlive ? "alive" : "dead")}.");
            }
            // Past these checks, exactly one of who and what is set for every spell but expunge.
            // Every object counts as weak, and an architect counts as weak only below 50 energy.
            // Only rise, hold and expel use weak.
            bool weak = who == null || who.Energy < 50;
            // The caster's focus is read once. It widens the ranges and damage of several spells.
            int focus = a.Focus;
            string name = NameOf(t);
            switch (spell)
            {
                case "water bolt":
                    Soak(a, t, Game1.r.Next(3, 6 + focus), Game1.r.Next(0, 101));
                    if (who != null)
                    {
                        // Blindness adds to any blindness already left, rather than replacing it.
                        who.BlindCycles += Game1.r.Next(20, 41 + focus * 5);
                        // Every one of the architect's body parts loses 2 integrity.
                        who.BodyParts.ForEach(p => p.Integrity -= 2);
                    }
                    else
                    {
                        // An object is soaked instead of blinded.
                        what.WetCycles += Game1.r.Next(50, 101);
                    }
                    return Spelled(a, t, $"A bolt of water crashes into {name}!");
                case "chaos flare":
                    Soak(a, t, Game1.r.Next(4, 8 + focus * 2), Game1.r.Next(0, 50));
                    Burn(t, Game1.r.Next(2, 5));
                    // An architect loses integrity on a random choice of its body parts. When the
                    // target is not an architect, the object itself is the only part.
                    foreach (Object part in who?.BodyParts.Where(p => Game1.r.Next(2) == 0) ?? new[] { what })
                    {
                        // Each part hit loses 10 + 2 × focus. For example, focus 3 gives 16.
                        part.Integrity -= 10 + focus * 2;
                    }
                    return Spelled(a, t, $"A flare of light and darkness engulfs {name}!");
                case "ice shock":
                    Soak(a, t, 0, Game1.r.Next(0, 101 + focus * 10));
                    // Burn with zero seconds puts out any fire on the target.
                    Burn(t, 0);
                    // The parts are shuffled and half are taken, with integer division, so an
                    // architect with 5 parts loses integrity on 2 of them.
                    foreach (Object part in who?.BodyParts.OrderBy(p => Game1.r.Next()).Take(who.BodyParts.Count / 2) ?? new[] { what })
                    {
                        part.Integrity -= 10 + focus;
                    }
                    if (what != null)
                    {
                        // An object is also soaked.
                        what.WetCycles += Game1.r.Next(0, 101 + focus * 10);
                    }
                    return Spelled(a, t, $"A swirl of frost assails {name}!");
                case "flash flame":
                    Burn(t, Game1.r.Next(3, 7));
                    return Spelled(a, t, $"{Game1.Capitalize(name)} bursts into flame!");
                case "emergent growth":
                    if (who != null)
                    {
                        // An architect only takes destabilization, with no energy loss. An object
                        // instead grows plants.
                        Soak(a, t, 0, Game1.r.Next(50, 101 + focus * 10));
                    }
                    else
                    {
                        what.PlantCycles += Game1.r.Next(50, 101 + focus * 10);
                    }
                    return Spelled(a, t, $"Plants burst forth and cover {name}!");
                case "truthfulness":
                    // The caster can't make itself truthful, and objects can't be made truthful.
                    if (who == null || who == a)
                    {
                        return Say("Only someone else can be made truthful.");
                    }
                    who.TruthfulTo.Add(a);
                    return Spelled(a, t, $"{Game1.Capitalize(name)} will only ever tell {NameOf(a)} the truth.");
                case "rise":
                case "hold":
                case "expel":
                    // Rise, hold and expel share this check. Only an architect with 50 or more
                    // energy is refused.
                    if (!weak)
                    {
                        return Say($"{Game1.Capitalize(name)} is too strong; weaken them first.");
                    }
                    if (spell == "hold")
                    {
                        if (who != null)
                        {
                            // Hold time adds to any hold time already left.
                            who.HoldCycles += Game1.r.Next(30, 61 + focus * 10);
                        }
                        else if (what.AirborneTarget == null)
                        {
                            return Say($"The {name} is not in the air.");
                        }
                        else
                        {
                            // Clearing the airborne target takes the object out of flight.
                            what.AirborneTarget = null;
                        }
                        return Spelled(a, t, who != null ? $"{Game1.Capitalize(name)} freezes in place!" : $"The {name} falls out of the sky!");
                    }
                    if (spell == "expel")
                    {
                        // Banish keeps the target on the fractal plane for 600 cycles.
                        Banish(a, t);
                        return Spelled(a, t, $"{Game1.Capitalize(name)} is banished to the fractal plane!");
                    }
                    // Rise costs an architect energy and destabilizes it. An object also loses
                    // integrity.
                    Soak(a, t, Game1.r.Next(5, 16), Game1.r.Next(20, 51));
                    if (what != null)
                    {
                        what.Integrity -= Game1.r.Next(1, 11);
                    }
                    return Spelled(a, t, $"{Game1.Capitalize(name)} is flung into the air and crashes down!");
                case "shatter":
                    if (who != null)
                    {
                        // Shatter on an architect is only a heavy destabilization.
                        Soak(a, t, 0, Game1.r.Next(50, 151));
                        return Spelled(a, t, $"{Game1.Capitalize(name)} reels, shattered!");
                    }
                    // An object that anyone here wears, holds or has as a body part can't be
                    // shattered.
                    if ((a.Room != null ? a.Room.Architects : a.Block.Architects).Any(x => x.Clothing.Contains(what) || x.MainHeldObject == what || x.OffHeldObject == what || x.BodyParts.Contains(what)))
                    {
                        return Say($"The {name} is worn or wielded; it can't be shattered.");
                    }
                    // The object is taken from every place near the caster and then removed from
                    // the entity ledger by its ID, so it leaves the world entirely.
                    Detach(a, what);
                    Game1.GameWorld.EntityLedger.Remove(what.ID);
                    return Spelled(a, t, $"The {name} shatters into millions of pieces!");
                case "intercept":
                    // This also refuses architects, since what is null for them.
                    if (what?.AirborneTarget == null)
                    {
                        return Say($"{Game1.Capitalize(name)} is no projectile in the air.");
                    }
                    // The flight is cleared before banishing, so the object does not keep its
                    // target while on the fractal plane.
                    what.AirborneTarget = null;
                    Banish(a, what);
                    return Spelled(a, t, $"The {name} is fractallized in mid-air!");
                case "extract":
                    // Extract skipped the here-check in favour of this one: the target must be on
                    // the fractal plane.
                    if (!Game1.GameWorld.FractalObjects.Contains(t) && !Game1.GameWorld.FractalArchitects.Contains(t))
                    {
                        return Say($"{Game1.Capitalize(name)} is not on the fractal plane.");
                    }
                    if (who != null)
                    {
                        // This zeroes the countdown that Banish set to 600.
                        who.FractalCycles = 0;
                    }
                    else
                    {
                        what.FractalCycles = 0;
                    }
                    return Spelled(a, t, $"{Game1.Capitalize(name)} is pulled back from the fractal plane.");
                case "revive":
                case "resurrect":
                case "emergence":
                    // who is non-null here, because a spell for the dead cast at a non-architect
                    // was refused above. Immortal is set for all three spells, and emergence
                    // clears it again below.
                    who.IsAlive = who.Immortal = true;
                    // Revive restores only 50 energy. Resurrect and emergence restore 100 and also
                    // heal fully, closing every severed artery.
                    who.Energy = spell == "revive" ? 50 : 100;
                    if (spell != "revive")
                    {
                        who.Bleeding = 0;
                        who.BodyParts.ForEach(p => (p.Integrity, p.MajorArteryIsSevered) = (FullIntegrity(p), false));
                    }
                    if (spell == "emergence")
                    {
                        who.Immortal = false;
                        // Emergence skipped the here-check, so Summon brings the revived architect
                        // to the caster from wherever it was.
                        Summon(a, who);
                    }
                    return Spelled(a, t, $"{Game1.Capitalize(name)} lives again!");
                case "animate":
                    who.RaiseFromTheDead(a, name, 6, 1);
                    // First needs a race named "shade" among the world's races.
                    who.Race = Game1.GameWorld.Races.OfType<Race>().First(r => r.Name == "shade");
                    // The raised shade serves the caster and joins its party.
                    Enthrall(a, who);
                    return Spelled(a, t, $"{Game1.Capitalize(name)} rises as a shade.");
                case "eternal bind":
                    if (who == null || who == a)
                    {
                        return Say("Only another creature can be bound.");
                    }
                    // Clearing opinions and opposition first leaves Enthrall's opinion of 100 as
                    // the architect's only opinion.
                    who.ForgetOpinions();
                    who.OppositionTags.Clear();
                    Enthrall(a, who);
                    return Spelled(a, t, $"{Game1.Capitalize(name)} is bound to {NameOf(a)}'s will forever.");
                case "immortalize":
                    if (who == null)
                    {
                        return Say("Only a creature can be made immortal.");
                    }
                    who.Immortal = true;
                    return Spelled(a, t, $"{Game1.Capitalize(name)} becomes immortal.");
                case "expunge":
                    // Every target is flagged. Objects are also taken from the caster's
                    // surroundings, and architects also leave the world. Other kinds of entity are
                    // only flagged.
                    t.Expunged = true;
                    if (what != null)
                    {
                        Detach(a, what);
                    }
                    if (who != null)
                    {
                        Vanish(who);
                    }
                    return Spelled(a, t, $"{Game1.Capitalize(name)} is blotted from existence.");
                case "echo":
                    // A copy of a carried object goes into the caster's inventory; otherwise the
                    // copy lands here. An architect's echo is summoned to the caster.
                    if (what != null)
                    {
                        (Game1.CarriedObjects(a).Contains(what) ? a.Inventory : Game1.ObjectsHere(a)).Add(Game1.Clone(what));
                    }
                    else
                    {
                        Summon(a, who.Echo());
                    }
                    return Spelled(a, t, $"An exact echo of {name} appears.");
                case "ethereal rupture":
                    // The target must be an object of a magical item type, and the caster must be
                    // in the active party.
                    if (what == null || !Game1.PossibleMagicalItems.Contains(what.Type) || !Game1.GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(a))
                    {
                        return Say("An ethereal rupture must be cast at a spellcasting focus.");
                    }
                    // The game switches state; where the land tears is chosen there afterwards.
                    Game1.SwitchState("triggerrupture");
                    return Spelled(a, t, $"The {name} splits with ethereal light. Choose where the land tears (Enter), or call it off (Escape).");
            }
            // Spells with no case above, such as a skill's name, end here.
            return Say($"{Game1.Capitalize(spell)} can't be cast at {name}.");
        }

        /// <summary>
        /// Tremor: everyone and everything here but the targets is destabilized.
        /// </summary>
        private static bool Tremor(Architect a, List<Entity> targets)
        {
            // Everyone here except the targets is destabilized, including the caster unless it
            // named itself as a target.
            foreach (Architect x in (a.Room != null ? a.Room.Architects : a.Block.Architects).Where(x => !targets.Contains(x)))
            {
                x.DestabilizedCycles += Game1.r.Next(20, 61);
            }
            // Objects here are destabilized too, unless they are targets.
            foreach (Object o in Game1.ObjectsHere(a).Where(o => !targets.Contains(o)))
            {
                o.DestabilizedCycles += Game1.r.Next(20, 61);
            }
            return Spelled(a, a, $"The ground shakes around {NameOf(a)}!");
        }

        /// <summary>
        /// Force throw: every later target, an object at hand, is thrown at the first, landing as
        /// a throw does (HandleThrownObjects).
        /// </summary>
        private static bool ForceThrow(Architect a, List<Entity> targets)
        {
            // targets[0] is what the objects are thrown at. Later targets that are not objects
            // within reach are ignored. With a single target, the list is empty and the cast is
            // refused.
            List<Object> thrown = targets.Skip(1).OfType<Object>().Where(o => Within(a, o)).ToList();
            if (thrown.Count == 0)
            {
                return Say("Name the target first, then the objects to throw at it.");
            }
            foreach (Object o in thrown)
            {
                // Each object is detached from wherever it is and laid down through Lay, then set
                // flying at targets[0] with the caster as its thrower.
                Detach(a, o);
                Lay(a, o, o.Owner);
                o.AirborneTarget = targets[0];
                o.Thrower = a;
            }
            // FormatList joins the names. For example, two objects read "The rock and the chair
            // hurtle at …".
            return Spelled(a, targets[0], $"{Game1.Capitalize(Game1.FormatList(thrown.Select(o => "the " + NameOf(o)).ToList()))} hurtle at {NameOf(targets[0])}!");
        }

        /// <summary>
        /// Energy lost and destabilization taken by an architect (the caster is seen, and the two
        /// are in combat), or destabilization of an object.
        /// </summary>
        private static void Soak(Architect a, Entity t, int energy, int destabilized)
        {
            if (t is Architect who)
            {
                // Wound is given no body part and zeroes for the two values before energy, so only
                // energy is lost.
                Wound(a, who, null, 0, 0, energy);
                who.DestabilizedCycles += destabilized;
            }
            else if (t is Object o)
            {
                // Objects take only the destabilization; the energy is ignored.
                o.DestabilizedCycles += destabilized;
            }
        }

        /// <summary>
        /// Sets an architect or object on fire for some seconds; none puts the fire out.
        /// </summary>
        private static void Burn(Entity t, int seconds)
        {
            if (t is Architect who)
            {
                // Zero seconds puts the fire out; any other value adds to the fire already
                // burning.
                who.FireSeconds = seconds == 0 ? 0 : who.FireSeconds + seconds;
            }
            else if (t is Object o)
            {
                o.FireSeconds = seconds == 0 ? 0 : o.FireSeconds + seconds;
            }
        }

        /// <summary>
        /// Sends an architect or object here to the fractal plane, from which it comes back where
        /// it was after a while.
        /// </summary>
        private static void Banish(Architect a, Entity t)
        {
            // A banished architect is taken from its room or block and is queued to leave the
            // loaded architects.
            if (t is Architect who)
            {
                (who.Room != null ? who.Room.Architects : who.Block.Architects).Remove(who);
                // The architect's own place is remembered for when it comes back.
                who.RematerializeLocation = (who.Location, who.District, who.Block, who.Structure, who.Room);
                who.FractalCycles = 600;
                Game1.GameWorld.FractalArchitects.Add(who);
                Game1.LoadedArchitectsToRemove.Add(who);
            }
            else if (t is Object o)
            {
                // An object is detached from around the caster and remembered at the caster's
                // place, not at its own.
                Detach(a, o);
                o.RematerializeLocation = (a.Location, a.District, a.Block, a.Structure, a.Room);
                o.FractalCycles = 600;
                Game1.GameWorld.FractalObjects.Add(o);
            }
        }

        /// <summary>
        /// Takes an object from wherever it is near the architect: lying here, carried by anyone
        /// here, or inside something at hand.
        /// </summary>
        private static void Detach(Architect a, Object o)
        {
            // The object is removed from every place near the caster, so wherever it was, it ends
            // up nowhere.
            Game1.ObjectsHere(a).Remove(o);
            // Release runs for every architect here, whether or not they hold the object.
            foreach (Architect x in (a.Room != null ? a.Room.Architects : a.Block.Architects).ToList())
            {
                Release(x, o);
            }
            // The matching entries are copied to a list first, so the removals don't change the
            // sequence being walked.
            foreach (var (container, _) in Game1.ReachableContents(a).Where(c => c.Item == o).ToList())
            {
                container.ContainedObjects.Remove(o);
            }
        }

        /// <summary>
        /// Puts an architect where the caster stands, among those that take turns here.
        /// </summary>
        private static void Summon(Architect a, Architect who)
        {
            // The null checks let an architect with no current room, block or district be
            // summoned.
            who.Room?.Architects.Remove(who);
            who.Block?.Architects.Remove(who);
            // Removing it from its old district first keeps the district lists from holding it
            // twice.
            who.District?.DistrictArchitects.Remove(who);
            (who.Location, who.District, who.Block, who.Structure, who.Room) = (a.Location, a.District, a.Block, a.Structure, a.Room);
            (a.Room != null ? a.Room.Architects : a.Block.Architects).Add(who);
            // The summoned architect now belongs to the caster's district.
            a.District.DistrictArchitects.Add(who);
            // The check keeps the loaded list free of duplicates.
            if (!Game1.LoadedArchitects.Contains(who))
            {
                Game1.LoadedArchitects.Add(who);
            }
        }

        /// <summary>
        /// An architect leaves the world: its place, its district, the party and the turns here.
        /// </summary>
        internal static void Vanish(Architect who)
        {
            (who.Room != null ? who.Room.Architects : who.Block.Architects).Remove(who);
            // It must have a district here, since this line does not check for null.
            who.District.DistrictArchitects.Remove(who);
            // Removing an architect that is not in the party changes nothing.
            Game1.GameWorld.GamePlayerAssociation.ActiveParty.Architects.Remove(who);
            // The architect is queued for removal from the loaded architects.
            Game1.LoadedArchitectsToRemove.Add(who);
        }

        /// <summary>
        /// The creature serves the caster: it thinks the world of it, drops its task, and joins
        /// the party the caster is in.
        /// </summary>
        private static void Enthrall(Architect a, Architect who)
        {
            // An opinion of 100 makes the creature think the world of the caster.
            who.SetOpinion(a, 100);
            // An empty task means the creature has dropped whatever it was doing.
            who.Task = "";
            Party party = Game1.GameWorld.GamePlayerAssociation.ActiveParty;
            // The creature joins only when the caster is in the active party, and it is never
            // added twice.
            if (party.Architects.Contains(a) && !party.Architects.Contains(who))
            {
                party.Architects.Add(who);
            }
        }

        /// <summary>
        /// Tells the party what the spell did; true.
        /// </summary>
        private static bool Spelled(Architect a, Entity t, string what)
        {
            // The caster and the target are both passed to the announcement along with the
            // message.
            a.AnnounceToParty(what, Color.MediumPurple, new List<Entity> { a, t });
            return true;
        }
    }
}
