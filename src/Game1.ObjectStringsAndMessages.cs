/*
 * Turns game objects into a compact comma-separated text and back, ranks entities by how close
 * they are to an architect, picks out which entities a typed command names, and applies the world
 * changes that a dialogue reply brings about. ConvertObjectToString writes the format that
 * ConvertStringToObjects reads, including one level of grouped contents.
 * FilterSubjectsForCommandPart calls CalculateProximityScore so that, when two entities share a
 * name of equal length, the closer one claims the text. MessageWorldEdit reads and changes shared
 * state in GameWorld: the player's active party, historical events, groups and the relations
 * between architects.
 */
using System;
using System.Numerics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Newtonsoft.Json;
using Humanizer;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection.Metadata;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Media;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json.Linq;
using Quaternion = Microsoft.Xna.Framework.Quaternion;
using lr = Lightrealm;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// Produces "Type,1,mat1,mat2" followed optionally by
        /// "&amp;cont(Type,Count,mats,...)&amp;", several contained groups joined by "),". The
        /// count for the outer object is always 1.
        /// Identical contained objects, meaning the same type and the same ordered material names,
        /// are merged into one entry with a count.
        /// </summary>
        public static string ConvertObjectToString(lr.Object obj)
        {
            // Material names are joined in list order, so two objects with the same materials in a
            // different order produce different text and are not merged below.
            string mats = string.Join(",", obj.Materials.Select(m => m.Name));

            // Grouping on the type plus the joined material string merges identical contents, and
            // groups keep the order in which each first appears. For contents [Sword(iron),
            // Sword(iron), Cup(clay)] this yields Sword with count 2 and Cup with count 1. Only
            // this one level is written: the contents of a contained object are not included.
            var containedGroups = obj.ContainedObjects
                .GroupBy(o => (o.Type, string.Join(",", o.Materials.Select(m => m.Name))))
                .Select(g => new { g.Key.Type, g.Key.Item2, Count = g.Count() });
            // Groups are joined with "),", and the closing ")" of the last group comes from the
            // wrapper below, so the example becomes "Sword,2,iron),Cup,1,clay".
            var containeds = string.Join("),", containedGroups.Select(g => $"{g.Type},{g.Count},{g.Item2}"));

            // With no contents the suffix is empty, so the result is just "Type,1,mats"; otherwise
            // a full result looks like "Chest,1,oak&cont(Sword,2,iron),Cup,1,clay)&".
            string contained = containeds.Length > 0 ? "&cont(" + containeds + ")&" : "";

            string denString = $"{obj.Type},{1},{mats}" + contained;

            return denString;
        }


        /// <summary>
        /// Parses the text written by ConvertObjectToString and returns Count new objects.
        /// Splitting with a limit of three keeps every later comma inside parts[2], so the type and
        /// count must come before the first two commas, and the count must be a valid integer for
        /// int.Parse.
        /// </summary>
        public static EntityList<lr.Object> ConvertStringToObjects(string itemString)
        {
            var result = new EntityList<lr.Object>();
            var parts = itemString.Split(new[] { ',' }, 3);
            string type = parts[0];
            int count = int.Parse(parts[1]);
            // Splitting on both "&cont(" and ")&" breaks "a,b&cont(x,1,y),z,2,w)&" into "a,b",
            // "x,1,y),z,2,w" and "". Only index 0 (materials) and index 1 (contained text) are used.
            var matAndContParts = parts[2].Split(new[] { "&cont(", ")&" }, StringSplitOptions.None);
            var materials = new EntityList<Material>();
            // Names are trimmed and looked up in GameWorld.Materials; unknown names are skipped
            // and a repeated material is kept once, so "iron, iron,clay" yields iron then clay.
            foreach (var matName in matAndContParts[0].Split(','))
            {
                string trimmedMatName = matName.Trim();
                if (GameWorld.Materials.TryGetValue(trimmedMatName, out var material) && !materials.Contains(material))
                {
                    materials.Add(material);
                }
            }

            // Each copy is built separately and its contents are parsed again inside the loop, so
            // copies get their own contained objects, while the same materials list is passed to
            // every copy.
            for (int i = 0; i < count; i++)
            {
                var obj = new lr.Object(null, type, materials, null);
                if (matAndContParts.Length > 1 && !string.IsNullOrWhiteSpace(matAndContParts[1]))
                {
                    var contInfo = matAndContParts[1].Trim();
                    if (!string.IsNullOrEmpty(contInfo))
                    {
                        // Splitting on ")," separates the groups, so "x,1,y),z,2,w" becomes
                        // "x,1,y" and "z,2,w"; the Trim below strips any leftover brackets or
                        // spaces at either end.
                        var groupInfos = contInfo.Split(new[] { ")," }, StringSplitOptions.None);
                        foreach (var groupInfo in groupInfos)
                        {
                            var trimmedGroupInfo = groupInfo.Trim('(', ')', ' ');
                            if (!string.IsNullOrEmpty(trimmedGroupInfo))
                            {
                                // Each group string is "Type,Count,Mats", so the recursive call
                                // adds Count objects.
                                var containedObjs = ConvertStringToObjects(trimmedGroupInfo);
                                obj.ContainedObjects.AddRange(containedObjs);
                            }
                        }
                    }
                }
                result.Add(obj);
            }

            return result;
        }
        /// <summary>
        /// Ranks how close an entity is to the player, where lower means closer. The first check
        /// that matches decides the result, so the order of the checks sets precedence. For
        /// example, an entity in both Inventory and ShadowStorage scores 5, because the inventory
        /// check runs first even though shadow storage alone scores 3.
        /// </summary>
        public static int CalculateProximityScore(Entity entity, Architect player, EntityList<Architect> NearbyArchitects, EntityList<lr.Object> NearbyObjects, bool IsForCommandClickerGUI)
        {
            if (entity.Metadata == "all")
            {
                // Consider "all" as an absolute match in all situations
                return -1; // We use -1 here since it would come first in sorting, even before 0.
            }
            // Recently mentioned entities rank ahead of everything except "all", but only when
            // scoring for the command clicker GUI; FilterSubjectsForCommandPart passes false and
            // skips this step.
            if (IsForCommandClickerGUI && RecentlyMentionedEntities.Contains(entity))
            {
                return 0;
            }
            if (player.CultureBank.Contains(entity))
            {
                return 1;
            }

            if (player.OffHeldObject == entity || player.MainHeldObject == entity || player.CarryingEntity == entity)
            {
                return 2;
            }

            if (player.Clothing.Contains(entity))
            {
                return 4;
            }

            if (player.Inventory.Contains(entity))
            {
                return 5;
            }
            if (player.ShadowStorage.Contains(entity))
            {
                return 3;
            }
            if (entity is Architect architect && NearbyArchitects.Contains(architect))
            {
                return 6;
            }
            if (entity is lr.Object obje && NearbyObjects.Contains(obje))
            {
                return 6;
            }
            // Objects carried, worn or held by a nearby architect rank just after objects lying
            // nearby, which score 6.
            if (entity is lr.Object obj1 && (NearbyArchitects.Any(arc => arc.Inventory.Contains(obj1)) || NearbyArchitects.Any(arc => arc.Clothing.Contains(obj1)) || NearbyArchitects.Any(arc => arc.MainHeldObject == obj1) || NearbyArchitects.Any(arc => arc.OffHeldObject == obj1)))
            {
                return 7;
            }
            // A body part takes the score of its maker when the maker is a living Architect;
            // otherwise it falls through to the checks below.
            if (entity is lr.Object obj && obj.IsBodyPart)
            {
                if (obj.Creator is Architect maker && maker.IsAlive)
                {
                    return CalculateProximityScore(obj.Creator, player, NearbyArchitects, NearbyObjects, IsForCommandClickerGUI);
                }
            }
            // Structures in the player's block score 8, the same as the default, and structures
            // elsewhere score 9, the farthest rank set here.
            if (entity is Structure str)
            {
                if (str.Block == player.Block)
                {
                    return 8;
                }
                return 9;
            }
            return 8;
        }

        /// <summary>
        /// Returns every command ID whose entry in CommandIDToCategory contains the given category,
        /// in the dictionary's enumeration order; an unmatched category gives an empty list.
        /// </summary>
        public static List<string> GetCommandsForCategory(string category)
        {
            return CommandIDToCategory
                .Where(kvp => kvp.Value.Contains(category))
                .Select(kvp => kvp.Key)
                .ToList();
        }

        /// <summary>
        /// Finds which entities a command part names and returns them in the order they appear in
        /// the text, with matchedSubjects mapping each matched name to its entity. An entity
        /// appears once for each time it is named, so the returned list can repeat entries.
        /// </summary>
        private static List<Entity> FilterSubjectsForCommandPart(string commandPart, List<Entity> allSubjects, Architect MostRecentPartyTurnArchitect, out Dictionary<string, Entity> matchedSubjects)
        {
            var matches = new List<(string match, Entity entity, int position)>();
            matchedSubjects = new Dictionary<string, Entity>();
            var prioritizedNames = new List<(string name, Entity Entity, int Score)>();
            // Nearby means the architect's room when it is inside one and otherwise its whole
            // block; both lists feed the proximity score.
            var NearbyArchitects = MostRecentPartyTurnArchitect.Room != null ? MostRecentPartyTurnArchitect.Room.Architects : MostRecentPartyTurnArchitect.Block.Architects;
            var NearbyObjects = MostRecentPartyTurnArchitect.Room != null ? MostRecentPartyTurnArchitect.Room.Objects : MostRecentPartyTurnArchitect.Block.Objects;

            foreach (var entity in allSubjects)
            {
                int proximityScore = CalculateProximityScore(entity, MostRecentPartyTurnArchitect, NearbyArchitects, NearbyObjects, false);
                // Candidate names are the entity's referred-to names plus its metadata and name,
                // with blanks dropped and case-insensitive duplicates removed. They are then
                // stored in lower case to match the lowered command.
                var allNames = entity.ReferredToNames.Concat(new[] { entity.Metadata, entity.Name }).Where(name => !string.IsNullOrWhiteSpace(name)).Distinct(StringComparer.OrdinalIgnoreCase);

                foreach (var name in allNames)
                {
                    prioritizedNames.Add((name.ToLower(), entity, proximityScore));
                }
            }

            // Longest names go first, so a longer phrase claims its text before a shorter name
            // inside it can. Among names of equal length the lower, closer score goes first, so
            // when two entities share a name the closer one takes every occurrence.
            prioritizedNames = prioritizedNames.OrderByDescending(t => t.name.Length).ThenBy(t => t.Score).ToList();
            var remainingPart = commandPart.ToLower();

            foreach (var (name, entity, _) in prioritizedNames)
            {
                var trimmedName = name;

                // Word boundaries stop a name from matching inside a longer word, for instance
                // "axe" inside "axes".
                Regex regex = new Regex(@"\b" + Regex.Escape(trimmedName) + @"\b", RegexOptions.IgnoreCase);

                var match = regex.Match(remainingPart);
                while (match.Success)
                {
                    matches.Add((trimmedName, entity, match.Index));
                    // The match is overwritten with the same number of '~' characters, so later
                    // positions stay valid and no later name can match this text again. For "take
                    // iron sword", "iron sword" matches at 5 and the text becomes "take
                    // ~~~~~~~~~~", so "sword" then finds nothing.
                    remainingPart = remainingPart.Remove(match.Index, trimmedName.Length).Insert(match.Index, new string('~', trimmedName.Length));
                    match = regex.Match(remainingPart, match.Index + trimmedName.Length); // continue right after the last match
                }
            }

            // Sorting by start index restores the order in which subjects were written in the
            // command, whatever order the names were tried in.
            matches = matches.OrderBy(m => m.position).ToList();

            var filteredSubjects = new List<Entity>();
            foreach (var m in matches)
            {
                filteredSubjects.Add(m.entity);
                // When one name matched more than once its key is simply written again with the
                // same entity, because a single entity's loop above consumed every occurrence of
                // that name.
                matchedSubjects[m.match] = m.entity;
                remainingPart = Regex.Replace(remainingPart, Regex.Escape(new string('~', m.match.Length)), "~", RegexOptions.None, TimeSpan.FromMilliseconds(500));
            }

            return filteredSubjects;
        }

        /// <summary>
        /// Applies the consequences of a dialogue reply. When Response begins, ignoring case, with
        /// one of the accepting phrases listed for MessageID, the matching case changes parties,
        /// groups, tasks, opinions or items. The map and architect reveals at the end run whatever
        /// the message ID is, and both reveal lists must not be null.
        /// </summary>
        public static void MessageWorldEdit(Architect Sender, Architect Reciever, string MessageID, EntityList<Entity> Subjects, string Response, EntityList<Location> storedRevealLocations, EntityList<Architect> storedRevealArchs)
        {
            // Each message ID maps to the opening words of the replies that count as agreement; a
            // reply that starts any other way leaves the world unchanged for that message.
            var triggerPhrases = new Dictionary<string, List<string>>()
            {
                { "ask_them_join", new List<string>() { "I would be honored", "If it means I spend" } },
                { "ask_to_join", new List<string>() { "Yes, Welcome to", "If it means you" } },
                { "challenge", new List<string>() { "I accept your challenge", "I don't think I can" } },
                { "surrender", new List<string>() { "Stay put and do", "I surrender too", "You'd better surrender to this" } },
                { "demand_surrender", new List<string>() { "I yield", "Okay! I didn't" } },
                { "ask_name", new List<string>() { "My name is" } },
                { "demand_item", new List<string>() { "Okay! I'll", "Fine, only for you" } },
                { "insult", new List<string>() { "How could you say" } }
            };

            if (triggerPhrases.ContainsKey(MessageID))
            {

                // Seasons are counted by rounding Cycle / 24192000 toward zero, then wrapping with
                // % 12 and adding 1, which gives a value from 1 to 12. For example, Cycle 36288000
                // gives 1.5, which becomes 1, so the season is 2. A year is 290304000 cycles, which
                // is exactly 12 seasons.
                var seasonNum =  ((int)Math.Round((decimal)(GameWorld.Cycle / 24192000.0), MidpointRounding.ToZero) % 12) + 1;
                // The year number is truncated toward zero too, so it only moves up once a full
                // year of cycles has passed, as the season moves up once a full season has.
                var yearNum = (int)Math.Round((decimal)(GameWorld.Cycle / WorldGenerator.CyclesPerYear), MidpointRounding.ToZero);
                // With the cycle count from the season example above and a year of 290304000
                // cycles, the timestamp reads "(2/0)".
                string timestamp = "(" + seasonNum.ToString() + "/" + yearNum.ToString() + ")";

                if (triggerPhrases[MessageID].Any(trigger => Response.StartsWith(trigger, StringComparison.OrdinalIgnoreCase)))
                {

                    switch (MessageID)
                    {
                        // The receiver joins the sender's side. If either of them is already in
                        // the player's active party, the receiver leaves any group and joins that
                        // party, and an event is logged only when the receiver was not yet a
                        // member. Otherwise the receiver moves into the sender's group.
                        case "ask_them_join":
                            {
                                if (GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(Sender) || GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(Reciever))
                                {
                                    if (Reciever.Group != null)
                                    {
                                        Reciever.Group.Architects.Remove(Reciever);
                                    }
                                    if (!GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(Reciever))
                                    {
                                        GameWorld.GamePlayerAssociation.ActiveParty.Architects.Add(Reciever);
                                        // The party cannot be empty here, because the check above
                                        // found the sender or the receiver in it, so reading
                                        // Architects[0] for the event's region has an entry to
                                        // use.
                                        GameWorld.HistoricalEvents.Add(new Event(timestamp + " " + Reciever.Name + " joined " + GameWorld.GamePlayerAssociation.ActiveParty.Name + ".", GameWorld.GamePlayerAssociation.ActiveParty.Architects[0].Location.Region, new EntityList<Entity>() { Reciever, GameWorld.GamePlayerAssociation.ActiveParty }, ""));
                                    }
                                    // Party members carry no group of their own, so the group link
                                    // is cleared after the receiver leaves its old group.
                                    Reciever.Group = null;
                                    Reciever.TryComment("onjoin", 100);
                                }
                                else
                                {
                                    if (Sender.Group == null)
                                    {
                                        // A newly created group already includes the receiver, who
                                        // leaves it below with any group of theirs and is then
                                        // added to the sender's group once.
                                        Sender.Group = new Group(new EntityList<Architect>() { Sender, Reciever }, "adventurer", Sender, Sender.Location);
                                    }
                                    if (Reciever.Group != null)
                                    {
                                        Reciever.Group.Architects.Remove(Reciever);
                                    }
                                    Reciever.Group = Sender.Group;
                                    Sender.Group.Architects.Add(Reciever);
                                    GameWorld.HistoricalEvents.Add(new Event(timestamp + " " + Reciever.Name + " joined the group of " + Sender.Group.Name + ".", Sender.Location.Region, new EntityList<Entity>() { Reciever, Sender }, ""));
                                }

                                
                                break;
                            }
                        // Mirrors the case above with the roles swapped: the sender joins either
                        // the active party or the receiver's group, and a new adventurer group is
                        // built around the receiver when it has none. The receiver still makes the
                        // onjoin comment.
                        case "ask_to_join":
                            {
                                if (GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(Sender) || GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(Reciever))
                                {
                                    if (Sender.Group != null)
                                    {
                                        Sender.Group.Architects.Remove(Sender);
                                    }
                                    if (!GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(Sender))
                                    {
                                        GameWorld.GamePlayerAssociation.ActiveParty.Architects.Add(Sender);
                                        GameWorld.HistoricalEvents.Add(new Event(timestamp + " " + Sender.Name + " joined " + GameWorld.GamePlayerAssociation.ActiveParty.Name + ".", Sender.Location.Region, new EntityList<Entity>() { Sender, GameWorld.GamePlayerAssociation.ActiveParty }, ""));
                                    }
                                    Sender.Group = null;
                                    Reciever.TryComment("onjoin", 100);
                                }
                                else
                                {
                                    if (Reciever.Group == null)
                                    {
                                        Reciever.Group = new Group(new EntityList<Architect>() { Reciever, Sender }, "adventurer", Reciever, Reciever.Location);
                                    }
                                    if (Sender.Group != null)
                                    {
                                        Sender.Group.Architects.Remove(Sender);
                                    }
                                    Sender.Group = Reciever.Group;
                                    Reciever.Group.Architects.Add(Sender);
                                    GameWorld.HistoricalEvents.Add(new Event(timestamp + " " + Sender.Name + " joined the group of " + Reciever.Name + ".", Sender.Location.Region, new EntityList<Entity>() { Sender, Reciever }, ""));
                                }
                                break;
                            }
                        case "challenge":
                            {
                                if (triggerPhrases["challenge"].Any(trigger => Response.StartsWith(trigger, StringComparison.OrdinalIgnoreCase)))
                                {
                                    // Accepting a challenge sets both architects to disable each
                                    // other for 1000 cycles, marks both as important for this load
                                    // and adds each to the other's ShieldTokens.
                                    Sender.Task = "disabletarget";
                                    Reciever.Task = "disabletarget";
                                    Sender.TargetArchitect = Reciever;
                                    Reciever.TargetArchitect = Sender;
                                    Sender.ImportantThisLoad = true;
                                    Reciever.ImportantThisLoad = true;
                                    Sender.CyclesLeftInTask = 1000;
                                    Reciever.CyclesLeftInTask = 1000;
                                    Sender.ShieldTokens.Add(Reciever);
                                    Reciever.ShieldTokens.Add(Sender);
                                    GameWorld.HistoricalEvents.Add(new Event(timestamp + " " + Sender.Name + " challenged " + Reciever.Name + " in " + Sender.Location.Name + ".", Sender.Location.Region, new EntityList<Entity>() { Sender, Reciever, Sender.Location }, ""));

                                }
                                break;
                            }
                        case "surrender":
                            {
                                if (triggerPhrases["surrender"].Any(trigger => Response.StartsWith(trigger, StringComparison.OrdinalIgnoreCase)))
                                {
                                    // The receiver's surrendered set is created on first use, so
                                    // the first surrender to an architect works even when the set
                                    // does not exist yet.
                                    if (Reciever.ArchitectsWhoSurrenderedToMe == null)
                                    {
                                        Reciever.ArchitectsWhoSurrenderedToMe = new EntityHashSet<Architect>();
                                    }
                                    Reciever.ArchitectsWhoSurrenderedToMe.Add(Sender);
                                    Sender.ImportantThisLoad = true;
                                    Reciever.ImportantThisLoad = true;

                                    // Surrender ends the task and target on both sides, and each
                                    // side calls SetOpinion on the other's ArchitectILookLike with
                                    // -30.
                                    Sender.TargetArchitect = null;
                                    Sender.Task = "";
                                    Sender.CyclesLeftInTask = 0;
                                    Sender.SetOpinion(Reciever.ArchitectILookLike, -30);
                                    Reciever.TargetArchitect = null;
                                    Reciever.Task = "";
                                    Reciever.CyclesLeftInTask = 0;
                                    Reciever.SetOpinion(Sender.ArchitectILookLike, -30);
                                }
                                break;
                            }
                        case "demand_surrender":
                            {
                                if (triggerPhrases["demand_surrender"].Any(trigger => Response.StartsWith(trigger, StringComparison.OrdinalIgnoreCase)))
                                {
                                    // Here the receiver yields to the sender, so the records point
                                    // the other way from "surrender", both sides' lists are
                                    // updated, and the opinion value is -10 instead of -30.
                                    Sender.ArchitectsWhoSurrenderedToMe.Add(Reciever);
                                    Reciever.ArchitectsWhoISurrenderedTo.Add(Sender);
                                    Sender.ImportantThisLoad = true;
                                    Reciever.ImportantThisLoad = true;
                                    Sender.TargetArchitect = null;
                                    Sender.Task = "";
                                    Sender.CyclesLeftInTask = 0;
                                    Sender.SetOpinion(Reciever.ArchitectILookLike, -10);
                                    Reciever.TargetArchitect = null;
                                    Reciever.Task = "";
                                    Reciever.CyclesLeftInTask = 0;
                                    Reciever.SetOpinion(Sender.ArchitectILookLike, -10);
                                }
                                break;
                            }
                        case "ask_name":
                            {
                                if (triggerPhrases["ask_name"].Any(trigger => Response.StartsWith(trigger, StringComparison.OrdinalIgnoreCase)))
                                {
                                    Sender.KnownArchitects.Add(Reciever);
                                    Reciever.KnownArchitects.Add(Sender);
                                }
                                break;
                            }
                        case "insult":
                            {
                                if (triggerPhrases["insult"].Any(trigger => Response.StartsWith(trigger, StringComparison.OrdinalIgnoreCase)))
                                {
                                    // An insult costs little when the receiver likes the sender:
                                    // an opinion of 6 drops by 2, while an opinion of 5 or less
                                    // drops by 100.
                                    if (Reciever.GetOpinion(Sender) > 5)
                                    {
                                        Reciever.ChangeOpinion(Sender, -2);
                                    }
                                    else
                                    {
                                        Reciever.ChangeOpinion(Sender, -100);
                                    }
                                }
                                break;
                            }
                        case "demand_item":
                            {
                                if (triggerPhrases["demand_item"].Any(trigger => Response.StartsWith(trigger, StringComparison.OrdinalIgnoreCase)))
                                {
                                    // The demanded item is the first subject, so Subjects needs at
                                    // least one entry. The item is taken from the first place it
                                    // is found, checked in the order inventory, clothing, off
                                    // hand, main hand.
                                    if (Subjects[0] is lr.Object obj)
                                    {
                                        if (Reciever.Inventory.Contains(obj))
                                        {
                                            Reciever.Inventory.Remove(obj);
                                        }
                                        else if (Reciever.Clothing.Contains(obj))
                                        {
                                            Reciever.Clothing.Remove(obj);
                                        }
                                        else if (Reciever.OffHeldObject == obj)
                                        {
                                            Reciever.OffHeldObject = null;
                                        }
                                        else if(Reciever.MainHeldObject == obj)
                                        {
                                            Reciever.MainHeldObject = null;
                                        }
                                        else
                                        {
                                            // If the receiver does not have the item, this break
                                            // leaves the switch and nothing is moved.
                                            break;
                                        }
                                        // The item is dropped into the receiver's room, or into
                                        // its block when it is outside, rather than handed to the
                                        // sender.
                                        if (Reciever.Room != null)
                                        {
                                            Reciever.Room.Objects.Add(obj);
                                        }
                                        else
                                        {
                                            Reciever.Block.Objects.Add(obj);
                                        }
                                    }
                                }
                                break;
                            }
                    }
                }
            }
            // Map reveals happen only for a sender in the active party whose reply ends with "[Map
            // Updated]", whether or not MessageID matched a trigger phrase.
            if(storedRevealLocations.Count() > 0)
            {
                if (GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(Sender) && Response.EndsWith("[Map Updated]"))
                {
                    foreach (Location loc in storedRevealLocations)
                    {
                        Region reg = loc.Region;
                        reg.Explored = true;
                        reg.DeepExplored = true;
                        loc.Explored = true;
                        GameWorld.GamePlayerAssociation.ActiveParty.CurrentlyMarkedRegions.Add(reg);
                        // This check runs inside the loop, so while the first member has visited
                        // exactly one location the companion message is sent once for each
                        // revealed location.
                        if(GameWorld.GamePlayerAssociation.ActiveParty.Architects[0].LocationsVisited == 1)
                        {
                            GameWorld.GamePlayerAssociation.ActiveParty.Architects[0].CompanionMessage("leavedistrictonmapupdate", "");
                        }
                        
                    }
                }
            }
            // Every stored architect becomes known to the sender, whatever the reply text says.
            if(storedRevealArchs.Count > 0)
            {
                foreach (Architect arch in storedRevealArchs)
                {
                    Sender.KnownArchitects.Add(arch);
                    // Reapplying Distinct after each addition keeps the sender's known list free
                    // of repeats.
                    Sender.KnownArchitects = Sender.KnownArchitects.Distinct();
                }
            }
        }
    }
}
