using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
namespace Lightrealm
{
    [Serializable]
    public class Objective : Entity
    {
        public Quest ParentQuest;
        public bool IsActiveObjective; //is this the current objective that should be shown to the player.
        public Location ObjectiveLocation;
        //objectives are special special entities. in the time and space sets of quests, they are the 'pointers'. they exist in locations, not rooms.
        // in dramatic irony sets given directly to the player, they exist in rooms
        //when an architect walks into their world, the pointer message is displayed.
        //this objective can appear in stages - 'sighting messages'. each sighting message gives rise to a new pointer message. 
        //at all stages, the associated architect and enemy architect has to interact with the object in the list of interactions to proceeded/the sequence is as follows:
        //1) the pointer message is displayed, the architect walks into the location, displays the pointer message, resets its internal state, then the architect needs to 'interact' with the object, as specified
        //and 2)
        // if the architect is sighted by an enemy, they receive the sightmessage 'randomly' instead, enemies can do the task:
        public string HookType;
        public Entity Hook;
        public TextStorage SightMessage;  //these messages are relative to a location
        public string RequiredInteraction; //this is a physical interaction with object. 
        public TextStorage PointerMessage;  //this should communicate to the particular character, in 2nd person, that they can now go to the passage and do the thing. 
        public string PointerIntrigue;  //this is something about the hook object, as the characters see it, that interests them. independent of the structure of the docs. 

        public string ActualTask;
        //1) 'free x from bondage' (for threat) x is FF
        //2) 'eliminate all life from x' (for destructoin)
        //3.1) 'deliver y to x' (for ally)
        //3.2) 'prevent careless x from activating y' (for ally)
        //4)'reactivate x' (for aid)
        //5) steal x
        //6) intercept x and kill them
        //7) capture x
        //8) deactivate x
        //9) prevent plan x from succeeding
        public Entity InflictUponEntityX; //for 1 the architect destroying destructoin, disabling aid (2, 4), completing destruction of location, stealing FF from threat (1), freeing FF from threat (1), delivering y to x (3), preventing x from activating y (3), reavtivating x (4), stealing x (5), successfully intercepting x (6), capturing x (7), deactivating x (8), preventing plan x from succeeding (9)
        /// <summary>
        /// Only the delivery task reads InflictUponEntityY, and it must be an Object there.
        /// </summary>
        public Entity InflictUponEntityY; //for 3.1)deliver y to x, it's object y 

        public bool IsLastQuest; //is this the last quest in the chain, where the sequence of weightings related to how visible the quest is, and whether it's part of the story or not is disabled?

        public Objective NextObjective;
        public Entity AppearingEntity; //it's changed to the appearing entity instead of architect to make it more flexible and passes over to the architect class

        //if there's a chance that the next objective shouldn't appear in the civilian association of the associate character, then there is a chance they have to do an interaction to get it to appear on the world map. this needs to be some kind of entity, a thing in the room, that they need to interact with in order to get the next thing to appear. 
        public bool AppearsOnEdgeIfTrue;
        public string RequiredInteractionForLast; //this should be something the entity would actually do, like sheath their sword, eat their food before leaving and it needs to be mandatory. 
        public TextStorage FinalMessage; //moving on to the next thing

        public string FinalIntrigue;
        // these are things we want to happen during the actual resolution (like with widening) in comparison to when they connect to extremists. 
        public bool MarkedAsComplete;

