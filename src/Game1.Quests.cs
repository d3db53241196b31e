using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// What the companion says for each hint key that Architect.CompanionMessage queues; the
        /// ":extra" of a queued hint is said after it.
        /// </summary>
        public static readonly Dictionary<string, string> CompanionHints = new()
        {
            { "abilities", "New abilities burn within you! You'll find them under the abilities tab." },
            { "alldeath", "Every flame in your party has gone out... but a cycle can always begin again." },
            { "consume", "That can be consumed! Eat or drink it (consume, in the objects tab) to win back energy, or bandage a wound." },
            { "imbuements", "That's imbued! Imbuements lend their powers to whoever uses them. Manage Imbuements shows what yours can do." },
            { "invocationcrystal", "An invocation crystal! Invoke it and it shatters, granting you its gift." },
            { "leavedistrictonmapupdate", "Your map was updated! Leave the district, and the marked place will blink on the world map." },
            { "materials", "Metal! A thing is only as tough as what it's made of, and metal is among the toughest." },
            { "reading", "There's something to read here! Try read object, in the objects tab." },
            { "wear", "You can wear that! Put it on with wear item, in the objects tab." },
            { "quest", "Ooh, a quest! See where it leads; what you learn is kept as intrigue on the world map." },
        };

        /// <summary>
        /// The command by which the party takes up a hook, for each RequiredInteraction of an
        /// objective, and by which it reaches a final pointer that has to be read.
        /// </summary>
        private static readonly Dictionary<string, string> HookCommands = new() { { "examine", "examine" }, { "read", "read_object" }, { "offerassistance", "offer_assistance" } };

        /// <summary>
        /// The companion's bubble, above the cute guy in the bottom right corner.
        /// </summary>
        private static readonly Rectangle CompanionBubble = new Rectangle(1640, 1070, 820, 220);

        /// <summary>
        /// Where the party's intrigue is listed on the travel map, and how many entries are.
        /// </summary>
        private const int IntrigueLeft = 900, IntrigueTop = 100, IntrigueShown = 9;

        /// <summary>
        /// Whether a companion hint is shown: the companion is on, a hint waits and the state is
        /// not one of CompanionVoidGameStates.
        /// </summary>
        private static bool CompanionShown => DoCompanionThing && CompanionMessages.Count > 0 && !CompanionVoidGameStates.Contains(GameState);

        /// <summary>
        /// The companion's hints, shown in every state but the void ones until Got It, and the
        /// final pointers the party reaches by picking them up.
        /// </summary>
        partial void RegisterQuests()
        {
            OKCompanion.InvisibleLock = true;
            ButtonActions[OKCompanion] = () => CompanionMessages.RemoveAt(0);
            EveryFrameUpdates.Add(() =>
            {
                OKCompanion.InvisibleLock = !CompanionShown;
                Party party = GameWorld?.GamePlayerAssociation?.ActiveParty;
                Entity carried = party == null ? null : LoadedFinalPointers.FirstOrDefault(e => e.HookedObjective?.RequiredInteractionForLast == "pickup" && party.Architects.Any(a => CarriedObjects(a).Contains(e)));
                if (carried != null)
                {
                    ReachFinalPointer(carried);
                }
            });
            OverlayDraws.Add(DrawCompanion);
        }

        /// <summary>
        /// When a district loads, the hooks of the current objectives at its location come into
        /// the world: a hook object not yet placed lies on the district's centre block (where
        /// Quest.Dissolve also puts hooks back), and a hook architect who lives elsewhere, or
        /// nowhere as the shades and constructs a quest makes, moves into the district. The party
        /// sights the hooks here that it has not taken up, and the final pointers of its completed
        /// objectives are loaded.
        /// </summary>
        public static void PlaceHooks(District district)
        {
            Party party = TravelParty;
            foreach (Objective o in district.Location.Objectives.Where(o => o.IsActiveObjective))
            {
                if (o.Hook is Architect a && a.Location != district.Location)
                {
                    a.District?.DistrictArchitects.Remove(a);
                    (a.Location, a.District, a.Block, a.Room) = (district.Location, district, null, null);
                    district.DistrictArchitects.Add(a);
                }
                else if (o.Hook is Object h && h.Block == null && h.Room == null)
                {
                    h.Block = district.DistrictMap[24];
                    h.Block.Objects.Add(h);
                }
                bool here = o.Hook is Architect b ? b.District == district : (o.Hook as Object).Block?.District == district;
                if (here && !party.ActiveObjectives.Contains(o))
                {
                    MakeObservation(o.SightMessage.Data, o.SightMessage.Color, o.SightMessage.Entities);
                }
            }
            LoadedFinalPointers = party.ActiveObjectives.Where(o => o.MarkedAsComplete).Select(o => o.AppearingEntity).ToList();
        }

        /// <summary>
        /// After a command is carried out: a hook it was done to in the way its objective requires
        /// is taken up by the party (the objective joins its active objectives, its pointer message
        /// is told and its intrigue kept), and a final pointer that has to be read and was read is
        /// reached.
        /// </summary>
        internal static void FollowQuests(string command, List<Entity> subjects)
        {
            Entity e = subjects.FirstOrDefault();
            if (e != null && LoadedHooks.Contains(e) && e.HookedObjective is Objective o && o.IsActiveObjective && HookCommands.GetValueOrDefault(o.RequiredInteraction) == command && !TravelParty.ActiveObjectives.Contains(o))
            {
                Party party = TravelParty;
                party.ActiveObjectives.Add(o);
                MakeObservation(o.PointerMessage.Data, o.PointerMessage.Color, o.PointerMessage.Entities);
                party.Intrigue.Add(new TextStorage(o.PointerIntrigue, Color.Magenta, new List<Entity>()) { AttachedQuest = o.ParentQuest });
                MakeObservation("[Intrigue Updated]", Color.Magenta, new List<Entity>());
                MostRecentPartyTurnArchitect.CompanionMessage("quest", o.PointerIntrigue);
            }
            else if (e != null && LoadedFinalPointers.Contains(e) && e.HookedObjective?.RequiredInteractionForLast == "read" && command == HookCommands["read"])
            {
                ReachFinalPointer(e);
            }
        }

        /// <summary>
        /// The party reaches the final pointer of an objective it completed, as UpdateNonPlayerWorld
        /// does for one it approaches: the final message is told, the final intrigue kept, and the
        /// objective leaves the parties' active objectives.
        /// </summary>
        private static void ReachFinalPointer(Entity e)
        {
            Objective o = e.IAmAFinalPointerThatFollowsAfterThisObjective;
            MakeObservation(o.FinalMessage.Data, o.FinalMessage.Color, o.FinalMessage.Entities);
            GameWorld.GamePlayerAssociation.ActiveParty.Intrigue.Add(new TextStorage(o.FinalIntrigue, Color.Magenta, new List<Entity>()) { AttachedQuest = o.ParentQuest });
            foreach (Party p in GameWorld.GamePlayerAssociation.Parties)
            {
                p.ActiveObjectives.Remove(o);
            }
            LoadedFinalPointers.Remove(e);
        }

        /// <summary>
        /// The latest intrigue the party has gathered, beside the travel map, each in room for
        /// four lines.
        /// </summary>
        private void DrawIntrigue()
        {
            if (TravelParty.Intrigue.Count > 0)
            {
                _spriteBatch.DrawString(BabyShibafont, "Intrigue", new Vector2(IntrigueLeft, IntrigueTop - 40), Color.LightGray);
            }
            int y = IntrigueTop;
            foreach (TextStorage intrigue in TravelParty.Intrigue.TakeLast(IntrigueShown))
            {
                DrawWrapped(intrigue.Data, IntrigueLeft, y, 900, intrigue.Color);
                y += 120;
            }
        }

        /// <summary>
        /// The first waiting hint in the companion's bubble, with the cute guy in the colour of the
        /// leader's companion.
        /// </summary>
        private void DrawCompanion()
        {
            if (!CompanionShown)
            {
                return;
            }
            string[] hint = CompanionMessages[0].Split(':', 2);
            string text = (CompanionHints.GetValueOrDefault(hint[0], "") + (hint.Length > 1 ? " " + hint[1] : "")).Trim();
            _spriteBatch.Draw(CompGUIT, CompanionBubble, Color.White);
            DrawWrapped(text, CompanionBubble.X + 30, CompanionBubble.Y + 24, CompanionBubble.Width - 60, Color.White);
            string colour = GameWorld?.GamePlayerAssociation?.ActiveParty?.Leader?.CompanionColor;
            _spriteBatch.Draw(CuteGuyT, cuteguybox, ColorConverter.GetValueOrDefault(colour ?? "", Color.White));
        }
    }
}
