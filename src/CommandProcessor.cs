using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    /// <summary>
    /// Runs the commands that ExecuteCommand recognises: each command id of categoryActions (the
    /// spaces written as underscores) maps to the method that changes the world for it. A command
    /// answers true when it was carried out, false (with an observation saying why) when not.
    /// </summary>
    public static partial class CommandProcessor
    {
        /// <summary>
        /// The executor, the chosen subjects and the player's own words.
        /// </summary>
        public delegate bool Command(Architect executor, List<Entity> subjects, string userInput);

        public static Dictionary<string, Command> Commands = new();

        /// <summary>
        /// Fills Commands and Game1.RecognizedCommands; called once when the game starts.
        /// </summary>
        public static void RegisterAll()
        {
            RegisterMovement();
            RegisterObjects();
            RegisterCombat();
            RegisterConversation();
            RegisterAbilities();
            RegisterEngagement();
            RegisterExpression();
            RegisterSpells();
        }

        // Each group of categoryActions registers its commands here.
        static partial void RegisterMovement();
        static partial void RegisterObjects();
        static partial void RegisterCombat();
        static partial void RegisterConversation();
        static partial void RegisterAbilities();
        static partial void RegisterEngagement();
        static partial void RegisterExpression();
        static partial void RegisterSpells();

        /// <summary>
        /// Registers a command with the phrases that name it, the kind of subject each of its slots
        /// takes (see Game1.SetUpRelevantEntities) and the question asked for each slot.
        /// </summary>
        public static void Add(string id, List<string> phrases, List<string> subjectKinds, List<string> prompts, Command command)
        {
            Commands[id] = command;
            Game1.RecognizedCommands[id] = (phrases, subjectKinds, prompts);
        }

        public static bool RunCommand(Architect executor, string input, List<Entity> subjects, List<Architect> loadedArchitects, World gameWorld, Random r, string userInput)
        {
            if (!Commands.TryGetValue(input, out Command command))
            {
                Game1.MakeObservation($"\"{userInput}\" is not something you know how to do.", Color.Yellow, new EntityList<Entity>());
                return false;
            }
            if (subjects.Count < Game1.RecognizedCommands[input].Item2.Count)
            {
                Game1.MakeObservation($"{Game1.Capitalize(input.Replace('_', ' '))} needs {Game1.RecognizedCommands[input].Item2.Count} subject(s).", Color.Yellow, new EntityList<Entity>());
                return false;
            }
            return command(executor, subjects, userInput);
        }
    }
}
