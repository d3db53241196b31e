/*
 * Advances the turn order among loaded architects, and once the index wraps past the last one it
 * advances the world cycle and runs the non-player world update. It also resolves thrown objects:
 * each airborne object counts down its flight cycles, then checks whether its target is still in
 * the given room or block. It then resolves either a hit on an architect (dodge, soul damage or
 * physical collision) or a collision with another object. After landing, grenade effects run and
 * can return more objects to delete, and all deletions wait until the object list has been fully
 * enumerated. The methods share static state such as ArchitectIndex, LoadedArchitects,
 * LoadedArchitectsToRemove, GameState, GameWorld and Game1.r.
 */
using Humanizer;
using Humanizer.Inflections;
using Lightrealm;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Input;
using Newtonsoft.Json;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Formats.Asn1;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Net.Sockets;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks.Sources;
using Color = Microsoft.Xna.Framework.Color;


namespace Lightrealm;

public partial class Game1 : Microsoft.Xna.Framework.Game
{
    /// <summary>
    /// Moves play to the next architect. Queued removals are applied only when the turn order
    /// wraps, so the index is not shifted by a list change partway through a round.
    /// </summary>
    public static void IncrementAndCycleWorld()
    {
        // The index is advanced before the null-world check, so it moves even when there is no
        // world to update.
        ArchitectIndex++;

        //only do world things if there is one and if all architects have had their turn

        if (GameWorld == null) { return; }


        // Example: with three loaded architects the index goes 0, 1, 2, and the call that raises
        // it to 3 resets it to 0 and advances the cycle once.
        if (ArchitectIndex >= LoadedArchitects.Count())
        {
            ArchitectIndex = 0;

            // Architects queued for removal during the round leave the turn order here.
            foreach (Architect architect in LoadedArchitectsToRemove)
            {
                LoadedArchitects.Remove(architect);
            }

            // The queue is replaced with a new list, so it starts empty for the next round.
            LoadedArchitectsToRemove = new List<Architect>();

            TicksSinceLoad += 1;

            GameWorld.Cycle += 1;

            // The world update runs after Cycle has been incremented, so it sees the new cycle
            // value.
            UpdateNonPlayerWorld();
        }

        //if they're all dead, game over
        if (GameWorld.GamePlayerAssociation.ActiveParty.Architects.All(architect => !architect.IsAlive) && GameState !=  "dead")
        {   
            // Setting the state to "dead" stops the all-death message from repeating on later
            // calls.
            GameState = "dead";
            MostRecentPartyTurnArchitect.CompanionMessage("alldeath", "");

            RestoreBlindAnnouncements();
        }

        // With one architect left, the world advances on every call, unless the wrap above already
        // advanced it in this call.
        if(LoadedArchitects.Count() == 1 && ArchitectIndex != 0)
        {
            // Repeats the wrap steps above: queued removals are applied, then TicksSinceLoad and
            // Cycle are advanced and the world is updated.
            ArchitectIndex = 0;
            foreach (Architect architect in LoadedArchitectsToRemove)
            {
                LoadedArchitects.Remove(architect);
            }

            LoadedArchitectsToRemove = new List<Architect>();

            TicksSinceLoad += 1;

            GameWorld.Cycle += 1;
            UpdateNonPlayerWorld();
        }
    }

