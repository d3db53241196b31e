using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    public static partial class CommandProcessor
    {
        /// <summary>
        /// What each brewable good gives when brewed.
        /// </summary>
        private static readonly Dictionary<string, string> Brews = new() { { "tea crate", "tea" }, { "coffee crate", "coffee" } };

        /// <summary>
        /// What a statue can be sculpted from.
        /// </summary>
        private static readonly HashSet<string> Sculptable = new() { "block", "stone", "log" };

        /// <summary>
        /// The "expression" actions of categoryActions ("tell story about" is conversation's):
        /// brewing, carving one's mark, crafting (the crafting screen), one's hair, stretching,
        /// sculpting, and writing, reading and performing what is written.
        /// </summary>
        static partial void RegisterExpression()
        {
            Add("brew", new() { "brew ~", "brew from ~", "brew the ~" }, new() { "item" }, new() { "What do you brew?" }, Brew);
            Add("carve", new() { "carve ~", "carve into ~", "carve my mark into ~", "engrave ~" }, new() { "object" }, new() { "What do you carve your mark into?" }, Carve);
            Add("craft", new() { "craft", "craft something", "make something" }, new(), new(), (a, s, _) => Game1.OpenCrafting());
            Add("fix_hair", new() { "fix hair", "fix my hair", "do my hair", "comb my hair" }, new(), new(), FixHair);
            Add("perform_composition", new() { "perform ~", "perform composition ~", "play ~", "sing ~", "recite ~" }, new() { "object" }, new() { "Which composition do you perform?" }, PerformComposition);
            Add("read_object", new() { "read ~", "read the ~", "read object ~" }, new() { "object" }, new() { "What do you read?" }, ReadObject);
            Add("sculpt", new() { "sculpt ~", "sculpt the ~", "sculpt a statue from ~" }, new() { "object" }, new() { "What do you sculpt?" }, Sculpt);
            Add("stretch", new() { "stretch", "stretch out", "stretch my limbs" }, new(), new(), (a, s, _) => Done(a, "You stretch your limbs.", 10));
            Add("write_about_topic", new() { "write in ~ about ~", "write on ~ about ~", "write ~ about ~" }, new() { "item", "entity" }, new() { "What do you write in?", "What do you write about?" }, WriteAboutTopic);
            Add("write_composition", new() { "write composition on ~", "write a composition on ~", "write composition in ~", "compose on ~", "compose in ~" }, new() { "item" }, new() { "What do you write the composition on?" }, WriteComposition);
        }

        /// <summary>
        /// Brews a tea or coffee crate the architect carries into a drink in its inventory.
        /// </summary>
        private static bool Brew(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "brew", out Object o))
            {
                return false;
            }
            if (!Brews.TryGetValue(o.Type, out string brew))
            {
                return Say($"You can't brew anything from the {o.ReferredToNames[0]}.");
            }
            if (!Release(a, o))
            {
                return Say($"You don't carry the {o.ReferredToNames[0]}.");
            }
            var drink = new Object(a, "drink", new EntityList<Material>(o.Materials), a) { Name = brew, Description = $"{Game1.Capitalize(brew)} brewed by {a.Name}." };
            drink.ReferredToNames.Insert(0, brew);
            a.Inventory.Add(drink);
            Game1.SFX.Add(Game1.Brewing);
            return Done(a, $"You brew {brew} from the {o.ReferredToNames[0]}.", 50);
        }

        /// <summary>
        /// Carves the architect's brand into a thing at hand (Object.CarvedSymbols), with a blade.
        /// </summary>
        private static bool Carve(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "carve", out Object o) || !Within(a, o))
            {
                return false;
            }
            if (o.IsBodyPart || o.CarvedSymbols.Contains(a.Brand))
            {
                return Say(o.IsBodyPart ? $"You can't carve into the {o.ReferredToNames[0]}." : $"The {o.ReferredToNames[0]} already bears your mark.");
            }
            if (!Game1.HasValidTool(a, "knife, dagger or sword"))
            {
                return Say("You need a knife, a dagger or a sword to carve with.");
            }
            o.CarvedSymbols.Add(a.Brand);
            return Done(a, $"You carve your mark, the {a.Brand}, into the {o.ReferredToNames[0]}.", 30);
        }

        /// <summary>
        /// Gives the architect's hair the next of its four styles.
        /// </summary>
        private static bool FixHair(Architect a, List<Entity> s, string _)
        {
            a.HairID = (a.HairID + 1) % 4;
            return Done(a, "You fix your hair in a new style.", 20);
        }

        /// <summary>
        /// Sculpts a block, stone or log the architect carries or finds here into a statue that
        /// stands here, with the tool that works its kind (Game1.ToolFor).
        /// </summary>
        private static bool Sculpt(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "sculpt", out Object o) || !Within(a, o))
            {
                return false;
            }
            if (!Sculptable.Contains(o.Type))
            {
                return Say($"You can't sculpt the {o.ReferredToNames[0]}.");
            }
            string tool = Game1.ToolFor(o.Type);
            if (!Game1.HasValidTool(a, tool))
            {
                return Say($"You need a tool to sculpt the {o.ReferredToNames[0]}: {tool}.");
            }
            if (!Release(a, o) && !Game1.ObjectsHere(a).Remove(o))
            {
                return Say($"Take the {o.ReferredToNames[0]} out first.");
            }
            var statue = new Object(null, "statue", new EntityList<Material>(o.Materials), a) { Description = $"A statue sculpted by {a.Name}." };
            Lay(a, statue, a);
            return Done(a, $"You sculpt the {o.ReferredToNames[0]} into a {statue.ReferredToNames[0]}.", 100);
        }

        /// <summary>
        /// Whether the architect can write on the object: a writing it carries with no letter or
        /// composition in it yet; when not, says why.
        /// </summary>
        private static bool CanWriteOn(Architect a, Object o)
        {
            return (o.IsWritable || Say($"You can't write on the {o.ReferredToNames[0]}."))
                && (Game1.CarriedObjects(a).Contains(o) || Say($"You have to carry the {o.ReferredToNames[0]} to write on it."))
                && ((o.LetterContent == null && o.CompositionContent == null) || Say($"The {o.ReferredToNames[0]} is already written on."));
        }

        /// <summary>
        /// Gives a written object a title on its subject (Game1.GenerateBookName) and its author.
        /// </summary>
        private static void Entitle(Object o, Architect author, string subject)
        {
            o.Name = Game1.GenerateBookName(subject);
            o.AddReferredToName(o.Name);
            o.Creator = author;
            o.PlaySound();
        }

        /// <summary>
        /// Writes what history tells of a topic (its latest event) into a writing, titled anew.
        /// </summary>
        private static bool WriteAboutTopic(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "write in", out Object o) || !CanWriteOn(a, o))
            {
                return false;
            }
            string topic = Game1.SpokenName(s[1]);
            Event story = Game1.StoryOf(s[1]);
            if (story == null)
            {
                return Say($"You know nothing to write about {topic}.");
            }
            o.LetterContent = story.EventData;
            Entitle(o, a, topic);
            return Done(a, $"You write about {topic} in the {o.Type} and title it \"{o.Name}\".", 50);
        }

        /// <summary>
        /// Writes a composition of four lines of three words into a writing, titled anew.
        /// </summary>
        private static bool WriteComposition(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "write on", out Object o) || !CanWriteOn(a, o))
            {
                return false;
            }
            var rnd = Game1.GameWorld.rnd;
            List<string> words = Game1.Words.Select(w => w.Trim().ToLower()).Where(w => w != "").ToList();
            List<string> lines = Enumerable.Range(0, 4).Select(_ => Game1.Capitalize(string.Join(" ", Enumerable.Range(0, 3).Select(_ => words[rnd.Next(words.Count)])))).ToList();
            o.CompositionContent = string.Join(" / ", lines);
            Entitle(o, a, lines[0].Split(' ')[0]);
            return Done(a, $"You write a composition on the {o.Type}: \"{o.Name}\".", 50);
        }

        /// <summary>
        /// Reads out what a thing at hand bears: its title, letter, composition and carved marks,
        /// and teaches the spell or skill it holds. A writing is always read, blank or not;
        /// anything else needs something on it to read.
        /// </summary>
        private static bool ReadObject(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "read", out Object o) || !Within(a, o))
            {
                return false;
            }
            List<string> lines = new[] { o.LetterContent, o.CompositionContent }.Where(l => l != null).Select(l => $"\"{l}\"").ToList();
            if (o.CarvedSymbols.Count > 0)
            {
                lines.Add($"Carved into it: {Game1.FormatList(o.CarvedSymbols.Select(b => $"the mark of the {b}").ToList())}.");
            }
            if (!o.IsWritable && lines.Count == 0 && o.SpecialKnowledge == null)
            {
                return Say($"There is nothing to read on the {o.ReferredToNames[0]}.");
            }
            string title = o.Name != null && o.IsWritable ? $", \"{o.Name}\"" : "";
            Game1.MakeObservation($"You read the {o.ReferredToNames[0]}{title}{(lines.Count == 0 && title == "" ? ": nothing is written on it." : ".")}", Color.LightBlue, new List<Entity> { o });
            foreach (string line in lines)
            {
                Game1.MakeObservation(line, Color.LightBlue, new List<Entity> { o });
            }
            Learn(a, o.SpecialKnowledge);
            Game1.SFX.Add(Game1.r.Next(2) == 0 ? Game1.BookFlip1 : Game1.BookFlip2);
            return Done(a, null, 10);
        }

        /// <summary>
        /// What is read of a spell or skill (SpecialKnowledge) is learnt, once, with its
        /// description.
        /// </summary>
        private static void Learn(Architect a, Entity knowledge)
        {
            List<Entity> known = knowledge?.Type == "skill" ? a.Skills : a.Spells;
            if (knowledge != null && Game1.SkillSpellDescriptions.ContainsKey(knowledge.Name) && !known.Contains(knowledge))
            {
                known.Add(knowledge);
                Game1.MakeObservation($"You learn {knowledge.Name}: {Game1.SkillSpellDescriptions[knowledge.Name]}", Color.Aquamarine, new List<Entity> { knowledge });
            }
        }

        /// <summary>
        /// Performs a composition at hand to everyone awake here, who think better of the
        /// performer for it.
        /// </summary>
        private static bool PerformComposition(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "perform", out Object o) || !Within(a, o))
            {
                return false;
            }
            if (o.CompositionContent == null)
            {
                return Say($"There is no composition on the {o.ReferredToNames[0]}.");
            }
            List<Architect> audience = (a.Room != null ? a.Room.Architects : a.Block.Architects).Where(x => x != a && x.IsAlive && x.UnconsciousCycles == 0).ToList();
            audience.ForEach(x => x.ChangeOpinion(a, 5));
            Game1.MakeObservation($"You perform \"{o.Name}\": \"{o.CompositionContent}\"", Color.LightBlue, new List<Entity> { o });
            string heard = audience.Count == 0 ? "No one is here to hear it." : $"{Game1.Capitalize(Game1.FormatList(audience.Select(x => Game1.SpokenName(x)).ToList()))} {(audience.Count == 1 ? "listens and thinks" : "listen and think")} the better of you.";
            return Done(a, heard, 30);
        }
    }
}
