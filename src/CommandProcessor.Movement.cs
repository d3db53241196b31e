/*
 * Turns parsed movement commands into changes to an architect's place, posture, gait, distance and
 * exposure. Each handler either refuses with a yellow message and returns false, or changes state,
 * tells the party, adds cooldown cycles and returns true. Crossing the district goes through Step,
 * which needs the same direction twice before the architect changes block. Going in and out of
 * structures goes through Relocate, which keeps the room and block lists of architects in step
 * with Room and Structure. WhyCantMove is the shared gate: standing on a structure or lying prone
 * blocks every handler that moves on foot.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    /// <summary>
    /// The "movement" actions of categoryActions: crossing the district a block at a time, going
    /// into structures, through doors and out again, climbing, lying down and getting up, hiding,
    /// the gait, and the distance kept from others and the exposure of one's body in a fight.
    /// </summary>
    public static partial class CommandProcessor
    {
        /// <summary>
        /// The cycles (tenths of a second) a step on foot takes: two seconds at a walk, half that
        /// at a sprint, twice that sneaking. Two steps take an architect to the next block.
        /// </summary>
        private static int StepCycles(Architect a) => a.Stance == "sprint" ? 10 : a.Stance == "sneak" ? 40 : 20;

        /// <summary>
        /// Each Add gives an action key, its phrasings with ~ where a subject goes, the kind of
        /// each subject, the question asked for each missing one, and the handler that runs it.
        /// </summary>
        static partial void RegisterMovement()
        {
            Add("approach_target", new() { "approach ~", "go to ~", "move toward ~", "move towards ~", "get closer to ~", "close in on ~" }, new() { "architect" }, new() { "Approach whom?" }, ApproachTarget);
            Add("climb", new() { "climb ~", "climb onto ~", "climb up ~", "climb on ~", "climb up on ~" }, new() { "structure" }, new() { "Climb what?" }, Climb);
            Add("enter", new() { "enter ~", "go into ~", "go in ~", "go inside ~", "go through ~", "walk through ~", "walk into ~" }, new() { "entrance" }, new() { "Enter what?" }, Enter);
            Add("get_down", new() { "get down", "climb down", "get off", "jump down" }, new(), new(), GetDown);
            Add("go_prone", new() { "go prone", "lie down", "get prone", "drop prone", "get down on the ground" }, new(), new(), GoProne);
            Add("hide", new() { "hide", "take cover", "hide in the shadows" }, new(), new(), Hide);
            Add("leave_structure", new() { "leave structure", "leave the structure", "leave", "exit", "go outside", "go out", "leave ~", "exit ~" }, new(), new(), LeaveStructure);
            Add("distance_from_target", new() { "move away from ~", "back away from ~", "get away from ~", "distance from ~", "step away from ~" }, new() { "architect" }, new() { "Move away from whom?" }, DistanceFromTarget);
            Add("move_direction", new() { "move ~", "go ~", "walk ~", "head ~", "step ~", "travel ~", "move to the ~", "go to the ~" }, new() { "direction" }, new() { "Which way?" }, MoveDirection);
            Add("reposition", new() { "reposition ~", "reposition my ~", "protect ~", "protect my ~", "move my ~", "pull back my ~" }, new() { "ownbodypart" }, new() { "Reposition which body part?" }, Reposition);
            Add("retract", new() { "retract", "retract my limbs", "pull back", "tuck in", "draw in" }, new(), new(), Retract);
            Add("sneak", new() { "sneak", "start sneaking", "move quietly", "creep" }, new(), new(), Sneak);
            Add("sprint", new() { "sprint", "start sprinting", "run", "hurry" }, new(), new(), Sprint);
            Add("stand_up", new() { "stand up", "stand", "get up" }, new(), new(), StandUp);
            Add("walk", new() { "walk", "start walking", "slow down" }, new(), new(), Walk);
        }

        /// <summary>
        /// The first referred-to name wins; Name is used only when there is none.
        /// </summary>
        private static string NameOf(Entity e) => e.ReferredToNames.Count > 0 ? e.ReferredToNames[0] : e.Name;

        /// <summary>
        /// Shared refusal: a yellow observation linked to no entity, and false, so a handler can
        /// return the call directly.
        /// </summary>
        private static bool Refuse(string why)
        {
            Game1.MakeObservation(why, Color.Yellow, new EntityList<Entity>());
            return false;
        }

        /// <summary>
        /// Tells what an architect does: in the second person (if at all) when it is the one whose
        /// turn it is, otherwise to the party members who are there to see it.
        /// </summary>
        private static void Tell(Architect a, string toYou, string toOthers, Entity about = null)
        {
            // The acting architect is always linked to the message; about adds a second entity
            // such as the structure, door or other architect.
            var entities = new List<Entity> { a };
            if (about != null)
            {
                entities.Add(about);
            }
            // Only the architect whose party turn it is gets the toYou line, and a null toYou
            // silences it, which the arrival calls use so that only others hear "comes in".
            if (a == Game1.MostRecentPartyTurnArchitect)
            {
                if (toYou != null)
                {
                    Game1.MakeObservation(toYou, Color.White, entities);
                }
            }
            else
            {
                // Any other architect's action goes to the party as the toOthers line, never in
                // the second person.
                a.AnnounceToParty(toOthers, Color.White, entities);
            }
        }

        /// <summary>
        /// A way out is a door leading to no room, or any object typed "exit door"; Enter and
        /// LeaveStructure both rely on it to find exits.
        /// </summary>
        private static bool IsWayOut(Object o) => (o is Door door && door.DestinationRoom == null) || o.Type == "exit door";

        /// <summary>
        /// Why an architect can't set off on foot now, or null when it can.
        /// </summary>
        private static string WhyCantMove(Architect a)
        {
            // Being on a structure is checked before being prone, so an architect that is both is
            // told to get down first.
            if (a.OnTopOfStructure != null)
            {
                return $"You have to get down from {NameOf(a.OnTopOfStructure)} first.";
            }
            return a.Stance == "prone" ? "You are lying on the ground; stand up first." : null;
        }

        /// <summary>
        /// Moves an architect into a room of its block, or out onto the block when room is null.
        /// </summary>
        internal static void Relocate(Architect a, Room room)
        {
            // The architect is taken off the list that holds it now, the room's when inside and
            // the block's when outside, before it is added to the new one, so it moves between
            // lists rather than being copied.
            if (a.Room != null)
            {
                a.Room.Architects.Remove(a);
            }
            else
            {
                a.Block.Architects.Remove(a);
            }
            if (room != null)
            {
                room.Architects.Add(a);
            }
            else
            {
                a.Block.Architects.Add(a);
            }
            a.Room = room;
            // The structure is the one on this block whose rooms include the new room; outside it
            // becomes null, which is why callers read a.Structure before calling here.
            a.Structure = room == null ? null : a.Block.Structures.FirstOrDefault(s => s.Rooms.Contains(room));
            // Changing place cancels a half-taken step, so the next direction command starts over.
            a.CurrentlyMovingPlace = "";
        }

        /// <summary>
        /// One step in a direction: the first sets the architect moving that way, the second
        /// brings it onto the next block. A party member's step off the 7×7 map leaves the district
        /// (the party goes back to the travel map); no one else leaves it.
        /// </summary>
        internal static void Step(Architect a, string direction)
        {
            // The district map is a flat row-by-row list of 7×7 blocks: index 23 gives x = 2 and z
            // = 3, and "northeast" turns that into x = 3, z = 2.
            int index = a.District.DistrictMap.IndexOf(a.Block);
            // Compound directions are read by their two ends, so "southwest" moves down a row and
            // left a column.
            int x = index % 7 + (direction.EndsWith("east") ? 1 : direction.EndsWith("west") ? -1 : 0);
            int z = index / 7 + (direction.StartsWith("south") ? 1 : direction.StartsWith("north") ? -1 : 0);
            bool offMap = x < 0 || x > 6 || z < 0 || z > 6;
            bool inParty = Game1.GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(a);
            // An architect outside the party stops at the edge with no message and no move.
            if (offMap && !inParty)
            {
                return;
            }
            string who = Game1.Capitalize(NameOf(a));
            // A new or changed direction only sets the architect moving; the block changes on the
            // next call with the same direction.
            if (a.CurrentlyMovingPlace != direction)
            {
                a.CurrentlyMovingPlace = direction;
                if (inParty) Game1.ProgressTutorial(4);
                Tell(a, offMap ? $"You head {direction}, toward the edge of the district." : $"You start moving {direction}.", $"{who} starts moving {direction}.");
                return;
            }
            // The direction is cleared before leaving or arriving, so every block crossed takes
            // two fresh steps.
            a.CurrentlyMovingPlace = "";
            if (offMap)
            {
                Game1.MakeObservation($"You leave {a.District.Name}.", Color.White, new List<Entity> { a.District });
                Game1.ProgressTutorial(39);
                // Leaving by the edge unloads the whole district and switches to the travel menu,
                // then returns at once, since the district is gone.
                Game1.UnloadDistrict();
                Game1.SwitchState("travelmenu");
                return;
            }
            // Row-major again: x = 3, z = 2 reads entry 3 + 2 × 7 = 17.
            Block next = a.District.DistrictMap[x + z * 7];
            // The departure is told while the architect is still on the old block's list.
            Tell(a, null, $"{who} heads off to the {direction}.");
            a.Block.Architects.Remove(a);
            next.Architects.Add(a);
            a.Block = next;
            if (inParty)
            {
                Game1.ProgressTutorial(5);
                Game1.StepSound(2);
            }
            // The count must be more than 1 because the arriving architect has already been added.
            if (inParty && next.Architects.Count > 1) Game1.ProgressTutorial(22);
            Tell(a, $"You arrive at {next.GetTextDescription()}.", $"{who} arrives.");
        }

        private static bool MoveDirection(Architect a, List<Entity> subjects, string userInput)
        {
            // Metadata, not the entity's type, marks a direction; its Name, such as "southeast",
            // is what Step reads.
            if (subjects[0].Metadata != "direction")
            {
                return Refuse($"{Game1.Capitalize(NameOf(subjects[0]))} is not a direction.");
            }
            if (a.Room != null)
            {
                return Refuse("You have to leave the structure before you can cross the district.");
            }
            string why = WhyCantMove(a);
            if (why != null)
            {
                return Refuse(why);
            }
            Step(a, subjects[0].Name);
            // Every step taken at any gait but sneak ends hiding, whether it only sets the
            // architect moving or brings it to a new block.
            if (a.Stance != "sneak")
            {
                a.RuinInvisibility();
            }
            // The cost is charged per step: at a walk 20 cycles, so a block takes 40; at a sprint
            // 10 per step, 20 per block; sneaking 40 per step, 80 per block.
            a.CooldownCycles += StepCycles(a);
            return true;
        }

        private static bool Enter(Architect a, List<Entity> subjects, string userInput)
        {
            string why = WhyCantMove(a);
            if (why != null)
            {
                return Refuse(why);
            }
            string name = NameOf(subjects[0]);
            switch (subjects[0])
            {
                // A structure can be entered only from outside and only from its own block.
                case Structure structure when a.Room == null && structure.Block == a.Block:
                    // The entrance is the first room that holds a way out, else the first room; a
                    // structure with no rooms at all is refused.
                    Room entrance = structure.Rooms.FirstOrDefault(r => r.Objects.Any(IsWayOut)) ?? structure.Rooms.FirstOrDefault();
                    if (entrance == null)
                    {
                        return Refuse($"There is no way into {name}.");
                    }
                    // The going-in line is told before Relocate and the coming-in line after it,
                    // so each is told from the place the architect is in at that moment.
                    Tell(a, $"You enter {name}.", $"{Game1.Capitalize(NameOf(a))} goes into {name}.", structure);
                    Relocate(a, entrance);
                    Game1.ProgressTutorial(9);
                    Game1.ProgressTutorial(26);
                    Tell(a, null, $"{Game1.Capitalize(NameOf(a))} comes in.");
                    break;
                // A door can be used only from the room that holds it and only when it leads to
                // another room; doors leading nowhere fall to the next case as exits.
                case Door door when a.Room != null && a.Room.Objects.Contains(door) && door.DestinationRoom != null:
                    Tell(a, $"You go through {name}.", $"{Game1.Capitalize(NameOf(a))} leaves through {name}.", door);
                    Relocate(a, door.DestinationRoom);
                    Game1.ProgressTutorial(17);
                    Game1.ProgressTutorial(20);
                    Tell(a, null, $"{Game1.Capitalize(NameOf(a))} comes in.");
                    break;
                case Object exit when a.Room != null && a.Room.Objects.Contains(exit) && IsWayOut(exit):
                    // Returns at once because LeaveStructure plays its own door sound and charges
                    // its own cooldown, which the lines after the switch would otherwise add a
                    // second time.
                    return LeaveStructure(a, subjects, userInput);
                default:
                    return Refuse($"You can't enter {name} from here.");
            }
            // One of two door sounds, chosen at random, for both the structure case and the door
            // case.
            Game1.SFX.Add(Game1.DoorSounds[Game1.r.Next(2)]);
            a.CooldownCycles += StepCycles(a);
            return true;
        }

        private static bool LeaveStructure(Architect a, List<Entity> subjects, string userInput)
        {
            if (a.Room == null)
            {
                return Refuse("You are not inside a structure.");
            }
            // Only a room holding a way out lets the architect leave; from any other room it must
            // first go through doors.
            if (!a.Room.Objects.Any(IsWayOut))
            {
                return Refuse("There is no way out of this room; find the exit door, or take the path to the exit.");
            }
            // The name is read before Relocate, which sets Structure to null once the architect is
            // outside.
            string name = a.Structure != null ? NameOf(a.Structure) : "the structure";
            Tell(a, $"You leave {name}.", $"{Game1.Capitalize(NameOf(a))} leaves.");
            Relocate(a, null);
            Game1.SFX.Add(Game1.DoorSounds[Game1.r.Next(2)]);
            Game1.ProgressTutorial(21);
            Game1.ProgressTutorial(38);
            Tell(a, null, $"{Game1.Capitalize(NameOf(a))} comes out of {name}.");
            a.CooldownCycles += StepCycles(a);
            return true;
        }

        private static bool Climb(Architect a, List<Entity> subjects, string userInput)
        {
            // Climbing needs a structure on the same block, with the architect outside it.
            if (subjects[0] is not Structure structure || structure.Block != a.Block || a.Room != null)
            {
                return Refuse($"You can't climb {NameOf(subjects[0])} from here.");
            }
            string why = WhyCantMove(a);
            if (why != null)
            {
                return Refuse(why);
            }
            // Climbing stops any step in progress; until GetDown runs, WhyCantMove blocks walking,
            // entering and changing distance.
            a.OnTopOfStructure = structure;
            a.CurrentlyMovingPlace = "";
            Tell(a, $"You climb onto {NameOf(structure)}.", $"{Game1.Capitalize(NameOf(a))} climbs onto {NameOf(structure)}.", structure);
            // A climb costs a fixed 30 cycles, whatever the gait.
            a.CooldownCycles += 30;
            return true;
        }

        private static bool GetDown(Architect a, List<Entity> subjects, string userInput)
        {
            if (a.OnTopOfStructure == null)
            {
                return Refuse("You are not standing on anything.");
            }
            Tell(a, $"You climb down from {NameOf(a.OnTopOfStructure)}.", $"{Game1.Capitalize(NameOf(a))} climbs down.", a.OnTopOfStructure);
            // The structure is passed to Tell before it is cleared, so the message can still link
            // to it.
            a.OnTopOfStructure = null;
            a.CooldownCycles += 10;
            return true;
        }

        private static bool GoProne(Architect a, List<Entity> subjects, string userInput)
        {
            if (a.Stance == "prone")
            {
                return Refuse("You are already lying on the ground.");
            }
            if (a.OnTopOfStructure != null)
            {
                // Being on top of a structure blocks lying down, but being inside a room does not.
                return Refuse($"You have to get down from {NameOf(a.OnTopOfStructure)} first.");
            }
            a.Stance = "prone";
            // Lying down halts any half-taken step in a direction.
            a.CurrentlyMovingPlace = "";
            Tell(a, "You lie down on the ground.", $"{Game1.Capitalize(NameOf(a))} drops to the ground.");
            a.CooldownCycles += 10;
            return true;
        }

        private static bool StandUp(Architect a, List<Entity> subjects, string userInput)
        {
            if (a.Stance != "prone")
            {
                return Refuse("You are already on your feet.");
            }
            // Getting up always leaves the architect at a walk, whatever gait it had before lying
            // down.
            a.Stance = "walk";
            Tell(a, "You get back on your feet.", $"{Game1.Capitalize(NameOf(a))} gets up.");
            a.CooldownCycles += 10;
            return true;
        }

        private static bool Hide(Architect a, List<Entity> subjects, string userInput)
        {
            if (a.Invisible)
            {
                return Refuse("You are already hidden.");
            }
            // Hiding lasts until the architect takes a step at any gait but sneak, through
            // RuinInvisibility in MoveDirection.
            a.Invisible = true;
            Tell(a, "You slip out of sight.", $"{Game1.Capitalize(NameOf(a))} slips out of sight.");
            a.CooldownCycles += 20;
            return true;
        }

        /// <summary>
        /// The text before the semicolon is reused in the "already" refusal.
        /// </summary>
        private static bool Sneak(Architect a, List<Entity> subjects, string userInput) => SetGait(a, "sneak", "sneaking; you stay hidden while you move, but slowly");

        private static bool Sprint(Architect a, List<Entity> subjects, string userInput) => SetGait(a, "sprint", "sprinting; you move twice as fast");

        private static bool Walk(Architect a, List<Entity> subjects, string userInput) => SetGait(a, "walk", "walking");

        /// <summary>
        /// A gait change is not announced to the party: a plain observation goes out, even when the
        /// architect is not the one whose turn it is.
        /// </summary>
        private static bool SetGait(Architect a, string stance, string description)
        {
            if (a.Stance == "prone")
            {
                return Refuse("You are lying on the ground; stand up first.");
            }
            if (a.Stance == stance)
            {
                // "sneaking; you stay hidden…" splits to "sneaking", which gives "You are already
                // sneaking."
                return Refuse($"You are already {description.Split(';')[0]}.");
            }
            a.Stance = stance;
            Game1.MakeObservation($"You are now {description}.", Color.White, new EntityList<Entity>());
            a.CooldownCycles += 5;
            return true;
        }

        /// <summary>
        /// Sets how far apart two architects stand, in each one's ring of drawn architects.
        /// </summary>
        private static void SetDistance(Architect a, Architect b, int distance)
        {
            // The IndexOf writes below assume each architect already appears in the other's
            // _architects. GetDistance runs on both sides first, and both rings get the same value
            // so that they agree.
            a.GetDistance(b);
            b.GetDistance(a);
            b._distances[b._architects.IndexOf(a)] = distance;
            a._distances[a._architects.IndexOf(b)] = distance;
        }

        /// <summary>
        /// Approaching lowers the distance by one, and backing away raises it by one.
        /// </summary>
        private static bool ApproachTarget(Architect a, List<Entity> subjects, string userInput) => ChangeDistance(a, subjects[0], -1);

        private static bool DistanceFromTarget(Architect a, List<Entity> subjects, string userInput) => ChangeDistance(a, subjects[0], 1);

        private static bool ChangeDistance(Architect a, Entity subject, int change)
        {
            // The other must be a different architect in the same room, or outside on the same
            // block.
            if (subject is not Architect other || other == a || other.Block != a.Block || other.Room != a.Room)
            {
                return Refuse($"{Game1.Capitalize(NameOf(subject))} is not someone near you.");
            }
            string why = WhyCantMove(a);
            if (why != null)
            {
                return Refuse(why);
            }
            // The distance is read from the other's ring and kept between 0 and 5: from 3,
            // approaching gives 2; at 0, approaching is refused; at 5, backing away is.
            int distance = other.GetDistance(a) + change;
            if (distance < 0 || distance > 5)
            {
                return Refuse(change < 0 ? $"You are already right beside {NameOf(other)}." : $"You can't get any farther from {NameOf(other)} here.");
            }
            SetDistance(a, other, distance);
            Tell(a, $"You move {(change < 0 ? "closer to" : "away from")} {NameOf(other)} (distance {distance}).", $"{Game1.Capitalize(NameOf(a))} moves {(change < 0 ? "closer to" : "away from")} {NameOf(other)}.", other);
            a.CooldownCycles += 10;
            return true;
        }

        /// <summary>
        /// Pulls one body part out of harm's way: its exposure falls by 25 plus the architect's
        /// dexterity.
        /// </summary>
        private static bool Reposition(Architect a, List<Entity> subjects, string userInput)
        {
            if (subjects[0] is not Object part || !a.BodyParts.Contains(part))
            {
                return Refuse($"{Game1.Capitalize(NameOf(subjects[0]))} is not a part of your body.");
            }
            if (part.Exposure == 0)
            {
                return Refuse($"Your {part.Type} is not exposed.");
            }
            // With dexterity 5, exposure falls by 30; parts already at 0 were refused above.
            part.UpdateExposure(-(25 + a.Dexterity));
            Game1.ProgressTutorial(32);
            Tell(a, $"You reposition your {part.Type} (exposure {part.Exposure}).", $"{Game1.Capitalize(NameOf(a))} repositions.");
            a.CooldownCycles += 10;
            return true;
        }

        /// <summary>
        /// Draws every limb in a little: each exposed body part loses 10 exposure.
        /// </summary>
        private static bool Retract(Architect a, List<Entity> subjects, string userInput)
        {
            // Parts at 0 are left out, so only exposed parts change, and with none exposed the
            // action is refused at no cost.
            List<Object> exposed = a.BodyParts.Where(p => p.Exposure > 0).ToList();
            if (exposed.Count == 0)
            {
                return Refuse("No part of you is exposed.");
            }
            exposed.ForEach(p => p.UpdateExposure(-10));
            Tell(a, "You draw your limbs in.", $"{Game1.Capitalize(NameOf(a))} draws back.");
            a.CooldownCycles += 10;
            return true;
        }
    }
}