    /// <summary>
    /// Resolves airborne objects in one area, given as a block b, a room r, or both. A target
    /// counts as present if it is found in either area. Objects that finish flying and need
    /// deleting are collected and removed only after the loop, and they are also added to
    /// ObjectsToDeleteOnUnload.
    /// </summary>
    public static void HandleThrownObjects(EntityList<Object> objects, EntityList<Architect> architects, Block b, Room r = null)
    {
        //handle objects
        EntityList<Object> objectsToDelete = new EntityList<Object>();

        foreach (Object o in objects)
        {
            // Objects with no airborne target are not thrown and are passed over.
            if (o.AirborneTarget != null)
            {
                //decrement how long until it hits its target and run appropriate functions, or change target characteristics
                if (o.AirborneCyclesToHitTarget > 0)
                {
                    // Example: an object with 2 cycles left goes to 1, then 0, and resolves on the
                    // third call.
                    o.AirborneCyclesToHitTarget -= 1;
                    continue;
                }
                else
                {
                    // A body-part target is resolved to the architect who created it, so the dodge
                    // roll and damage apply to that architect and not to the part as a loose
                    // object.
                    Architect targetArchitect = null;
                    if (o.AirborneTarget is Architect)
                    {
                        targetArchitect = o.AirborneTarget as Architect;
                    }
                    else if (o.AirborneTarget is Object && (o.AirborneTarget as Object).IsBodyPart)
                    {
                        if ((o.AirborneTarget as Object).Creator is Architect)
                        {
                            targetArchitect = (o.AirborneTarget as Object).Creator as Architect;
                        }
                    }

                    // Presence is tested against the architect's Room or Block, or against the
                    // area's object list when the target is an object.
                    bool target_is_in_same_area = false;
                    if (r != null)
                    {
                        if (targetArchitect != null)
                        {
                            if (targetArchitect.Room == r)
                            {
                                target_is_in_same_area = true;
                            }
                        }
                        else
                        {
                            Object target_object = o.AirborneTarget as Object;

                            if (r.Objects.Contains(target_object))
                            {
                                target_is_in_same_area = true;
                            }
                        }
                    }

                    if (b != null)
                    {
                        if (targetArchitect != null)
                        {
                            if (targetArchitect.Block == b)
                            {
                                target_is_in_same_area = true;
                            }
                        }
                        else
                        {
                            Object target_object = o.AirborneTarget as Object;

                            if (b.Objects.Contains(target_object))
                            {
                                target_is_in_same_area = true;
                            }
                        }
                    }

                    if (target_is_in_same_area)
                    {
                        //where does the object land? 
                        if (targetArchitect != null)
                        {

                            // Example: dexterity 4 gives a threshold of 30 + 20 = 50, so a roll of
                            // 0–49 out of 0–99 dodges, a 50% chance. Dexterity 14 or more reaches
                            // 100 and always dodges.
                            if (Game1.r.Next(100) < (30 + targetArchitect.Dexterity * 5))
                            {
                                targetArchitect.AnnounceToParty(targetArchitect.ReferredToNames[0] + " avoids the " + o.ReferredToNames[0] + ".", Color.Gray, new EntityList<Entity> { targetArchitect, o });

                                // Even a dodge lowers the target's opinion of the thrower by 75.
                                targetArchitect.ChangeOpinion(o.Thrower, -75);
                            }
                            else
                            {
                                //the target is hit
                                //if it's a ghost, do soul damage

                                if (o.Materials.Contains(GameWorld.Spectre))
                                {
                                    // Soul damage drains energy using the creator's Focus.
                                    // Example: Focus 10 drains 10 × 2 + 15 = 35 energy.
                                    targetArchitect.Energy -= ((o.Creator as Architect).Focus * 2) + 15;

                                    targetArchitect.AnnounceToParty(targetArchitect.ReferredToNames[0] + " is enveloped in souls!",
                                        Color.OrangeRed,
                                        new EntityList<Entity> { targetArchitect });

                                    if (targetArchitect.Energy <= 0)
                                    {
                                        // The target is marked dead before RaiseFromTheDead is
                                        // called. If that call leaves it alive, it joins the
                                        // active party unless it is already a member.
                                        targetArchitect.IsAlive = false;
                                        targetArchitect.RaiseFromTheDead(o.Creator as Architect, targetArchitect.ReferredToNames[0], (o.Creator as Architect).PathOfDeathLevel, 2);

                                        if (targetArchitect.IsAlive)
                                        {
                                            if (!GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(targetArchitect))
                                            {
                                                GameWorld.GamePlayerAssociation.ActiveParty.Architects.Add(targetArchitect);
                                            }
                                        }
                                    }
                                }
                                else //if normal, see if the object damages the architect or vice versa
                                {
                                    // Spectre objects never reach this call, because the branch
                                    // above handles them.
                                    HandlePhysicalCollision(targetArchitect, o);
                                }
                            }
                        }
                        else
                        {
                            //the target is another object in the area
                            HandleObjectCollision(o, Game1.r);
                        }
                    }
                    else
                    {
                        // The thrower's party is told that the throw missed because the target was
                        // no longer in this area.
                        o.Thrower.AnnounceToParty("The " + o.ReferredToNames[0] + "'s target escaped.", Color.Yellow, new EntityList<Entity> { o });
                    }

                    // Clearing the target ends the flight, so later calls pass over this object.
                    o.AirborneTarget = null;

                    //remove grenades and ghosts after landing

                    if (o.Type.Contains("grenade") || o.Materials.Contains(GameWorld.Spectre))
                    {
                        // Marking the object as dissipating makes the deletion check below select
                        // it.
                        o.Dissipating = true;
                    }

                    // Every landed object goes through the grenade handler. Non-grenades get back
                    // an empty list, while a spatial grenade returns nearly every object in the
                    // area.
                    objectsToDelete.AddRange(HandleGrenadeEffects(o, architects, objects));

                    // Objects whose first material is metaphysic, or that are dissipating, are
                    // deleted, except sparks. This reads Materials[0], so the object needs at
                    // least one material.
                    if ((o.Materials[0].Type == "metaphysic" || o.Dissipating))
                    {
                        if (o.Type != "spark")
                        {
                            objectsToDelete.Add(o);
                        }
                    }
                }
            }

            if (objects.Count == 0)
            {
                break;
            }
        }

        // Removal happens here, after enumeration, so the list being looped over above is not
        // changed mid-loop.
        foreach (Object o in objectsToDelete)
        {
            objects.Remove(o);
            ObjectsToDeleteOnUnload.Add(o);
        }
    }

