using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    public static partial class CommandProcessor
    {
        /// <summary>
        /// The combat actions of categoryActions: attacks, throws, shoves, and the challenges and
        /// surrenders that the other side answers (MessageWorldEdit applies the answer).
        /// </summary>
        static partial void RegisterCombat()
        {
            Add("basic_attack", new() { "basic attack ~", "attack ~", "basic attack /p", "attack /p" }, new() { "architect" }, new() { "Whom do you attack?" }, BasicAttack);
            Add("attack_body_part_with_item", new() { "attack ~ with ~", "attack /p with ~", "hit ~ with ~", "strike ~ with ~" }, new() { "bodypart", "weapon" }, new() { "Which body part do you aim at?", "What do you strike with?" }, AttackBodyPartWithItem);
            Add("throw_item_at", new() { "throw ~ at ~", "throw ~ at /p" }, new() { "item", "architect" }, new() { "What do you throw?", "At whom?" }, ThrowItemAt);
            Add("shove", new() { "shove ~", "shove /p", "push ~", "push /p" }, new() { "architect" }, new() { "Whom do you shove?" }, Shove);
            Add("challenge", new() { "challenge ~", "challenge /p" }, new() { "architect" }, new() { "Whom do you challenge?" }, (e, s, u) => Answered(e, s, "challenge"));
            Add("demand_surrender", new() { "demand surrender ~", "demand surrender from ~", "demand surrender from /p", "demand that ~ surrender", "demand ~ surrender" }, new() { "architect" }, new() { "Whom do you demand surrender from?" }, (e, s, u) => Answered(e, s, "demand_surrender"));
            Add("surrender", new() { "surrender ~", "surrender to ~", "surrender to /p" }, new() { "architect" }, new() { "To whom do you surrender?" }, (e, s, u) => Answered(e, s, "surrender"));
        }

        /// <summary>
        /// Whether the other architect is alive and in the executor's room (or block, outside);
        /// says why not when it is not.
        /// </summary>
        private static bool IsWithinReach(Architect executor, Entity subject, out Architect other)
        {
            other = subject as Architect;
            string problem = other == null ? $"{Game1.Capitalize(subject.ReferredToNames.FirstOrDefault() ?? "that")} is not someone."
                : other == executor ? "You cannot do that to yourself."
                : !other.IsAlive ? $"{Game1.Capitalize(other.ReferredToNames[0])} is dead."
                : other.Block != executor.Block || other.Room != executor.Room ? $"{Game1.Capitalize(other.ReferredToNames[0])} is not here."
                : null;
            if (problem != null)
            {
                Game1.MakeObservation(problem, Color.Yellow, new EntityList<Entity>());
            }
            return problem == null;
        }

        /// <summary>
        /// Strikes the most exposed body part of the target with the weapon at hand.
        /// </summary>
        private static bool BasicAttack(Architect executor, List<Entity> subjects, string userInput)
        {
            if (!IsWithinReach(executor, subjects[0], out Architect target))
            {
                return false;
            }
            Game1.Strike(executor, Game1.MostExposedPart(target), Game1.ReadyWeapon(executor));
            return true;
        }

        /// <summary>
        /// Strikes the chosen body part with a held object or one of the executor's own body parts.
        /// </summary>
        private static bool AttackBodyPartWithItem(Architect executor, List<Entity> subjects, string userInput)
        {
            Object part = subjects[0] as Object;
            Object weapon = subjects[1] as Object;
            if (part == null || !part.IsBodyPart || part.Creator is not Architect || !((Architect)part.Creator).BodyParts.Contains(part))
            {
                Game1.MakeObservation($"{Game1.Capitalize(subjects[0].ReferredToNames.FirstOrDefault() ?? "that")} is not a body part.", Color.Yellow, new EntityList<Entity>());
                return false;
            }
            if (!IsWithinReach(executor, part.Creator, out _))
            {
                return false;
            }
            if (weapon == null || (weapon != executor.MainHeldObject && weapon != executor.OffHeldObject && !executor.BodyParts.Contains(weapon)))
            {
                Game1.MakeObservation("You can only strike with what you hold or with your own body.", Color.Yellow, new EntityList<Entity>());
                return false;
            }
            Game1.Strike(executor, part, weapon);
            Game1.ProgressTutorial(30);
            return true;
        }

        /// <summary>
        /// Lets go of a carried item towards the target; it lands (or misses) when the world next
        /// moves on (HandleThrownObjects).
        /// </summary>
        private static bool ThrowItemAt(Architect executor, List<Entity> subjects, string userInput)
        {
            Object item = subjects[0] as Object;
            if (item == null || !(executor.Inventory.Contains(item) || executor.MainHeldObject == item || executor.OffHeldObject == item))
            {
                Game1.MakeObservation("You can only throw what you carry or hold.", Color.Yellow, new EntityList<Entity>());
                return false;
            }
            if (!IsWithinReach(executor, subjects[1], out Architect target))
            {
                return false;
            }
            executor.Inventory.Remove(item);
            if (executor.MainHeldObject == item)
            {
                executor.MainHeldObject = null;
            }
            if (executor.OffHeldObject == item)
            {
                executor.OffHeldObject = null;
            }
            item.Room = executor.Room;
            item.Block = executor.Block;
            (executor.Room != null ? executor.Room.Objects : executor.Block.Objects).Add(item);
            item.AirborneTarget = target;
            item.Thrower = executor;
            Game1.SFX.Add(Game1.Throw);
            executor.ChangeXP("throwing", Game1.r.Next(1, 4));
            executor.CooldownCycles += (int)Math.Round(20 * executor.Speed);
            executor.AnnounceToParty($"{Game1.Capitalize(executor.ReferredToNames[0])} throws the {item.ReferredToNames[0]} at {target.ReferredToNames[0]}!", Color.LightBlue, new List<Entity> { executor, item, target });
            return true;
        }

        /// <summary>
        /// Pushes the target a step away and off balance (destabilized, its reactions are weaker
        /// for a while); it thinks less of the executor for it.
        /// </summary>
        private static bool Shove(Architect executor, List<Entity> subjects, string userInput)
        {
            if (!IsWithinReach(executor, subjects[0], out Architect target))
            {
                return false;
            }
            SetDistance(executor, target, Math.Min(5, target.GetDistance(executor) + 1));
            target.DestabilizedCycles += executor.Strength * 2;
            target.ChangeOpinion(executor, -10);
            target.CombatCycles = executor.CombatCycles = 50;
            executor.CooldownCycles += (int)Math.Round(10 * executor.Speed);
            executor.AnnounceToParty($"{Game1.Capitalize(executor.ReferredToNames[0])} shoves {target.ReferredToNames[0]} off balance!", Color.LightBlue, new List<Entity> { executor, target });
            return true;
        }

        /// <summary>
        /// Puts a challenge, a demand to surrender or a surrender to the target, who answers (which
        /// takes a second); the answer is shown and its effects applied by MessageWorldEdit.
        /// </summary>
        private static bool Answered(Architect executor, List<Entity> subjects, string messageID)
        {
            if (!IsWithinReach(executor, subjects[0], out Architect target))
            {
                return false;
            }
            string reply = Game1.CombatReply(executor, target, messageID);
            target.AnnounceToParty($"{Game1.Capitalize(target.ReferredToNames[0])}: \"{reply}\"", Color.LightGreen, new List<Entity> { target });
            Game1.MessageWorldEdit(executor, target, messageID, new EntityList<Entity> { target }, reply, new EntityList<Location>(), new EntityList<Architect>());
            executor.CooldownCycles += 10;
            return true;
        }
    }
}
