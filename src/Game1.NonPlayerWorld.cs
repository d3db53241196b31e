/*
 * Keeps the world moving away from the player by processing, on each call, the 7x7 district of the
 * loaded architect at ArchitectIndex. Each of its 49 blocks, and then each room of each structure
 * on the map, has its thrown objects handled, its objects updated and its queued additions and
 * removals applied. Fractal objects and architects count down FractalCycles and reappear in their
 * stored block or room once that district is loaded. On cycles whose rounded value is a multiple
 * of 5, completed objectives are marked, their appearing entity is placed, an invading group is
 * sent at the party, the next objective is activated, and final pointers the party has approached
 * deliver their closing message. Every 50th rounded cycle, quests that report themselves obsolete
 * are dissolved; all of this works on shared static state such as LoadedArchitects,
 * LoadedAttackers, LoadedFinalPointers, Announcements and GameWorld.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;
using Humanizer.Localisation;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// Updates any blocks in the district that aren't loaded, essentially allowing the world to continue
        /// alongside the player
        /// </summary>
        public static void UpdateNonPlayerWorld()
        {

            bool MoveFlag = false;
            // Wraps ArchitectIndex back to 0 once it has run past the end of LoadedArchitects.
            // With an empty list, Count() - 1 is -1, so any index resets to 0 just before the
            // early return below.
            if (ArchitectIndex > LoadedArchitects.Count() - 1)
            {
                ArchitectIndex = 0;
            }
            // There is no district to process without a loaded architect, because the district is
            // always taken from LoadedArchitects[ArchitectIndex].
            if (LoadedArchitects.Count() == 0)
            {
                return;
            }
            // These are the blocks and rooms that hold at least one active party member. Objects
            // in them are updated with the second argument true, the same as for a block or room
            // an architect is in.
            EntityList<Block> ConfirmedSafeBlocks = GameWorld.GamePlayerAssociation.ActiveParty.Architects.Select(a => a.Block);
            EntityList<Room> ConfirmedSafeRooms = GameWorld.GamePlayerAssociation.ActiveParty.Architects.Select(a => a.Room);

            // Visits the 49 blocks of the 7x7 map. Index i + j*7 makes i the column and j the row,
            // so i=3, j=2 gives block 17.
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    //Putting thrown objects where they belong
                    Block b = LoadedArchitects[ArchitectIndex].District.DistrictMap[i+j*7];
                    // Runs before the block's objects are updated, so those updates see the block
                    // after its thrown objects are handled. Passing the block with no room routes
                    // the handling to the block, unlike the room pass below.
                    HandleThrownObjects(b.Objects, b.Architects, b);
                    if (ConfirmedSafeBlocks.Contains(b))
                    {
                        //If an architect from anywhere in the party is in the block, then the objects need to be treated the same as an architect being in that block while updating.
                        foreach (Object o in b.Objects)
                        {
                            o.UpdateSelfActionsAndSuch(null, true);
                        }
                    }
                    else
                    {
                        foreach (Object o in b.Objects)
                        {
                            o.UpdateSelfActionsAndSuch(null, false);
                        }
                    }
                    foreach (Object o in b.Objects)
                    {
                        // An object is destroyed when its integrity is at or below zero, except
                        // objects typed "exit door" and any Door instance, which stay whatever
                        // their integrity. Destroyed objects are only queued here, because
                        // b.Objects is being enumerated, and leave the block in the loop below.
                        if (o.Integrity <= 0 && o.Type != "exit door" && (o as Door == null))
                        {
                            b.ObjectsToRemove.Add(o);
                            o.AnnounceToParty(o.ReferredToNames[0] + " is destroyed!",
                                Color.Orange, new EntityList<Entity> { o });
                        }
                    }
                    // Pending changes are applied only after every object in the block has
                    // updated, so objects queued by UpdateSelfActionsAndSuch or by the destruction
                    // check leave now. Removals run before additions.
                    foreach (Object o in b.ObjectsToRemove)
                    {
                        b.Objects.Remove(o);
                    }
                    foreach (Object o in b.ObjectsToAdd)
                    {
                        b.Objects.Add(o);
                    }
                    foreach (Architect a in b.ArchitectsToRemove)
                    {
                        b.Architects.Remove(a);
                    }
                    // The pending lists are cleared once applied so the same changes are not
                    // replayed next turn.
                    b.ObjectsToRemove.Clear();
                    b.ObjectsToAdd.Clear();
                    b.ArchitectsToRemove.Clear();
                    if (MoveFlag == true)
                    {
                        foreach (Architect a in b.Architects)
                        {
                            a.Block = b;
                            a.Room = null;
                        }
                    }
                }
            }
                //Updating rooms for architects, yadda yadda.
                foreach (Block b in LoadedArchitects[ArchitectIndex].District.DistrictMap)
                {
                    // This second pass covers every room of every structure across the whole
                    // DistrictMap. It mirrors the block pass but has no destruction check and no
                    // ArchitectsToRemove step.
                    foreach (Structure s in b.Structures)
                    {
                        foreach (Room r in s.Rooms)
                        {
                            // Null for the block and the room in the fourth argument route the
                            // thrown-object handling to the room instead of a block.
                            HandleThrownObjects(r.Objects, r.Architects, null, r);
                            // Uses the same rule as for blocks: a room holding an active party
                            // member updates its objects with true.
                            if (ConfirmedSafeRooms.Contains(r))
                            {
                                foreach (Object o in r.Objects)
                                {
                                    o.UpdateSelfActionsAndSuch(null, true);
                                }
                            }
                            else
                            {
                                foreach (Object o in r.Objects)
                                {
                                    o.UpdateSelfActionsAndSuch(null, false);
                                }
                            }
                            // Each pending list is cleared right after it is applied. Removals
                            // still come before additions.
                            foreach (Object o in r.ObjectsToRemove)
                            {
                                r.Objects.Remove(o);
                            }
                            r.ObjectsToRemove.Clear();
                            foreach (Object o in r.ObjectsToAdd)
                            {
                                r.Objects.Add(o);
                            }
                            r.ObjectsToAdd.Clear();
                            if (MoveFlag == true) { 
                            foreach (Architect a in r.Architects)
                            {
                                    a.Room = r;
                            }
                            }
                        }
                    }
                    
                }
            // Objects that reappear are gathered here and taken out of GameWorld.FractalObjects
            // after the loop, not while it is being enumerated.
            EntityList<Object> ObjectsToRemove = new EntityList<Object>();
            foreach (Object o in GameWorld.FractalObjects)
            {
                // Each call takes one cycle off every fractal object. Once the count is below 1,
                // the object returns only if its stored district (Item2) is loaded; otherwise it
                // keeps counting down. For example, an object at 1 drops to 0 and returns on that
                // call if its district is loaded; if not, it drops to -1 next call and returns on
                // the first call its district is loaded.
                o.FractalCycles--;
                if (o.FractalCycles < 1 && o.RematerializeLocation.Item2.IsLoaded == true)
                {
                    // Item3 is the stored block and Item5 the stored room. A non-null room
                    // receives the object, otherwise the block does. The object's Location is not
                    // set here, unlike for architects below.
                    o.Block = o.RematerializeLocation.Item3;
                    o.Room = o.RematerializeLocation.Item5;
                    if (o.Room != null)
                    {
                        o.Room.Objects.Add(o);
                    }
                    else
                    {
                        o.Block.Objects.Add(o);
                    }
                    // The return is announced only when the architect being processed stands in
                    // the same room and block, so returns elsewhere are silent.
                    if (LoadedArchitects[ArchitectIndex].Room == o.Room && LoadedArchitects[ArchitectIndex].Block == o.Block)
                    {
                        MakeObservation(o.ReferredToNames[0] + " has rematerialized!",
                                        Color.LightBlue,
                                        new EntityList<Entity> { o });
                    }
                    ObjectsToRemove.Add(o);
                }
            }
            foreach (Object o in ObjectsToRemove)
            {
                GameWorld.FractalObjects.Remove(o);
            }
            
            EntityList<Architect> ArchitectsToRemove = new EntityList<Architect>();
            // Fractal architects follow the same countdown and district-loaded rule as fractal
            // objects. Those that return are collected and removed from
            // GameWorld.FractalArchitects after the loop.
            foreach (Architect a in GameWorld.FractalArchitects)
            {
                a.FractalCycles--;
                if (a.FractalCycles < 1 && a.RematerializeLocation.Item2.IsLoaded == true)
                {
                    if (a.RematerializeLocation.Item2.IsLoaded == true)
                    {
                            // All four location parts, Item1 Location, Item2 District, Item3 Block
                            // and Item5 Room, are restored before the architect is added to the
                            // room's Architects list, or to the block's when it has no room.
                            a.Location = a.RematerializeLocation.Item1;
                            a.District = a.RematerializeLocation.Item2;
                            a.Block = a.RematerializeLocation.Item3;
                            a.Room = a.RematerializeLocation.Item5;
                            if (a.Room != null)
                            {
                                a.Room.Architects.Add(a);
                            }
                            else
                            {
                                a.Block.Architects.Add(a);
                            }
                            ArchitectsToRemove.Add(a);
                            if (LoadedArchitects[ArchitectIndex].Room == a.Room && LoadedArchitects[ArchitectIndex].Block == a.Block)
                            {
                                MakeObservation(a.ReferredToNames[0] + " has rematerialized!",
                                                Color.LightBlue,
                                                new EntityList<Entity> { a });
                            }
                    }
                    else
                    {
                        a.Location = a.RematerializeLocation.Item1;
                        a.District = a.RematerializeLocation.Item2;
                        a.District.DistrictArchitects.Add(a);
                    }
                    // A returning architect joins LoadedArchitects at most once, which makes its
                    // district a candidate for processing when ArchitectIndex reaches it.
                    if (LoadedArchitects.Contains(a) == false)
                    {
                        LoadedArchitects.Add(a);
                    }
                }
            }
            foreach (Architect a in ArchitectsToRemove)
            {
                GameWorld.FractalArchitects.Remove(a);
            }
            // A new value is rolled on every call, before any objective checks.
            GameWorld.ReactionModifierInt = r.Next(0, 100000);
            // Objective checks run only when the rounded cycle is a multiple of 5. Math.Round
            // rounds halves to even, so a Cycle of 4.5 rounds to 4 and skips, while 4.6 rounds to
            // 5 and runs.
            if ((ulong)Math.Round(GameWorld.Cycle) % 5 == 0)
            {
                foreach (Objective o in GameWorld.GamePlayerAssociation.ActiveParty.ActiveObjectives)
                {
                    foreach (Architect a in GameWorld.GamePlayerAssociation.ActiveParty.Architects)
                    {
                        // An objective completes through the first party architect that satisfies
                        // Completed while the objective is active, not yet marked, and the
                        // architect is in a block. The break at the end of this branch stops the
                        // other architects from being checked for the same objective.
                        if (o.IsActiveObjective == true && o.Completed(a) && o.MarkedAsComplete == false && a.Block != null)
                        {
                            o.MarkedAsComplete = true;
                            if (o.AppearsOnEdgeIfTrue == true)
                            {
                                if (a.Room != null)
                                {
                                    Announcements.Add(new TextStorage("You hear something appear outside.", Color.Magenta, new EntityList<Entity>()));
                                }
                                else
                                {
                                    Announcements.Add(new TextStorage("You hear something appear.", Color.Magenta, new EntityList<Entity>()));
                                }
                                // Lists the 24 edge blocks of the 7x7 map: top row 0–6, bottom row
                                // 42–48, left column 7–35 and right column 13–41 in steps of 7.
                                // The corners are counted with the rows.
                                List<int> possibilities = new List<int>
                                        { 0, 1, 2, 3, 4, 5, 6,
                                            42, 43, 44, 45, 46, 47, 48,
                                            7, 14, 21, 28, 35,
                                            13, 20, 27, 34, 41 };

                                // The edge block is picked with GameWorld.rnd from
                                // MostRecentPartyTurnArchitect's district. This need not be the
                                // district processed earlier in this call.
                                int NewLocationIndex = possibilities[GameWorld.rnd.Next(possibilities.Count)];
                                Block n = MostRecentPartyTurnArchitect.District.DistrictMap[NewLocationIndex];
                                // An appearing architect is put on the edge block and loaded only
                                // if it isn't loaded already. In either case it becomes a final
                                // pointer, is populated and is hooked to the objective.
                                if (o.AppearingEntity as Architect != null)
                                {
                                    Architect NewArchitect = o.AppearingEntity as Architect;
                                    if (!(LoadedArchitects.Contains(NewArchitect)))
                                    {
                                        n.Architects.Add(NewArchitect);
                                        NewArchitect.Block = n;
                                        
                                        LoadedArchitects.Add(NewArchitect);
                                    }
                                    LoadedFinalPointers.Add(NewArchitect);
                                    NewArchitect.PopulateSelf(true);
                                    NewArchitect.HookedObjective = o;
                                }
                                else
                                {
                                    Entity l = o.AppearingEntity;
                                    Object p = l as Object;
                                    if (p != null)
                                    {
                                        // RandomEncounter becomes true when p already lies in a
                                        // block or room of that district, or is held, carried or
                                        // worn by an architect there. Only when it is found
                                        // nowhere is p placed on the edge block; it is registered
                                        // as a final pointer either way.
                                        bool RandomEncounter = false;
                                        foreach (Block Block in MostRecentPartyTurnArchitect.District.DistrictMap)
                                        {
                                            if (Block.Objects.Contains(p) || Block.Architects.Any(a => a.MainHeldObject == p || a.OffHeldObject == p || a.Inventory.Contains(p) || a.Clothing.Contains(p)))
                                            {
                                                RandomEncounter = true;
                                            }
                                            else
                                            {
                                                foreach (Structure structure in Block.Structures)
                                                {
                                                    foreach (Room room in structure.Rooms)
                                                    {
                                                        // A room counts when it holds p or one of its
                                                        // architects holds, carries or wears p; any other
                                                        // room is skipped with continue.
                                                        if (room.Objects.Contains(p) == false)
                                                        {
                                                            if (room.Architects.Any(a => a.MainHeldObject == p || a.OffHeldObject == p || a.Inventory.Contains(p) || a.Clothing.Contains(p)) == false)
                                                            {
                                                                continue;
                                                            }
                                                        }
                                                        RandomEncounter = true;
                                                    }
                                                }
                                            }
                                        }
                                        if (RandomEncounter == false)
                                        {
                                            n.Objects.Add(p);
                                        }
                                        LoadedFinalPointers.Add(p);
                                        p.HookedObjective = o;
                                    }
                                }

                            }
                            else
                            {
                                // When the objective doesn't appear on the edge, the appearing
                                // entity is brought to where the completing architect a stands
                                // instead.
                                bool StrayObject = false;
                                Object q = o.AppearingEntity as Object;
                                if (q != null)
                                {
                                    
                                    // The search stops at the first block or room that already
                                    // holds q, and a set flag breaks each enclosing loop in turn.
                                    foreach (Block b in MostRecentPartyTurnArchitect.District.DistrictMap)
                                    {
                                        if (b.Objects.Contains(q)) { StrayObject = true; break; }
                                        else
                                        {
                                            foreach (Structure c in b.Structures)
                                            {
                                                foreach (Room d in c.Rooms)
                                                {
                                                    if (d.Objects.Contains(q)) { StrayObject = true; break; }
                                                }
                                                if (StrayObject == true) { break; }
                                            }
                                            if (StrayObject == true) { break; }
                                        }
                                    }
                                    // Only architects sharing a's room, or a's block when a is
                                    // outside, are checked here. Unlike the edge case, clothing is
                                    // not considered.
                                    List<Architect> ArchitectsToLoad = (a.Room != null ? a.Room.Architects : a.Block.Architects);
                                    foreach (Architect Ar in ArchitectsToLoad)
                                    {
                                        if (Ar.Inventory.Contains(q) || Ar.OffHeldObject == q || Ar.MainHeldObject == q)
                                        {
                                            StrayObject = true; break;
                                        }
                                    }
                                    // An object found nowhere is placed in a's room if a is in
                                    // one, otherwise in a's block, and announced with "Something
                                    // appears."
                                    if (StrayObject != true)
                                    {
                                        if (a.Room != null)
                                        {
                                            a.Room.Objects.Add(q);
                                        }
                                        else
                                        {
                                            a.Block.Objects.Add(q);
                                        }
                                        Announcements.Add(new TextStorage("Something appears.", Color.Magenta, new EntityList<Entity>()));
                                    }
                                }
                                else
                                {
                                    Architect h = o.AppearingEntity as Architect;
                                    if (h != null)
                                    {
                                        // An appearing architect that isn't loaded yet joins a's
                                        // room or block and LoadedArchitects. An already loaded
                                        // one stays where it is but is still populated.
                                        if (!(LoadedArchitects.Contains(h)))
                                        {
                                            if (a.Room != null)
                                            {
                                                a.Room.Architects.Add(h);
                                            }
                                            else
                                            {
                                                a.Block.Architects.Add(h);
                                            }                                            
                                            LoadedArchitects.Add(h);
                                        }
                                        h.PopulateSelf(true);
                                    }
                                }
                                // Both placement branches end here, so whatever AppearingEntity
                                // holds becomes a final pointer hooked to o.
                                LoadedFinalPointers.Add(o.AppearingEntity);
                                o.AppearingEntity.HookedObjective = o;
                            }
                            // Creating any hostile invaders
                            {
                                // Candidate invaders are the satellite groups of all factions plus
                                // the mercenary and adventure groups.
                                List<Group> ValidGroupsToSendOut = GameWorld.AllFactions.SelectMany(f => f.SatelliteGroups).ToList();
                                ValidGroupsToSendOut.AddRange(GameWorld.Groups.Where(f => f.Type == "mercenary" || f.Type == "adventure"));
                                // Groups with fewer than two architects are dropped first, so the
                                // fallback to two or more below takes every remaining group. For
                                // example, with sizes 2, 3 and 3 there is no group of four, so the
                                // two groups of three are the candidates.
                                ValidGroupsToSendOut.RemoveAll(g => g.Architects.Count <= 1);
                                List<Group> ActualOnes = ValidGroupsToSendOut.Where(g => g.Architects.Count >= 4).ToList();
                                if (ActualOnes.Count == 0)
                                {
                                    ActualOnes = ValidGroupsToSendOut.Where(g => g.Architects.Count >= 3).ToList();
                                }
                                if (ActualOnes.Count == 0)
                                {
                                    ActualOnes = ValidGroupsToSendOut.Where(g => g.Architects.Count >= 2).ToList();
                                }
                                if (ActualOnes.Count > 0)
                                {
                                    Group EnemyGroup = null;
                                    // Some objectives include an executor that prefers to act with the new enemy encounter, so if the objective calls for it the group will match
                                    if (o.ActualTask == "prevent plan x from succeeding" && (o.InflictUponEntityX as Plan).StoredGroup != null)
                                    {
                                        // The plan's stored group takes priority over a random
                                        // pick, even when it isn't among ActualOnes. This is
                                        // reached only when ActualOnes is non-empty.
                                        EnemyGroup = (o.InflictUponEntityX as Plan).StoredGroup;
                                    }
                                    if (EnemyGroup == null)
                                    {
                                        EnemyGroup = ActualOnes[GameWorld.rnd.Next(ActualOnes.Count)];
                                    }
                                    // The warning depends on the objective's task and is announced
                                    // by the completing architect a. Any other task announces an
                                    // empty string.
                                    switch (o.ActualTask)
                                    {
                                        case "prevent plan x from succeeding":
                                            a.AnnounceToParty("You hear some noises outside, the plan executors have arrived and they don't seem too pleased.", Color.Red, new EntityList<Entity> { });
                                            break;
                                        case "free x from bondage":
                                            a.AnnounceToParty("You hear some very loud noises from outside... is someone coming?", Color.Red, new EntityList<Entity> { });
                                            break;
                                        case "eliminate all life from x":
                                            a.AnnounceToParty("All of a sudden though, the quiet fades...", Color.Red, new EntityList<Entity> { });
                                            break;
                                        case "deliver y to x":
                                            a.AnnounceToParty(o.InflictUponEntityX.ReferredToNames[0] + ": Do you hear that noise? That can't be good...", Color.Red, new EntityList<Entity> { });
                                            break;
                                        case "reactivate x":
                                            // r.Next(2) picks one of the two lines with equal
                                            // odds; the same happens for capture and deactivate
                                            // below.
                                            string[] MesNotM = { "The console flashes a warning indicator, something is incoming...", "The glow of the console illuminates something in the distance..." };
                                            a.AnnounceToParty(MesNotM[r.Next(2)], Color.Red, new EntityList<Entity> { });
                                            break;
                                        case "steal x":
                                            a.AnnounceToParty("You hear the sounds of someone approaching. Maybe this object is in high demand...", Color.Red, new EntityList<Entity> { });
                                            break;
                                        case "intercept x and kill them":
                                            a.AnnounceToParty("You hear loud footsteps. Might not want to figure out where they came from.", Color.Red, new EntityList<Entity> { });
                                            break;
                                        case "capture x":
                                            string[] CaptureSent = { o.InflictUponEntityX + " seems abnormally calm. It isn't until you hear the footsteps that you understand why.",
                                                            o.InflictUponEntityX + " seems more worried about something else. It isn't until you hear the footsteps you understand why."};
                                            a.AnnounceToParty(CaptureSent[r.Next(2)], Color.Red, new EntityList<Entity> { });
                                            break;
                                        case "deactivate x":
                                            string[] DeactSent = { "You see someone ominous in the reflection of the tablet...", "Within the stillness of the quiet, you hear some swift foosteps approach..." };
                                            a.AnnounceToParty(DeactSent[r.Next(2)], Color.Red, new EntityList<Entity> { });
                                            break;
                                        default:
                                            a.AnnounceToParty("", Color.Red, new EntityList<Entity> { });
                                            break;
                                    }
                                    foreach (Architect arch in EnemyGroup.Architects.Take(3).Distinct().ToList()) //Taking 3 and getting rid of architects who appear twice
                                    {
                                        // Every chosen member hunts a. Its Target is a tuple of
                                        // MostRecentPartyTurnArchitect's location, district, block
                                        // and room, and it gets 10000 task cycles and 200 boosted
                                        // cycles.
                                        LoadedAttackers.Add(arch);
                                        arch.PopulateSelf(true);
                                        arch.Task = "killtarget";
                                        arch.TargetArchitect = a; //Hopefully there's no null architect references in this team
                                        arch.Target = (MostRecentPartyTurnArchitect.Location, MostRecentPartyTurnArchitect.District, MostRecentPartyTurnArchitect.Block, MostRecentPartyTurnArchitect.Room);
                                        arch.CyclesLeftInTask = 10000;
                                        arch.BoostedCycles = 200;
                                        // Members that are already loaded keep their position, kit
                                        // and level. Only newly loaded ones are moved to a random
                                        // edge block of the party's district, taken off their old
                                        // district's list, kitted and levelled up.
                                        if (LoadedArchitects.Contains(arch) == false)
                                        {
                                            LoadedArchitects.Add(arch);
                                            List<int> possibilities = new List<int>
                                        { 0, 1, 2, 3, 4, 5, 6,
                                            42, 43, 44, 45, 46, 47, 48,
                                            7, 14, 21, 28, 35,
                                            13, 20, 27, 34, 41 };
                                            // This pick uses r, while the appearing-entity
                                            // placement above uses GameWorld.rnd.
                                            int NewLocationIndex = possibilities[r.Next(possibilities.Count)];
                                            Block n = MostRecentPartyTurnArchitect.District.DistrictMap[NewLocationIndex];
                                            n.Architects.Add(arch);
                                            arch.Block = n;
                                            if (arch.District != null)
                                            {
                                                arch.District.DistrictArchitects.Remove(arch);
                                            }
                                            arch.Location = MostRecentPartyTurnArchitect.Location;
                                            arch.District = MostRecentPartyTurnArchitect.District;
                                            if (arch.HasBeenKitted == false)
                                            {
                                                // The kit name comes from the party architect's
                                                // level minus 2, floored at 1: level 5 gives
                                                // "generic3", and level 2 gives "generic1".
                                                arch.KitOutArchitect("generic" + Math.Max(MostRecentPartyTurnArchitect.Level-2,1));
                                            }
                                            // Raises the invader to at least one above the party
                                            // architect: against level 4 an invader becomes level
                                            // 5 unless it is already higher.
                                            if (arch.Level < MostRecentPartyTurnArchitect.Level + 1)
                                            {
                                                arch.Level = MostRecentPartyTurnArchitect.Level + 1;
                                            }
                                        }
                                    }
                                }
                            }
                                //Mark it as inactive and move on to the next objective in sequence
                                o.IsActiveObjective = false;
                                // The next objective in the chain becomes active at once, so it
                                // can be checked on a later 5-cycle pass.
                                if (o.NextObjective != null)
                                {
                                    o.NextObjective.IsActiveObjective = true;
                                }
                                // The party's room-search state is reset, so searching starts
                                // fresh for the next objective.
                                GameWorld.GamePlayerAssociation.ActiveParty.RoomsUnsearched.Clear();
                                foreach (Architect Ar in GameWorld.GamePlayerAssociation.ActiveParty.Architects)
                                {
                                    Ar.SearchRoom = null;
                                }
                                // The break leaves only the architect loop, so at most one
                                // architect completes each objective per pass. The outer loop goes
                                // on to the remaining objectives.
                                break;
                            
                        }
                    }
                }
                //Checking whether the party has reached any of the final pointers
                {
                    // This check also runs only on 5-cycle passes. Reached pointers are collected
                    // here and removed from LoadedFinalPointers after the loop.
                    List<Entity> EntitiesToRemove = new List<Entity>();
                    foreach (Entity e in LoadedFinalPointers)
                    {
                        // Only pointers whose hooked objective requires "approach" are checked;
                        // all others stay loaded untouched.
                        if (e.HookedObjective.RequiredInteractionForLast == "approach")
                        {
                            foreach (Architect Ar in GameWorld.GamePlayerAssociation.ActiveParty.Architects)
                            {
                                // A pointer is reached when any party architect shares a block
                                // with it, or is in a room that holds it.
                                if (Ar.Block.Objects.Contains(e) || Ar.Block.Architects.Contains(e) || (Ar.Room != null && (Ar.Room.Objects.Contains(e) || Ar.Room.Architects.Contains(e))))
                                {
                                    // The closing message and intrigue come from
                                    // IAmAFinalPointerThatFollowsAfterThisObjective, not from
                                    // HookedObjective.
                                    MakeObservation(e.IAmAFinalPointerThatFollowsAfterThisObjective.FinalMessage.Data
                                        , e.IAmAFinalPointerThatFollowsAfterThisObjective.FinalMessage.Color,
                                        e.IAmAFinalPointerThatFollowsAfterThisObjective.FinalMessage.Entities);
                                    GameWorld.GamePlayerAssociation.ActiveParty.Intrigue.Add(new TextStorage(e.IAmAFinalPointerThatFollowsAfterThisObjective.FinalIntrigue, Color.Magenta, new EntityList<Entity>()));
                                    foreach (Party p in GameWorld.GamePlayerAssociation.Parties)
                                    {
                                        // The finished objective is removed from every party's
                                        // active objectives, not only the active party's.
                                        p.ActiveObjectives.Remove(e.IAmAFinalPointerThatFollowsAfterThisObjective);
                                    }
                                    // The first party member who matches ends the check, so
                                    // the final message and intrigue come once.
                                    EntitiesToRemove.Add(e);
                                    break;
                                }
                            }
                        }
                    }
                    foreach (Entity e in EntitiesToRemove)
                    {
                        LoadedFinalPointers.Remove(e);
                    }
                }
            }
            // Every 50th rounded cycle is also a multiple of 5, so on those cycles the objective
            // checks above run first.
            if ((ulong)Math.Round(GameWorld.Cycle) % 50 == 0)
            {
                // A copy is enumerated, so changes to ActiveObjectives while quests dissolve don't
                // disturb the loop.
                foreach (Objective o in GameWorld.GamePlayerAssociation.ActiveParty.ActiveObjectives.ToList())
                {
                    // Obsolete returns a pair: Item1 decides whether the quest dissolves, and
                    // Item2 is passed on to Dissolve. A quest with several active objectives is
                    // asked once per objective.
                    var completed = o.ParentQuest.Obsolete();
                    if (completed.Item1 == true)
                    {
                        o.ParentQuest.Dissolve(completed.Item2);
                    }
                }
 
            }

        }
    }
}
