using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// One chance in this many that an architect outside the party speaks to a party member
        /// beside it on its turn.
        /// </summary>
        private const int AddressChance = 200;

        /// <summary>
        /// How many regions away a settlement may lie for an architect to know the way there.
        /// </summary>
        private const int KnownRadius = 10;

        /// <summary>
        /// The manners of answering a message, in the order of the reply screen, with their labels.
        /// </summary>
        private static readonly (string manner, string label)[] Manners = { ("truthful", "Truthful"), ("directrefusal", "Direct refusal"), ("ignorant", "Ignorant"), ("derailing", "Derailing"), ("flattering", "Flattering"), ("none", "Say nothing") };

        /// <summary>
        /// Each manner of the reply screen with its rectangle and key.
        /// </summary>
        private static Dictionary<string, (Rectangle, Keys)> ResponseOptions = new();

        private static readonly Rectangle MessagePanel = new Rectangle(700, 620, 1160, 680);

        /// <summary>
        /// The reply screen, where the player answers a message put to a party member.
        /// </summary>
        partial void RegisterConversation()
        {
            Rectangle Row(int i) => new Rectangle(MessagePanel.X + 40, MessagePanel.Y + 180 + i * 64, MessagePanel.Width - 80, 56);
            (Truthful, DirectRefusal, Ignorant, Derailing, Flattering, None) = (Row(0), Row(1), Row(2), Row(3), Row(4), Row(5));
            Rectangle[] rows = { Truthful, DirectRefusal, Ignorant, Derailing, Flattering, None };
            for (int i = 0; i < rows.Length; i++)
            {
                AddResponseOption(Manners[i].manner, rows[i], Keys.D1 + i, ResponseOptions);
            }
            StateUpdates["messagereply"] = UpdateMessageReply;
            StateDraws["messagereply"] = DrawMessageReply;
        }

        /// <summary>
        /// The sender puts a message to the receiver and says its words. The answer the receiver
        /// could give in each manner is made ready (a truthful answer it cannot give is an
        /// ignorant one), and the message is kept among this load's messages.
        /// </summary>
        internal static Message PutMessage(Architect sender, Architect receiver, string id, EntityList<Entity> subjects)
        {
            Message m = new Message { Sender = sender, Reciever = receiver, MessageID = id, Subjects = subjects };
            bool request = categoryActions["requests"].Contains(id.Replace('_', ' '));
            m.Words = id == "tell_story_about" ? $"Here is a story about {SpokenName(subjects[0])}: {Told(StoryOf(subjects[0]))}"
                : subjects.Aggregate(RecognizedMessages[id].Item1[0], (words, s) => new Regex("~").Replace(words, SpokenName(s), 1));
            m.Replies["ignorant"] = request ? "I don't understand what you mean." : "I don't know.";
            m.Replies["truthful"] = TruthfulAnswer(m) ?? m.Replies["ignorant"];
            m.Replies["directrefusal"] = request ? "No, I will not." : categoryActions["information"].Contains(id.Replace('_', ' ')) ? "I would rather not say." : "Leave me be.";
            m.Replies["derailing"] = "Never mind that. Have you seen how strange the sky has been lately?";
            m.Replies["flattering"] = id switch
            {
                "ask_to_join" => "If it means you will walk with us, then yes.",
                "ask_them_join" => "If it means I spend my days at your side, then yes!",
                "demand_item" => $"Fine, only for you: take the {SpokenName(subjects[0])}.",
                _ => "What a fine thing for someone as wise as you to say.",
            };
            m.Replies["none"] = "";
            MessagesThisLoad.Add(m);
            Speak(sender, m.Words, m);
            return m;
        }

        /// <summary>
        /// The receiver answers in the manner given; MessageWorldEdit applies what the answer
        /// means (only a truthful answer tells of places and people).
        /// </summary>
        internal static void AnswerMessage(Message m, string manner)
        {
            m.Reply = m.Replies[manner];
            Speak(m.Reciever, m.Reply, m);
            bool truthful = manner == "truthful";
            MessageWorldEdit(m.Sender, m.Reciever, m.MessageID, m.Subjects, m.Reply, truthful ? m.RevealLocations : new EntityList<Location>(), truthful ? m.RevealArchitects : new EntityList<Architect>());
        }

        /// <summary>
        /// How an architect outside the party answers: not at all while it cannot; an insult is
        /// always taken to heart; it grants a request only when it thinks well enough of the
        /// sender (it joins only one whose name it knows and when it leads no group of its own,
        /// and hands over an item only to one it surrendered to or thinks the world of, with
        /// flattery then), and answers nothing else to one it dislikes, unless a spell binds it to
        /// tell that one the truth.
        /// </summary>
        internal static string ChooseManner(Message m)
        {
            Architect me = m.Reciever;
            int opinion = me.GetOpinion(m.Sender);
            if (!me.IsAlive || me.UnconsciousCycles > 0)
            {
                return "none";
            }
            bool willing = m.MessageID switch
            {
                "insult" => true,
                "ask_them_join" => opinion >= 0 && me.KnownArchitects.Contains(m.Sender) && me.Group?.Leader != me,
                "demand_item" => opinion >= 50 || me.ArchitectsWhoISurrenderedTo.Contains(m.Sender),
                _ => opinion >= 0 || me.TruthfulTo.Contains(m.Sender),
            };
            return !willing ? "directrefusal" : opinion >= 50 && new[] { "ask_to_join", "ask_them_join", "demand_item" }.Contains(m.MessageID) ? "flattering" : "truthful";
        }

        /// <summary>
        /// The receiver's answer in earnest, from who it is and what it knows: its place, its
        /// opinions, the architects it knows, the settlements within KnownRadius of it and the
        /// world's history. The answers that agree begin with the phrases MessageWorldEdit looks
        /// for. Null when it knows nothing of what is asked.
        /// </summary>
        private static string TruthfulAnswer(Message m)
        {
            Architect me = m.Reciever, asker = m.Sender;
            Entity topic = m.Subjects.FirstOrDefault();
            bool known = me.KnownArchitects.Contains(asker);
            Event local = GameWorld.HistoricalEvents.FirstOrDefault(e => e.Region != null && e.Region == me.Location?.Region);
            List<Event> tales = GameWorld.HistoricalEvents.Where(e => e.Significant).ToList();
            Party party = GameWorld.GamePlayerAssociation.ActiveParty;
            return m.MessageID switch
            {
                "greet" => known ? $"Hello, {asker.Name}." : "Hello, stranger.",
                "farewell" => known ? $"Farewell, {asker.Name}." : "Safe travels.",
                "apologize" => me.GetOpinion(asker) < 0 ? "I accept your apology." : "There is nothing to forgive.",
                "compliment" => "Thank you, that is kind of you.",
                "thank" => "You are welcome.",
                "insult" => "How could you say that?",
                "tell_story_about" => "What a tale!",
                "inform_quest" => "I will keep an eye out.",
                "offer_assistance" => "Thank you, but I can manage.",
                "ask_name" => $"My name is {me.Name}.",
                "ask_profession" => $"I am a {me.Profession}.",
                "ask_health" => me.Energy >= 80 ? "I am well." : me.Energy >= 40 ? "I have been better." : "I am badly hurt.",
                "ask_location" => $"This is {me.District.Name}, in {me.Location.Name}.",
                "ask_current_structure" => me.Structure != null ? $"This is {SpokenName(me.Structure)}." : $"We are out in {me.Block.GetTextDescription()} of {me.District.Name}.",
                "ask_ruler" => me.Location.Government != null ? $"{me.Location.Name} answers to {me.Location.Government.Name}." : $"No one rules {me.Location.Name}.",
                "ask_interests" => (me.CurrentStudyTopic ?? me.CurrentContemplationTopic) is string thought ? $"Lately I have been thinking about {thought}." : $"My work as a {me.Profession} keeps me busy.",
                "ask_traveling" => me.Group?.TradeRoute.Count > 1 ? $"I trade with {me.Group.Name}'s group between {FormatAndList(me.Group.TradeRoute.Select(l => l.Name).ToList())}."
                    : me.Target.Item1 != null && me.Target.Item1 != me.Location ? $"I am on my way to {me.Target.Item1.Name}." : $"I am staying in {me.District.Name}.",
                "ask_advice" => asker.Energy < 50 ? "Rest and tend your wounds before you go on."
                    : !new[] { asker.MainHeldObject, asker.OffHeldObject }.Any(o => o != null && o.IsWeapon) ? "Carry a weapon; the roads are not safe." : $"Keep your eyes open in {me.Location.Name}.",
                "ask_opinion" => topic is not Architect other ? null
                    : other == me ? "I am at peace with myself."
                    : $"{(me.GetOpinion(other) <= HostileOpinion ? "I can't stand" : me.GetOpinion(other) < 0 ? "I do not care much for" : me.GetOpinion(other) == 0 ? "I have no opinion of" : "I think well of")} {(other == asker ? "you" : other.Name)}.",
                "ask_family" => Kin(m),
                "ask_news" => GameWorld.HistoricalEvents.Count > 0 ? $"Have you heard? {Told(GameWorld.HistoricalEvents.Last())}" : "No news that I know of.",
                "ask_history" => local != null ? $"Long ago, {Told(local)}" : "Nothing of note has happened here that I know of.",
                "ask_story" => tales.Count > 0 ? $"There is an old tale: {Told(tales[r.Next(tales.Count)])}" : "I know no stories.",
                "ask_generic_directions" => Surroundings(m),
                "ask_directions" or "ask_about_something" => About(m, topic),
                "ask_to_join" => $"Yes, Welcome to {(party.Architects.Contains(me) ? party.Name : me.Group != null ? me.Group.Name + "'s group" : "my company")}.",
                "ask_them_join" => "I would be honored to join you.",
                "demand_item" => $"Okay! I'll hand over the {SpokenName(topic)}.",
                _ => null,
            };
        }

        /// <summary>
        /// What the receiver knows of a subject: an architect near it or known to it (who is then
        /// known to the sender too), where a structure of its district or a place within
        /// KnownRadius lies (a place is marked on the map of a party member who asks), or else
        /// the latest event of history that names the subject.
        /// </summary>
        private static string About(Message m, Entity topic)
        {
            Architect me = m.Reciever;
            Location place = topic switch { Location l => l, District d => d.Location, Structure s => s.Block?.District?.Location, _ => null };
            if (topic is Architect other && (other == me || me.KnownArchitects.Contains(other) || (other.Block == me.Block && other.Room == me.Room)))
            {
                m.RevealArchitects.Add(other);
                return other == me ? "That is me." : $"{other.Name} is a {other.Race.Name} {other.Profession}{(other.Location != null ? " of " + other.Location.Name : "")}.";
            }
            if (topic is Structure structure && structure.Block?.District == me.District)
            {
                int from = me.District.DistrictMap.IndexOf(me.Block), to = me.District.DistrictMap.IndexOf(structure.Block);
                return from == to ? $"{SpokenName(structure)} is right here." : $"{SpokenName(structure)} is to the {Way(to % 7 - from % 7, to / 7 - from / 7)}.";
            }
            if (topic is District district && place == me.Location)
            {
                return district == me.District ? $"We are in {district.Name}." : $"{district.Name} is another district of {me.Location.Name}.";
            }
            if (place == me.Location && place != null)
            {
                return $"We are in {place.Name}.";
            }
            if (place?.Region != null && me.Location?.Region != null && Distance(me.Location, place) <= KnownRadius)
            {
                m.RevealLocations.Add(place);
                return WayTo(me.Location, place) + MapUpdated(m);
            }
            Event story = StoryOf(topic);
            return story != null ? $"I heard that {Told(story)}" : null;
        }

        /// <summary>
        /// The three settlements nearest the receiver within KnownRadius, and which way each lies.
        /// </summary>
        private static string Surroundings(Message m)
        {
            Location here = m.Reciever.Location;
            List<Location> near = GameWorld.AllLocations.Where(l => l != here && l.Region != null && here?.Region != null && Distance(here, l) <= KnownRadius).OrderBy(l => Distance(here, l)).Take(3).ToList();
            m.RevealLocations.AddRange(near);
            return near.Count == 0 ? null : string.Join(" ", near.Select(l => WayTo(here, l))) + MapUpdated(m);
        }

        /// <summary>
        /// The receiver's kin: up to three architects of history who share its last name, who
        /// then become known to the sender.
        /// </summary>
        private static string Kin(Message m)
        {
            string family = m.Reciever.Name?.Split(' ').Last();
            List<Architect> kin = GameWorld.AllHistoricalArchitects.Where(a => a != m.Reciever && a.Name != null && a.Name.Contains(' ') && a.Name.Split(' ').Last() == family).Take(3).ToList();
            m.RevealArchitects.AddRange(kin);
            return kin.Count == 0 ? "I have no family to speak of." : $"My kin: {FormatAndList(kin.Select(a => a.Name).ToList())}.";
        }

        private static int Distance(Location from, Location to)
        {
            return Math.Max(Math.Abs(to.Region.X - from.Region.X), Math.Abs(to.Region.Z - from.Region.Z));
        }

        private static string WayTo(Location from, Location to)
        {
            return $"{to.Name} lies {Distance(from, to)} regions to the {Way(to.Region.X - from.Region.X, to.Region.Z - from.Region.Z)}.";
        }

        /// <summary>
        /// The compass name of a step (dx east, dz south).
        /// </summary>
        private static string Way(int dx, int dz)
        {
            return ConvertShortDirectionToName((dz < 0 ? "N" : dz > 0 ? "S" : "") + (dx > 0 ? "E" : dx < 0 ? "W" : ""));
        }

        /// <summary>
        /// The suffix that has MessageWorldEdit mark the places told of on the map, when a party
        /// member asked.
        /// </summary>
        private static string MapUpdated(Message m)
        {
            return GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(m.Sender) ? " [Map Updated]" : "";
        }

        /// <summary>
        /// The latest event of history that names the entity, or null.
        /// </summary>
        internal static Event StoryOf(Entity e)
        {
            return GameWorld.HistoricalEvents.LastOrDefault(ev => ev.Entities != null && ev.Entities.Contains(e));
        }

        /// <summary>
        /// An event as told, without its (season/year) stamp.
        /// </summary>
        private static string Told(Event ev)
        {
            return Regex.Replace(ev.EventData, @"^\(\d+/\d+\)\s*", "");
        }

        /// <summary>
        /// An entity as spoken of: its name, else what it is called; an objective is its task
        /// with the entities it names.
        /// </summary>
        internal static string SpokenName(Entity e)
        {
            return e switch
            {
                null => "something",
                Objective o => Regex.Replace(o.ActualTask, @"\b[xy]\b", x => SpokenName(x.Value == "x" ? o.InflictUponEntityX : o.InflictUponEntityY)),
                _ => !string.IsNullOrWhiteSpace(e.Name) ? e.Name : e.ReferredToNames.FirstOrDefault() ?? "that",
            };
        }

        /// <summary>
        /// What an architect carries, wears and holds.
        /// </summary>
        internal static List<Entity> Belongings(Architect a)
        {
            return a.Inventory.Concat(a.Clothing).Concat(new[] { a.MainHeldObject, a.OffHeldObject }.Where(o => o != null)).Cast<Entity>().ToList();
        }

        /// <summary>
        /// The architect says the words (or says nothing) where the party can hear it.
        /// </summary>
        private static void Speak(Architect a, string words, Message m)
        {
            SFX.Add(TalkSounds[r.Next(TalkSounds.Count)]);
            List<Entity> named = new List<Entity> { m.Sender, m.Reciever }.Concat(m.Subjects).Concat(m.RevealLocations).Concat(m.RevealArchitects).ToList();
            a.AnnounceToParty(words == "" ? $"{Capitalize(a.ReferredToNames[0])} says nothing." : $"{Capitalize(a.ReferredToNames[0])}: \"{words}\"", Color.LightGreen, named);
        }

        /// <summary>
        /// On its turn an architect outside the party may speak to a party member beside it, once
        /// a load to each and not to an enemy: one who dislikes them insults them or demands
        /// something they carry, a stranger asks their name, and others greet them, ask to join
        /// the party (when in no group) or ask one of the questions that need no topic. The player
        /// answers on the reply screen. Returns whether it spoke; the turn loop calls it for an
        /// architect that has not acted otherwise.
        /// </summary>
        public static bool TryAddressParty(Architect a)
        {
            Party party = GameWorld.GamePlayerAssociation.ActiveParty;
            Architect p = party.Architects.FirstOrDefault(x => x.IsAlive && x.Block == a.Block && x.Room == a.Room);
            if (p == null || party.Architects.Contains(a) || !a.IsAlive || a.UnconsciousCycles > 0 || a.GetOpinion(p) <= HostileOpinion || MessagesThisLoad.Any(m => m.Sender == a && m.Reciever == p) || r.Next(AddressChance) != 0)
            {
                return false;
            }
            List<Entity> belongings = Belongings(p);
            List<string> says = a.GetOpinion(p) < 0 ? new List<string> { "insult" }.Concat(belongings.Count > 0 ? new[] { "demand_item" } : new string[0]).ToList()
                : !a.KnownArchitects.Contains(p) ? new List<string> { "ask_name" }
                : RecognizedMessages.Where(kv => kv.Value.Item2.Count == 1 && kv.Key != "ask_name" && categoryActions["information"].Contains(kv.Key.Replace('_', ' '))).Select(kv => kv.Key).Append("greet").Concat(a.Group == null ? new[] { "ask_to_join" } : new string[0]).ToList();
            string id = says[r.Next(says.Count)];
            PutMessage(a, p, id, id == "demand_item" ? new EntityList<Entity> { belongings[r.Next(belongings.Count)] } : new EntityList<Entity>());
            a.CooldownCycles += 10;
            MostRecentPartyTurnArchitect = p;
            GameState = "messagereply";
            return true;
        }

        /// <summary>
        /// The answer clicked or keyed is given to the waiting message, as of the sender's turn
        /// (the turn has passed on meanwhile); play then goes on with the others' turns.
        /// </summary>
        private void UpdateMessageReply()
        {
            Message m = MessagesThisLoad.LastOrDefault(x => x.Reply == null);
            string chosen = ResponseOptions.FirstOrDefault(o => (Clicked() && o.Value.Item1.Contains(ScaledMouse)) || KeysNewlyPressed.Contains(o.Value.Item2)).Key;
            if (m != null && chosen == null)
            {
                return;
            }
            if (m != null)
            {
                AnswerMessage(m, chosen);
            }
            GameState = "otherturn";
        }

        /// <summary>
        /// The play screen under the message: who says what to whom, and each manner of answer
        /// with its key and words; the hovered answer is shown whole.
        /// </summary>
        private void DrawMessageReply()
        {
            if (StateDraws.TryGetValue("otherturn", out Action play))
            {
                play();
            }
            Message m = MessagesThisLoad.LastOrDefault(x => x.Reply == null);
            if (m == null)
            {
                return;
            }
            _spriteBatch.Draw(MessageGUIT, MessagePanel, Color.DarkSlateGray);
            DrawWrapped($"{Capitalize(m.Sender.ReferredToNames[0])} says to {m.Reciever.ReferredToNames[0]}: \"{m.Words}\"", MessagePanel.X + 40, MessagePanel.Y + 40, MessagePanel.Width - 80, Color.White);
            DrawCenteredTextAtPosition(_spriteBatch, $"How does {m.Reciever.ReferredToNames[0]} answer?", MessagePanel.Center.X, MessagePanel.Y + 150, BabyShibafont, Color.LightGray);
            string hovered = null;
            for (int i = 0; i < Manners.Length; i++)
            {
                Rectangle rect = ResponseOptions[Manners[i].manner].Item1;
                string reply = m.Replies[Manners[i].manner];
                hovered = rect.Contains(ScaledMouse) ? reply : hovered;
                string shown = reply == "" ? "(nothing)" : reply.Length > 60 ? $"\"{reply.Substring(0, 57)}...\"" : $"\"{reply}\"";
                _spriteBatch.DrawString(BabyShibafont, $"[{i + 1}] {Manners[i].label}: {shown}", new Vector2(rect.X + 10, rect.Y + 14), rect.Contains(ScaledMouse) ? Color.Gold : Color.White);
            }
            if (!string.IsNullOrEmpty(hovered))
            {
                DrawWrapped(hovered, MessagePanel.X + 40, MessagePanel.Y + 580, MessagePanel.Width - 80, Color.Gold);
            }
        }
    }
}
