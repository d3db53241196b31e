/*
 * Plays side quests in generated worlds and checks companion hints. WorldWithQuest searches seeds
 * for a quest whose tasks the test can carry out and makes a living, untargeted architect a party
 * of one. For each objective, GoToHook loads the district and stands the leader by the hook,
 * TakeUp issues the command the objective asks for, and DoTask sets the task's result directly; a
 * world update and a frame then let the game notice completion. The constructor sets small worlds
 * with side quests on and clears messages, and Dispose turns the companion off and parks the game
 * on the main screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lightrealm;
using Xunit;

namespace Lightrealm.Tests
{
    [Collection("game")]
    public class QuestTests : IDisposable
    {
        private readonly GameFixture fixture;
        /// <summary>
        /// Tasks the helpers can finish by changing state directly: moving, killing, binding or
        /// freeing a person, or taking or switching a thing.
        /// </summary>
        private static readonly string[] EasyTasks = { "steal x", "deactivate x", "reactivate x", "intercept x and kill them", "capture x", "free x from bondage" };

        /// <summary>The command that takes up a hook, for each RequiredInteraction.</summary>
        private static readonly Dictionary<string, string> HookCommand = new() { { "examine", "examine" }, { "read", "read_object" }, { "offerassistance", "offer_assistance" } };

        public QuestTests(GameFixture fixture)
        {
            this.fixture = fixture;
            (Game1.CurrentlySelectedWorldWidth, Game1.CurrentlySelectedWorldLength, Game1.NumberOfCivilizations) = (24, 24, 3);
            Game1.UseSideQuests = true;
            // No district is carried over from earlier tests, so the first LoadDistrict starts
            // afresh.
            Game1.LastLoadedDistrict = null;
            Game1.Announcements.Clear();
            Game1.CompanionMessages.Clear();
        }

        public void Dispose()
        {
            Game1.DoCompanionThing = false;
            Game1.CompanionMessages.Clear();
            Game1.StateToSwitchTo = "";
            Game1.GameState = "mainscreen";
        }

        /// <summary>
        /// A generated world with a side quest whose tasks are done to a thing or a person (not
        /// to a plan, a place or a delivery), and the player's party of one who has no part in it.
        /// </summary>
        private static (World, Quest, Architect) WorldWithQuest()
        {
            for (int seed = 1; ; seed++)
            {
                // Seeds run from 1; the assert stops the search at 50 instead of looping forever.
                Assert.True(seed < 50, "No world with such a quest.");
                World w = WorldGenerator.Generate(seed);
                Quest q = w.AllQuests.FirstOrDefault(q => q.Objectives.All(o => EasyTasks.Contains(o.ActualTask)));
                // The player must not be the target of any quest's objective, so doing a task
                // never acts on the party itself.
                Architect me = w.AllHistoricalArchitects.FirstOrDefault(a => a.IsAlive && a.Location != null && w.HumanoidRaces.Contains(a.Race) && a.IsValidQuestTarget() && !w.AllQuests.Any(q => q.Objectives.Any(o => o.InflictUponEntityX == a)));
                if (q == null || me == null) continue;
                Party party = new Party { Name = "party", Leader = me, originalLeader = me };
                party.Architects.Add(me);
                w.GamePlayerAssociation = new PlayerAssociation { ActiveParty = party };
                w.GamePlayerAssociation.Parties.Add(party);
                return (w, q, me);
            }
        }

        /// <summary>Loads the district where the objective's hook is (or will be placed) and stands the leader by it.</summary>
        private void GoToHook(Objective o, Architect me)
        {
            // An architect hook in the objective's own location is found in their district;
            // otherwise the location's first district is loaded.
            fixture.Game.LoadDistrict(o.Hook is Architect a && a.Location == o.ObjectiveLocation ? a.District : o.ObjectiveLocation.Districts[0]);
            // Clears any pending state switch so the commands that follow run on the current
            // screen.
            Game1.StateToSwitchTo = "";
            if (o.Hook is Architect h) Stand(me, h.Block, h.Room); else Stand(me, ((Object)o.Hook).Block, null);
        }

        /// <summary>
        /// Keeps the rule that an architect is listed by exactly one of their room or their block:
        /// removed from whichever held them, added to the new one.
        /// </summary>
        private static void Stand(Architect me, Block at, Room room)
        {
            (me.Room?.Architects ?? me.Block?.Architects)?.Remove(me);
            (me.Block, me.Room) = (at, room);
            (room?.Architects ?? at.Architects).Add(me);
        }

        /// <summary>Takes up the objective at its hook, in the way it asks.</summary>
        private static bool TakeUp(Objective o, Architect me) => Game1.ExecuteCommand(me, HookCommand[o.RequiredInteraction], new List<Entity> { o.Hook });

        /// <summary>
        /// Does the objective's task: the person is brought here, killed, bound or freed; the
        /// thing to steal is taken, the console switched.
        /// </summary>
        private static void DoTask(Objective o, Architect me)
        {
            // The person is moved beside the player and made loaded, then left dead only for
            // intercept, bound only for capture, and alive and unbound otherwise.
            if (o.InflictUponEntityX is Architect person)
            {
                (person.Room?.Architects ?? person.Block?.Architects)?.Remove(person);
                person.District?.DistrictArchitects.Remove(person);
                Stand(person, me.Block, me.Room);
                Game1.LoadedArchitects.Add(person);
                person.IsAlive = o.ActualTask != "intercept x and kill them";
                person.Bound = o.ActualTask == "capture x";
                return;
            }
            // The thing is first put where the player stands so the command or pickup can reach
            // it.
            var x = (Object)o.InflictUponEntityX;
            Game1.ObjectsHere(me).Add(x);
            if (o.ActualTask == "steal x")
            {
                Game1.ObjectsHere(me).Remove(x);
                me.Inventory.Add(x);
            }
            else
            {
                // The console starts in the opposite state so toggling ends where the task wants:
                // deactivate sets it on, and the toggle turns it off.
                x.ConsoleOn = o.ActualTask == "deactivate x";
                Assert.True(Game1.ExecuteCommand(me, "toggle_console", new List<Entity> { x }));
            }
        }

        private static bool Said(string text) => Game1.Announcements.Any(t => t.Data == text);

        [Fact]
        public void APartyFindsTheHooksFollowsTheObjectivesAndDigsUpTheCrystal()
        {
            var (w, q, me) = WorldWithQuest();
            Party party = w.GamePlayerAssociation.ActiveParty;
            // Objectives are done in their listed order, each found, taken up, done and confirmed
            // before the next.
            foreach (Objective o in q.Objectives)
            {
                GoToHook(o, me);
                Assert.Contains(o.Hook, Game1.LoadedHooks);
                // Seeing the hook is announced on arrival, before anything is done with it.
                Assert.True(Said(o.SightMessage.Data));

                Assert.True(TakeUp(o, me));
                Assert.Contains(o, party.ActiveObjectives);
                Assert.True(Said(o.PointerMessage.Data));
                Assert.Contains(party.Intrigue, t => t.Data == o.PointerIntrigue);

                DoTask(o, me);
                // The cycle is set and the non-player world updated so quest progress is
                // evaluated, then a frame runs.
                w.Cycle = 5;
                Game1.UpdateNonPlayerWorld();
                fixture.Game.RunOneFrame();
                Assert.True(o.MarkedAsComplete);
                // Some objectives end only when the entity that appears is read.
                if (o.RequiredInteractionForLast == "read")
                {
                    Assert.True(Game1.ExecuteCommand(me, "read_object", new List<Entity> { o.AppearingEntity }));
                }
                Assert.True(Said(o.FinalMessage.Data));
                Assert.DoesNotContain(o, party.ActiveObjectives);
            }
            Assert.Contains(party.Intrigue, t => t.Data.StartsWith("You were pointed to a very precise dig site"));

            // After the last objective, the fragment reward is buried at this block; digging there
            // with a metal shovel in the inventory brings it up.
            Block site = q.LocationOfFragmentReward;
            fixture.Game.LoadDistrict(site.District);
            Game1.StateToSwitchTo = "";
            Stand(me, site, null);
            me.Inventory.Add(new Object(me, "shovel", new EntityList<Material> { w.Materials.Values.First(m => m.Type == "metal") }, me));
            Assert.True(Game1.ExecuteCommand(me, "dig", new List<Entity>()));
            Assert.Contains(q.FragmentReward, site.Objects);
        }

        [Fact]
        public void AStepThatFailsLetsGoOfWhatItTookButNotOfWhatTheStepsBeforeTook()
        {
            World w = WorldGenerator.Generate(2);
            // Two hundred quests are built on one world; any that fail while being built are
            // skipped.
            for (int n = 0; n < 200; n++)
            {
                int events = w.HistoricalEvents.Count;
                Quest q = new Quest(w);
                if (q.Failed) continue;
                Assert.All(q.Objectives.Where(o => o.ActualTask is "reactivate x" or "deactivate x"), o => Assert.Same(q, o.InflictUponEntityX.QuestConsoleUsedFor));
                // Only events added while this quest was built count; each mysterious death in
                // them must be one of its objectives' hooks, now dead.
                IEnumerable<Entity> died = w.HistoricalEvents.Skip(events).Where(e => e.EventData.EndsWith("died under mysterious circumstances.")).SelectMany(e => e.Entities);
                Assert.All(died, d => Assert.Contains(q.Objectives, o => o.Hook == d && !((Architect)d).IsAlive));
            }
        }

        [Fact]
        public void AHookIsTakenUpOnlyInTheWayItsObjectiveAsksAndOnlyOnce()
        {
            var (w, q, me) = WorldWithQuest();
            Objective o = q.Objectives[0];
            GoToHook(o, me);
            // Examining a hook that must be read takes nothing up.
            o.RequiredInteraction = "read";
            Game1.ExecuteCommand(me, "examine", new List<Entity> { o.Hook });
            Assert.Empty(w.GamePlayerAssociation.ActiveParty.ActiveObjectives);

            o.RequiredInteraction = "examine";
            Game1.ExecuteCommand(me, "examine", new List<Entity> { o.Hook });
            // Examining twice takes the hook up once: one objective and one intrigue entry.
            Game1.ExecuteCommand(me, "examine", new List<Entity> { o.Hook });
            Assert.Single(w.GamePlayerAssociation.ActiveParty.ActiveObjectives);
            Assert.Single(w.GamePlayerAssociation.ActiveParty.Intrigue);
        }

        [Fact]
        public void AnObsoleteQuestDissolvesOnceAndLeavesThePartysObjectivesAndIntrigue()
        {
            var (w, q, me) = WorldWithQuest();
            Party party = w.GamePlayerAssociation.ActiveParty;
            Objective o = q.Objectives[0];
            GoToHook(o, me);
            Assert.True(TakeUp(o, me));
            // Expunging the task's target makes the quest obsolete at the next world update.
            o.InflictUponEntityX.Expunged = true;

            w.Cycle = 50;
            Game1.UpdateNonPlayerWorld();
            Assert.DoesNotContain(q, w.AllQuests);
            Assert.Empty(party.ActiveObjectives);
            Assert.Empty(party.Intrigue);
            Assert.DoesNotContain(o, o.ObjectiveLocation.Objectives);
            Assert.Contains(Game1.Announcements, t => t.Data.Contains("Quest Terminated: An important piece was expunged from history."));

            // A later update must not announce the same termination again.
            Game1.Announcements.Clear();
            w.Cycle = 100;
            Game1.UpdateNonPlayerWorld();
            Assert.DoesNotContain(Game1.Announcements, t => t.Data.Contains("Quest Terminated"));
            fixture.Game.LoadDistrict(me.District);
            // Reloading the district no longer brings back the dissolved quest's hook.
            Assert.DoesNotContain(o.Hook, Game1.LoadedHooks);
        }

        [Fact]
        public void CompanionHintsShowInPlainStatesUntilGotItAndNotWhenTheCompanionIsOff()
        {
            var (w, q, me) = WorldWithQuest();
            Game1.GameState = "travelmenu";
            // With the companion on, two hints are queued, the quest hint kept as "kind:text".
            Game1.DoCompanionThing = true;
            me.CompanionMessage("wear");
            me.CompanionMessage("quest", "The orb urged you to steal it.");
            fixture.Game.RunOneFrame();
            Assert.True(Game1.OKCompanion.IsActive("travelmenu"));

            Game1.GameState = "exposition";
            fixture.Game.RunOneFrame();
            // The companion button shows in the travel menu but not during exposition.
            Assert.False(Game1.OKCompanion.IsActive("exposition"));

            Game1.GameState = "travelmenu";
            // Each OK dismisses the oldest hint; the second leaves none, so the button hides.
            Game1.ButtonActions[Game1.OKCompanion]();
            Assert.Equal(new[] { "quest:The orb urged you to steal it." }, Game1.CompanionMessages);
            Game1.ButtonActions[Game1.OKCompanion]();
            fixture.Game.RunOneFrame();
            Assert.False(Game1.OKCompanion.IsActive("travelmenu"));

            Game1.DoCompanionThing = false;
            // With the companion off, new hints are not queued.
            me.CompanionMessage("reading");
            fixture.Game.RunOneFrame();
            Assert.Empty(Game1.CompanionMessages);
            Assert.False(Game1.OKCompanion.IsActive("travelmenu"));
        }
    }
}