    /// <summary>
    /// Returns the objects the caller should delete. Only "spatial grenade" and "lightning grenade"
    /// have effects, and any other type returns an empty list.
    /// </summary>
    public static List<Object> HandleGrenadeEffects(Object o, EntityList<Architect> architects, EntityList<Object> objects)
    {
        List<Object> objectsToDelete = new List<Object>();

        if (o.Type == "spatial grenade")
        {
            MakeObservation("The grenade explodes into a massive violet vortex, pulling everything in!", Color.Purple, new EntityList<Entity>());

            List<Architect> architectsToDelete = new List<Architect>();

            // Every architect in the area is killed. Active party members are collected and
            // removed from the party after this loop.
            foreach (Architect a in architects)
            {
                a.IsAlive = false;

                if (GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(a))
                {
                    architectsToDelete.Add(a);

                    if (GameWorld.GamePlayerAssociation.ActiveParty.Architects.Count() == 0 && GameState != "dead")
                    {
                        GameState = "dead";
                        GameWorld.GamePlayerAssociation.ActiveParty.Architects[0].CompanionMessage("alldeath", "");

                        RestoreBlindAnnouncements();
                    }
                }
                MakeObservation(a.ReferredToNames[0] + " has been consumed by the portal.", Color.Purple, new EntityList<Entity> { a });
            }

            foreach (Architect a in architectsToDelete)
            {
                GameWorld.GamePlayerAssociation.ActiveParty.Architects.Remove(a);
            }

            // Every object except doors and objects of type "exit door" is returned for deletion,
            // which can include the grenade itself.
            objectsToDelete.AddRange(objects.Where(h => !(h is Door) && h.Type != "exit door"));
            // The caller's architect list is cleared in place, so the area is left without
            // architects.
            architects.Clear();
        }
        else if (o.Type == "lightning grenade")
        {
            MakeObservation("The grenade explodes into a swarm of lightning, striking everything around!", Color.Cyan, new EntityList<Entity>());

            foreach (Architect a in architects)
            {
                // Every architect in the area, party members included, is knocked out for 1000
                // cycles. None is killed.
                a.UnconsciousCycles = 1000;

                if (GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(a))
                {
                    if (GameWorld.GamePlayerAssociation.ActiveParty.Architects.Count() == 0 && GameState != "dead")
                    {
                        GameState = "dead";
                        GameWorld.GamePlayerAssociation.ActiveParty.Architects[0].CompanionMessage("alldeath", "");

                        RestoreBlindAnnouncements();
                    }
                }

                MakeObservation(a.ReferredToNames[0] + " goes completely unconscious.", Color.Purple, new EntityList<Entity> { a });
            }
        }

        return objectsToDelete;
    }

