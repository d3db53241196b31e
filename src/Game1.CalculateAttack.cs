/*
 * Resolves one attack by an Architect against an object or body part, from limb exposure and skill
 * lookup through the defender's reaction to damage, cooldown and messages. The method first
 * charges the attacker's limbs with exposure and picks a proficiency value. When the target is a
 * body part owned by an Architect, it then records history, chooses and rolls a defensive
 * reaction, and may drop a star on a nearby foe. Damage goes through the local function
 * CalculatePowerButAlsoDoAttack, which reads the enclosing proficiencyModifier and
 * TargetArchitect, so both must be set before it runs. Messages gather in one list and reach the
 * attacker's party only after everything else is done.
 */
using System.Drawing;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Color = Microsoft.Xna.Framework.Color;
using System.Net.Mime;
using Microsoft.Xna.Framework.Content;
using System.Threading.Tasks;
using System;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using System.IO.Compression;
using System.Net.Sockets;
using Button = Microsoft.Xna.Framework.Input.Buttons;
using Point = Microsoft.Xna.Framework.Point;
using Timer = System.Timers.Timer;
using Newtonsoft.Json;
using SoundEffect = Microsoft.Xna.Framework.Audio.SoundEffect;
using System.Runtime.CompilerServices;
using Humanizer;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// verb names the attack in the message and is passed on to TakeDamageFromObject.
        /// DefenderAction is either "decideforme", which draws a reaction at random, or one of the
        /// case labels of the reaction switch below; any other string leaves the hit unopposed.
        /// </summary>
        public static void CalculateAttack(string verb, Architect attacker, Object target, string DefenderAction, Object weapon)
        {
            // An attack without a weapon is made with the bare main hand.
            weapon ??= attacker.MainInteractionAppendage;
            // Reports whether any member of the player's active party is where w is: the same room
            // when w is in one, otherwise the same block. It gates the attack message and the
            // whole defender reaction further down.
            bool IsPlayerPartyNearby(Architect w)
            {
                foreach (Architect tw in GameWorld.GamePlayerAssociation.ActiveParty.Architects)
                {
                    // && binds tighter than ||, so this reads as (same non-null room) or (w has no
                    // room and the blocks match). When w is in a room, a party member in a
                    // different room of the same block does not count.
                    if (w.Room != null && w.Room == tw.Room || (w.Room == null && w.Block == tw.Block))
                    {
                        return true;
                    }
                }
                // An empty party gives false.
                return false;
            }

            // Cycle is converted to a month of 1 to 12, rounded toward zero like the year. A
            // Cycle of 48384000 gives 48384000 / 24192000 = 2, then 2 % 12 + 1 = 3.
            int month = (int)Math.Round(GameWorld.Cycle / 24192000d, MidpointRounding.ToZero) % 12 + 1;
            // Year is truncated the same way, so it stays 0 until one full CyclesPerYear has
            // passed.
            int year = (int)Math.Round(GameWorld.Cycle / WorldGenerator.CyclesPerYear, MidpointRounding.ToZero);            
            // Written as "(month/year)"; a Cycle of 48384000 in the first year reads "(3/0)". The
            // string starts the history event text, so it takes part in the duplicate check there,
            // and the same pair fighting in a later month counts as a new event.
            string dateString = "(" + month.ToString() + "/" + year.ToString() + ")";

            // Messages from every step, including those returned by TakeDamageFromObject, are kept
            // here in order and sent to the party only at the very end, so nothing is announced
            // halfway through.
            List<TextStorage> announcements = new List<TextStorage>();            

            // When a party member's body part is attacked, that member's search is cancelled. The
            // cast relies on target.Creator being an Architect whenever it is in the party list.
            if (target.IsBodyPart && target.Creator != null && GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(target.Creator))
            {
                ((Architect)target.Creator).CancelSearch();
            }

            // Null is only possible here when the attacker also has no main interaction appendage;
            // then no exposure is applied.
            if (weapon != null)
            {
                // Striking with a body part exposes that part itself by 25 - Dexterity, so
                // Dexterity 10 adds 15. The branches are tested in this order, so a body part
                // never reaches the held-weapon cases.
                if (attacker.BodyParts.Contains(weapon))
                {
                    weapon.UpdateExposure(25 - attacker.Dexterity);
                }
                else if (weapon != null && weapon.IsTwoHanded && ((attacker.MainHeldObject == weapon && attacker.OffHeldObject == null) || (attacker.OffHeldObject == weapon && attacker.MainHeldObject == null)))
                {
                    // A two-handed weapon held with the other hand empty exposes both hands and
                    // both arms, each by half the one-handed amount. Any limb the attacker lacks
                    // is skipped.
                    Object leftHand = attacker.FindBodyPart("left hand");
                    Object leftArm = attacker.FindBodyPart("left arm");
                    Object rightHand = attacker.FindBodyPart("right hand");
                    Object rightArm = attacker.FindBodyPart("right arm");
                    // Integer division truncates: Dexterity 10 gives (25 - 10) / 2 = 7, not 7.5.
                    int exposure = (25 - attacker.Dexterity) / 2;

                    if (leftHand != null)
                    {
                        leftHand.UpdateExposure(exposure);
                    }
                    if (leftArm != null)
                    {
                        leftArm.UpdateExposure(exposure);
                    }
                    if (rightHand != null)
                    {
                        rightHand.UpdateExposure(exposure);
                    }
                    if (rightArm != null)
                    {
                        rightArm.UpdateExposure(exposure);
                    }
                }
                else if (attacker.OffHeldObject == weapon)
                {
                    // A one-handed weapon, or a two-handed one whose other hand also holds
                    // something, exposes only its own side: the off-hand slot maps to the left
                    // hand and arm at the full 25 - Dexterity.
                    Object leftHand = attacker.FindBodyPart("left hand");
                    Object leftArm = attacker.FindBodyPart("left arm");

                    if (leftHand != null)
                    {
                        leftHand.UpdateExposure(25 - attacker.Dexterity);
                    }
                    if (leftArm != null)
                    {
                        leftArm.UpdateExposure(25 - attacker.Dexterity);
                    }
                }
                else if (attacker.MainHeldObject == weapon)
                {
                    // The main-hand slot maps to the right hand and arm. A weapon that is neither
                    // a body part nor in either slot gets no exposure at all.
                    Object rightHand = attacker.FindBodyPart("right hand");
                    Object rightArm = attacker.FindBodyPart("right arm");

                    if (rightHand != null)
                    {
                        rightHand.UpdateExposure(25 - attacker.Dexterity);
                    }
                    if (rightArm != null)
                    {
                        rightArm.UpdateExposure(25 - attacker.Dexterity);
                    }
                }
            }

            // Feeds both the damage formula and the defender's chance calculation; the redirect
            // case borrows it for a moment.
            int proficiencyModifier;

            // The full proficiency and 1 to 3 XP (Next's upper bound is exclusive) are only given
            // when a real weapon hits a body part still attached to a living creator. The XP is
            // granted here, before any dodge roll, so a dodged swing still trains the skill.
            // Damage types outside the four named ones use bashing proficiency and earn no XP.
            if (weapon != null && weapon.IsWeapon && target.IsBodyPart && target.Creator != null && ((Architect)target.Creator).BodyParts.Contains(target) && ((Architect)target.Creator).IsAlive)
            {
                switch (weapon.DamageType)
                {
                    case "slashing":
                        proficiencyModifier = attacker.GetProficiency("slashing");
                        attacker.ChangeXP("slashing", r.Next(1, 4));
                        break;
                    case "piercing":
                        proficiencyModifier = attacker.GetProficiency("piercing");
                        attacker.ChangeXP("piercing", r.Next(1, 4));
                        break;
                    case "bashing":
                        proficiencyModifier = attacker.GetProficiency("bashing");
                        attacker.ChangeXP("bashing", r.Next(1, 4));
                        break;
                    case "thrashing":
                        proficiencyModifier = attacker.GetProficiency("thrashing");
                        attacker.ChangeXP("thrashing", r.Next(1, 4));
                        break;
                    default:
                        proficiencyModifier = attacker.GetProficiency("bashing");
                        break;
                }
            }
            else
            {
                // Every other case, including attacks on plain objects or with body parts, uses
                // half the bashing proficiency. The division is between integers before the cast,
                // so 7 gives 3 and the rounding has nothing left to do.
                proficiencyModifier = (int)Math.Round((double)(attacker.GetProficiency("bashing") / 2), 0, MidpointRounding.ToNegativeInfinity);
            }

            // These three locals are shared. The reaction switch writes the first two, and
            // TargetArchitect, set below, is read by CalculatePowerButAlsoDoAttack to choose
            // between the full combat branch and the plain damage branch.
            bool isAttackDodged = false;
            string dodgeMessage = "";
            Architect TargetArchitect = null;

            // Computes damage for one hit and applies it through TakeDamageFromObject, adding
            // every message to the given list. Its parameters share names with enclosing locals
            // and every call passes the outer attacker, weapon and target, while
            // proficiencyModifier, verb and TargetArchitect come from the enclosing method. Each
            // call spends divine might and protection charges on its own, so a double strike uses
            // two.
            void CalculatePowerButAlsoDoAttack(Architect attacker, Object attackingWith, Object targetObject, List<TextStorage> announcements)
            {
                // Divine might adds a flat 1 to the rounded damage and spends one charge per call.
                // The charge is spent before the protection check, so it is used up even when the
                // target's protection then cancels the hit.
                int divineMightBoost = attacker.DivineMight > 0 ? 1 : 0;

                if (attacker.DivineMight > 0)
                {
                    attacker.DivineMight--;
                    announcements.Add(new TextStorage("The divine have intervened! The attack is empowered with brilliant energy!", Color.Aquamarine, new EntityList<Entity>()));

                    if (attacker.DivineMight == 0)
                    {
                        announcements.Add(new TextStorage("The divine might has worn off!", Color.Aquamarine, new EntityList<Entity>()));
                    }
                }

                // Each attack on a protected target uses one charge of divine protection, and the
                // attack does no damage.
                if (TargetArchitect != null && TargetArchitect.DivineProtection > 0)
                {
                    // Returning here skips imbuements, damage and every special strike, so ready
                    // flags such as DropKickReady stay set for the next attack.
                    TargetArchitect.DivineProtection--;
                    announcements.Add(new TextStorage($"The divine have intervened! The attack is avoided by {TargetArchitect.ReferredToNames[0]}'s divine protection. It wears thin, though...", Color.Aquamarine, new EntityList<Entity>()));

                    if (TargetArchitect.DivineProtection == 0)
                    {
                        announcements.Add(new TextStorage("The divine protection has worn off!", Color.Aquamarine, new EntityList<Entity>()));
                    }
                    return;
                }

                if (TargetArchitect != null)
                {
                    // Every active on-damage trigger of the defender fires before the amount is
                    // computed, once for each call that gets past protection.
                    foreach (Imbuement imbue in TargetArchitect.AllImbuements)
                    {
                        if (imbue.IsTrigger == true && imbue.ConditionOrTrigger == "ondamage" && imbue.IsActive == true)
                        {
                            TargetArchitect.ActivatePower((imbue.BuffOrResult));
                        }
                    }

                    double BaseAmount = 1f;
                    double StrengthAmount = 0.08 * attacker.Strength;
                    double WeaponAmount = (proficiencyModifier) * attacker.ExtraAttackPowerPercentage;
                    // Damage is (1 + 0.08 * Strength) * proficiency * ExtraAttackPowerPercentage
                    // plus the divine boost, rounded by Math.Round's default to-even rule.
                    // Strength 10, proficiency 5 and a multiplier of 1 give 1.8 * 5 = 9, or 10
                    // with divine might; a proficiency of 0 leaves only the boost, 0 or 1.
                    int amount = (int)Math.Round((BaseAmount + StrengthAmount) * WeaponAmount + divineMightBoost);

                    // Body-part strikes by an attacker at Path of Body level 4 or higher add 3
                    // before the dropkick multiplier below.
                    if (attacker.PathOfBodyLevel >= 4 && attacker.BodyParts.Contains(attackingWith))
                    {
                        amount += 3;
                    }
                    // A readied dropkick within 30 cycles of the attacker's last jump triples the
                    // whole amount, bonus included: 10 + 3 becomes 39. The jump reaction below
                    // resets CyclesSinceJump to 0, which opens this window. The flag is only
                    // cleared when the limb is a leg or foot, so a hand strike keeps it ready.
                    if (attacker.DropKickReady == true && attacker.CyclesSinceJump <= 30)
                    {
                        if (attackingWith.Type.EndsWith("foot") || attackingWith.Type.EndsWith("leg"))
                        {
                            announcements.Add(new TextStorage("The attack is a devastating dropkick!", Color.Red, new EntityList<Entity>()));
                            amount = amount * 3;
                            attacker.DropKickReady = false;
                        }
                    }
                    // A severing strike adds 6 Bleeding to the target's Creator and is used up on
                    // any hit that passes the Creator and Owner checks, whatever the weapon.
                    if (attacker.SeveringStrikeReady == true && targetObject.Creator != null && targetObject.Owner is Architect)
                    {
                        announcements.Add(new TextStorage("The attack severs many critical veins!", Color.Red, new EntityList<Entity>()));
                        ((Architect)targetObject.Creator).Bleeding += 6;
                        attacker.SeveringStrikeReady = false;
                    }

                    if (attacker.PathOfBodyLevel >= 6 && attacker.BodyParts.Contains(attackingWith))
                    {
                        // Next(40, 80) gives 40 to 79 extra RadiantCycles on the target's owner
                        // for each body-part hit at Path of Body level 6 or higher.
                        int radiantIncrease = r.Next(40, 80);
                        ((Architect)targetObject.Owner).RadiantCycles += radiantIncrease;
                        announcements.Add(new TextStorage(attacker.ReferredToNames[0] + " channels a radiant energy into their strike, reducing the target's speed!", Color.Aquamarine, new EntityList<Entity>() { attacker }));
                        attacker.TryComment("usebody", 15);
                    }

                    // Damage is applied here, after all modifiers; the body slam and leg sweep
                    // effects below come afterwards and do not change the amount.
                    announcements.AddRange(targetObject.TakeDamageFromObject(attackingWith, amount, attacker, verb));
                    // Hitting a shock mine calls Shock on the attacker twice, after the damage in
                    // this branch.
                    if (targetObject.Type == "shock mine")
                    {
                        attacker.Shock(targetObject);
                        attacker.Shock(targetObject);
                    }
                    // A torso strike with body slam ready destabilizes the target's owner for half
                    // the attacker's Energy and drains 5 to 9 of the target's Energy.
                    if (attackingWith.Type == "torso" && attacker.BodySlamReady == true)
                    {
                        attacker.BodySlamReady = false;
                        announcements.Add(new TextStorage("The attack is a destabilizing body slam!", Color.Red, new EntityList<Entity>()));
                        ((Architect)targetObject.Owner).DestabilizedCycles += (int)Math.Round(attacker.Energy / 2);
                        ((Architect)targetObject.Owner).Energy -= r.Next(5, 10);
                    }
                    else if (attackingWith.Type.EndsWith("leg") || attackingWith.Type.EndsWith("foot"))
                    {
                        // Only reached when the strike is not a readied body slam. A leg or foot
                        // strike with leg sweep ready destabilizes the target for half the
                        // attacker's Energy and adds 30 ReactionBoostCycles to the target.
                        if (attacker.LegSweepReady == true)
                        {
                            attacker.LegSweepReady = false;
                            announcements.Add(new TextStorage("The attack is a swift leg sweep!", Color.Red, new EntityList<Entity>()));
                            ((Architect)targetObject.Owner).DestabilizedCycles += (int)Math.Round(attacker.Energy / 2);
                            ((Architect)targetObject.Owner).ReactionBoostCycles += 30;
                        }
                    }

                    // A defender with the lightning invocation costs the attacker 4 Energy on
                    // every hit that gets past protection, so a double strike costs 8.
                    if (TargetArchitect.Invocations.Contains("lightning"))
                    {
                        announcements.Add(new TextStorage("Lightning arcs towards " + attacker.ReferredToNames[0] + "!", Color.DarkGoldenrod, new EntityList<Entity> { attacker }));
                        attacker.Energy -= 4;
                    }
                }
                else
                {
                    // Targets that are not body parts of an Architect take the same base formula
                    // without imbuements, path bonuses or special strikes. Here the shock mine's
                    // Shock runs before the damage rather than after.
                    double BaseAmount = 1f;
                    double StrengthAmount = 0.08 * attacker.Strength;
                    double WeaponAmount = (proficiencyModifier) * attacker.ExtraAttackPowerPercentage;
                    int amount = (int)Math.Round((BaseAmount + StrengthAmount) * WeaponAmount + divineMightBoost);
                    if (targetObject.Type == "shock mine")
                    {
                        attacker.Shock(targetObject);
                        attacker.Shock(targetObject);
                    }
                    announcements.AddRange(targetObject.TakeDamageFromObject(attackingWith, amount, attacker, verb));
                }
            }

            // TargetArchitect is only set for body parts whose Owner is an Architect, and that
            // choice sends the rest of the method down the reaction path or the plain damage path.
            // The defender becomes Focused and gets 100 combat cycles.
            if (target.Owner != null && target.IsBodyPart && target.Owner is Architect)
            {
                TargetArchitect = (Architect)target.Owner;
                ((Architect)target.Owner).Focused = true;
                ((Architect)target.Owner).CombatCycles = 100;
            }

            // Every attack breaks the attacker's invisibility, whether or not it lands.
            attacker.RuinInvisibility();
            if (TargetArchitect != null)
            {
                if (GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(TargetArchitect) == false)
                {
                    // Only defenders outside the player's party lose 75 opinion of the attacker;
                    // party members keep theirs.
                    TargetArchitect.ChangeOpinion(attacker, -75);
                }

                // The event text names both sides after the current month and year.
                string eventString = $"{dateString} {attacker.Name} attacked {TargetArchitect.Name}.";
                Event newEvent = new Event(eventString, TargetArchitect.Location.Region, new EntityList<Entity>(), "");
                bool repeated = true;

                // Only the last ten entries are scanned: with 25 events, indexes 15 to 24.
                // repeated stays true only when none of them has the same text, and only then is
                // the event stored, so repeated blows between the same pair in one month are
                // recorded once unless ten other events come between them.
                for (int i = Math.Max(0, GameWorld.HistoricalEvents.Count - 10); i < GameWorld.HistoricalEvents.Count; i++)
                {
                    if (GameWorld.HistoricalEvents[i].EventData == eventString)
                    {
                        repeated = false;
                        break;
                    }
                }

                if (repeated)
                {
                    GameWorld.HistoricalEvents.Add(newEvent);
                }
            }

            // A defender busy with a task outside OffensiveTasks drops it: its remaining cycles go
            // to 0 and the task becomes empty.
            if (TargetArchitect != null && !OffensiveTasks.Contains(TargetArchitect.Task))
            {
                TargetArchitect.CyclesLeftInTask = 0;
                TargetArchitect.Task = "";
            }

            if (target != null && TargetArchitect != null)
            {
                // The attacker gets 50 combat cycles, half the 100 given to the defender above.
                attacker.CombatCycles = 50;
                TargetArchitect.TimeSinceAttacked = 0;

                Object rightWeapon = null;
                Object leftWeapon = null;

                // Decides what the defender fights back with. leftWeapon is only set when both
                // held objects are weapons; rightWeapon takes the main-hand weapon or, failing
                // that, the off-hand one. The next check repeats the main-hand assignment, so a
                // weapon in both hands gives the same result.
                if (TargetArchitect.MainHeldObject != null && TargetArchitect.MainHeldObject.IsWeapon == true && TargetArchitect.OffHeldObject != null && TargetArchitect.OffHeldObject.IsWeapon == true)
                {
                    rightWeapon = TargetArchitect.MainHeldObject;
                    leftWeapon = TargetArchitect.OffHeldObject;
                }

                if (TargetArchitect.MainHeldObject != null && TargetArchitect.MainHeldObject.IsWeapon == true)
                {
                    rightWeapon = TargetArchitect.MainHeldObject;
                }
                else if (TargetArchitect.OffHeldObject != null && TargetArchitect.OffHeldObject.IsWeapon == true)
                {
                    rightWeapon = TargetArchitect.OffHeldObject;
                }

                Object rightPart = TargetArchitect.MainInteractionAppendage;
                Object leftPart = TargetArchitect.OffInteractionAppendage;

                // With no held weapon, each side falls back to that side's interaction appendage,
                // and with no appendage to a random body part, so both sides hold some object
                // whenever the defender has body parts.
                if (rightWeapon == null)
                {
                    rightWeapon = rightPart;
                    if (rightPart == null)
                    {
                        rightWeapon = TargetArchitect.BodyParts[r.Next(TargetArchitect.BodyParts.Count())];
                    }
                }
                if (leftWeapon == null)
                {
                    leftWeapon = leftPart;
                    if (leftPart == null)
                    {
                        leftWeapon = TargetArchitect.BodyParts[r.Next(TargetArchitect.BodyParts.Count())];
                    }
                }

                // Ducking cannot avoid attacks on these lower body parts, and jumping cannot avoid
                // attacks on these upper ones; the match is on the exact Type string.
                List<string> lowerBodyParts = new List<string>() { "left lower leg", "right lower leg", "left upper leg", "right upper leg", "left foot", "right foot" };
                List<string> upperBodyParts = new List<string>() { "head", "neck", "torso" };

                // With "decideforme", a defender who has tutorial sickness, is dead, unconscious
                // or held simply takes the hit. Otherwise one action is drawn uniformly from
                // sustain, duck, jump and roll plus whichever of block, disarm and parry apply.
                // Redirect is never in the pool, so it only happens when passed in explicitly.
                if (DefenderAction == "decideforme")
                {
                    List<string> possibleActions = new List<string>() { "sustain", "duck", "jump", "roll" };

                    if (TargetArchitect.TutorialSickness || TargetArchitect.IsAlive == false || TargetArchitect.UnconsciousCycles > 0 || TargetArchitect.HoldCycles > 0)
                    {
                        DefenderAction = "sustain";
                    }
                    else
                    {
                        // Block is offered when either side's object is a shield.
                        if (rightWeapon != null && rightWeapon.Type == "shield" || leftWeapon != null && leftWeapon.Type == "shield")
                        {
                            possibleActions.Add("block");
                        }
                        // Disarm is offered when either side's object has a Type ending in "
                        // hand". Example: a sword in the main hand and an empty off hand whose
                        // appendage is "left hand" give sustain, duck, jump, roll, disarm and
                        // parry, each a 1 in 6 draw.
                        if (rightWeapon == null || rightWeapon.Type.EndsWith(" hand") || leftWeapon == null || leftWeapon.Type.EndsWith(" hand"))
                        {
                            possibleActions.Add("disarm");
                        }
                        if (rightWeapon != null && rightWeapon.IsWeapon || leftWeapon != null && leftWeapon.IsWeapon)
                        {
                            possibleActions.Add("parry");
                        }
                        DefenderAction = possibleActions[r.Next(possibleActions.Count())];
                    }
                }

                (int successChance, int parryChance, int blockChance, int duckChance, int jumpChance, int rollChance, int disarmChance, int redirectChance) = TargetArchitect.CalculateSuccessChances(new Attack(verb, attacker, target, weapon), GameWorld.ReactionModifierInt, attacker, proficiencyModifier);
                // Abjuration works once per district: it sets every defensive chance to 100 for
                // this attack and flags the defender. The chosen action is unchanged, so a
                // sustaining defender still takes the hit, and with rolls of 0 to 100 a chance of
                // 100 wins on 100 of the 101 values.
                if (TargetArchitect.AbjuredThisDistrict == false && TargetArchitect.Invocations.Contains("abjuration"))
                {
                    (successChance, parryChance, blockChance, duckChance, jumpChance, rollChance, disarmChance, redirectChance) = (0, 100, 100, 100, 100, 100, 100, 100);
                    TargetArchitect.AbjuredThisDistrict = true;
                    announcements.Add(new TextStorage("A divine abjuration occurs!", Color.White, new EntityList<Entity>()));
                }

                // Path of Stars level 2 or higher drops one star per attack; starsFalling is 0 or
                // 1, so the loop runs at most once.
                int starsFalling = 0;
                if (attacker.PathOfStarsLevel >= 2)
                {
                    starsFalling = 1;
                    announcements.Add(new TextStorage("A star falls from the heavens!", Color.Goldenrod, new EntityList<Entity>()));
                    attacker.TryComment("usestars", 10);

                }

                for (int i = 0; i < starsFalling; i++)
                {
                    // Candidates are architects in the attacker's room, or block when outside,
                    // whose task is killtarget or disabletarget and who are on the defender's side
                    // of the party line. The last part of the condition needs attacker and
                    // defender on opposite sides, so a fight between two party members, or two
                    // non-party architects, finds no candidates here.
                    EntityList<Architect> potentialTargets = new EntityList<Architect>();

                    if (attacker.Room != null)
                    {
                        foreach (Architect w in attacker.Room.Architects)
                        {
                            if ((w.Task == "killtarget" || w.Task == "disabletarget") && GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(w) == GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(TargetArchitect) && ((GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(attacker) && GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(TargetArchitect) == false) || (GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(attacker) == false &&
                            GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(TargetArchitect))))
                            {
                                potentialTargets.Add(w);
                            }
                        }
                    }
                    else
                    {
                        // Same filter as above for an attacker who is not in a room.
                        foreach (Architect w in attacker.Block.Architects)
                        {
                            if ((w.Task == "killtarget" || w.Task == "disabletarget") && GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(w) == GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(TargetArchitect) && ((GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(attacker) && GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(TargetArchitect) == false) || (GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(attacker) == false &&
                            GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(TargetArchitect))))
                            {
                                potentialTargets.Add(w);
                            }
                        }
                    }

                    Architect starTarget = null;

                    // The defender is always added, so the list is never empty and starTarget is
                    // never null. When anyone else qualifies, the defender is removed again and
                    // one of the others is picked at random: with two such allies of the defender
                    // each has a 1 in 2 chance and the defender is spared.
                    if (potentialTargets.Contains(TargetArchitect) == false)
                    {
                        potentialTargets.Add(TargetArchitect);
                    }

                    if (potentialTargets.Count() > 1)
                    {
                        if (potentialTargets.Contains(TargetArchitect))
                        {
                            potentialTargets.Remove(TargetArchitect);
                        }
                        starTarget = potentialTargets[r.Next(potentialTargets.Count())];
                    }
                    else if (potentialTargets.Count() == 1)
                    {
                        starTarget = potentialTargets[0];
                    }

                    // The star is a new object made of the world's Energy material, with the
                    // attacker as Thrower and starTarget as AirborneTarget, placed in the star
                    // target's room or, outside, its block.
                    Object fallingStar = new Object(null, "star", new EntityList<Material>() { GameWorld.Energy }, attacker);

                    // The star sound is queued every time, unlike the swing and reaction sounds,
                    // which need a party member involved.
                    SFX.Add(StarStrike);

                    fallingStar.AirborneTarget = starTarget;
                    fallingStar.Thrower = attacker;

                    if (starTarget.Room != null)
                    {
                        starTarget.Room.Objects.Add(fallingStar);
                    }
                    else
                    {
                        starTarget.Block.Objects.Add(fallingStar);
                    }
                }

                if (target != null)
                {
                    // The message and the whole reaction switch only run when the architect at
                    // ArchitectIndex in LoadedArchitects shares the attacker's room or block and a
                    // party member is nearby. Otherwise no reaction is tried, isAttackDodged stays
                    // false and the hit goes straight to damage.
                    if (attacker.Room != null && attacker.Room.Architects.Contains(LoadedArchitects[ArchitectIndex]) || attacker.Block != null && attacker.Block.Architects.Contains(LoadedArchitects[ArchitectIndex]))
                    {
                        if (IsPlayerPartyNearby(attacker))
                        {
                            string conjugatedVerb;

                            // Verbs ending in e, or in this list, take "s" and all others "es":
                            // "slice" gives "slices", "stab" gives "stabs", "punch" gives
                            // "punches".
                            if (verb.EndsWith("e") || new List<string>() { "whip", "hack", "whack", "cut", "bludgeon", "club", "kick", "headbutt", "slap", "jab", "stab", "attack" }.Contains(verb))
                            {
                                conjugatedVerb = verb + "s";
                            }
                            else
                            {
                                conjugatedVerb = verb + "es";
                            }

                            // weapon here may be a body part; it is named by its first
                            // ReferredToNames entry.
                            string message = $"{attacker.ReferredToNames[0]} {conjugatedVerb} {target.ReferredToNames[0]} with {weapon.ReferredToNames[0]}!";

                            announcements.Add(new TextStorage(message, Color.LightBlue, new EntityList<Entity>() { attacker, weapon }));

                            bool shouldPlaySound = false;

                            // shouldPlaySound also gates each reaction's sound below, so reaction
                            // sounds only play when the attacker or defender is in the party.
                            if (GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(attacker) || GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(TargetArchitect))
                            {
                                shouldPlaySound = true;
                                SFX.Add((new SoundEffect[] { Swing, Swing2, Swing3 })[r.Next(3)]);
                            }

                            // An invisible defender avoids the hit outright and makes no reaction
                            // roll; the chosen action is ignored.
                            if (TargetArchitect != null && TargetArchitect.InvisibleCheck)
                            {
                                isAttackDodged = true;
                                dodgeMessage = "The attack slices through a shadow of " + TargetArchitect.ReferredToNames[0] + "'s past self!";
                            }
                            else
                            {
                                // Each case sets dodgeMessage and, on success, isAttackDodged,
                                // except disarm, which never dodges. "sustain" and any unknown
                                // action leave both unchanged.
                                switch (DefenderAction)
                                {
                                    case "sustain":
                                        break;
                                    case "parry":

                                        // Parry uses the right-side object if it is a weapon, else
                                        // the left; a defender holding neither gets only the
                                        // inability message and no roll.
                                        Object parriedWeapon = null;
                                        if (rightWeapon != null && rightWeapon.IsWeapon == true)
                                        {
                                            parriedWeapon = rightWeapon;
                                        }
                                        else if (leftWeapon != null && leftWeapon.IsWeapon == true)
                                        {
                                            parriedWeapon = leftWeapon;
                                        }
                                        if (parriedWeapon != null)
                                        {
                                            // Parrying exposes the defender's limbs before the
                                            // roll, so a failed parry still costs exposure: 15 -
                                            // Dexterity for the hand and 10 - Dexterity for the
                                            // arm.
                                            bool parriedWeaponMainHand = TargetArchitect.MainHeldObject == parriedWeapon;
                                            bool parriedWeaponOffHand = TargetArchitect.OffHeldObject == parriedWeapon;
                                            bool isParriedWeaponTwoHanded = parriedWeapon != null && parriedWeapon.IsTwoHanded;
                                            bool isParriedWeaponHeldCorrectly = (parriedWeaponMainHand && TargetArchitect.OffHeldObject == null) || (parriedWeaponOffHand && TargetArchitect.MainHeldObject == null);
                                            int mainhandAppendageExposure = 15 - TargetArchitect.Dexterity;
                                            int offhandAppendageExposure = 10 - TargetArchitect.Dexterity;

                                            // A two-handed weapon held with the other hand free
                                            // halves both values on both sides; Dexterity 5 gives
                                            // hands 10 / 2 = 5 and arms 5 / 2 = 2.
                                            if (isParriedWeaponTwoHanded && isParriedWeaponHeldCorrectly)
                                            {
                                                Object rightHand = TargetArchitect.FindBodyPart("right hand");
                                                Object rightArm = TargetArchitect.FindBodyPart("right arm");
                                                Object leftHand = TargetArchitect.FindBodyPart("left hand");
                                                Object leftArm = TargetArchitect.FindBodyPart("left arm");

                                                int handExposure = mainhandAppendageExposure / 2;
                                                int armExposure = offhandAppendageExposure / 2;

                                                if (rightHand != null)
                                                {
                                                    rightHand.UpdateExposure(handExposure);
                                                }

                                                if (rightArm != null)
                                                {
                                                    rightArm.UpdateExposure(armExposure);
                                                }

                                                if (leftHand != null)
                                                {
                                                    leftHand.UpdateExposure(handExposure);
                                                }

                                                if (leftArm != null)
                                                {
                                                    leftArm.UpdateExposure(armExposure);
                                                }
                                            }
                                            else
                                            {
                                                // Otherwise only the holding side is exposed. Its
                                                // arm is found by replacing "hand" with "arm" in the
                                                // appendage Type, so "left hand" maps to "left arm".
                                                // A parried weapon in neither slot gives null and
                                                // skips the exposure.
                                                string heldAppendageType = parriedWeaponMainHand ? TargetArchitect.MainInteractionAppendage.Type : parriedWeaponOffHand ? TargetArchitect.OffInteractionAppendage.Type : null;

                                                if (string.IsNullOrEmpty(heldAppendageType) == false)
                                                {
                                                    Object heldAppendage = TargetArchitect.FindBodyPart(heldAppendageType);
                                                    Object heldArm = TargetArchitect.FindBodyPart(heldAppendageType.Replace("hand", "arm"));

                                                    if (heldAppendage != null)
                                                    {
                                                        heldAppendage.UpdateExposure(mainhandAppendageExposure);
                                                    }

                                                    if (heldArm != null)
                                                    {
                                                        heldArm.UpdateExposure(offhandAppendageExposure);
                                                    }
                                                }
                                            }

                                            switch (parriedWeapon.DamageType)
                                            {
                                                case "slashing":
                                                    int parrySlashProficiency = TargetArchitect.GetProficiency("slashing");
                                                    break;
                                                case "piercing":
                                                    int parryPierceProficiency = TargetArchitect.GetProficiency("piercing");
                                                    break;
                                                case "bashing":
                                                    int parryBashProficiency = TargetArchitect.GetProficiency("bashing");
                                                    break;
                                                case "thrashing":
                                                    int parryThrashProficiency = TargetArchitect.GetProficiency("thrashing");
                                                    break;
                                            }

                                            // Parry succeeds when the 0 to 100 roll is below
                                            // parryChance; a chance of 40 succeeds on rolls 0 to
                                            // 39. Success grants 1 to 3 parrying XP and fires the
                                            // defender's active on-parry triggers.
                                            int parryRoll = r.Next(0, 101);
                                            if (parryRoll < parryChance)
                                            {
                                                isAttackDodged = true;
                                                dodgeMessage = "The attack is parried by the " + parriedWeapon.ReferredToNames[0] + "!";
                                                if (shouldPlaySound)
                                                {
                                                    SFX.Add(Parry);
                                                }
                                                TargetArchitect.ChangeXP("parrying", r.Next(1, 4));
                                                foreach (Imbuement imbue in TargetArchitect.AllImbuements)
                                                {
                                                    if (imbue.IsTrigger == true && imbue.ConditionOrTrigger == "onparry" && imbue.IsActive == true)
                                                    {
                                                        TargetArchitect.ActivatePower((imbue.BuffOrResult));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // A failed attempt still sets a message, which is
                                                // announced, but the hit goes on to damage.
                                                dodgeMessage = "The attack is not parried by the " + parriedWeapon.ReferredToNames[0] + "!";
                                            }
                                        }
                                        else
                                        {
                                            dodgeMessage = TargetArchitect.ReferredToNames[0] + " was unable to parry the attack with their arsenal!";
                                        }
                                        break;
                                    case "block":
                                        // Blocking without a shield pays the 0.75 factor twice,
                                        // once on blockChance and again after the bonus of 4 per
                                        // blocking level. Example: blockChance 40 and blocking 5
                                        // give 40 + 20 = 60 with a shield; without one, (int)(40 *
                                        // .75) = 30, plus 20 is 50, then (int)(50 * .75) = 37. The
                                        // casts truncate.
                                        bool blockedWithShield = rightWeapon != null && rightWeapon.Type == "shield" || leftWeapon != null && leftWeapon.Type == "shield";
                                        int calculatedBlockChance = blockedWithShield ? blockChance : (int)(blockChance * .75);
                                        // A right-side shield is named first; without a shield the
                                        // message says "item".
                                        string blockWeapon = blockedWithShield ? (rightWeapon != null && rightWeapon.Type == "shield" ? rightWeapon.ReferredToNames[0] : leftWeapon.ReferredToNames[0]) : "item";
                                        int proficiencyBonus = TargetArchitect.GetProficiency("blocking") * 4;
                                        int calculatedTotalBlockChance = calculatedBlockChance + proficiencyBonus;
                                        if (blockedWithShield == false)
                                        {
                                            calculatedTotalBlockChance = (int)(calculatedTotalBlockChance * .75);
                                        }

                                        int blockRoll = r.Next(0, 101);
                                        if (blockRoll < calculatedTotalBlockChance)
                                        {
                                            isAttackDodged = true;
                                            dodgeMessage = "The attack was blocked by the " + blockWeapon + "!";
                                            if (shouldPlaySound)
                                            {
                                                SFX.Add(Block);
                                            }
                                            TargetArchitect.ChangeXP("blocking", r.Next(1, 4));
                                            foreach (Imbuement imbue in TargetArchitect.AllImbuements)
                                            {
                                                if (imbue.IsTrigger == true && imbue.ConditionOrTrigger == "onblock" && imbue.IsActive == true)
                                                {
                                                    TargetArchitect.ActivatePower((imbue.BuffOrResult));
                                                }
                                            }
                                            // A successful block leaves every other body part more
                                            // exposed by 15 - Dexterity / 2, where the division
                                            // happens first and truncates: Dexterity 7 gives 15 -
                                            // 3 = 12. The targeted part is left alone.
                                            foreach (Object target_Part in TargetArchitect.BodyParts)
                                            {
                                                if (target_Part != target)
                                                {
                                                    target_Part.UpdateExposure(15 - TargetArchitect.Dexterity / 2);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            dodgeMessage = "The attack was not blocked by the " + blockWeapon + "!";
                                        }
                                        break;
                                    case "duck":
                                        // Ducking needs a roll under duckChance and a target
                                        // outside the lower body list; a foot attack still draws
                                        // the roll but always fails.
                                        if (r.Next(0, 101) < duckChance && lowerBodyParts.Contains(target.Type) == false)
                                        {
                                            isAttackDodged = true;
                                            dodgeMessage = TargetArchitect.ReferredToNames[0] + " ducked under the attack!";
                                            TargetArchitect.ChangeXP("dodging", r.Next(1, 4));
                                            if (shouldPlaySound)
                                            {
                                                SFX.Add(Duck);
                                            }
                                            foreach (Imbuement imbue in TargetArchitect.AllImbuements)
                                            {
                                                if (imbue.IsTrigger == true && imbue.ConditionOrTrigger == "onduck" && imbue.IsActive == true)
                                                {
                                                    TargetArchitect.ActivatePower((imbue.BuffOrResult));
                                                }
                                            }

                                            // A successful duck lowers the upper body: head gains
                                            // 15 - Dexterity, neck 10 - Dexterity, torso 5 -
                                            // Dexterity, and each part whose Type ends in
                                            // "shoulder" 12 - Dexterity. A failed duck changes no
                                            // exposure.
                                            if (TargetArchitect.FindBodyPart("head") != null)
                                            {
                                                TargetArchitect.FindBodyPart("head").UpdateExposure(15 - TargetArchitect.Dexterity);
                                            }
                                            if (TargetArchitect.FindBodyPart("neck") != null)
                                            {
                                                TargetArchitect.FindBodyPart("neck").UpdateExposure(10 - TargetArchitect.Dexterity);
                                            }
                                            if (TargetArchitect.FindBodyPart("torso") != null)
                                            {
                                                TargetArchitect.FindBodyPart("torso").UpdateExposure(5 - TargetArchitect.Dexterity);
                                            }
                                            foreach (Object target_part in TargetArchitect.BodyParts)
                                            {
                                                if (target_part.Type.EndsWith("shoulder"))
                                                {
                                                    target_part.UpdateExposure(12 - TargetArchitect.Dexterity);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            dodgeMessage = TargetArchitect.ReferredToNames[0] + " attempted to duck under the attack, but failed!";
                                        }
                                        break;
                                    case "jump":
                                        // Jumping fails against head, neck and torso, the exact
                                        // upper body types, whatever the roll.
                                        if (r.Next(0, 101) < jumpChance && upperBodyParts.Contains(target.Type) == false)
                                        {
                                            isAttackDodged = true;
                                            dodgeMessage = TargetArchitect.ReferredToNames[0] + " jumped over the attack!";
                                            if (shouldPlaySound)
                                            {
                                                SFX.Add(Jump);
                                            }
                                            TargetArchitect.ChangeXP("dodging", r.Next(1, 4));
                                            foreach (Imbuement imbue in TargetArchitect.AllImbuements)
                                            {
                                                if (imbue.IsTrigger == true && imbue.ConditionOrTrigger == "onjump" && imbue.IsActive == true)
                                                {
                                                    TargetArchitect.ActivatePower((imbue.BuffOrResult));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            dodgeMessage = TargetArchitect.ReferredToNames[0] + " attempted to jump over the attack, but failed!";
                                        }
                                        // Feet and legs are exposed whether or not the jump works,
                                        // each by at least 1: Dexterity 8 gives feet max(2, 1) = 2
                                        // and legs max(5 - 4, 1) = 1. The match uses Contains, so
                                        // any type mentioning foot or leg counts.
                                        foreach (Object target_part in TargetArchitect.BodyParts)
                                        {
                                            if (target_part.Type.Contains("foot"))
                                            {
                                                int modifier = Math.Max(10 - TargetArchitect.Dexterity, 1);
                                                target_part.UpdateExposure(modifier);
                                            }
                                            else if (target_part.Type.Contains("leg"))
                                            {
                                                int modifier = Math.Max(5 - TargetArchitect.Dexterity / 2, 1);
                                                target_part.UpdateExposure(modifier);
                                            }
                                        }
                                        // Resetting CyclesSinceJump on every jump attempt lets
                                        // this defender's next leg or foot strike within 30 cycles
                                        // count as a dropkick, if that ability is ready.
                                        TargetArchitect.CyclesSinceJump = 0;
                                        break;
                                    case "roll":

                                        // Rolling away succeeds on a roll under rollChance.
                                        if (r.Next(0, 101) < rollChance)
                                        {
                                            isAttackDodged = true;
                                            dodgeMessage = TargetArchitect.ReferredToNames[0] + " rolled away from the attack, repositioning himself!";
                                            TargetArchitect.ChangeXP("dodging", r.Next(1, 4));
                                            if (shouldPlaySound)
                                            {
                                                SFX.Add(Roll);
                                            }
                                            foreach (Imbuement imbue in TargetArchitect.AllImbuements)
                                            {
                                                if (imbue.IsTrigger == true && imbue.ConditionOrTrigger == "onroll" && imbue.IsActive == true)
                                                {
                                                    TargetArchitect.ActivatePower((imbue.BuffOrResult));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            dodgeMessage = TargetArchitect.ReferredToNames[0] + " failed to roll away from the attack, but repositioned himself!";
                                        }
                                        // Win or lose, rolling lowers exposure on every body part
                                        // by 6 times Dexterity, with Dexterity counted as at least
                                        // 3: Dexterity 2 removes 18 and Dexterity 5 removes 30.
                                        int exposureReduction = Math.Max(3, TargetArchitect.Dexterity) * 6;
                                        foreach (Object target_part in TargetArchitect.BodyParts)
                                        {
                                            target_part.UpdateExposure(-1 * exposureReduction);
                                        }
                                        break;
                                    case "disarm":

                                        // Disarm needs the roll and a weapon held in one of the
                                        // attacker's hand slots, so strikes with body parts cannot
                                        // be disarmed. It never sets isAttackDodged: the defender
                                        // is still hit, and the damage and cooldown that follow
                                        // still use the dropped weapon.
                                        if (r.Next(0, 101) < disarmChance && (attacker.MainHeldObject == weapon || attacker.OffHeldObject == weapon))
                                        {
                                            dodgeMessage = TargetArchitect.ReferredToNames[0] + ", while hit, successfully managed to disarm " + attacker.ReferredToNames[0] + "!";
                                            TargetArchitect.ChangeXP("disarming", r.Next(1, 4));
                                            if (shouldPlaySound)
                                            {
                                                SFX.Add(Disarm);
                                            }
                                            // The dropped weapon lands in the defender's room, or
                                            // block when outside, and the attacker's slot is
                                            // emptied with the matching appendage flagged through
                                            // OopsIDroppedIt.
                                            if (TargetArchitect.Room != null)
                                            {
                                                TargetArchitect.Room.Objects.Add(weapon);
                                            }
                                            else
                                            {
                                                TargetArchitect.Block.Objects.Add(weapon);
                                            }
                                            if (attacker.MainHeldObject == weapon)
                                            {
                                                attacker.MainHeldObject = null;
                                                attacker.MainInteractionAppendage.OopsIDroppedIt = true;
                                            }
                                            else
                                            {
                                                attacker.OffHeldObject = null;
                                                attacker.OffInteractionAppendage.OopsIDroppedIt = true;
                                            }
                                        }
                                        else
                                        {
                                            dodgeMessage = TargetArchitect.ReferredToNames[0] + " attempted to disarm " + attacker.ReferredToNames[0] + ", but could not!";
                                        }
                                        break;
                                    case "redirect":
                                        // Redirect borrows proficiencyModifier to hold the
                                        // defender's skill. The right side is checked first and
                                        // the left overrides it when both are weapons; an
                                        // unmatched damage type gives 0. If neither side is a
                                        // weapon, the attacker's own value stays in place for the
                                        // chance.
                                        int attackersProficiency = proficiencyModifier;
                                        if (rightWeapon.IsWeapon)
                                        {
                                            switch (rightWeapon.DamageType)
                                            {
                                                case "slashing":
                                                    proficiencyModifier = TargetArchitect.GetProficiency("slashing");
                                                    break;
                                                case "piercing":
                                                    proficiencyModifier = TargetArchitect.GetProficiency("piercing");
                                                    break;
                                                case "bashing":
                                                    proficiencyModifier = TargetArchitect.GetProficiency("bashing");
                                                    break;
                                                case "thrashing":
                                                    proficiencyModifier = TargetArchitect.GetProficiency("thrashing");
                                                    break;
                                                default:
                                                    proficiencyModifier = 0;
                                                    break;
                                            }
                                        }
                                        if (leftWeapon.IsWeapon)
                                        {
                                            switch (leftWeapon.DamageType)
                                            {
                                                case "slashing":
                                                    proficiencyModifier = TargetArchitect.GetProficiency("slashing");
                                                    break;
                                                case "piercing":
                                                    proficiencyModifier = TargetArchitect.GetProficiency("piercing");
                                                    break;
                                                case "bashing":
                                                    proficiencyModifier = TargetArchitect.GetProficiency("bashing");
                                                    break;
                                                case "thrashing":
                                                    proficiencyModifier = TargetArchitect.GetProficiency("thrashing");
                                                    break;
                                                default:
                                                    proficiencyModifier = 0;
                                                    break;
                                            }
                                        }
                                        // proficiencyModifier is the same variable the damage
                                        // formula in CalculatePowerButAlsoDoAttack reads, so the
                                        // attacker's is put back once the chance is taken, for a
                                        // hit that lands after a failed redirect.
                                        // Example: redirectChance 30 with proficiency 5 gives 30 +
                                        // 20 = 50.
                                        int calculatedRedirectChance = redirectChance + (proficiencyModifier * 4);
                                        proficiencyModifier = attackersProficiency;
                                        // Success grants 1 to 3 redirection XP and fires active
                                        // on-redirect triggers; the message names the right-side
                                        // object when it is a weapon, otherwise the left-side one.
                                        if (r.Next(0, 101) < calculatedRedirectChance)
                                        {
                                            isAttackDodged = true;
                                            dodgeMessage = "The attack is redirected by the " + (rightWeapon.IsWeapon ? rightWeapon.ReferredToNames[0] : leftWeapon.ReferredToNames[0]) + "!";
                                            TargetArchitect.ChangeXP("redirection", r.Next(1, 4));
                                            if (shouldPlaySound)
                                            {
                                                SFX.Add(Redirect);
                                            }
                                            foreach (Imbuement imbue in TargetArchitect.AllImbuements)
                                            {
                                                if (imbue.IsTrigger == true && imbue.ConditionOrTrigger == "onredirect" && imbue.IsActive == true)
                                                {
                                                    TargetArchitect.ActivatePower((imbue.BuffOrResult));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            dodgeMessage = "The redirect of " + (rightWeapon.IsWeapon ? rightWeapon.ReferredToNames[0] : leftWeapon.ReferredToNames[0]) + " failed!";
                                        }
                                        // The exposure for the redirecting limbs is taken from the
                                        // defender's Dexterity.
                                        int weaponExposure = 20 - TargetArchitect.Dexterity;

                                        // The limbs behind the redirecting weapon are exposed
                                        // whether or not the redirect worked. A two-handed weapon
                                        // held alone spreads half over both hands and arms,
                                        // Dexterity 10 giving 10 / 2 = 5 each; a main-hand weapon
                                        // puts the full 10 on the right hand and arm, an off-hand
                                        // one on the left.
                                        Object parryingWeapon = rightWeapon.IsWeapon ? rightWeapon : leftWeapon;
                                        bool isParryingWeaponTwoHanded = parryingWeapon != null && parryingWeapon.IsTwoHanded;
                                        bool isParryingWeaponHeldCorrectly = (TargetArchitect.MainHeldObject == parryingWeapon && TargetArchitect.OffHeldObject == null) ||
                                                                         (TargetArchitect.OffHeldObject == parryingWeapon && TargetArchitect.MainHeldObject == null);

                                        if (isParryingWeaponTwoHanded && isParryingWeaponHeldCorrectly)
                                        {
                                            Object rightHand = TargetArchitect.FindBodyPart("right hand");
                                            Object rightArm = TargetArchitect.FindBodyPart("right arm");
                                            Object leftHand = TargetArchitect.FindBodyPart("left hand");
                                            Object leftArm = TargetArchitect.FindBodyPart("left arm");

                                            int hands = weaponExposure / 2;

                                            if (rightHand != null)
                                            {
                                                rightHand.UpdateExposure(hands);
                                            }

                                            if (rightArm != null)
                                            {
                                                rightArm.UpdateExposure(hands);
                                            }

                                            if (leftHand != null)
                                            {
                                                leftHand.UpdateExposure(hands);
                                            }

                                            if (leftArm != null)
                                            {
                                                leftArm.UpdateExposure(hands);
                                            }
                                        }
                                        else if (TargetArchitect.MainHeldObject == parryingWeapon)
                                        {
                                            Object rightHand = TargetArchitect.FindBodyPart("right hand");
                                            Object rightArm = TargetArchitect.FindBodyPart("right arm");

                                            if (rightHand != null)
                                            {
                                                rightHand.UpdateExposure(weaponExposure);
                                            }

                                            if (rightArm != null)
                                            {
                                                rightArm.UpdateExposure(weaponExposure);
                                            }
                                        }
                                        else if (TargetArchitect.OffHeldObject == parryingWeapon)
                                        {
                                            Object leftHand = TargetArchitect.FindBodyPart("left hand");
                                            Object leftArm = TargetArchitect.FindBodyPart("left arm");

                                            if (leftHand != null)
                                            {
                                                leftHand.UpdateExposure(weaponExposure);
                                            }

                                            if (leftArm != null)
                                            {
                                                leftArm.UpdateExposure(weaponExposure);
                                            }
                                        }
                                        break;
                                }
                            }

                            // Both successes and failures carry a message, so any attempted
                            // reaction is announced; sustain adds none.
                            if (dodgeMessage != "")
                            {
                                announcements.Add(new TextStorage(dodgeMessage, Color.HotPink, new EntityList<Entity>()));
                            }
                        }
                    }

                    // Hits land here when nothing dodged them, including failed reactions, disarms
                    // and fights with no party member nearby.
                    if (isAttackDodged == false)
                    {
                        CalculatePowerButAlsoDoAttack(attacker, weapon, target, announcements);
                        // A ready double strike lands the blow a second time.
                        if (attacker.DoubleStrikeReady)
                        {
                            announcements.Add(new TextStorage(attacker.ReferredToNames[0] + " strikes twice!", Color.LightCoral, new EntityList<Entity>() { attacker }));
                            CalculatePowerButAlsoDoAttack(attacker, weapon, target, announcements);
                        }
                        // The attacker's on-attack triggers fire once per landed attack, even with
                        // a double strike.
                        foreach (Imbuement imbue in attacker.AllImbuements)
                        {
                            if (imbue.IsTrigger == true && imbue.ConditionOrTrigger == "onattack" && imbue.IsActive == true)
                            {
                                attacker.ActivatePower((imbue.BuffOrResult));
                            }
                        }

                        // A landed and a dodged attack use different comment categories and
                        // values.
                        attacker.TryComment("notdodge", 10);
                    }
                    else
                    {
                        attacker.TryComment("dodge", 20);
                    }

                    // Double strike is spent on every attack against an architect, landed or
                    // dodged.
                    attacker.DoubleStrikeReady = false;
                    // Quick strike skips the cooldown for this attack only; otherwise cooldown is
                    // added.
                    if (attacker.QuickStrikeReady)
                    {
                        announcements.Add(new TextStorage(attacker.ReferredToNames[0] + " strikes faster than light!", Color.LightCoral, new EntityList<Entity>() { attacker }));
                        attacker.QuickStrikeReady = false;
                    }
                    else
                    {
                        double baseCooldown = 20f;
                        double weightModifier = weapon.Weight / 1000d;
                        double strengthMultiplier = Math.Max(0, 1f - 0.1 * (attacker.Strength - 1));

                        // Cooldown is (20 + weight / 1000 * max(0, 1 - 0.1 * (Strength - 1))) *
                        // Speed, at least 1 and rounded to even. A 3000-weight weapon with
                        // Strength 6 and Speed 1 gives 20 + 3 * 0.5 = 21.5, rounded to 22; from
                        // Strength 11 up the weight term is 0 and only 20 * Speed remains. The
                        // cycles are added to any cooldown already pending.
                        double cooldown = (baseCooldown + weightModifier * strengthMultiplier) * attacker.Speed;
                        attacker.CooldownCycles += (int)Math.Round(Math.Max(1, cooldown));
                    }
                }
                else
                {
                    announcements.Add(new TextStorage("The attack was unsuccessful", Color.Red, new EntityList<Entity>()));
                }
            }
            else if (target != null && TargetArchitect == null)
            {
                // Objects, and body parts without an Architect owner, get no reaction, star,
                // history or opinion change: damage goes through the plain branch of the local
                // function and cooldown is always added, with double and quick strike left
                // untouched.
                CalculatePowerButAlsoDoAttack(attacker, weapon, target, announcements);
                double baseCooldown = 20f;
                double weightModifier = weapon.Weight / 1000d;
                double strengthMultiplier = Math.Max(0, 1f - 0.1 * (attacker.Strength - 1));

                double cooldown = (baseCooldown + weightModifier * strengthMultiplier) * attacker.Speed;
                attacker.CooldownCycles += (int)Math.Round(Math.Max(1, cooldown));
            }

            // Announcements go out in the order they were added, each with its color and linked
            // entities, through the attacker's AnnounceToParty.
            foreach (TextStorage announcement in announcements)
            {
                attacker.AnnounceToParty(announcement.Data, announcement.Color, announcement.Entities);
            }
        }
    }
}
