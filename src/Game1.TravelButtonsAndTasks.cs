/*
 * Builds the travel-map button layout and turns game entities into display text and lists.
 * UpdateTravelButtons hides each travel button it manages, then reveals a subset for the tile
 * under the active party's map cursor, stacked downward in fixed steps. The string helpers turn
 * path levels, task codes and weapon types into player-facing text. CondenseAndStructureList and
 * SortPreservingIndentedGroups share one row tuple of name, count, indent, color and object: the
 * first flattens nested objects into indented rows and the second reorders those rows by group.
 * CollectAllSubjects gathers every entity an architect's command could name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
namespace Lightrealm
{

    public partial class Game1 : Game
    {
        public static void UpdateTravelButtons()
        {
            // Every button starts hidden so that none left over from a previous tile or state
            // stays on screen; the code below unhides only the ones that apply to the current
            // tile.
            StopAndGather.InvisibleLock = true;
            VisitThisLocation.InvisibleLock = true;
            HuntUnknownLocations.InvisibleLock = true;
            ApproachDisturbance.InvisibleLock = true;
            DistrictSwitchU.InvisibleLock = true;
            DistrictSwitchD.InvisibleLock = true;
            ZoomOut.InvisibleLock = true;

            AssembleRaft.InvisibleLock = true;

            WaitOneWeek.InvisibleLock = true;
            
            WaitOneMonth.InvisibleLock = true;
            
            WaitForPlanActive.InvisibleLock = true;

            SaveAndExitTravel.InvisibleLock = true;

            // The first visible button sits at y=400 and each later one 70 lower. The four fixed
            // buttons land at 400, 470, 540 and 610, so the first conditional button goes at 680.
            int offsetY = 400;
            int buttonSpacing = 70;

            // each visible button is placed one step below the previous one
            ZoomOut.InvisibleLock = false;
            ZoomOut.Hitbox.Y = offsetY;
            offsetY += buttonSpacing;
            AssembleRaft.InvisibleLock = false;
            AssembleRaft.Hitbox.Y = offsetY;
            offsetY += buttonSpacing;

            WaitOneWeek.InvisibleLock = false;
            WaitOneWeek.Hitbox.Y = offsetY;
            offsetY += buttonSpacing;

            WaitOneMonth.InvisibleLock = false;
            WaitOneMonth.Hitbox.Y = offsetY;
            offsetY += buttonSpacing;
            
            // WorldMap is a flat row-major array indexed as x + z * Width. With Width 100 and a
            // cursor at (5, 3), the index is 5 + 3*100 = 305.
            var tile = GameWorld.WorldMap[GameWorld.GamePlayerAssociation.ActiveParty.MapCursorX + GameWorld.GamePlayerAssociation.ActiveParty.MapCursorZ * GameWorld.Width];

            // A known, explored location gives settlement options. Any other tile, including one
            // whose location is unexplored, falls to the wilderness options in the else branch.
            if (tile.Location != null && tile.Location.Explored == true)
            {
                VisitThisLocation.InvisibleLock = false;
                VisitThisLocation.Hitbox.Y = offsetY;
                VisitThisLocation.Text = "Visit " + tile.Location.Name;
                offsetY += buttonSpacing;
                // The district arrows are unhidden without a new Hitbox.Y, so they keep whatever
                // position they already had. MapCursorDistrict must be a valid index into
                // Districts for the text lookup.
                if (tile.Location.Districts.Count() > 1)
                {
                    DistrictSwitchU.InvisibleLock = false;
                    DistrictSwitchD.InvisibleLock = false;
                    VisitThisLocation.Text += ", " + tile.Location.Districts[GameWorld.GamePlayerAssociation.ActiveParty.MapCursorDistrict].Name;
                }

                // Set when some faction's current plan targets this location and no architect of
                // any of its districts is among that plan's initiators. The search stops at the
                // first such plan.
                bool planNearby = false;
                foreach (Faction f in GameWorld.AllFactions)
                {
                    if (f.CurrentPlan != null && f.CurrentPlan.PlanLocation == tile.Location)
                    {
                        if (tile.Location.Explored == false && (GameState == "travelmenu" || GameState == "ascendant"))
                            continue;

                        bool planIsNearby = false;
                        foreach (District d in tile.Location.Districts)
                        {
                            // If any district architect is an initiator, the plan counts as local
                            // to this location and does not unlock the wait button.
                            if (d.DistrictArchitects.Any(a => f.CurrentPlan.PlanInitiators.Contains(a)))
                            {
                                planIsNearby = true;
                                break;
                            }
                        }

                        if (!planIsNearby)
                        {
                            planNearby = true;
                            break; // Exit the loop once we've found a nearby plan
                        }
                    }
                }

                if (planNearby)
                {
                    WaitForPlanActive.InvisibleLock = false;
                    WaitForPlanActive.Hitbox.Y = offsetY;
                    offsetY += buttonSpacing;
                }
            }
            else
            {
                // Gathering is offered only for biomes that have an entry. The options are joined
                // into the label, so a list of "a" and "b" reads "Stop and gather a, b".
                if (biomeGatheringOptions.ContainsKey(tile.Biome))
                {
                    List<string> op = biomeGatheringOptions[tile.Biome];
                    string gatheringOptions = String.Join(", ", op);
                    StopAndGather.Text = $"Stop and gather {gatheringOptions}";
                    StopAndGather.InvisibleLock = false;
                    StopAndGather.Hitbox.Y = offsetY;
                    offsetY += buttonSpacing;
                }

                // Hunting is offered on every tile that has no explored location, whether or not
                // gathering was available.
                HuntUnknownLocations.InvisibleLock = false;
                HuntUnknownLocations.Hitbox.Y = offsetY;
                offsetY += buttonSpacing;
            }

            // A pending StoredEvent adds the disturbance button below everything placed so far.
            if (StoredEvent != null)
            {
                ApproachDisturbance.InvisibleLock = false;
                ApproachDisturbance.Hitbox.Y = offsetY;
                offsetY += buttonSpacing;
            }

            // Leaves one empty slot before Save and Exit. With only the four fixed buttons plus
            // Hunt, Hunt sits at 680 and Save and Exit at 820.
            offsetY += buttonSpacing; // Add the extra space you need

            SaveAndExitTravel.InvisibleLock = false;
            SaveAndExitTravel.Hitbox.Y = offsetY;
        }

        /// <summary>
        /// Collects a description for every path ability the architect has reached. Paths are
        /// checked in the order shadow, life, death, stars, heat, body, light, reality, and each
        /// path's entries run from low threshold to high. A PathOfDeathLevel of 6 adds the three
        /// death entries for 2, 4 and 6. Life at level 2 adds two lines, light starts at level 1,
        /// and body starts at level 4.
        /// </summary>
        public static List<string> GetUnlockedPathAbilities(Architect a)
        {
            List<string> unlockedPathAbilities = new List<string>();

            // Avoid code duplication
            void AddIfLevelExceeds(int pathLevel, int threshold, string description)
            {
                // The threshold is inclusive, so a level exactly equal to it already unlocks the
                // ability.
                if (pathLevel >= threshold)
                    unlockedPathAbilities.Add(description);
            }

            AddIfLevelExceeds(a.PathOfShadowLevel, 2, "Slightly harder to see and target.");
            AddIfLevelExceeds(a.PathOfShadowLevel, 4, "Use 'become shadow' to turn invisible. Items remain visible.");
            AddIfLevelExceeds(a.PathOfShadowLevel, 6, "Your possessions become invisible with you.");
            AddIfLevelExceeds(a.PathOfShadowLevel, 8, "Energy loss from invisibility is halved.");

            AddIfLevelExceeds(a.PathOfLifeLevel, 2, "Constant regeneration buff.");
            AddIfLevelExceeds(a.PathOfLifeLevel, 2, "Speak with Extra Races.");

            AddIfLevelExceeds(a.PathOfLifeLevel, 4, "Understand and speak to all creatures.");
            AddIfLevelExceeds(a.PathOfLifeLevel, 6, "Pacify/tame animals with 'pacify ~'. Max = Path Level.");
            AddIfLevelExceeds(a.PathOfLifeLevel, 8, "Buff/tune animals with 'augment ~'.");

            AddIfLevelExceeds(a.PathOfDeathLevel, 2, "Raise weakened undead using 'raise ~'.");
            AddIfLevelExceeds(a.PathOfDeathLevel, 4, "Fire spectral bolts using 'spectralize ~'.");
            AddIfLevelExceeds(a.PathOfDeathLevel, 6, "Bolted enemies may become undead.");
            AddIfLevelExceeds(a.PathOfDeathLevel, 8, "Revive on death once a day.");
            AddIfLevelExceeds(a.PathOfDeathLevel, 8, "Undead can fire spectral bolts.");

            AddIfLevelExceeds(a.PathOfStarsLevel, 2, "Summon falling stars on strike.");
            AddIfLevelExceeds(a.PathOfStarsLevel, 4, "Starstruck targets destabilize.");
            AddIfLevelExceeds(a.PathOfStarsLevel, 6, "Fire stars with 'starstrike ~'.");
            AddIfLevelExceeds(a.PathOfStarsLevel, 8, "Use 'starsmite ~' to fire a laser.");

            AddIfLevelExceeds(a.PathOfHeatLevel, 2, "Throw heat waves with 'flamestrike ~'.");
            AddIfLevelExceeds(a.PathOfHeatLevel, 4, "Heat objects with 'sear ~'. Immune to fire.");
            AddIfLevelExceeds(a.PathOfHeatLevel, 6, "Conjure larger heat waves.");
            AddIfLevelExceeds(a.PathOfHeatLevel, 8, "'inflame' to ignite yourself and boost fire abilities.");

            AddIfLevelExceeds(a.PathOfBodyLevel, 4, "Unarmed strikes and agility improved.");
            AddIfLevelExceeds(a.PathOfBodyLevel, 6, "Unarmed attacks channel radiant energy.");
            AddIfLevelExceeds(a.PathOfBodyLevel, 8, "Greatly increased speed.");

            AddIfLevelExceeds(a.PathOfLightLevel, 1, "Summon sparks with 'conjure spark'.");
            AddIfLevelExceeds(a.PathOfLightLevel, 2, "Use 'evoke blindness' to blind enemies.");
            AddIfLevelExceeds(a.PathOfLightLevel, 4, "Strike with 'evoke strike at ~'.");
            AddIfLevelExceeds(a.PathOfLightLevel, 6, "Use 'evoke healing' to heal allies.");
            AddIfLevelExceeds(a.PathOfLightLevel, 8, "Summon a temporary photonexus with 'evoke nexus'.");

            AddIfLevelExceeds(a.PathOfRealityLevel, 2, "Alter object properties (weight, integrity, etc).");
            AddIfLevelExceeds(a.PathOfRealityLevel, 4, "Liquify objects with 'liquify ~'.");
            AddIfLevelExceeds(a.PathOfRealityLevel, 6, "Duplicate objects with 'split ~'.");
            AddIfLevelExceeds(a.PathOfRealityLevel, 8, "Remove people with 'blip ~' (requires multiple uses).");

            return unlockedPathAbilities;
        }
        /// <summary>
        /// Maps an architect's task code to a short activity phrase. The first matching branch
        /// returns, so each code appears only once. A null task, an empty task and any unknown code
        /// all end up as "idle".
        /// </summary>
        public static string ConvertTaskToArchitectPrefix(string task, Architect a)
        {
            if (task == "killtarget" || task == "disabletarget")
            {
                // Uses the target's first referred-to name, or "something" when there is no target
                // architect.
                return $"fighting {((a.TargetArchitect != null) ? a.TargetArchitect.ReferredToNames[0] : "something")}";
            }

            if (task == "vacantfortrade")
            {
                return $"vacant";
            }

            if (task == "drinking" || task == "drinkingcaffeine")
            {
                return $"drinking";
            }

            if (task == "sleeping")
            {
                return $"sleeping";
            }

            if (task == "discussion")
            {
                // Uses the topic's Name, then its first referred-to name, then a fixed phrase if
                // both are missing. a.Block itself is read without a null check, so the architect
                // must have a block here. The socializing branch below works the same way.
                return $"discussing {a.Block.DiscussionTopic?.Name ?? a.Block.DiscussionTopic?.ReferredToNames?[0] ?? "something unspecified"}";
            }

            if (task == "socializing")
            {
                return $"talking about {a.Block.SocializationTopic?.Name ?? a.Block.SocializationTopic?.ReferredToNames?[0] ?? "something unspecified"}";
            }

            if (task == "performmusic")
            {
                return $"playing music";
            }

            if (task == "performpoetry")
            {
                return $"reciting";
            }

            if (task == "performdance")
            {
                return $"dancing";
            }

            if (task == "waitforgame")
            {
                return $"waiting";
            }

            if (task == "playgame")
            {
                // If no current game is set, a placeholder phrase is used instead of throwing.
                return $"playing {((a.CurrentlyParticipatingGame != null) ? a.CurrentlyParticipatingGame.Name : "a game that does not exist")}";
            }

            if (task == "cook")
            {
                return "cooking";
            }

            if (task == "eating")
            {
                return "eating";
            }

            if (task == "industry")
            {
                // The district's Industry value is written straight into the text, so the
                // architect must have a District.
                return $"working with {a.District.Industry}";
            }

            if (task == "contemplate")
            {
                return $"contemplating {a.CurrentContemplationTopic}";
            }

            if (task == "sentinel")
            {
                return $"sentinel";
            }

            if (task == "bound")
            {
                return $"bound";
            }

            if (task == "study")
            {
                // Topics listed in MagicSchools get " magic" appended, so a listed topic X reads
                // "studying X magic". Other topics are shown as is.
                return $"studying {((MagicSchools.Contains(a.CurrentStudyTopic)) ? $"{a.CurrentStudyTopic} magic" : a.CurrentStudyTopic)}";
            }

            if (task == "druidcrafting")
            {
                return $"druidcrafting";
            }

            // The empty task gets its own branch but gives the same "idle" as the fallback at the
            // end.
            if (task == "")
            {
                return $"idle";
            }

            if (task == "oversight")
            {
                return $"overseeing";
            }

            if (task == "meditation")
            {
                return $"meditating";
            }

            if (task == "polishing")
            {
                return $"polishing";
            }

            if (task == "vibrating")
            {
                return $"vibrating";
            }

            if (task == "pumping")
            {
                return $"pumping";
            }

            if (task == "convulsing")
            {
                return $"convulsing";
            }

            if (task == "sculpting")
            {
                return $"sculpting";
            }

            if (task == "engraving")
            {
                return $"engraving";
            }

            if (task == "radiating")
            {
                return $"radiating";
            }

            return "idle";
        }

        /// <summary>
        /// Picks a random verb for the weapon type. The table is rebuilt on every call, and
        /// r.Next(Count) returns an index from 0 to Count-1. A null or unknown type gives "attack".
        /// </summary>
        public static string DetermineAttackVerb(string weaponType)
        {
            Dictionary<string, List<string>> verbs = new Dictionary<string, List<string>>
            {
                {"slashing", new List<string> {"slash", "slice"}},
                {"piercing", new List<string> {"pierce", "stab"}},
                {"bashing", new List<string> {"bash", "crush"}},
                {"thrashing", new List<string> {"scourge", "lash", "thrash"}}
            };

            if (weaponType != null && verbs.ContainsKey(weaponType))
            {
                return verbs[weaponType][r.Next(verbs[weaponType].Count())];
            }
            else
            {
                return "attack";
            }
        }

        /// <summary>
        /// Builds a key from the object's first name plus, in brackets, the sorted keys of its
        /// contents, recursively. A "bag" holding "coin" and "apple" gives "bag[apple,coin]", and a
        /// bag holding a pouch holding a coin gives "bag[pouch[coin]]". Same-named objects with
        /// different contents therefore get different keys. Each object needs at least one
        /// ReferredToNames entry.
        /// </summary>
        string GenerateUniqueKeyForObject(Object obj)
        {
            // We concatenate the object's properties that differentiate itself from other objects with the same name.
            // In this case, we're using the name of the object, and the names of any objects it contains.
            string key = obj.ReferredToNames[0];

            if (obj.ContainedObjects.Any())
            {
                var innerObjectsKeys = obj.ContainedObjects.Select(GenerateUniqueKeyForObject).OrderBy(k => k); // Sorting is important to ensure comparison is not dependent on the order of objects
                key += "[" + string.Join(",", innerObjectsKeys) + "]";
            }

            return key;
        }

        /// <summary>
        /// Moves each channel a fifth of the way toward 255 using integer division. R=100 becomes
        /// 100 + 155/5 = 131, 0 becomes 51, and 255 stays 255, so the output never leaves the byte
        /// range.
        /// </summary>
        Color AdjustColorBrightness(Color color)
        {
            // Calculate the new color components
            int r = color.R + (255 - color.R) / 5;
            // The same lightening step is applied to the green and blue channels.
            int g = color.G + (255 - color.G) / 5;
            int b = color.B + (255 - color.B) / 5;

            return new Color(r, g, b);
        }

        /// <summary>
        /// Flattens objects depth-first into display rows, with each object followed by its
        /// contents one indent deeper. When splitMode is false, objects with equal keys become one
        /// row with a count; that row keeps the first such object as its reference, and only that
        /// object's contents are expanded. When splitMode is true, every object gets its own row
        /// with count 1.
        /// </summary>
        public List<(string ObjectName, int ObjectCount, int IndentationLevel, Color color, Object objectReference)> CondenseAndStructureList(IEnumerable<Object> objects, bool splitMode, int indentationLevel = 0, bool isShadowStorage = false)
        {
            var resultList = new List<(string ObjectName, int ObjectCount, int IndentationLevel, Color color, Object objectReference)>();
            var processed = new HashSet<string>();

            foreach (var obj in objects)
            {
                // A shadow fountain shows as one row followed by the current architect's shadow
                // storage. The recursive call passes isShadowStorage as true, so a fountain inside
                // the storage is listed as an ordinary object instead of expanding the storage
                // again.
                if (obj.Type == "shadow fountain" && !isShadowStorage)
                {
                    var objectName = obj.ReferredToNames?.FirstOrDefault() ?? obj.Type;

                    // Add the shadow fountain itself to the list
                    var fColor = AdjustColorBrightness(Game1.ColorConverter[((obj.DyedColor != "none") ? (obj.DyedColor) : (obj.Materials[0].Color))]);
                    // The fountain always gets count 1 and is never added to processed, so
                    // fountains are never merged.
                    resultList.Add((objectName, 1, indentationLevel, fColor, obj));

                    // Now, process and add the shadow storage
                    var shadowStorageObjects = LoadedArchitects[ArchitectIndex].ShadowStorage;
                    // The storage comes from LoadedArchitects[ArchitectIndex], the current
                    // architect, not from the fountain itself.
                    var shadowStorageContents = CondenseAndStructureList(shadowStorageObjects, splitMode, indentationLevel + 1, true);
                    resultList.AddRange(shadowStorageContents);

                    continue;
                }

                var uniqueKey = GenerateUniqueKeyForObject(obj);
                // Skips any later object whose key was already turned into a merged row.
                if (!splitMode && processed.Contains(uniqueKey)) continue;

                var name = obj.ReferredToNames?.FirstOrDefault() ?? obj.Type;
                // Uses the dyed color unless it is "none", otherwise the first material's color,
                // then looks it up in ColorConverter and lightens it. Both the color name and
                // Materials[0] must exist.
                var color = AdjustColorBrightness(Game1.ColorConverter[((obj.DyedColor != "none") ? (obj.DyedColor) : (obj.Materials[0].Color))]);
                if (splitMode)
                {
                    resultList.Add((name, 1, indentationLevel, color, obj));
                }
                else
                {
                    // The count covers the whole input sequence, including the current object,
                    // which is enumerated again with keys recomputed. Three empty "coin" objects
                    // give one row with count 3.
                    var count = objects.Count(o => GenerateUniqueKeyForObject(o) == uniqueKey);
                    resultList.Add((name, count, indentationLevel, color, obj));
                    processed.Add(uniqueKey);
                }

                if (obj.ContainedObjects.Any())
                {
                    // Contents are sorted by first name, or by type when there is none, so nested
                    // rows are alphabetical while top-level rows keep their input order. This
                    // recursive call does not pass isShadowStorage, so it falls back to false.
                    var sortedChildren = obj.ContainedObjects.OrderBy(co => co.ReferredToNames?.FirstOrDefault() ?? co.Type);
                    var containedObjects = CondenseAndStructureList(sortedChildren, splitMode, indentationLevel + 1);
                    resultList.AddRange(containedObjects);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Splits the flat rows into groups, each starting at an indent-0 row and keeping the
        /// deeper rows that follow it. The groups are then ordered by the top object's type, or by
        /// its name when it has no object, so children stay under their parents. OrderBy is stable,
        /// so groups with the same type keep their original order.
        /// </summary>
        private List<(string ObjectName, int ObjectCount, int IndentationLevel, Color color, Object objectReference)> SortPreservingIndentedGroups(List<(string ObjectName, int ObjectCount, int IndentationLevel, Color color, Object objectReference)> inputList)
        {
            List<List<(string ObjectName, int ObjectCount, int IndentationLevel, Color color, Object objectReference)>> groups = new List<List<(string ObjectName, int ObjectCount, int IndentationLevel, Color color, Object objectReference)>>();

            //          0     1     2       3        4
            //          name  count indent  color    object
            List<(string ObjectName, int ObjectCount, int IndentationLevel, Color color, Object objectReference)> currentGroup = null;

            // Group each top-level element with the indented elements that follow it
            foreach (var item in inputList)
            {
                if (item.IndentationLevel == 0) // Detecting the start of a new group
                {
                    currentGroup = (new List<(string ObjectName, int ObjectCount, int IndentationLevel, Color color, Object objectReference)> { item });
                    groups.Add(currentGroup);
                }
                else
                {
                    // Indented rows that come before the first top-level row have no group and are
                    // dropped.
                    currentGroup?.Add(item);
                }
            }

            // Sort the groups based on the name of the type of object in the top-level of the group
            return groups
                .OrderBy(group => group[0].objectReference?.Type ?? group[0].ObjectName)
                .ToList()
                .SelectMany(group => group).ToList();
        }

        /// <summary>
        /// Builds the candidate list used to match a command's wording to entities. The list covers
        /// quest consoles, everything in the executor's district, loaded and nearby architects with
        /// their belongings, then world-wide collections. Nested contained objects are added after
        /// that, and duplicates are removed by Entity's default equality.
        /// </summary>
        public static List<Entity> CollectAllSubjects(Architect executor, string Modifier)
        {
            List<Entity> subjects = new List<Entity>();
            subjects.AddRange(GameWorld.QuestConsoles);
            foreach (Block b in executor.District.DistrictMap)
            {
                subjects.AddRange(b.Structures);
                subjects.AddRange(b.Objects);
                foreach (Structure structure in b.Structures)
                {
                    foreach (Room room in structure.Rooms)
                    {
                        subjects.AddRange(room.Objects);
                    }
                }
            }

            subjects.AddRange(LoadedArchitects);

            // The executor's room takes precedence over its block; with neither, an empty list is
            // used and no nearby architects are added.
            foreach (Architect a in executor.Room != null ? executor.Room.Architects : executor.Block != null ? executor.Block.Architects : new EntityList<Architect>())
            {
                // For a "get" command, the inventory, clothing, body parts, held objects and
                // carried entity of nearby architects are left out. Their culture bank is still
                // added.
                if (Modifier != "get")
                {
                    subjects.AddRange(a.Inventory);
                    subjects.AddRange(a.Clothing);
                    subjects.AddRange(a.BodyParts);
                    if (a.OffHeldObject != null)
                    {
                        subjects.Add(a.OffHeldObject);
                    }
                    if (a.MainHeldObject != null)
                    {
                        subjects.Add(a.MainHeldObject);
                    }

                    if (a.CarryingEntity != null)
                    {
                        subjects.Add(a.CarryingEntity);
                    }
                }
                subjects.AddRange(a.CultureBank);

                // Shadow storage is offered only for architects in the player's active party.
                if (GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(a))
                    subjects.AddRange(a.ShadowStorage);
            }

            subjects.AddRange(GameWorld.AllHistoricalArchitects);

            foreach (Location l in GameWorld.AllLocations)
            {
                subjects.Add(l);
                subjects.AddRange(l.Districts);
                subjects.AddRange(l.AllStructures);
            }
            subjects.AddRange(GameWorld.AllArtifacts);

            foreach ((string, int) c in executor.Proficiencies)
            {
                // Each proficiency becomes a new Entity named with its lowercased name, so skills
                // can be referred to by name.
                subjects.Add(new Entity(c.Item1.ToLower()));
            }

            subjects.AddRange(GameWorld.AllSpells);
            subjects.AddRange(GameWorld.AllSkills);
            subjects.AddRange(GameWorld.AllLegendarySpells);
            subjects.AddRange(GameWorld.ExtraEntities);
            subjects.AddRange(GameWorld.Domains);
            subjects.AddRange(GameWorld.Blights);
            subjects.Add(GameWorld.DarkDeity);
            subjects.Add(GameWorld.LightDeity);
            subjects.AddRange(GameWorld.AllBodyParts);
            subjects.AddRange(GameWorld.StructureTypes);
            subjects.AddRange(GameWorld.Groups);
            subjects.AddRange(GameWorld.CoreMaterials);
            subjects.AddRange(GameWorld.Races);
            subjects.Add(GameWorld);
            subjects.AddRange(GameWorld.FractalArchitects);
            subjects.AddRange(GameWorld.FractalObjects);
            subjects.AddRange(GameWorld.Civilizations);
            subjects.AddRange(GameWorld.TimeLengths);

            var allObjects = new List<Entity>();

            // Walks contained objects recursively into a separate list. Adding straight to
            // subjects inside the foreach below would change the list while it is being
            // enumerated, which throws.
            void RetrieveAllObjects(Object obj)
            {
                foreach (var subObj in obj.ContainedObjects)
                {
                    if (subObj is Object)
                    {
                        allObjects.Add(subObj);
                        RetrieveAllObjects(subObj);
                    }
                }
            }

            foreach (Entity e in subjects)
            {
                if (e is Object)
                    RetrieveAllObjects((Object)e);
            }

            // Nested objects come after everything else, so a top-level match appears earlier in
            // the list than a nested one.
            subjects.AddRange(allObjects);

            // Lets "me" and "myself" resolve to the architect who most recently took a party turn.
            // This changes that architect on every call.
            MostRecentPartyTurnArchitect.AddReferredToName("myself");
            MostRecentPartyTurnArchitect.AddReferredToName("me");

            // Distinct keeps the first occurrence of each entity, so the order built above is
            // kept.
            return subjects.Distinct().ToList();
        }
    }
}
