using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Lightrealm
{
    /// <summary>
    /// A clickable labelled box, shown in the game states it lists ("buttonwildcard" for every
    /// state). Each new button registers itself in Game1.Buttons.
    /// </summary>
    public class Button
    {
        public const int Height = 56;
        public string Text;
        public Rectangle Hitbox;
        public bool InvisibleLock;
        public List<string> States;

        public Button(string text, int x, int y, int width, List<string> states)
        {
            Text = text;
            Hitbox = new Rectangle(x, y, width, Height);
            States = states;
            Game1.Buttons.Add(this);
        }

        /// <summary>
        /// Whether the button is shown and clickable in the given state.
        /// </summary>
        public bool IsActive(string gameState)
        {
            return !InvisibleLock && (States.Contains(gameState) || States.Contains("buttonwildcard"));
        }
    }
}
