/*
 * Registers the conversation, information and request commands and carries out the message they
 * put. Most commands go through AddMessage, which binds the command to Say and records the spoken
 * words, subject kinds and prompts under the same id in Game1.RecognizedMessages. Say checks that
 * the first subject is within reach and rules out impossible requests. It then puts the message
 * with the remaining subjects as its topic, applies the answer in the chosen manner, and adds a
 * cooldown. Trading and recalling information use Add directly and are not recorded as messages.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    public static partial class CommandProcessor
    {
        /// <summary>
        /// The conversation, information and requests actions of categoryActions (the challenges
        /// and surrenders are combat's, "examine" is the objects'): each message is put to the
        /// architect named first, who answers at once. Game1.RecognizedMessages keeps, for each
        /// message, what is said when it is put ("~" for the names of the other subjects).
        /// </summary>
        static partial void RegisterConversation()
        {
            // One list instance is shared by every single-architect message, and AddMessage stores
            // that same reference in each RecognizedMessages entry, so changing it would change
            // all of them.
            List<string> one = new() { "architect" };
            AddMessage("apologize", new() { "apologize to ~", "apologize to /p", "say sorry to ~" }, one, new() { "To whom do you apologize?" }, "I am sorry.");
            AddMessage("ask_name", new() { "ask ~ name", "ask ~ /p name", "ask ~ for /p name", "ask name of ~", "ask name ~" }, one, new() { "Whose name do you ask?" }, "What is your name?");
            AddMessage("compliment", new() { "compliment ~", "compliment /p" }, one, new() { "Whom do you compliment?" }, "You have a good heart.");
            AddMessage("farewell", new() { "farewell ~", "say farewell to ~", "say goodbye to ~", "bid ~ farewell" }, one, new() { "To whom do you say farewell?" }, "Farewell.");
            AddMessage("greet", new() { "greet ~", "greet /p", "say hello to ~", "hello ~" }, one, new() { "Whom do you greet?" }, "Hello!");
            // Only one subject is asked for, yet the words contain "~": Say appends the party's
            // active objective to the topic to fill it.
            AddMessage("inform_quest", new() { "inform ~ of the quest", "tell ~ about the quest", "inform ~ quest", "inform quest ~" }, one, new() { "Whom do you tell of your quest?" }, "I am on a quest to ~.");
            AddMessage("insult", new() { "insult ~", "insult /p" }, one, new() { "Whom do you insult?" }, "You are a fool!");
            // Prompts match subject kinds by index; Say treats the first subject as the listener
            // and the second as the topic.
            AddMessage("tell_story_about", new() { "tell ~ a story about ~", "tell ~ story about ~", "tell /p a story about ~" }, new() { "architect", "entity" }, new() { "To whom do you tell the story?", "What is the story about?" }, "Here is a story about ~.");
            AddMessage("thank", new() { "thank ~", "thank /p" }, one, new() { "Whom do you thank?" }, "Thank you.");

            AddMessage("ask_about_something", new() { "ask ~ about ~", "ask /p about ~" }, new() { "architect", "entity" }, new() { "Whom do you ask?", "What do you ask about?" }, "What do you know about ~?");
            AddMessage("ask_advice", new() { "ask ~ for advice", "ask /p for advice", "ask advice ~" }, one, new() { "Whom do you ask for advice?" }, "Have you any advice for me?");
            AddMessage("ask_traveling", new() { "ask ~ where /p is traveling", "ask ~ where /p is going", "ask traveling ~" }, one, new() { "Whom do you ask?" }, "Where are you headed?");
            AddMessage("ask_current_structure", new() { "ask ~ what this place is", "ask ~ about this structure", "ask current structure ~" }, one, new() { "Whom do you ask?" }, "What is this place?");
            // Only the first subject is the listener; the place becomes the topic that fills "~"
            // in "Which way is ~?".
            AddMessage("ask_directions", new() { "ask ~ for directions to ~", "ask ~ directions to ~", "ask ~ the way to ~", "ask ~ where ~ is" }, new() { "architect", "place" }, new() { "Whom do you ask for directions?", "Where do you want to go?" }, "Which way is ~?");
            AddMessage("ask_family", new() { "ask ~ about /p family", "ask ~ family", "ask family ~" }, one, new() { "Whom do you ask?" }, "Tell me of your family.");
            AddMessage("ask_generic_directions", new() { "ask ~ for directions", "ask ~ what lies around", "ask generic directions ~" }, one, new() { "Whom do you ask for directions?" }, "What lies around here?");
            AddMessage("ask_health", new() { "ask ~ how /p is", "ask ~ how /p feels", "ask ~ about /p health", "ask health ~" }, one, new() { "Whom do you ask?" }, "How are you feeling?");
            AddMessage("ask_history", new() { "ask ~ about the history", "ask ~ about history", "ask history ~" }, one, new() { "Whom do you ask?" }, "What is the history of this place?");
            AddMessage("ask_interests", new() { "ask ~ about /p interests", "ask ~ interests", "ask interests ~" }, one, new() { "Whom do you ask?" }, "What interests you?");
            AddMessage("ask_location", new() { "ask ~ where we are", "ask ~ about this location", "ask location ~" }, one, new() { "Whom do you ask?" }, "Where are we?");
            AddMessage("ask_news", new() { "ask ~ for news", "ask ~ for the news", "ask news ~" }, one, new() { "Whom do you ask for news?" }, "Any news?");
            // Both subjects are architects: the first is asked, and the second is the one the
            // opinion is about.
            AddMessage("ask_opinion", new() { "ask ~ what /p thinks of ~", "ask ~ opinion of ~", "ask ~ /p opinion of ~" }, new() { "architect", "architect" }, new() { "Whom do you ask?", "Of whom do you ask their opinion?" }, "What do you think of ~?");
            AddMessage("ask_profession", new() { "ask ~ about /p profession", "ask ~ what /p does", "ask profession ~" }, one, new() { "Whom do you ask?" }, "What do you do?");
            AddMessage("ask_ruler", new() { "ask ~ who rules here", "ask ~ about the ruler", "ask ruler ~" }, one, new() { "Whom do you ask?" }, "Who rules here?");
            AddMessage("ask_story", new() { "ask ~ for a story", "ask ~ to tell a story", "ask story ~" }, one, new() { "Whom do you ask for a story?" }, "Tell me a story.");
            // Registered with Add rather than AddMessage, so no RecognizedMessages entry exists
            // for it; the handler returns false whether or not the trade screen opens.
            Add("ask_trade", new() { "ask trade ~", "ask ~ to trade", "trade with ~" }, one, new() { "With whom do you trade?" }, (e, s, u) =>
            {
                if (IsWithinReach(e, s[0], out Architect other))
                {
                    Game1.OpenTrade(other);
                }
                return false;
            });
            // Takes no subjects and gives no prompts, so both lists are empty.
            Add("recall_information", new() { "recall information", "recall", "what do i know" }, new(), new(), RecallInformation);

            // This id and ask_them_join both end in "join", which makes Say refuse when the
            // listener is already in the party.
            AddMessage("ask_to_join", new() { "ask to join ~", "ask to join /p", "ask ~ if i may join" }, one, new() { "Whose company do you ask to join?" }, "May I join you?");
            AddMessage("ask_them_join", new() { "ask ~ to join", "ask /p to join", "ask ~ to join me", "ask ~ to join the party", "ask them join ~" }, one, new() { "Whom do you ask to join your party?" }, "Will you join me?");
            // Say refuses unless the named item is among the listener's belongings.
            AddMessage("demand_item", new() { "demand ~ give ~", "demand ~ hand over ~", "demand /p give ~" }, new() { "architect", "theiritem" }, new() { "Whom do you make the demand of?", "What do you demand?" }, "Give me your ~.");
            AddMessage("offer_assistance", new() { "offer assistance to ~", "offer ~ assistance", "offer to help ~", "offer help to ~" }, one, new() { "To whom do you offer assistance?" }, "Can I help you with anything?");
        }

        /// <summary>
        /// Registers a message: the command that puts it and what is said when it is put.
        /// </summary>
        private static void AddMessage(string id, List<string> phrases, List<string> subjectKinds, List<string> prompts, string words)
        {
            // The lambda captures id so that Say knows which message is meant; the raw user input
            // is ignored.
            Add(id, phrases, subjectKinds, prompts, (e, s, u) => Say(e, s, id));
            // Assignment through the indexer means registering an id twice overwrites the earlier
            // entry instead of throwing.
            Game1.RecognizedMessages[id] = (new List<string> { words }, subjectKinds, prompts);
        }

        /// <summary>
        /// Puts the message to the architect named first (here, alive and not the speaker), about
        /// the other subjects; it answers in the manner its opinion and knowledge give, and the
        /// answer's effects are applied (Game1.AnswerMessage).
        /// </summary>
        private static bool Say(Architect executor, List<Entity> subjects, string id)
        {
            // Failing the reach check returns false before any cooldown is added or any message is
            // put.
            if (!IsWithinReach(executor, subjects[0], out Architect other))
            {
                return false;
            }
            Party party = Game1.GameWorld.GamePlayerAssociation.ActiveParty;
            // The topic is every subject after the listener; for single-architect messages it is
            // empty. topic[0] below is read only for demand_item and tell_story_about, which both
            // have a second subject.
            EntityList<Entity> topic = new EntityList<Entity>(subjects.Skip(1));
            // Null when the party has no objective flagged active.
            Objective quest = party.ActiveObjectives.FirstOrDefault(o => o.IsActiveObjective);
            // The first matching condition wins. For example, ask_them_join aimed at a party
            // member yields the listener's first referred name, capitalised, followed by " is
            // already in your party."
            string problem = id.EndsWith("join") && party.Architects.Contains(other) ? $"{Game1.Capitalize(other.ReferredToNames[0])} is already in your party."
                : id == "demand_item" && !Game1.Belongings(other).Contains(topic[0]) ? $"{Game1.Capitalize(other.ReferredToNames[0])} does not have that."
                : id == "tell_story_about" && Game1.StoryOf(topic[0]) == null ? $"You know no story about {Game1.SpokenName(topic[0])}."
                : id == "inform_quest" && quest == null ? "Your party is on no quest."
                : null;
            if (problem != null)
            {
                // The refusal is shown in yellow, and the method returns false, so no message is
                // put and no cooldown is added.
                Game1.MakeObservation(problem, Color.Yellow, new EntityList<Entity>());
                return false;
            }
            if (quest != null && id == "inform_quest")
            {
                topic.Add(quest);
            }
            // The message is created first, because ChooseManner decides the listener's manner
            // from it before AnswerMessage applies the effects.
            Message m = Game1.PutMessage(executor, other, id, topic);
            Game1.AnswerMessage(m, Game1.ChooseManner(m));
            // The cooldown scales with Speed: Speed 1.5 gives 15 cycles. Math.Round defaults to
            // banker's rounding, so Speed 0.25 gives 2.5, which rounds to 2.
            executor.CooldownCycles += (int)Math.Round(10 * executor.Speed);
            if (id == "ask_name")
            {
                // Tutorial progress is tied to two messages only: asking a name here, and asking
                // about something below.
                Game1.ProgressTutorial(23);
            }
            if (id == "ask_about_something")
            {
                Game1.ProgressTutorial(25);
            }
            // True only when a message was actually put and answered.
            return true;
        }

        /// <summary>
        /// The architects the executor knows by name, and the places its party's map marks.
        /// </summary>
        private static bool RecallInformation(Architect executor, List<Entity> subjects, string userInput)
        {
            // Reports the name of each architect the executor knows.
            List<string> people = executor.KnownArchitects.Select(a => a.Name).ToList();
            // Marked regions that have no Location are skipped; the places of the rest are
            // collected.
            List<Location> places = Game1.GameWorld.GamePlayerAssociation.ActiveParty.CurrentlyMarkedRegions.Where(r => r.Location != null).Select(r => r.Location).ToList();
            // This line is always shown, even when no one is known, and it carries the known
            // architects as its entities.
            Game1.MakeObservation(people.Count == 0 ? "You know no one by name yet." : $"You know {Game1.FormatAndList(people)}.", Color.LightBlue, new List<Entity>(executor.KnownArchitects));
            // The map line appears only when at least one marked place exists.
            if (places.Count > 0)
            {
                Game1.MakeObservation($"Your map marks {Game1.FormatAndList(places.Select(l => l.Name).ToList())}.", Color.LightBlue, new List<Entity>(places));
            }
            // Always succeeds, and adds no cooldown here.
            return true;
        }
    }
}
