using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    public static partial class CommandProcessor
    {
        /// <summary>
        /// How an architect takes each touch: it welcomes the touch when its opinion of the one
        /// who touches it is at least Welcome, and its opinion then rises by Change; otherwise it
        /// pulls away and its opinion falls as much.
        /// </summary>
        private static readonly Dictionary<string, (int Welcome, int Change, string Verb)> Touches = new()
        {
            { "pet", (0, 5, "pet") }, { "hug", (10, 10, "hug") }, { "hold_hand", (20, 10, "take the hand of") }, { "tickle", (20, 5, "tickle") },
        };

        /// <summary>
        /// The "engagement" actions of categoryActions ("shove" is combat's): carrying someone or
        /// something in one's arms, freeing the bound, cutting up a corpse, giving, and the touches
        /// that move the other's opinion.
        /// </summary>
        static partial void RegisterEngagement()
        {
            Add("carry", new() { "carry ~", "carry the ~", "pick up and carry ~", "set down ~", "set ~ down" }, new() { "entity" }, new() { "Whom or what do you carry (or set down)?" }, Carry);
            Add("free", new() { "free ~", "free the ~", "untie ~", "unbind ~", "set ~ free" }, new() { "architect" }, new() { "Whom do you free?" }, Free);
            Add("dismember_corpse", new() { "dismember ~", "dismember corpse ~", "dismember the corpse of ~", "cut up ~" }, new() { "architect" }, new() { "Whose corpse do you dismember?" }, DismemberCorpse);
            Add("give_item", new() { "give ~ to ~", "give the ~ to ~", "hand ~ to ~", "give ~ to /p" }, new() { "item", "architect" }, new() { "What do you give?", "To whom?" }, GiveItem);
            Add("hold_hand", new() { "hold ~ hand", "hold ~'s hand", "hold hands with ~", "hold the hand of ~", "hold /p hand" }, new() { "architect" }, new() { "Whose hand do you hold?" }, (a, s, _) => Touch(a, s[0], "hold_hand"));
            Add("hug", new() { "hug ~", "hug /p", "embrace ~" }, new() { "architect" }, new() { "Whom do you hug?" }, (a, s, _) => Touch(a, s[0], "hug"));
            Add("pet", new() { "pet ~", "pet /p", "pat ~", "stroke ~" }, new() { "architect" }, new() { "Whom do you pet?" }, (a, s, _) => Touch(a, s[0], "pet"));
            Add("tickle", new() { "tickle ~", "tickle /p" }, new() { "architect" }, new() { "Whom do you tickle?" }, (a, s, _) => Touch(a, s[0], "tickle"));
        }

        /// <summary>
        /// Takes someone or something here up in the arms (Architect.CarryingEntity), or sets down
        /// what is carried. An architect lets itself be carried when it is dead, bound or
        /// unconscious, or thinks well of the carrier (opinion 50 or more), and keeps by its
        /// carrier; a thing too heavy to pick up can be carried this way and goes where its
        /// carrier goes.
        /// </summary>
        private static bool Carry(Architect a, List<Entity> s, string _)
        {
            static string Called(Entity x) => x is Architect ? Game1.SpokenName(x) : $"the {NameOf(x)}";
            Entity e = s[0];
            string name = Called(e);
            if (a.CarryingEntity == e)
            {
                if (e is Object carried)
                {
                    Lay(a, carried, carried.Owner);
                }
                a.CarryingEntity = null;
                return Done(a, $"You set {name} down.", 5);
            }
            if (a.CarryingEntity != null)
            {
                return Say($"Your arms are full: you carry {Called(a.CarryingEntity)}.");
            }
            if (e is Architect other)
            {
                if (other == a || other.Block != a.Block || other.Room != a.Room)
                {
                    return Say(other == a ? "You cannot carry yourself." : $"{Game1.Capitalize(name)} is not here.");
                }
                if (other.IsAlive && !other.Bound && other.UnconsciousCycles == 0 && other.GetOpinion(a) < 50)
                {
                    return Say($"{Game1.Capitalize(name)} won't let you carry them.");
                }
            }
            else if (e is not Object o || o is Door || o.Type == "exit door" || !Game1.ObjectsHere(a).Remove(o))
            {
                return Say($"{Game1.Capitalize(name)} is not lying here for you to carry.");
            }
            else
            {
                (o.Room, o.Block) = (null, null);
            }
            a.CarryingEntity = e;
            Game1.MakeObservation($"You take {name} up in your arms.", Color.LightGreen, new List<Entity> { e });
            return Done(a, null, 10);
        }

        /// <summary>
        /// Unties a bound architect here (one carried is set down to walk); it thinks better of
        /// the one who freed it.
        /// </summary>
        private static bool Free(Architect a, List<Entity> s, string _)
        {
            if (!IsWithinReach(a, s[0], out Architect other))
            {
                return false;
            }
            if (!other.Bound)
            {
                return Say($"{Game1.Capitalize(Game1.SpokenName(other))} is not bound.");
            }
            other.Bound = false;
            if (other.Task == "bound")
            {
                other.Task = "";
            }
            if (a.CarryingEntity == other)
            {
                a.CarryingEntity = null;
            }
            other.ChangeOpinion(a, 25);
            Game1.MakeObservation($"You free {Game1.SpokenName(other)}, who is grateful.", Color.LightGreen, new List<Entity> { other });
            return Done(a, null, 20);
        }

        /// <summary>
        /// Cuts the head and limbs from the corpse of an architect here with a blade or an axe;
        /// they lie here, and the torso is left.
        /// </summary>
        private static bool DismemberCorpse(Architect a, List<Entity> s, string _)
        {
            if (s[0] is not Architect corpse || corpse.IsAlive || corpse.Block != a.Block || corpse.Room != a.Room)
            {
                return Say($"There is no corpse of {Game1.SpokenName(s[0])} here.");
            }
            List<Object> parts = corpse.BodyParts.Where(p => p.Type != "torso").ToList();
            if (parts.Count == 0)
            {
                return Say($"Nothing more can be cut from {Game1.SpokenName(corpse)}.");
            }
            if (!Game1.HasValidTool(a, "axe, sword, knife or dagger"))
            {
                return Say("You need an axe, a sword, a knife or a dagger to dismember a corpse.");
            }
            foreach (Object part in parts)
            {
                corpse.BodyParts.Remove(part);
                Lay(a, part, corpse);
            }
            Game1.MakeObservation($"You dismember {Game1.SpokenName(corpse)}; {Game1.FormatList(parts.Select(p => p.Type).ToList())} lie here.", Color.OrangeRed, new List<Entity>(parts.Prepend<Entity>(corpse)));
            return Done(a, null, 30);
        }

        /// <summary>
        /// Gives something the architect carries to an architect here, who thinks better of the
        /// giver by what it is worth (Object.Value).
        /// </summary>
        private static bool GiveItem(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "give", out Object o) || !IsWithinReach(a, s[1], out Architect other))
            {
                return false;
            }
            if (!Game1.CarriedObjects(a).Contains(o))
            {
                return Say($"You don't carry the {o.ReferredToNames[0]}.");
            }
            Hand(a, other, o);
            other.ChangeOpinion(a, o.Value());
            Game1.MakeObservation($"You give the {o.ReferredToNames[0]} to {Game1.SpokenName(other)}.", Color.LightGreen, new List<Entity> { o, other });
            return Done(a, null, 5);
        }

        /// <summary>
        /// Moves something one architect carries, wears or holds into the other's inventory; it
        /// is the other's now.
        /// </summary>
        internal static void Hand(Architect from, Architect to, Object o)
        {
            Release(from, o);
            to.Inventory.Add(o);
            o.Owner = to;
        }

        /// <summary>
        /// A touch (Touches) of an architect here: welcomed or not, as its opinion allows.
        /// </summary>
        private static bool Touch(Architect a, Entity subject, string id)
        {
            if (!IsWithinReach(a, subject, out Architect other))
            {
                return false;
            }
            var (welcome, change, verb) = Touches[id];
            bool welcomed = other.GetOpinion(a) >= welcome;
            other.ChangeOpinion(a, welcomed ? change : -change);
            Game1.MakeObservation($"You {verb} {Game1.SpokenName(other)}, who {(welcomed ? "seems glad of it" : "pulls away from you")}.", welcomed ? Color.LightGreen : Color.Yellow, new List<Entity> { other });
            if (id == "pet")
            {
                Game1.ProgressTutorial(14);
            }
            return Done(a, null, 10);
        }
    }
}