    /// <summary>
    /// Puts the target and the thrower in combat for 100 cycles, lowers the target's opinion of the
    /// thrower, and damages one random body part. Damage power is 2 × (thrower dexterity + throwing
    /// proficiency). Example: dexterity 3 and proficiency 5 give 16.
    /// </summary>
    public static void HandlePhysicalCollision(Architect target, Object o)
    {
        if (!o.Materials.Contains(GameWorld.Spectre))
        {
            target.CombatCycles = 100;
            o.Thrower.CombatCycles = 100;

            target.ChangeOpinion(o.Thrower, -75);

            // Next(Count) returns an index from 0 to Count − 1, so any body part can be picked.
            Object target_body_part = target.BodyParts[r.Next(target.BodyParts.Count())];

            // Integrity is saved beforehand so the destruction messages fire only when integrity
            // goes from positive to below zero. Reaching exactly 0 is never announced.
            int target_body_part_pre_integrity = target_body_part.Integrity;
            int object_pre_integrity = o.Integrity;

            foreach (TextStorage t in target_body_part.TakeDamageFromObject(o, 2 * (o.Thrower.Dexterity + o.Thrower.GetProficiency("throwing"))))
            {
                target.AnnounceToParty(t.Data, t.Color, t.Entities);
            }

            // A star whose creator has Path of Stars level 4 or higher adds 10–29 destabilized
            // cycles, since the upper bound of Next is exclusive. Because of the else-if, a star
            // never also ignites.
            if (o.Type == "star" && (o.Creator as Architect).PathOfStarsLevel >= 4)
            {
                target.AnnounceToParty(target_body_part.ReferredToNames[0] + " is destabilized!", Color.Orange, new EntityList<Entity> { target_body_part });

                target.DestabilizedCycles += r.Next(10, 30);
            }
            else if (o.Materials.Contains(GameWorld.Flame))
            {
                target.AnnounceToParty(target_body_part.ReferredToNames[0] + " bursts into flames!", Color.Orange, new EntityList<Entity> { target_body_part });

                if ((o.Creator as Architect).PathOfHeatLevel >= 8 && (o.Creator as Architect).FireSeconds > 0)
                {
                    // Example: with the creator's FireSeconds at 3, Next(2, 8) adds 2–7 seconds.
                    // Heat levels 6–7 add 3–5 seconds, and lower levels add 2–4.
                    target.FireSeconds += r.Next(2, (5 + (o.Creator as Architect).FireSeconds));
                }
                else if ((o.Creator as Architect).PathOfHeatLevel >= 6)
                {
                    target.FireSeconds += r.Next(3, 6);
                }
                else
                {
                    target.FireSeconds += r.Next(2, 5);
                }
            }

            if (o.Integrity < 0 && object_pre_integrity > 0)
            {
                target.AnnounceToParty("The " + o.ReferredToNames[0] + " has been destroyed!", Color.Orange, new EntityList<Entity> { o });
            }

            if (target_body_part.Integrity < 0 && target_body_part_pre_integrity > 0)
            {
                target.AnnounceToParty("The " + target_body_part.ReferredToNames[0] + " has been destroyed!", Color.Orange, new EntityList<Entity> { target_body_part });
            }
        }
    }

    /// <summary>
    /// Makes two objects damage each other by subtracting each one's prior integrity from the
    /// other, then applies TakeDamageFromObject on the hit object. If the hit object is a body
    /// part, its owner enters combat and turns against the thrower.
    /// </summary>
    public static void HandleObjectCollision(Object o, System.Random r)
    {
        Object object_in_area = o.AirborneTarget as Object;

        //about simple aerodynamic collision, but not force depending on speed
        if (object_in_area != null)
        {
            // Example: a thrown object at integrity 10 hitting one at integrity 4 ends at 6, and
            // the hit object drops to −6 before any further damage.
            int target_object_pre_integrity = object_in_area.Integrity;
            int object_pre_intergrity = o.Integrity;
            //the objects deal damage to each other
            o.Integrity = object_pre_intergrity - target_object_pre_integrity;
            object_in_area.Integrity = target_object_pre_integrity - object_pre_intergrity;

            o.Thrower.AnnounceToParty("The " + o.ReferredToNames[0] + " has collided into " + object_in_area.ReferredToNames[0] + "!", Color.Orange, new EntityList<Entity> { o, object_in_area });

            foreach (TextStorage t in object_in_area.TakeDamageFromObject(o, o.Thrower.GetProficiency("throwing") + 3))
            {
                o.Thrower.AnnounceToParty(t.Data, t.Color, t.Entities);
            }

            if (object_in_area.Type == "shock mine")
            {
                o.Thrower.Shock(object_in_area);
                o.Thrower.Shock(object_in_area);
            }

            // Uses the same positive-to-below-zero rule as the physical collision, so an object
            // left at exactly 0 gets no destruction message.
            if (o.Integrity < 0 && object_pre_intergrity > 0)
            {
                o.Thrower.AnnounceToParty("The " + o.ReferredToNames[0] + " has been destroyed!", Color.Orange, new EntityList<Entity> { o });
            }

            if (object_in_area.Integrity < 0 && target_object_pre_integrity > 0)
            {
                o.Thrower.AnnounceToParty("The " + object_in_area.ReferredToNames[0] + " has been destroyed!", Color.Orange, new EntityList<Entity> { object_in_area });
            }

            //the architects may retaliate if there is an architect involved 

            if (object_in_area.IsBodyPart)
            {
                // The owner is cast to Architect, so it enters combat for 100 cycles and lowers
                // its opinion of the thrower by 75.
                if (object_in_area.Owner != null)
                {
                    (object_in_area.Owner as Architect).CombatCycles = 100;
                    o.Thrower.CombatCycles = 100;
                    (object_in_area.Owner as Architect).ChangeOpinion(o.Thrower, -75);
                }
            }
        }
    }
}
