/*
 * Builds a chain of quest objectives from the live world and keeps it consistent as that world
 * changes. The constructor runs one step per objective. Each step picks a location, a hook type
 * and the entity that presents it, a task with its X target (plus a Y target for deliveries), the
 * texts shown to the player, and a pointer entity that sends the player to a randomly chosen
 * populated settlement, which becomes the next step's location. A failed step undoes its console
 * claims and any death it staged, then retries the same index, until ten failures mark the quest
 * Failed. After the last step an invocation crystal is buried at a random dig site and the last
 * objective's final message points there. Dissolve tears all of this down again, and Obsolete
 * reports the first reason an open objective can no longer be completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    /// <summary>
    /// An Entity holding an ordered chain of Objective records plus one buried reward. The
    /// constructor does all the generation in place. A new Quest is either fully linked with its
    /// first objective active, or has Failed set with a partial or empty Objectives list, so code
    /// using a new quest has to check Failed first.
    /// </summary>
    [Serializable]
    public class Quest : Entity
    {
        /// <summary>
        /// Objectives in step order. Each stored objective except the last gets NextObjective
        /// pointing to the one after it. The first is made active when generation succeeds, and the
        /// last carries the final message and the dig-site intrigue. Dissolve and Obsolete both
        /// walk this list.
        /// </summary>
        public EntityList<Objective> Objectives;
        /// <summary>
        /// Tally of generation failure reasons, keyed by the exact text passed to FailStep. The
        /// field is static, so every Quest shares it. A reason seen for the first time starts at 1.
        /// Entries are only added once the world's cycle count passes the year threshold tested in
        /// FailStep, so generation in the early world leaves the tally untouched.
        /// </summary>
        public static Dictionary<string, int> QuestFailureReasons = new Dictionary<string, int>();
        /// <summary>
        /// Race names, compared against Race.Name, whose architects Dissolve does not move back
        /// into a settlement. The deathcreature hooks made in the constructor use the race that
        /// GetRace returns for "shade".
        /// </summary>
        public static HashSet<string> specialRaces = new HashSet<string>{ "shade", "shadeheart", "isofractal", "icosidodecahedron", "photonexus", "hypernexus" };
        /// <summary>
        /// The map tile where the constructor buries the invocation crystal. Dissolve removes
        /// FragmentReward from this tile's BuriedObjects, so the two fields must be set together.
        /// On a Failed quest neither is assigned.
        /// </summary>
        public Block LocationOfFragmentReward;
        public Object FragmentReward;
        /// <summary>
        /// Set only when the constructor gives up after ten failed steps. In that case the dig
        /// site, the final messages and the active flag on the first objective are never set.
        /// </summary>
        public bool Failed = false;

        /// <summary>
        /// Generates the whole quest at once. Every random choice comes from Game1.GameWorld.rnd
        /// and reads the live world lists, so the result depends on the world's state at this
        /// moment. Generation also changes the world: it can mark an architect dead, add a
        /// historical event, claim consoles, bury an object and set back-links on hook and pointer
        /// entities.
        /// </summary>
        public Quest(World w)
        {
            Objectives = new EntityList<Objective>();
            // Maps each hook type to the tasks it can lead to. In the task strings, x stands for
            // InflictX and y for InflictY, the entities the task switch below fills in. A hook
            // type with no entry in this table gets an empty task list, and the step then fails at
            // the task check.
            var taskMaster = new Dictionary<string, List<string>>
            {
                { "findnoteplan", new List<string> { "prevent plan x from succeeding", "deactivate x", "intercept x and kill them" } }, 
                { "findnotenormal", new List<string> { "free x from bondage", "deliver y to x", "reactivate x", "steal x", "intercept x and kill them" } }, 
                { "personseeksprotectionkillbad", new List<string> { "intercept x and kill them", "capture x", "steal x" } }, 
                { "personseekshelplostsomeone", new List<string> { "free x from bondage", "deliver y to x", "reactivate x" } },
                { "livingobject", new List<string> { "steal x", "intercept x and kill them", "eliminate all life from x", "deliver y to x", "deactivate x", "reactivate x" } },

                { "dyingmanlastwords", new List<string> { "intercept x and kill them", "steal x", "capture x", "eliminate all life from x", "prevent plan x from succeeding", "deliver y to x", "reactivate x" } }, 
                { "insaneseemingguy", new List<string> { "intercept x and kill them", "steal x", "capture x", "eliminate all life from x", "prevent plan x from succeeding", "deliver y to x", "reactivate x" } }, 
                { "warreportstakeoutcamp", new List<string> { "eliminate all life from x", "prevent plan x from succeeding", "intercept x and kill them" } }, 
                { "warreportssaveofficer", new List<string> { "free x from bondage", "deliver y to x", "reactivate x" } }, 
                { "warreportsstopplan", new List<string> { "prevent plan x from succeeding", "deactivate x", "intercept x and kill them" } },

                { "deadperson", new List<string> { "prevent plan x from succeeding", "intercept x and kill them", "steal x" } }, 
                { "otherworldlyvoices", new List<string> { "intercept x and kill them", "steal x", "capture x", "eliminate all life from x", "prevent plan x from succeeding", "free x from bondage", "deliver y to x", "reactivate x" } }, 
                
                { "deathcreature", new List<string> { "eliminate all life from x", "intercept x and kill them", "deactivate x" } }, 
                { "constructscapturesomeone", new List<string> { "capture x", "deactivate x", "steal x" } }, 
                { "powervisits", new List<string> { "deliver y to x", "reactivate x", "capture x" } }, 
                { "mysterioustalker", new List<string> { "prevent plan x from succeeding", "deliver y to x", "steal x" } }, 
                { "mysteriousskyprojectilefalls", new List<string> { "reactivate x", "steal x", "deactivate x" } } 
            };

            // Number of objectives in a finished quest. The loop and the last-step flag passed to
            // each Objective depend on this value. With 2, step 0 opens the quest, and step 1
            // closes it and carries the dig-site message.
            int questLength = 2;

            // The settlement the previous successful step pointed the player to. It is null during
            // step 0 and is assigned after each stored objective. Later steps use it as their
            // QuestLocation, so step 1 happens wherever step 0 sent the player.
            Location CurrentObjectiveLocation = null;

            // Counts failures for the whole quest, not for each step. For example, two failures on
            // step 0 and eight on step 1 together reach the cap of ten.
            var FailedQuestPoints = 0;

            // The person a "deadperson" hook killed in the step being made, and the record of the
            // death, until the step is made or fails.
            Architect DeadHook = null;
            Event DeadHookEvent = null;

            // The loop does not count attempts. FailStep decrements i, and the loop's increment
            // after continue brings it back, so i only moves forward once an objective has been
            // added. For example, a failure on step 1 takes i to 0, the increment returns it to 1,
            // and step 1 is tried again with fresh random choices.
            for (int i = 0; i < questLength; i++)
            {
                // Cleared on every pass so that FailStep only revives a person killed during the
                // current attempt. A death staged by an earlier step that was already stored stays
                // in place even if a later step fails.
                DeadHook = null;
                var ValidTargetsForHiddenQuests = new EntityList<Location>(Game1.GameWorld.AllLocations.Where(l => Game1.GameWorld.SettlementTypes.Contains(l.Type)).ToList());
                // This is the only way out of the loop when steps keep failing. FailStep decrements i,
                // so without this cap a world with no valid targets would loop forever. On this
                // return, Failed is set and Objectives may hold fewer than questLength entries or
                // none at all. The code after the loop, including Objectives[0] and
                // Objectives.Last(), never runs on this path.
                if (FailedQuestPoints >= 10)
                {
                    this.Failed = true;
                    return; // Yay, we forcibly expired this quest!
                }

                Location QuestLocation;
                if (i == 0)
                {
                    // Only step 0 chooses its location freely, from settlements whose
                    // TruePopulation is above zero. If there are none, the step fails, and the
                    // same empty check repeats on every retry until the ten-failure cap ends
                    // generation.
                    var qLocs = new EntityList<Location>(Game1.GameWorld.AllLocations.Where(l => Game1.GameWorld.SettlementTypes.Contains(l.Type) && l.TruePopulation() > 0).ToList());
                    if (qLocs.Count == 0) { FailStep("There were no populated settlements."); continue; }
                    QuestLocation = qLocs[Game1.GameWorld.rnd.Next(qLocs.Count)];
                }
                else
                {
                    // Later steps take place where the previous step's pointer text sent the
                    // player, so consecutive objectives share that settlement.
                    QuestLocation = CurrentObjectiveLocation;
                }

                // Candidates for person hooks are architects in any district of this step's
                // location who pass IsValidQuestTarget. This list decides which hook types survive
                // the filter below and whether a war-report hook may use a person instead of a
                // scroll.
                var PossibleArchitectTargets = QuestLocation.Districts.SelectMany(d => d.DistrictArchitects).Where(a => a.IsValidQuestTarget()).ToList();
                
                // Twelve hook types are open to every step, and step 0 adds six more, giving
                // eighteen candidates on the first step. Before the dead-person re-roll below,
                // each hook in the list has the same chance.
                var PossibleHooks = new List<string> { "findnoteplan", "findnotenormal", "personseeksprotectionkillbad", "personseekshelplostsomeone", "livingobject", "dyingmanlastwords", "insaneseemingguy", "warreportstakeoutcamp", "warreportssaveofficer", "warreportsstopplan", "deadperson", "otherworldlyvoices" };
                if (i == 0) PossibleHooks.AddRange(new List<string> { "deathcreature", "constructscapturesomeone", "powervisits", "blightcultist", "mysterioustalker", "mysteriousskyprojectilefalls" });
                
                var possibleAssociatedLocations = new List<(string, string, string, string)>();
                // Hooks whose entity must be a person from this location. When the location has no
                // valid architects these hooks are dropped, leaving only hooks that build or find
                // their own entity.
                var architectRequiredHooks = new HashSet<string> {
                    "dyingmanlastwords", "insaneseemingguy", "deadperson", "mysterioustalker", 
                    "personseeksprotectionkillbad", "personseekshelplostsomeone" 
                };
                if (PossibleArchitectTargets.Count == 0) 
                    PossibleHooks = PossibleHooks.Where(h => !architectRequiredHooks.Contains(h)).ToList();
                


                // An empty list here would make the random index call below invalid, so the step
                // fails first.
                if (PossibleHooks.Count == 0) { FailStep("There weren't any valid hook types.");
                    continue; }
                string QuestHook = PossibleHooks[Game1.GameWorld.rnd.Next(PossibleHooks.Count)];

                // A first pick of deadperson is kept only when rnd.Next(2) is not 1. Otherwise a
                // second pick is made from the same list, and it can land on deadperson again.
                // With the twelve hooks of a later step, deadperson ends up at 1/12 × (1/2 + 1/2 ×
                // 1/12), about 4.5 percent instead of about 8.3.
                if (QuestHook == "deadperson" && Game1.GameWorld.rnd.Next(2) == 1)
                {
                    QuestHook = PossibleHooks[Game1.GameWorld.rnd.Next(PossibleHooks.Count)];
                }


                // The entity the player meets at the start of this step. Depending on the hook it
                // is a new scroll, an existing architect, a newly built construct or shade, or a
                // new stone or gem object. Its kind decides the review text, the interaction
                // stored on the objective and how Dissolve returns it to the world.
                Entity PhysicalObjectAppearingEntity = null;
                // Both findnote hooks and warreportsstopplan always present a scroll. Its material
                // is taken from Sheets when any exist, and from Cloths otherwise.
                if (QuestHook.Contains("findnote") || QuestHook == "warreportsstopplan")
                {
                    var materialType = "scroll";
                    var availableMaterials = Game1.GameWorld.Sheets.Count > 0 ? Game1.GameWorld.Sheets : Game1.GameWorld.Cloths;
                    var randomMaterial = availableMaterials[Game1.GameWorld.rnd.Next(availableMaterials.Count)];
                    PhysicalObjectAppearingEntity = new Object(null, materialType, new EntityList<Material> { randomMaterial }, null);
                } else if (QuestHook.Contains("warreport"))
                {
                    // The other war-report hooks present either a scroll or a person from this
                    // location. A scroll is forced when there are no person candidates, so an
                    // empty architect list never reaches the index call below.
                    if (Game1.GameWorld.rnd.Next(2) == 0 || PossibleArchitectTargets.Count == 0)
                    {
                        var materialType = "scroll";
                        var availableMaterials = Game1.GameWorld.Sheets.Count > 0 ? Game1.GameWorld.Sheets : Game1.GameWorld.Cloths;
                        var randomMaterial = availableMaterials[Game1.GameWorld.rnd.Next(availableMaterials.Count)];
                        PhysicalObjectAppearingEntity = new Object(null, materialType, new EntityList<Material> { randomMaterial }, null);
                    }
                    else
                    {
                        var randomArchitect = PossibleArchitectTargets[Game1.GameWorld.rnd.Next(PossibleArchitectTargets.Count)];
                        PhysicalObjectAppearingEntity = randomArchitect;
                    }
                    if (PhysicalObjectAppearingEntity == null)
                    {
                        FailStep("Couldn't find a war report hook.");
                        continue;
                    }
                } else if (QuestHook.Contains("personseeks") || QuestHook.Contains("insane") || QuestHook.Contains("dyingman") || QuestHook.Contains("mysterioustalker") || QuestHook.Contains("deadperson"))
                {
                    if (PossibleArchitectTargets.Count > 0)
                    {
                        // The flags and death set below are applied to this architect directly,
                        // since it is one of the location's residents.
                        PhysicalObjectAppearingEntity = PossibleArchitectTargets[Game1.GameWorld.rnd.Next(PossibleArchitectTargets.Count)];
                        // 290304000 cycles make one year, as yearYear below shows, and 24192000 is
                        // a twelfth of that. For example, Cycle 600000000 gives 24.8, rounded
                        // toward zero to 24, 24 % 12 = 0, +1 = month 1. The same Cycle gives year
                        // 2, since 600000000 / 290304000 is about 2.07, rounded toward zero.
                        var yearMonth = ((int)Math.Round(Game1.GameWorld.Cycle / 24192000, MidpointRounding.ToZero) % 12) + 1;
                        // MidpointRounding.ToZero keeps the year and month from advancing at the
                        // half-way mark, which default rounding would do.
                        var yearYear = (int)Math.Round(Game1.GameWorld.Cycle / WorldGenerator.CyclesPerYear, MidpointRounding.ToZero);
                        string yearTextForHistoricalEvent = "(" + yearMonth.ToString() + "/" + yearYear.ToString() + ")";
                        // A dying-man hook only gets TerminalTalk set and stays alive, so the
                        // classification below treats it as a LivingPerson.
                        if (QuestHook.Contains("dyingman"))
                        {
                            ((Architect)PhysicalObjectAppearingEntity).TerminalTalk = true;
                        } else if (QuestHook.Contains("deadperson"))
                        {
                            // A dead-person hook is killed here, and a historical event records
                            // the death, stamped with the month/year text such as "(1/2)". If
                            // anything later in this step fails, FailStep reverses both, which is
                            // why the architect and the event are kept in DeadHook and
                            // DeadHookEvent.
                            DeadHook = (Architect)PhysicalObjectAppearingEntity;
                            DeadHook.IsAlive = false;
                            DeadHookEvent = new Event(yearTextForHistoricalEvent + " " + PhysicalObjectAppearingEntity.Name + " died under mysterious circumstances.", QuestLocation.Region, new EntityList<Entity> { PhysicalObjectAppearingEntity });
                            Game1.GameWorld.HistoricalEvents.Add(DeadHookEvent);
                        }
                    } else
                    {
                        FailStep("Couldn't find a random architect for a general hook type.");
                        continue;
                    }
                }else if (QuestHook == "deathcreature")
                {
                    // Deathcreature hooks are new shade architects rather than residents, and
                    // their OppositionTags are emptied. Because the race is shade, Dissolve's
                    // re-homing check rejects them whenever that race's Name is listed in
                    // specialRaces.
                    PhysicalObjectAppearingEntity = new Architect("", Game1.Sexes[Game1.GameWorld.rnd.Next(Game1.Sexes.Count())], Game1.GameWorld.GetRace("shade"), 0, "cluster", new EntityList<Object>(), null, null, null, null, 4);
                    (PhysicalObjectAppearingEntity as Architect).OppositionTags.Clear();
                    if (Game1.GameWorld.rnd.Next(1,3) == 1)
                    {
                        // Chooses one of two name patterns, each with random counts, and hands it
                        // to GenerateUniqueName together with the entity to name.
                        Game1.GameWorld.GenerateUniqueName("1S" + Game1.GameWorld.rnd.Next(2, 10) + "s", PhysicalObjectAppearingEntity, Game1.GameWorld.rnd);
                    } else
                    {
                        Game1.GameWorld.GenerateUniqueName("1S" + Game1.GameWorld.rnd.Next(2, 5) + "s" + " 1S" + Game1.GameWorld.rnd.Next(2,5) + "s", PhysicalObjectAppearingEntity, Game1.GameWorld.rnd);
                    }
                    
                    
                }else if (QuestHook == "constructscapturesomeone")
                {
                    // Construct hooks are new architects of a random ConstructRaces race, with
                    // their OppositionTags emptied. The name returned by GenerateUniqueName is
                    // written back to Name. Dissolve does not move constructs back into a
                    // settlement.
                    PhysicalObjectAppearingEntity = new Architect("", Game1.Sexes[Game1.GameWorld.rnd.Next(Game1.Sexes.Count())], Game1.GameWorld.ConstructRaces[Game1.GameWorld.rnd.Next(Game1.GameWorld.ConstructRaces.Count)], 0, "sentry", new EntityList<Object>(), null, null, null, null, 4);
                    string nameThis = "";
                    (PhysicalObjectAppearingEntity as Architect).OppositionTags.Clear();
                    if (Game1.GameWorld.rnd.Next(1, 3) == 1)
                    {
                        nameThis = Game1.GameWorld.GenerateUniqueName("1S" + Game1.GameWorld.rnd.Next(2, 10) + "s", PhysicalObjectAppearingEntity, Game1.GameWorld.rnd);
                    }
                    else
                    {
                        nameThis = Game1.GameWorld.GenerateUniqueName("1S" + Game1.GameWorld.rnd.Next(2, 5) + "s" + " 1S" + Game1.GameWorld.rnd.Next(2, 5) + "s", PhysicalObjectAppearingEntity, Game1.GameWorld.rnd);
                    }
                    PhysicalObjectAppearingEntity.Name = nameThis;
                }
                else if (QuestHook == "livingobject" || QuestHook == "otherworldlyvoices" || QuestHook == "mysteriousskyprojectilefalls")
                    {
                        // Object hooks choose among three shapes. A fragment is made from Stones,
                        // while orbs and gems both draw their material from Gemstones.
                        var objTypes = new[] { "orb", "fragment", "gem" };
                        var objType = objTypes[Game1.GameWorld.rnd.Next(objTypes.Length)];
                        var availableMaterials = Game1.GameWorld.Stones;
                        if (objType == "orb") availableMaterials = Game1.GameWorld.Gemstones;
                        else if (objType == "gem") availableMaterials = Game1.GameWorld.Gemstones;
                        var selectedMaterial = availableMaterials[Game1.GameWorld.rnd.Next(availableMaterials.Count)];
                        PhysicalObjectAppearingEntity = new Object(null, objType, new EntityList<Material> { selectedMaterial }, null);
                    } else
                {
                    // Every remaining hook gets the same kind of object as the branch above. Only
                    // the order of the shape list differs, which does not change which shapes can
                    // be drawn.
                    var objTypes = new[] { "fragment", "orb", "gem" };
                    var objType = objTypes[Game1.GameWorld.rnd.Next(objTypes.Length)];
                    var availableMaterials = Game1.GameWorld.Stones;
                    if (objType == "orb") availableMaterials = Game1.GameWorld.Gemstones;
                    else if (objType == "gem") availableMaterials = Game1.GameWorld.Gemstones;
                    var selectedMaterial = availableMaterials[Game1.GameWorld.rnd.Next(availableMaterials.Count)];
                    PhysicalObjectAppearingEntity = new Object(null, objType, new EntityList<Material> { selectedMaterial }, null);
                }
                

                // Time to make the review text!
                var reviewText = "";
                var actualTask = "";
                var appearingTypeSpecific = "";
                // thatWasA is the phrase used for the hook in every text of this step. It is "the
                // " plus an architect's Profession, or "the " plus an object's first referred-to
                // name once UpdateNames(true) has refreshed it. A dead architect gets "'s corpse"
                // appended, so a dead hook whose Profession is smith reads "the smith's corpse".
                var thatWasA = "";
                if (PhysicalObjectAppearingEntity is Architect)
                { thatWasA = "the " + (PhysicalObjectAppearingEntity as Architect).Profession; } else if (PhysicalObjectAppearingEntity is Object)
                {
                    (PhysicalObjectAppearingEntity as Object).UpdateNames(true); thatWasA = "the " + ((PhysicalObjectAppearingEntity as Object).ReferredToNames.FirstOrDefault());
                }
                if (PhysicalObjectAppearingEntity is Architect && !(PhysicalObjectAppearingEntity as Architect).IsAlive)
                {
                    thatWasA += "'s corpse";
                }
                // Sorts the hook into one of four message groups. Objects of type scroll, sheet or
                // book are readable. Any other object, such as an orb, falls under OtherObject.
                var AppearingTypeOne = "";
                if (PhysicalObjectAppearingEntity is Architect)
                {
                    AppearingTypeOne = (PhysicalObjectAppearingEntity as Architect).IsAlive == false ? "DeadPerson" : "LivingPerson";
                } else if (PhysicalObjectAppearingEntity is Object)
                {
                    AppearingTypeOne = (PhysicalObjectAppearingEntity as Object).Type is "scroll" or "sheet" or "book" ? "ReadableObject" : "OtherObject";
                }

                // Each case picks one of three texts with GetRandomMessage and sets
                // appearingTypeSpecific, the interaction stored on the objective. Readable objects
                // get read, humanoid living people get offerassistance, and everything else gets
                // examine.
                switch(AppearingTypeOne)
                {
                    case "LivingPerson":
                        reviewText = GetRandomMessage(new[]
                        {
                            $"{Game1.Capitalize(thatWasA)}'s flames seem to be burning too quickly, as if they are unnaturally unfocused.",
                            $"There's something off about {thatWasA}'s stance, as if they are waiting for something.",
                            $"{Game1.Capitalize(thatWasA)} makes eye contact for just a moment before looking away."
                        });
                        // A living hook whose Race is not in HumanoidRaces is examined rather than
                        // offered help. HookSupposedToBeAlive lets Obsolete end the quest if this
                        // person later dies.
                        if (!Game1.GameWorld.HumanoidRaces.Contains((PhysicalObjectAppearingEntity as Architect).Race)) { appearingTypeSpecific = "examine"; } else appearingTypeSpecific = "offerassistance";
                        (PhysicalObjectAppearingEntity as Architect).HookSupposedToBeAlive = true;
                        break;

                    case "DeadPerson":
                        reviewText = GetRandomMessage(new[]
                        {
                            $"{Game1.Capitalize(thatWasA)}'s body lies motionless, their eyes vacant and unseeing.",
                            $"{Game1.Capitalize(thatWasA)} is unnaturally still, their form frozen in an eerie silence.",
                            $"A chill settles over you as you realize {thatWasA} is no longer burning."
                        });
                        appearingTypeSpecific = "examine";
                        break;

                    case "ReadableObject":
                        reviewText = GetRandomMessage(new[]
                        {
                            $"{Game1.Capitalize(thatWasA)} is positioned deliberately, as if meant to be found.",
                            $"Faint traces of ink remain on {thatWasA}, its contents obscured.",
                            $"A slight indentation on {thatWasA} suggests it was in someone's posession not long ago."
                        });
                        appearingTypeSpecific = "read";
                        break;

                    case "OtherObject":
                        reviewText = GetRandomMessage(new[]
                        {
                            $"{Game1.Capitalize(thatWasA)} sits untouched, its presence oddly conspicuous.",
                            $"A faint shimmer clings to {thatWasA}, catching the light just so.",
                            $"Something about {thatWasA}'s placement feels intentional."
                        });
                        appearingTypeSpecific = "examine";
                        break;

                    // Used for a hook that is neither an Architect nor an Object. It gets generic
                    // texts and the examine interaction.
                    default:
                        reviewText = GetRandomMessage(new[]
                        {
                            $"{Game1.Capitalize(thatWasA)} stands out among the surroundings, though you can't say why.",
                            $"The presence of {thatWasA} sticks out unnaturally, demanding examination.",
                            $"{Game1.Capitalize(thatWasA)} rests in an unassuming spot, yet you feel drawn to look closer."
                        });
                        appearingTypeSpecific = "examine";
                        break;
                }

                var appearTextStorage = new TextStorage(reviewText, Microsoft.Xna.Framework.Color.Magenta, new EntityList<Entity>() { PhysicalObjectAppearingEntity }); 

                // The tasks for this hook, minus any task an already stored objective lists as
                // ActualTask, so a later step cannot repeat an earlier step's task.
                var availableTasks = taskMaster.ContainsKey(QuestHook)
                    ? taskMaster[QuestHook].Where(task => !Objectives.Any(o => o.ActualTask == task)).ToList()
                    : new List<string>();

                // Objectives[0] exists whenever i is above 0, because i only advances after a step
                // has been added. Deactivating and reactivating consoles exclude each other across
                // the quest: if the first step deactivates a console, a later step may not
                // reactivate one, and the reverse.
                if (i != 0 && Objectives[0].ActualTask == "deactivate x")
                    availableTasks.Remove("reactivate x");
                else if (i != 0 && Objectives[0].ActualTask == "reactivate x")
                    availableTasks.Remove("deactivate x");

                // For example, a personseekshelplostsomeone hook on step 1, after step 0 took
                // deliver y to x, has two tasks left. Only when every task of the hook has been
                // used does the step fail, and the retry then draws a new hook.
                if (availableTasks.Count == 0) { FailStep("There were no available Task Options left."); continue; }
                string Task = availableTasks[Game1.GameWorld.rnd.Next(availableTasks.Count)];

                // InflictX is the task's main target. InflictY is only set for deliver y to x,
                // where it is the artifact to carry and InflictX is the recipient.
                Entity InflictX = null;
                Entity InflictY = null;

                // Every case must either set InflictX or call FailStep and continue. The later message
                // code dereferences InflictX for each task.
                switch (Task)
                        {
                            case "prevent plan x from succeeding":
                                // Targets are the current plans of factions. The message code
                                // later reads the chosen plan's first ObjectiveTypes and
                                // ObjectiveEntities entries and its PlanLocation.
                                var possiblePlans = Game1.GameWorld.AllFactions.Where(f => f.CurrentPlan != null).Select(f => f.CurrentPlan).ToList();
                                if (possiblePlans.Count == 0) 
                                { 
                                    FailStep("No plans existed to attack.");
                                    continue; 
                                }
                                InflictX = possiblePlans[Game1.GameWorld.rnd.Next(possiblePlans.Count)];
                                break;

                            case "free x from bondage":
                                // Only historical architects who are Bound and pass
                                // IsValidQuestTarget can be chosen to be freed.
                                var boundTargets = Game1.GameWorld.AllHistoricalArchitects.Where(a => a.Bound && a.IsValidQuestTarget()).ToList();
                                if (boundTargets.Count == 0) 
                                { 
                                    FailStep("There was no one to free from bondagee.");
                                        continue; 
                                }
                                InflictX = boundTargets[Game1.GameWorld.rnd.Next(boundTargets.Count)];
                                break;

                            case "eliminate all life from x":
                                // A weak location has a TruePopulation from one to eight, is not
                                // one of the four listed fortified types and has no structures at
                                // all. For example, a location of population 8 with no structures
                                // qualifies, while one of population 9 or any stronghold does not.
                                var weakLocations = Game1.GameWorld.AllLocations.Where(l => l.TruePopulation() <= 8 && l.TruePopulation() >= 1 &&
                                                                                             l.Type != "stronghold" && l.Type != "monument" &&
                                                                                             l.Type != "fortress" && l.Type != "sanctum" && l.AllStructures.Count == 0).ToList();
                                if (weakLocations.Count == 0) 
                                { 
                                    FailStep("There were no locations to eliminate all life from.");
                                    continue; 
                                }
                                InflictX = weakLocations[Game1.GameWorld.rnd.Next(weakLocations.Count)];
                                break;

                            case "deliver y to x":
                                // Artifacts to deliver need fewer than two imbuements, a valid
                                // quest target and a Weight of at most 7000. Y is drawn before X,
                                // so if no recipient is found, the artifact already chosen is
                                // discarded along with the failed step.
                                var deliveryItems = Game1.GameWorld.AllArtifacts.Where(a => a.Imbuements.Count < 2 && a.IsValidQuestTarget() && a.Weight < 7001).ToList();
                                if (deliveryItems.Count == 0) 
                                { 
                                    FailStep("There were no artifacts to deliver to anyone.");
                                    continue; 
                                }
                                InflictY = deliveryItems[Game1.GameWorld.rnd.Next(deliveryItems.Count)];

                                // Recipients are architects who are currently at their
                                // HomeLocation, and that location's type must not be in
                                // MenacingStructures.
                                var deliveryTargets = Game1.GameWorld.AllHistoricalArchitects.Where(a => a.HomeLocation != null && a.Location != null &&
                                                                                                          a.Location == a.HomeLocation && !Game1.MenacingStructures.Contains(a.Location.Type) && a.IsValidQuestTarget()).ToList();
                                if (deliveryTargets.Count == 0) 
                                { 
                                    FailStep("There were no people to deliver artifacts to.");
                                    continue; 
                                }
                                InflictX = deliveryTargets[Game1.GameWorld.rnd.Next(deliveryTargets.Count)];
                                break;

                            case "reactivate x":
                                // Only consoles that are off and unclaimed can be reactivated.
                                // Setting QuestConsoleUsedFor claims the console at once, so other
                                // quests' pools skip it. If this step fails later, FailStep
                                // releases the claim, because no stored objective uses the
                                // console.
                                var deactivatedConsoles = Game1.GameWorld.QuestConsoles.Where(c => !c.ConsoleOn && c.QuestConsoleUsedFor == null).ToList();
                                if (deactivatedConsoles.Count == 0) 
                                { 
                                    FailStep("There were no consoles to reactivate.");
                                    continue; 
                                }
                                InflictX = deactivatedConsoles[Game1.GameWorld.rnd.Next(deactivatedConsoles.Count)];
                                (InflictX as Object).QuestConsoleUsedFor = this;
                                break;

                            case "steal x":
                                // Stealable artifacts exclude consoles and any artifact whose
                                // SpecialKnowledge is one of the world's legendary spells.
                                var stealableItems = Game1.GameWorld.AllArtifacts.Where(o => o.Type != "console" && !Game1.GameWorld.AllLegendarySpells.Contains(o.SpecialKnowledge)).ToList();
                                if (stealableItems.Count == 0) 
                                { 
                                    FailStep("There were no artifacts to steal.");
                                    continue; 
                                }
                                InflictX = stealableItems[Game1.GameWorld.rnd.Next(stealableItems.Count)];
                                break;

                            
                            case "intercept x and kill them":
                            case "capture x":
                                // An empty pool sends this step back through FailStep for a retry.
                                var decentTargets = Game1.GameWorld.AllHistoricalArchitects.Where(a => a.Level >= 2 && a.Level <= 6 && a.IsValidQuestTarget()).ToList();
                                if (decentTargets.Count == 0) 
                                { 
                                    FailStep("There were no decent targets to intercept or capture.");
                                    continue; 
                                }
                                InflictX = decentTargets[Game1.GameWorld.rnd.Next(decentTargets.Count)];
                                break;

                            case "deactivate x":
                                // The counterpart of reactivation: only consoles that are on and
                                // unclaimed are eligible, and the chosen one is claimed for this
                                // quest immediately.
                                var activeConsoles = Game1.GameWorld.QuestConsoles.Where(c => c.ConsoleOn && c.QuestConsoleUsedFor == null).ToList();
                                if (activeConsoles.Count == 0) 
                                { 
                                    FailStep("There were no consoles to deactivate.");
                                    continue; 
                                }
                                InflictX = activeConsoles[Game1.GameWorld.rnd.Next(activeConsoles.Count)];
                                (InflictX as Object).QuestConsoleUsedFor = this;
                                break;

                            default:
                                FailStep("Invalid task type!");
                                continue;
                                
                        }





                // Creepy messages
                var creepyMessage = "";
                var creepyMessageTag = new EntityList<Entity>();
                var companionMessage = "";
                // Maps a plan's objective code to readable words, and two codes both map to
                // stealing. A code missing from this table shows as Unknown Objective in the
                // creepy message, while the companion message prints the raw code.
                var appearingTaskTextStuff = new Dictionary<string, string>
                {
                    { "GI", "gathering intelligence" },
                    { "ESP", "espionage" },
                    { "CI", "kidnapping" },
                    { "SVT", "stealing" },
                    { "RB", "razing" },
                    { "GT", "stealing" }
                };
                if (PhysicalObjectAppearingEntity != null)
                {
                    // The display name for a target is its Name when that is non-empty, else its
                    // first ReferredToNames entry, else ???. For tasks without a Y target, y1Name
                    // is therefore ???, and only deliver y to x uses it.
                    var x1Name = !string.IsNullOrEmpty(InflictX?.Name) ? InflictX.Name : InflictX?.ReferredToNames.FirstOrDefault() ?? "???";
                    var y1Name = !string.IsNullOrEmpty(InflictY?.Name) ? InflictY.Name : InflictY?.ReferredToNames.FirstOrDefault() ?? "???";
                    // Each task builds two texts. The creepy message is tagged with the hook and
                    // the targets, and for plans also with the plan location and the entities the
                    // plan targets. The companion message is an untagged retelling of what the
                    // hook asked for.
                    switch (Task)
                    {
                        case "prevent plan x from succeeding":
                            // For example, a plan whose first objective type is RB reads as razing
                            // here.
                            string PlanObjective = appearingTaskTextStuff.ContainsKey((InflictX as Plan).ObjectiveTypes[0]) ? appearingTaskTextStuff[(InflictX as Plan).ObjectiveTypes[0]] : "Unknown Objective";
                            creepyMessage = $"{Game1.Capitalize(thatWasA)} spills an unnatural operation {x1Name} at {(InflictX as Plan).PlanLocation.Name}. Details are slim, but it targets " + Game1.FormatAndList((InflictX as Plan).ObjectiveEntities[0].Select(e => e.Name).ToList()) + " with " + PlanObjective + ".";
                            creepyMessageTag.Add(PhysicalObjectAppearingEntity);
                            creepyMessageTag.Add(InflictX);
                            creepyMessageTag.Add((InflictX as Plan).PlanLocation);
                            creepyMessageTag.AddRange((InflictX as Plan).ObjectiveEntities[0]);

                            // COMPANION MESSAGE // 
                            companionMessage = $"{Game1.Capitalize(thatWasA)} advised you to stop {x1Name} at {(InflictX as Plan).PlanLocation.Name}, which targets " + Game1.FormatAndList((InflictX as Plan).ObjectiveEntities[0].Select(e => e.Name).ToList()) + " with " + (InflictX as Plan).ObjectiveTypes[0] + ".";
                            break;

                        case "free x from bondage":
                            creepyMessage = $"{Game1.Capitalize(thatWasA)} implies desperate pleas about {x1Name}, whose fate is sealed unless someone frees them.";
                            creepyMessageTag.Add(PhysicalObjectAppearingEntity);
                            creepyMessageTag.Add(InflictX);
                            // COMPANION MESSAGE // 
                            companionMessage = $"{Game1.Capitalize(thatWasA)} urged you to free {x1Name}.";
                            break;

                        case "eliminate all life from x":
                            creepyMessage = $"{Game1.Capitalize(thatWasA)} confirms the existential threat of {x1Name}. The only path forward is erasure of all life.";
                            creepyMessageTag.Add(PhysicalObjectAppearingEntity);
                            creepyMessageTag.Add(InflictX);
                            // COMPANION MESSAGE // 
                            companionMessage = $"{Game1.Capitalize(thatWasA)} requested you eliminate all life from {x1Name}.";
                            break;

                        case "deliver y to x":
                            creepyMessage = $"{Game1.Capitalize(thatWasA)} details {y1Name} must reach {x1Name} before it's too late.";
                            creepyMessageTag.Add(PhysicalObjectAppearingEntity);
                            creepyMessageTag.Add(InflictY);
                            creepyMessageTag.Add(InflictX);
                            // COMPANION MESSAGE // 
                            companionMessage = $"{Game1.Capitalize(thatWasA)} requested you deliver {y1Name} to {x1Name}.";
                            break;

                        case "reactivate x":
                            creepyMessage = $"{Game1.Capitalize(thatWasA)} details {x1Name}, an ancient device left deactivated. It must be restarted.";
                            creepyMessageTag.Add(PhysicalObjectAppearingEntity);
                            creepyMessageTag.Add(InflictX);
                            // COMPANION MESSAGE // 
                            companionMessage = $"{Game1.Capitalize(thatWasA)} advised you to reactivate {x1Name}.";
                            break;

                        case "steal x":
                            creepyMessage = $"{Game1.Capitalize(thatWasA)} details {x1Name} as an item of great interest. It must be retrieved, by any means.";
                            creepyMessageTag.Add(PhysicalObjectAppearingEntity);
                            creepyMessageTag.Add(InflictX);
                            // COMPANION MESSAGE // 
                            companionMessage = $"{Game1.Capitalize(thatWasA)} instructed you to steal {x1Name}.";
                            break;

                        case "intercept x and kill them":
                            creepyMessage = $"{Game1.Capitalize(thatWasA)} confirms the repeated failures to remove {x1Name}. A final strike is needed.";
                            creepyMessageTag.Add(PhysicalObjectAppearingEntity);
                            creepyMessageTag.Add(InflictX);
                            // COMPANION MESSAGE // 
                            companionMessage = $"{Game1.Capitalize(thatWasA)} requested you kill {x1Name}.";
                            break;

                        case "capture x":
                            creepyMessage = $"{Game1.Capitalize(thatWasA)} warns that {x1Name} is slipping away. Their capture or surrender is the only option.";
                            creepyMessageTag.Add(PhysicalObjectAppearingEntity);
                            creepyMessageTag.Add(InflictX);
                            // COMPANION MESSAGE // 
                            companionMessage = $"{Game1.Capitalize(thatWasA)} requested you capture {x1Name}.";
                            break;

                        case "deactivate x":
                            creepyMessage = $"{Game1.Capitalize(thatWasA)} warns that a device named {x1Name} is wreaking havoc. It must be shut down.";
                            creepyMessageTag.Add(PhysicalObjectAppearingEntity);
                            creepyMessageTag.Add(InflictX);
                            // COMPANION MESSAGE // 
                            companionMessage = $"{Game1.Capitalize(thatWasA)} instructed you to deactivate {x1Name}.";
                            break;

                        default:
                            creepyMessage = $"{Game1.Capitalize(thatWasA)} hints at an unfolding event, but no clear direction is given.";
                            creepyMessageTag.Add(PhysicalObjectAppearingEntity);
                            // COMPANION MESSAGE // 
                            companionMessage = $"{Game1.Capitalize(thatWasA)} left you uncertain.";
                            break;
                        }
                    }


                // Appearing Entity Arc's 
                Entity EntityWhoseQuestGetsAdvanced = null;
                bool ThisEntityWillBeFlippedToTheBackground = false;
                string theirMessageHasAnyAssociatedActions = null;
                var associatedEntityHistoricalMessage = "";

                // The next destination is any populated settlement, drawn independently of this
                // step's location, so it can be the same place. It appears in the pointer text and
                // in FinalIntrigue, and it becomes the next step's QuestLocation.
                var spawnableLocations = new EntityList<Location>(Game1.GameWorld.AllLocations.Where(l => Game1.GameWorld.SettlementTypes.Contains(l.Type) && l.TruePopulation() > 0).ToList());
                if (spawnableLocations.Count == 0) { FailStep("No possible locations!"); continue; }
                var associatedLocation = spawnableLocations[Game1.GameWorld.rnd.Next(spawnableLocations.Count)];

                var associatedEntities = new EntityList<Entity>();
                




                // Each task that can reach this point has a branch in this chain. Each branch
                // either assigns EntityWhoseQuestGetsAdvanced or fails the step, which the
                // dereference after the Objective is built relies on.
                if (Task == "prevent plan x from succeeding")
                {
                    // This message comes from an arc'ing entity

                    var associatedEntityPool = Game1.GameWorld.AllHistoricalArchitects.Where(a => a.IsValidQuestTarget()).ToList();
                    if (associatedEntityPool.Count == 0) { FailStep("There were no architects valid to appear on the edge to congratulate you.");  continue; }
                    // For a thwarted plan, a random valid architect from anywhere in history
                    // carries the pointer, and it is the only task here that sets the background
                    // flag with an approaching architect.
                    EntityWhoseQuestGetsAdvanced = associatedEntityPool[Game1.GameWorld.rnd.Next(associatedEntityPool.Count)];
                    ThisEntityWillBeFlippedToTheBackground = true;
                    theirMessageHasAnyAssociatedActions = "approach";
                    if (Game1.GameWorld.rnd.Next(2) == 0)
                    {
                        associatedEntityHistoricalMessage = $"{EntityWhoseQuestGetsAdvanced.ReferredToNames[0]} approaches you. \"You've done what I could not. Seek out {associatedLocation.Name}.\"";
                        associatedEntities.Add(EntityWhoseQuestGetsAdvanced);
                        associatedEntities.Add(associatedLocation);
                    }
                    else
                    {
                        // This variant tags no entities in its message, unlike the approach
                        // variant above.
                        associatedEntityHistoricalMessage = $"{EntityWhoseQuestGetsAdvanced.ReferredToNames[0]} eyes you warily. \"Your interference is, intriguing. We can assist further, but you must head to {associatedLocation.Name}.\"";
                    }
                }
                else if (Task == "free x from bondage")
                {
                    if (InflictX == null || !(InflictX is Architect targetX) || !InflictX.IsValidQuestTarget()) { FailStep("The target to free was not a valid quest target."); continue; }
                    // The freed person is their own pointer, so they speak the next destination
                    // themselves.
                    EntityWhoseQuestGetsAdvanced = targetX;
                    ThisEntityWillBeFlippedToTheBackground = false;
                    theirMessageHasAnyAssociatedActions = "approach";
                    associatedEntityHistoricalMessage = $"{EntityWhoseQuestGetsAdvanced.ReferredToNames[0]} exhales deeply, rubbing their wrists. \"I'm free... I, I can't thank you enough. I cannot help much, but head to {associatedLocation.Name}, the remnant can assist you better there.\"";
                    associatedEntities.Add(EntityWhoseQuestGetsAdvanced);
                    associatedEntities.Add(associatedLocation);
                }
                else if (Task == "eliminate all life from x")
                {
                    ThisEntityWillBeFlippedToTheBackground = true;
                    // Either a valid architect approaches the ruins, or a new item from
                    // MagicalSuperLoot is left to be picked up. The argument passed to
                    // MagicalSuperLoot is a random value from 1 to 4.
                    if (Game1.GameWorld.rnd.Next(2) == 0)
                    {
                        var associatedEntityPool = Game1.GameWorld.AllHistoricalArchitects.Where(a => a.IsValidQuestTarget()).ToList();
                        if (associatedEntityPool.Count == 0) { FailStep("Could not find an architect to congratulate you for eliminating all life."); continue; }
                        EntityWhoseQuestGetsAdvanced = associatedEntityPool[Game1.GameWorld.rnd.Next(associatedEntityPool.Count)];
                        theirMessageHasAnyAssociatedActions = "approach";
                        associatedEntityHistoricalMessage = $"{EntityWhoseQuestGetsAdvanced.ReferredToNames[0]} steps cautiously into the ruins. \"You have done well. Seek out my nuance at {associatedLocation.Name}.\"";
                        associatedEntities.Add(EntityWhoseQuestGetsAdvanced);
                        associatedEntities.Add(associatedLocation);
                    }
                    else
                    {
                        EntityWhoseQuestGetsAdvanced = Game1.GameWorld.MagicalSuperLoot(Game1.GameWorld.rnd.Next(1, 5));
                        theirMessageHasAnyAssociatedActions = "pickup";
                        associatedEntityHistoricalMessage = $"Only in the quiet can you hear it-the hum, the whisper of {EntityWhoseQuestGetsAdvanced.ReferredToNames[0]}. It whispers of {associatedLocation.Name}...";
                        associatedEntities.Add(EntityWhoseQuestGetsAdvanced);
                        associatedEntities.Add(associatedLocation);
                    }
                } 
                else if (Task == "deliver y to x")
                    {
                        if (InflictX == null || InflictY == null) { FailStep("The entities you were supposed to deliver with were null."); continue; }
                        // The recipient speaks the pointer only when rnd.Next(2) is 0 and the
                        // recipient is still a valid quest target. Otherwise the delivered
                        // artifact becomes the pointer, and it must be valid itself or the step
                        // fails.
                        if (Game1.GameWorld.rnd.Next(2) == 0 && InflictX.IsValidQuestTarget())
                        {
                            EntityWhoseQuestGetsAdvanced = InflictX;
                            ThisEntityWillBeFlippedToTheBackground = false;
                            theirMessageHasAnyAssociatedActions = "approach";
                            associatedEntityHistoricalMessage = $"{EntityWhoseQuestGetsAdvanced.ReferredToNames[0]} clutches {InflictY.ReferredToNames[0]} with an unreadable expression. \"This... this changes everything. {associatedLocation.Name} is our only option, the next step is there.\"";
                            associatedEntities.Add(EntityWhoseQuestGetsAdvanced);
                            associatedEntities.Add(InflictY);
                            associatedEntities.Add(associatedLocation);
                        }
                        else
                        {
                            
                            if (!InflictY.IsValidQuestTarget()) { FailStep("The enetities you were supposed to deliver with were not valid quest targets."); continue; }
                            EntityWhoseQuestGetsAdvanced = InflictY;
                            ThisEntityWillBeFlippedToTheBackground = false;
                            theirMessageHasAnyAssociatedActions = "approach";
                            associatedEntityHistoricalMessage = $"As you step away, {EntityWhoseQuestGetsAdvanced.ReferredToNames[0]} trembles slightly, as if awakening. A whisper, just beyond hearing, urges you toward {associatedLocation.Name}.";
                            associatedEntities.Add(EntityWhoseQuestGetsAdvanced);
                            associatedEntities.Add(associatedLocation);
                        }
                    }
                    else if (Task == "reactivate x")
                    {
                        if (InflictX == null || !(InflictX is Object targetObj) || !InflictX.IsValidQuestTarget()) { FailStep("The entitiy you were supposed to activate was not a valid quest target."); continue; }
                        // Both reactivation texts use the console itself as the pointer and differ
                        // only in their wording.
                        EntityWhoseQuestGetsAdvanced = targetObj;
                        ThisEntityWillBeFlippedToTheBackground = false;
                        theirMessageHasAnyAssociatedActions = "approach";
                        if (Game1.GameWorld.rnd.Next(2) == 0)
                        {
                            associatedEntityHistoricalMessage = $"{EntityWhoseQuestGetsAdvanced.ReferredToNames[0]} hums quietly, its surface pulsing with unfamiliar energy. A strange sequence of coordinates flashes on its display, leading toward {associatedLocation.Name}.";
                            associatedEntities.Add(EntityWhoseQuestGetsAdvanced);
                            associatedEntities.Add(associatedLocation);
                        }
                        else
                        {
                            associatedEntityHistoricalMessage = $"{EntityWhoseQuestGetsAdvanced.ReferredToNames[0]} crackles as it processes an unknown signal. A distorted voice speaks briefly: \"... {associatedLocation.Name} ... future ...\" before the device abruptly powers down, lifeless.";
                            associatedEntities.Add(EntityWhoseQuestGetsAdvanced);
                            associatedEntities.Add(associatedLocation);
                        }
                    } 
                    else if (Task == "steal x")
                    {
                        if (InflictX == null || !(InflictX is Object stolenObject) || !InflictX.IsValidQuestTarget()) { FailStep("The entity you were supposed to steal was not a valid quest target."); continue; }
                        // Finds architects whose Inventory holds the artifact to steal. When there
                        // are any and rnd.Next(2) is 0, one of them becomes the pointer. Otherwise
                        // the artifact itself becomes the pointer and is marked for pickup.
                        var checkIfSomeoneBecamePosessedOfIt = Game1.GameWorld.AllHistoricalArchitects.Where(a => a.Inventory.Contains(stolenObject)).ToList();
                        if (checkIfSomeoneBecamePosessedOfIt.Count > 0 && Game1.GameWorld.rnd.Next(2) == 0)
                        {
                            EntityWhoseQuestGetsAdvanced = checkIfSomeoneBecamePosessedOfIt[Game1.GameWorld.rnd.Next(checkIfSomeoneBecamePosessedOfIt.Count)];
                            ThisEntityWillBeFlippedToTheBackground = false;
                            theirMessageHasAnyAssociatedActions = "approach";
                            associatedEntityHistoricalMessage = $"{EntityWhoseQuestGetsAdvanced.ReferredToNames[0]} sits defeated, but why were they headed to {associatedLocation.Name}...\"";
                            associatedEntities.Add(EntityWhoseQuestGetsAdvanced);
                            associatedEntities.Add(associatedLocation);
                        }
                        else
                        {
                            EntityWhoseQuestGetsAdvanced = stolenObject;
                            ThisEntityWillBeFlippedToTheBackground = false;
                            theirMessageHasAnyAssociatedActions = "pickup";
                            associatedEntityHistoricalMessage = $"As you hold {EntityWhoseQuestGetsAdvanced.ReferredToNames[0]}, an engraving hints at a home location, somewhere in {associatedLocation.Name}?";
                            associatedEntities.Add(EntityWhoseQuestGetsAdvanced);
                            associatedEntities.Add(associatedLocation);
                        }
                    }
                    else if (Task == "intercept x and kill them")
                    {
                        if (InflictX == null || !(InflictX is Architect targetArchitect)) { FailStep("The entity you were supposed to kill was not a valid quest target."); continue; }
                        // The loot path is also forced when the target is no longer a valid quest
                        // target, so only a valid target carries the pointer itself. The loot is
                        // built from the target's Level, which the candidate pool kept between 2
                        // and 6.
                        if (Game1.GameWorld.rnd.Next(2) == 0 || !targetArchitect.IsValidQuestTarget())
                        {
                            EntityWhoseQuestGetsAdvanced = Game1.GameWorld.MagicalSuperLoot(targetArchitect.Level);
                            ThisEntityWillBeFlippedToTheBackground = false;
                            theirMessageHasAnyAssociatedActions = "approach";
                            associatedEntityHistoricalMessage = $"As {targetArchitect.ReferredToNames[0]} collapses, something falls from their grasp-{EntityWhoseQuestGetsAdvanced.ReferredToNames[0]}. A strange insignia draws your attention, did this come from {associatedLocation.Name}?";
                            associatedEntities.Add(targetArchitect);
                            associatedEntities.Add(EntityWhoseQuestGetsAdvanced);
                            associatedEntities.Add(associatedLocation);
                        }
                        else
                        {
                            EntityWhoseQuestGetsAdvanced = targetArchitect;
                            ThisEntityWillBeFlippedToTheBackground = false;
                            theirMessageHasAnyAssociatedActions = "approach";
                            associatedEntityHistoricalMessage = $"{EntityWhoseQuestGetsAdvanced.ReferredToNames[0]} gasps for breath, their voice weak but urgent. \"I've failed {associatedLocation.Name}...\"";
                            associatedEntities.Add(EntityWhoseQuestGetsAdvanced);
                            associatedEntities.Add(associatedLocation);
                        }
                    } 
                    else if (Task == "capture x")
                    {
                        if (InflictX == null || !(InflictX is Architect targetX2) || !InflictX.IsValidQuestTarget()) { FailStep("The entity you were supposed to capture was not a valid quest target."); continue; }
                        // Capture either lets the target speak the pointer or creates a new scroll
                        // naming the target. The scroll's material is drawn from Sheets only,
                        // without the Cloths fallback used for hook scrolls.
                        if (Game1.GameWorld.rnd.Next(2) == 0)
                        {
                            EntityWhoseQuestGetsAdvanced = targetX2;
                            ThisEntityWillBeFlippedToTheBackground = false;
                            theirMessageHasAnyAssociatedActions = "approach";
                            associatedEntityHistoricalMessage = $"{EntityWhoseQuestGetsAdvanced.ReferredToNames[0]} speaks, \"You know not what you do. If no one gets to {associatedLocation.Name}...\"";
                            associatedEntities.Add(EntityWhoseQuestGetsAdvanced);
                            associatedEntities.Add(associatedLocation);
                        }
                        else
                        {
                            EntityWhoseQuestGetsAdvanced = new Object(null, "scroll", new EntityList<Material>() { Game1.GameWorld.Sheets[Game1.GameWorld.rnd.Next(Game1.GameWorld.Sheets.Count)] }, null);
                            ThisEntityWillBeFlippedToTheBackground = false;
                            theirMessageHasAnyAssociatedActions = "read";
                            associatedEntityHistoricalMessage = $"The {EntityWhoseQuestGetsAdvanced.ReferredToNames[0]} reads, \"{targetX2.ReferredToNames[0]}, seek out {associatedLocation.Name}. Your next engagement is there.\"";
                            associatedEntities.Add(EntityWhoseQuestGetsAdvanced);
                            associatedEntities.Add(targetX2);
                            associatedEntities.Add(associatedLocation);
                        }
                    }
                    else if (Task == "deactivate x")
                    {
                        if (InflictX == null || !(InflictX is Object targetCon) || !InflictX.IsValidQuestTarget()) { FailStep("The entity you were supposed to deactivate was not avalid quest target."); continue; }
                        // Deactivation always uses the console as the pointer. The two branches
                        // differ only in their text.
                        if (Game1.GameWorld.rnd.Next(2) == 0)
                        {
                            EntityWhoseQuestGetsAdvanced = targetCon;
                            ThisEntityWillBeFlippedToTheBackground = false;
                            theirMessageHasAnyAssociatedActions = "approach";
                            associatedEntityHistoricalMessage = $"As you shut down {targetCon.ReferredToNames[0]}, an ancient symbol emnates, did this come from {associatedLocation.Name}?";
                            associatedEntities.Add(targetCon);
                            associatedEntities.Add(associatedLocation);
                        }
                        else
                        {
                            EntityWhoseQuestGetsAdvanced = targetCon;
                            ThisEntityWillBeFlippedToTheBackground = false;
                            theirMessageHasAnyAssociatedActions = "approach";
                            associatedEntityHistoricalMessage = $"{targetCon.ReferredToNames[0]} flickers weakly before a distorted voice emerges: \"Access denied... Reconfigure at {associatedLocation.Name}.\".";
                            associatedEntities.Add(targetCon);
                            associatedEntities.Add(associatedLocation);
                        }
                    }


                    // Both texts use the same magenta as the review text. The pointer text is
                    // tagged with associatedEntities, which the branches above filled.
                    var creepyMessageStorage = new TextStorage(creepyMessage, Microsoft.Xna.Framework.Color.Magenta, creepyMessageTag);
                    var associatedEntityMessageTextStorage = new TextStorage(associatedEntityHistoricalMessage, Microsoft.Xna.Framework.Color.Magenta, associatedEntities);
                // Create and Store the Hook
                var messageHookStorage = new Objective(
                        this,
                        QuestHook,
                        PhysicalObjectAppearingEntity,
                        appearTextStorage,
                        appearingTypeSpecific,
                        creepyMessageStorage,
                        companionMessage,
                        Task,
                        InflictX,
                        InflictY,
                        i == questLength - 1,
                        null,
                        QuestLocation,
                        EntityWhoseQuestGetsAdvanced,
                        ThisEntityWillBeFlippedToTheBackground,
                        theirMessageHasAnyAssociatedActions,
                        associatedEntityMessageTextStorage
                    );
                // Every objective gets this generic FinalIntrigue naming the next destination. On
                // the last objective, the constructor overwrites it with the dig-site text once
                // the crystal is buried.
                messageHookStorage.FinalIntrigue = $"You were mysteriously directed to {associatedLocation.Name} to search for something important.";
                // Back-links from the hook entity to its objective and quest. Dissolve clears
                // these same fields on each objective's Hook.
                PhysicalObjectAppearingEntity.HookedObjective = messageHookStorage;
                PhysicalObjectAppearingEntity.AssociatedQuest = this;
                // The pointer entity records which objective it follows. Dissolve clears this
                // field again and drops the entity from Game1.LoadedFinalPointers.
                EntityWhoseQuestGetsAdvanced.IAmAFinalPointerThatFollowsAfterThisObjective = messageHookStorage;
                // The objective is added only at the very end of a successful step, so a failed
                // attempt never leaves a half-built objective in the list.
                Objectives.Add(messageHookStorage);

                if (associatedLocation != null)
                {
                    CurrentObjectiveLocation = associatedLocation;
                }

                // Objective i is added at index i only because failed steps never reach Add. This
                // holds as long as the loop does not skip step 0 without a FailStep call.
                if (i > 0)
                {
                    Objectives[i - 1].NextObjective = messageHookStorage;
                }

                // Each failed attempt counts toward the ten-failure limit checked at the top of
                // the loop. It frees any console this step claimed, brings back the person a
                // "deadperson" hook of this step killed, and decrements i, so the same
                // objective index is retried rather than skipped. Because of the i--, every
                // "continue" after a FailStep call repeats the current step, not the next one. Failure
                // reasons are only tallied in QuestFailureReasons once Cycle / 290304000 exceeds
                // 180; at that divisor this is after year 180.
                void FailStep(string reason){FailedQuestPoints++; if (Game1.GameWorld.Cycle / WorldGenerator.CyclesPerYear > 180) { if (Quest.QuestFailureReasons.ContainsKey(reason)) { Quest.QuestFailureReasons[reason]++; } else { Quest.QuestFailureReasons[reason] = 1; } }  foreach (var Console in Game1.GameWorld.QuestConsoles) { if (Console.QuestConsoleUsedFor == this && !Objectives.Any(o => o.InflictUponEntityX == Console)) Console.QuestConsoleUsedFor = null; } if (DeadHook != null) { DeadHook.IsAlive = true; Game1.GameWorld.HistoricalEvents.Remove(DeadHookEvent); DeadHook = null; } i--; }
            }

            // Local helper shared by the review-text cases. It picks one array entry by an index
            // drawn from rnd, and PickRandomMessage does the same as a static member.
            string GetRandomMessage(string[] messages)
            {
                return messages[Game1.GameWorld.rnd.Next(messages.Length)];
            }





            // Reached only after questLength objectives have been stored, since the failure cap is
            // the only early exit. Only the first is made active; the later ones are reached
            // through NextObjective.
            Objectives[0].IsActiveObjective = true;

            // The reward goes to any location, not only settlements, and is unrelated to the
            // quest's own locations. It is placed in a random district, on the DistrictMap tile at
            // index 0 to 48.
            var QuestTarget = Game1.GameWorld.AllLocations[Game1.GameWorld.rnd.Next(Game1.GameWorld.AllLocations.Count)];
            var QuestDistrict = QuestTarget.Districts[Game1.GameWorld.rnd.Next(QuestTarget.Districts.Count)];
            var DigSite = QuestDistrict.DistrictMap[Game1.GameWorld.rnd.Next(49)];
            // The reward is an invocation crystal of Archaeon, created with DigSite as its last
            // argument and then added to the tile's BuriedObjects. The crystal and the tile are
            // both stored on the quest so that Dissolve can remove the crystal again.
            var Fragment = new Object(null, "invocation crystal", new EntityList<Material>() { Game1.GameWorld.Archaeon }, false, false, null, null, 10, false, DigSite);
            LocationOfFragmentReward = DigSite;
            FragmentReward = Fragment;

            DigSite.BuriedObjects.Add(Fragment);


            string msg = "";
            string msg2 = "";
            // The final message depends on the last objective's task. Each task has two versions:
            // msg ends with [Intrigue Updated] and msg2 does not, and one of them is chosen at
            // random below. Most versions name the last objective's AppearingEntity.
            if (Objectives.Last().ActualTask == "prevent plan x from succeeding")
            {
                msg = $"{Objectives.Last().AppearingEntity.ReferredToNames[0]} reveals something strange, an exact location of something buried. [Intrigue Updated]";
                msg2 = $"{Objectives.Last().AppearingEntity.ReferredToNames[0]} bestows to you a precise location of something hidden beneath the earth.";
            }
            else if (Objectives.Last().ActualTask == "free x from bondage")
            {
                msg = $"{Objectives.Last().AppearingEntity.ReferredToNames[0]} whispers urgently, \"Something else was buried, long ago, in secrecy. Take this knowledge and use it well.\" [Intrigue Updated]";
                msg2 = $"{Objectives.Last().AppearingEntity.ReferredToNames[0]} nods with gratitude. \"There's something I must tell you... A place. A buried secret. Don't ignore it.\" ";
            }
            else if (Objectives.Last().ActualTask == "eliminate all life from x")
            {
                msg = "In the silence of the ruins, a voice calls from nowhere. It speaks of something buried, something waiting. [Intrigue Updated]";
                msg2 = "The air feels different. You swear you hear a whisper, guiding you to a hidden place beneath the earth. ";
            }
            else if (Objectives.Last().ActualTask == "deliver y to x")
            {
                msg = $"{Objectives.Last().AppearingEntity.ReferredToNames[0]} somehow speaks to you. \"This was buried long ago... Here's the exact place.\" [Intrigue Updated]";
                msg2 = $"{Objectives.Last().AppearingEntity.ReferredToNames[0]} conjures symbols upon the earth. \"It's been hidden for ages, but I can tell you where.\" ";
            }
            else if (Objectives.Last().ActualTask == "reactivate x")
            {
                msg = $"{Objectives.Last().AppearingEntity.ReferredToNames[0]} hums with energy. Symbols flash, revealing an exact location where something was buried. [Intrigue Updated]";
                msg2 = $"{Objectives.Last().AppearingEntity.ReferredToNames[0]} flickers for a moment, then an unseen force projects a map. A buried truth lies ahead. ";
            }
            else if (Objectives.Last().ActualTask == "steal x")
            {
                msg = $"{Objectives.Last().AppearingEntity.ReferredToNames[0]} stares at the stolen object. \"It was only a small step towards the real gift...\" [Intrigue Updated]";
                msg2 = $"{Objectives.Last().AppearingEntity.ReferredToNames[0]} gasps for heat. \"Thats a petty treasure compared to this...\" ";
            }
            else if (Objectives.Last().ActualTask == "intercept x and kill them") {
                msg = $"{Objectives.Last().AppearingEntity.ReferredToNames[0]}, on the brink of collapse, \"You do not know what you've started... don't let them find this...\" [Intrigue Updated]";
                msg2 = $"{Objectives.Last().AppearingEntity.ReferredToNames[0]} weakly points to the ground. \"It's already too late... unless you can reach it...\" ";
            } else if (Objectives.Last().ActualTask == "capture x")
            {
                msg = $"{Objectives.Last().AppearingEntity.ReferredToNames[0]} sighs. \"Who put you up to this? Do not let them get this crystal...\" [Intrigue Updated]";
                msg2 = $"{Objectives.Last().AppearingEntity.ReferredToNames[0]} scowls. \"Heres where they hid it. From all of us. Now let me go.\" ";
            } else if (Objectives.Last().ActualTask == "deactivate x")
            {
                msg = $"The moment {Objectives.Last().AppearingEntity.ReferredToNames[0]} powers down, you can finally see scratched into the side, a rather precise location. [Intrigue Updated]";
                msg2 = $"A final pulse escapes from {Objectives.Last().AppearingEntity.ReferredToNames[0]}. A sequence of numbers flashes, coordinates to something buried. ";
            }

            var finalMessage = Game1.GameWorld.rnd.Next(2) == 0 ? msg : msg2;

            // Gives the exact spot, built from the tile's text description, the district's name
            // and the location's name.
            var finalIntrigueOne = $"You were pointed to a very precise dig site: {DigSite.GetTextDescription()}, in the district of {QuestDistrict.Name}, at {QuestTarget.Name}.";

            Objectives.Last().FinalMessage = new TextStorage(finalMessage, Microsoft.Xna.Framework.Color.Magenta, new EntityList<Entity>() { });
            // The eliminate-all-life texts name no entity, so only the other tasks tag
            // AppearingEntity on the final message.
            if (Objectives.Last().ActualTask != "eliminate all life from x") Objectives.Last().FinalMessage.Entities.Add(Objectives.Last().AppearingEntity);
            // Replaces the last objective's generic FinalIntrigue with the dig-site text.
            Objectives.Last().FinalIntrigue = finalIntrigueOne;
        }

        /// <summary>
        /// Cancels the quest. Dissolve removes the buried crystal, strips the player's intrigue
        /// and active objectives tied to it, and detaches or re-homes every hook. It also frees any
        /// claimed consoles and removes the quest from AllQuests.
        /// </summary>
        public void Dissolve(string Reason)
        {
            // Shows a red, framed, three-line announcement. While the game is in the travel menu,
            // it sets LargeTravelMessage instead, replacing any message already there.
            void FancyAnnounce(string Message)
            {
                if (Game1.GameState == "travelmenu")
                {
                    Game1.LargeTravelMessage = Message;
                    return;
                }
                Game1.Announcements.Add(new TextStorage("O-----------------------------------O", Microsoft.Xna.Framework.Color.Red, new EntityList<Entity>()));
                Game1.Announcements.Add(new TextStorage(Message, Microsoft.Xna.Framework.Color.Red, new EntityList<Entity>()));
                Game1.Announcements.Add(new TextStorage("O-----------------------------------O", Microsoft.Xna.Framework.Color.Red, new EntityList<Entity>()));
            }

            // Precondition: the constructor finished, since LocationOfFragmentReward is only
            // assigned at its end.
            LocationOfFragmentReward.BuriedObjects.Remove(FragmentReward);

            // Player-side cleanup runs only when there is an active party. The termination
            // announcement appears once, just before the first intrigue entry tied to this quest
            // is collected, and does not appear at all if the party holds no such entry.
            if (Game1.GameWorld.GamePlayerAssociation != null && Game1.GameWorld.GamePlayerAssociation.ActiveParty != null)
            {
                bool First = false;
                List<TextStorage> RemovableIntrigue = new List<TextStorage>();
                var playerIntrigue = Game1.GameWorld.GamePlayerAssociation.ActiveParty.Intrigue;
                foreach (var Intrigue in playerIntrigue)
                {
                    if (Intrigue.AttachedQuest == this)
                    {
                        if (!First)
                        {
                            First = true;
                            
                            FancyAnnounce("You sense a lack of satisfaction in one of your missions (Quest Terminated: " + Reason + ")");
                            Game1.Announcements.Add(new TextStorage("[Intrigue Updated]", Microsoft.Xna.Framework.Color.Red, new EntityList<Entity>()));
                        }
                        RemovableIntrigue.Add(Intrigue);
                    }
                }
                
                // Entries are removed in a second loop so that the intrigue collection is not
                // changed while the first loop enumerates it.
                foreach (var Intrigue in RemovableIntrigue)
                {
                    
                    Game1.GameWorld.GamePlayerAssociation.ActiveParty.Intrigue.Remove(Intrigue);
                }
                // Drops every active objective of the party that is one of this quest's
                // objectives.
                Game1.GameWorld.GamePlayerAssociation.ActiveParty.ActiveObjectives.RemoveAll(Objectives.Contains);
            }

            // Each objective's hook and pointer entity are unlinked from this quest, and the
            // objective is removed from its location's Objectives.
            foreach (var Objective in Objectives)
            {
                Objective.Hook.HookedObjective = null;
                Objective.Hook.AssociatedQuest = null;
                Objective.AppearingEntity.IAmAFinalPointerThatFollowsAfterThisObjective = null;
                Game1.LoadedFinalPointers.Remove(Objective.AppearingEntity);
                Objective.ObjectiveLocation.Objectives.Remove(Objective);
                // A hook that is currently loaded is only dropped from LoadedHooks and left where
                // it is. Unloaded hooks are placed back into the world.
                if (Game1.LoadedHooks.Contains(Objective.Hook))
                {
                    Game1.LoadedHooks.Remove(Objective.Hook);
                } else
                {
                    // An unloaded object hook goes back into the world. If the objective's
                    // location has structures, it goes into the first structure's
                    // HistoricalObjects; otherwise it goes onto DistrictMap tile 24 of the
                    // location's first district.
                    if (Objective.Hook is Object)
                    {
                        if (Objective.ObjectiveLocation.AllStructures.Count > 0)
                        {
                            Objective.ObjectiveLocation.AllStructures[0].HistoricalObjects.Add((Object)Objective.Hook);
                        } else
                        {
                            Objective.ObjectiveLocation.Districts[0].DistrictMap[24].Objects.Add((Object)Objective.Hook);
                        }
                    } else if (Objective.Hook is Architect)
                    {
                        // An architect hook is first removed from every district in the world, so
                        // it cannot end up listed in two places.
                        foreach (var location in Game1.GameWorld.AllLocations)
                        {
                            foreach (var district in location.Districts)
                            {
                                district.DistrictArchitects.Remove((Architect)Objective.Hook);
                            }
                        }

                        var settlementLocations = Game1.GameWorld.AllLocations.Where(loc => Game1.GameWorld.SettlementTypes.Contains(loc.Type)).ToList();
                        // The dead, shades and other special races, plus constructs, are not
                        // re-homed. They stay removed from every district.
                        if (settlementLocations.Count > 0 && (Objective.Hook as Architect).IsAlive && !specialRaces.Contains((Objective.Hook as Architect).Race.Name) && !Game1.GameWorld.ConstructRaces.Contains((Objective.Hook as Architect).Race))
                        {
                            // A re-homed architect goes to a random district of a random
                            // settlement, and its District and Location are updated to match. A
                            // settlement with no districts leaves it unplaced.
                            var chosenLocation = settlementLocations[Game1.GameWorld.rnd.Next(settlementLocations.Count)];
                            if (chosenLocation.Districts.Count > 0)
                            {
                                var chosenDistrict = chosenLocation.Districts[Game1.GameWorld.rnd.Next(chosenLocation.Districts.Count)];
                                chosenDistrict.DistrictArchitects.Add((Architect)Objective.Hook);
                                (Objective.Hook as Architect).District = chosenDistrict;
                                (Objective.Hook as Architect).Location = chosenLocation;
                            }
                        }
                    }
                }
            }
            // Releases every console this quest still claims, whether or not an objective uses it.
            foreach (var Console in Game1.GameWorld.QuestConsoles)
            {
                if (Console.QuestConsoleUsedFor == this) Console.QuestConsoleUsedFor = null;
            }
            Game1.GameWorld.AllQuests.Remove(this);
        }

        /// <summary>
        /// Static counterpart of the constructor's GetRandomMessage: it returns one entry chosen by
        /// an index from the shared rnd.
        /// </summary>
        internal static string PickRandomMessage(string[] messages) => messages[Game1.GameWorld.rnd.Next(messages.Length)];
        /// <summary>
        /// True when no stored objective has the given ActualTask, the same test the constructor
        /// applies when it builds the task list.
        /// </summary>
        private bool IsTaskUnused(string task) => !Objectives.Any(o => o.ActualTask == task);

        /// <summary>
        /// Checks whether the quest can still be finished. It returns at the first problem found,
        /// as true with a reason string, and otherwise returns false with "Quest is still
        /// completable.".
        /// </summary>
        public (bool, string) Obsolete()
        {
            foreach (var objective in this.Objectives)
            {
                // An objective is skipped once any architect in the active party has Completed it.
                // With no player association, every objective is checked.
                if (Game1.GameWorld.GamePlayerAssociation == null || !Game1.GameWorld.GamePlayerAssociation.ActiveParty.Architects.Any(a => objective.Completed(a)))
                {
                    // A location counts as desolate only when its TruePopulation is 0 and none of
                    // its districts is loaded, so a loaded district keeps the quest alive even
                    // when it is empty.
                    if (objective.ObjectiveLocation.TruePopulation() == 0 && objective.ObjectiveLocation.Districts.All(a => !a.IsLoaded))
                        return (true, "An important location of the quest is now desolate.");

                    // Pairs with the HookSupposedToBeAlive flag set for living-person hooks during
                    // generation. A dead-person hook never has that flag, so this check does not
                    // catch it.
                    if (objective.Hook is Architect a1 && a1.HookSupposedToBeAlive && !a1.IsAlive)
                        return (true, "An architect that was supposed to be alive has deceased.");

                    // Any expunged hook, any expunged X target, or an expunged Y target when one
                    // exists, ends the quest.
                    if (objective.Hook.Expunged || objective.InflictUponEntityX.Expunged ||
                        (objective.InflictUponEntityY != null && objective.InflictUponEntityY.Expunged))
                        return (true, "An important piece was expunged from history.");

                    // Hook types built around a living person end the quest when that person dies
                    // or becomes Bound. deadperson is not in this list; its hook is dead from the
                    // start, so this check would end every such quest at once.
                    if (objective.HookType.Contains("personseeks") || objective.HookType.Contains("insane") || objective.HookType.Contains("dyingman") ||
                        objective.HookType.Contains("mysterioustalker") || objective.HookType.Contains("deathcreature"))
                    {
                        if (objective.Hook is Architect a2 && (!a2.IsAlive || a2.Bound))
                            return (true, "An important character " + a2.Name + " is lost to history.");
                    }

                    if (objective.ActualTask == "free x from bondage" && objective.InflictUponEntityX is Architect xArchitect1)
                    {
                        // A bondage target who is unbound and not in Game1.LoadedArchitects counts
                        // as freed elsewhere. A freed target who is in LoadedArchitects does not
                        // end the quest here.
                        if (!xArchitect1.Bound && !Game1.LoadedArchitects.Contains(xArchitect1))
                            return (true, xArchitect1.Name + " has been freed by other means.");
                        if (!xArchitect1.IsAlive)
                            return (true, xArchitect1.Name + " is dead.");
                    }
                    else if (objective.ActualTask == "deliver y to x" && objective.InflictUponEntityX is Architect xArchitect2)
                    {
                        if (!xArchitect2.IsAlive)
                            return (true, "Delivery target " + xArchitect2.Name + " is dead.");
                    }
                    else if (objective.ActualTask == "capture x" && objective.InflictUponEntityX is Architect xArchitect3)
                    {
                        if (!xArchitect3.IsAlive)
                            return (true, "Surrender target " + xArchitect3.Name + " is dead.");
                    }
                    else if (objective.ActualTask == "prevent plan x from succeeding" && objective.InflictUponEntityX is Plan xPlan1)
                    {
                        // A plan that is already Complete can no longer be prevented.
                        if (xPlan1.Complete)
                            return (true, "Plan " + xPlan1.Name + " has already completed.");
                    }
                    else if (objective.ActualTask == "eliminate all life from x" && objective.InflictUponEntityX is Location xLocation1)
                    {
                        // The same desolation test as above, applied to the location that was to
                        // be cleared, so a target emptied while none of its districts is loaded
                        // counts as done by other means.
                        if (xLocation1.Districts.All(d => !d.IsLoaded) && xLocation1.TruePopulation() == 0)
                            return (true, "Location " + xLocation1.Name + " has been erased of life.");
                    }
                    else if (objective.ActualTask == "intercept x and kill them" && objective.InflictUponEntityX is Architect xArchitect4)
                    {
                        // A dead intercept target ends the quest only when it is not in
                        // LoadedArchitects, so a death among loaded architects does not count as a
                        // kill by other means.
                        if (!xArchitect4.IsAlive && !Game1.LoadedArchitects.Contains(xArchitect4))
                            return (true, xArchitect4.Name + " was killed by other means.");
                    }
                }
            }

            return (false, "Quest is still completable.");
        }


    }
}