        public Objective(Quest parentQuest, string hookType, Entity hook, TextStorage sightMessage, string requiredInteraction, TextStorage pointerMessage, string pointerIntrigue, string actualTask, Entity inflictUponEntityX, Entity inflictUponEntityY, bool isLastQuest, Objective nextObjectve, Location objectiveLocation, Entity appearingEntity, bool appearsOnEdgeIfTrue, string requiredInteractionForLast, TextStorage finalMessage)
        {
            HookType = hookType;
            Hook = hook;
            SightMessage = sightMessage;
            RequiredInteraction = requiredInteraction;
            PointerMessage = pointerMessage;
            PointerIntrigue = pointerIntrigue;
            ActualTask = actualTask;
            InflictUponEntityX = inflictUponEntityX;
            InflictUponEntityY = inflictUponEntityY;
            IsLastQuest = isLastQuest;
            // Objectives form a chain through NextObjective, which may be passed in before this
            // step is finished.
            NextObjective = nextObjectve;
            ObjectiveLocation = objectiveLocation;
            AppearingEntity = appearingEntity;
            AppearsOnEdgeIfTrue = appearsOnEdgeIfTrue;
            RequiredInteractionForLast = requiredInteractionForLast;
            FinalMessage = finalMessage;
            ParentQuest = parentQuest;
            // Every constructed objective adds itself to its location's list, so ObjectiveLocation
            // must be set before this line, and building the same step twice lists it twice.
            ObjectiveLocation.Objectives.Add(this);
        }
        /// <summary>
        /// Checks whether Completee has finished ActualTask, and changes no state, including
        /// MarkedAsComplete. The task string must match a branch exactly, case included, and
        /// InflictUponEntityX must be the type that branch expects. Otherwise the result is false.
        /// </summary>
        public bool Completed(Architect Completee)
        {
            if (ActualTask == "free x from bondage")
            {
                if (InflictUponEntityX is Architect thisArchitect)
                {
                    // The freed architect must be unbound and in the same block and room as
                    // Completee.
                    if (!thisArchitect.Bound && thisArchitect.Block == Completee.Block && thisArchitect.Room == Completee.Room)
                    {
                        return true;
                    }
                }

            }
            else if (ActualTask == "eliminate all life from x")
            {
                if (InflictUponEntityX is Location thisLocation)
                {
                    // With no district loaded, an empty location is enough. While any district is
                    // loaded, every loaded architect outside the active party must also be dead.
                    if (thisLocation.Districts.Any(d => d.IsLoaded == true) == false) //effectively all of the districts are closed. 
                    {
                        //if no one is left alive in that entire location
                        if (thisLocation.TruePopulation() == 0)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        //no one is left in the location and no loaded architect outside the active party is alive
                        bool anyAlive = Game1.LoadedArchitects.Any(a => !Game1.GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(a) && a.IsAlive);
                        // Both conditions are required. For example, a population of 0 with one
                        // living loaded non-party architect still returns false.
                        if (thisLocation.TruePopulation() == 0 && !anyAlive)
                        {
                            return true;
                        }
                    }
                }
            }
            else if (ActualTask == "deliver y to x")
            {
                if (InflictUponEntityX is Architect thisArchitect)
                {
                    if (InflictUponEntityY is Object thisObject)
                    {
                        if (thisArchitect.Block == Completee.Block && thisArchitect.Room == Completee.Room) //you've both got to be in the same room
                        {
                            // The item counts as delivered if it is worn, carried or held in
                            // either hand by the recipient. Completee only has to share the
                            // recipient's block and room; the handover itself is not checked.
                            if (thisArchitect.Clothing.Contains(thisObject) || thisArchitect.Inventory.Contains(thisObject) || thisArchitect.MainHeldObject == thisObject || thisArchitect.OffHeldObject == thisObject) //it's found on the architect
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            else if (ActualTask == "reactivate x")
            {
                if (InflictUponEntityX is Object thisObject)
                {
                    // The console must be on and Completee must be the last to toggle it, so a
                    // console another character switched on does not count.
                    if (thisObject.ConsoleOn && thisObject.LastToggler == Completee)
                    {
                        return true;
                    }
                }
            }
            else if (ActualTask == "steal x")
            {
                if (InflictUponEntityX is Object thisObject)
                {
                    // Stealing has no place check. The item only has to be worn, carried or held
                    // by Completee.
                    if (Completee.Clothing.Contains(thisObject) || Completee.Inventory.Contains(thisObject) || Completee.MainHeldObject == thisObject || Completee.OffHeldObject == thisObject) //it's found on the architect
                    {
                        return true;
                    }
                }
            }
            else if (ActualTask == "intercept x and kill them")
            {
                if (InflictUponEntityX is Architect thisArchitect)
                {
                    if (!thisArchitect.IsAlive)
                    {
                        // The target being dead is not enough. Completee must be in the same block
                        // and room as the body when this runs.
                        if (thisArchitect.Room == Completee.Room && thisArchitect.Block == Completee.Block)
                        {
                            return true;
                        }
                    }
                }

            }
            else if (ActualTask == "capture x")
            {
                if (InflictUponEntityX is Architect thisArchitect)
                {
                    // A capture counts if the target has surrendered to anyone, not only to
                    // Completee, or is bound, and Completee shares its block and room.
                    if ((thisArchitect.ArchitectsWhoISurrenderedTo.Count > 0 || thisArchitect.Bound) && (thisArchitect.Block == Completee.Block &&
                    thisArchitect.Room == Completee.Room))
                    {
                        return true;
                    }
                }
            }
            else if (ActualTask == "deactivate x")
            {
                if (InflictUponEntityX is Object thisObject)
                {
                    // This is the mirror of reactivation: the console must be off and Completee
                    // must be the last to toggle it.
                    if (!thisObject.ConsoleOn && thisObject.LastToggler == Completee)
                    {
                        return true;
                    }
                }
            }
            else if (ActualTask == "prevent plan x from succeeding")
            {
                if (InflictUponEntityX is Plan thisPlan)
                {
                    // Only the foiled flag of the tuple that Foiled returns decides completion.
                    if (thisPlan.Foiled().foiled)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
