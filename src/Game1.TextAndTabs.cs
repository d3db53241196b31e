/*
 * Helpers for the action-tab screen. They count matching inventory items, centre text rectangles,
 * turn action keys into display labels, draw the tab backgrounds with their action lists, tint
 * body-part images by exposure, list abilities, and gather body-part entities. DrawTabActions
 * walks categoryActions, labels each action through FormatActionText and CapitalizeWords, and
 * stores each action row's rectangle in RectToString under the underscored action key, so other
 * code can map a rectangle back to an action. DrawTabs and DrawTabActions read the same ten tab
 * rectangle fields, and two helpers read MostRecentPartyTurnArchitect.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Media;
using System.Security.Cryptography;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Mail;
using Humanizer;
using System.ComponentModel.Design;
using System.Net.NetworkInformation;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        internal static int CountInventoryItems(string itemType, EntityList<Material> itemMaterials)
        {
            // An item counts only when its Type matches and its materials equal itemMaterials
            // element by element in the same order, so the same materials listed in a different
            // order do not match.
            return MostRecentPartyTurnArchitect.Inventory.Count(item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials));
        }
        internal static void CenterRect(ref Rectangle rect, string text, int yPosition, SpriteFont font)
        {
            Vector2 textSize = font.MeasureString(text);
            // Centres on a fixed width of 2560 instead of a parameter: text measuring 400 wide
            // gets x = (2560 - 400) / 2 = 1080.
            float xPosition = (2560 - textSize.X) / 2;
            rect = new Rectangle((int)xPosition, yPosition, (int)textSize.X, (int)textSize.Y);
        }
        internal static string TruncateText(string text, int maxLength)
        {
            if (text.Length <= maxLength)
                return text;
            // The result is maxLength + 3 characters long, for example "Lightrealm" with maxLength
            // 5 becomes "Light...".
            return text.Substring(0, maxLength) + "...";
        }
        internal static Rectangle GetCenteredRect(string text, int yPosition, SpriteFont font, int screenWidth)
        {
            Vector2 textSize = font.MeasureString(text);
            float xPosition = (screenWidth - textSize.X) / 2;
            return new Rectangle((int)xPosition, yPosition, (int)textSize.X, (int)textSize.Y);
        }
        /// <summary>
        /// A tree node: an object, how many of it there are, and the objects shown beneath it.
        /// </summary>
        public record DrawnObject(Object Item, int Count, List<DrawnObject> NestedObjects);
        internal static string FormatActionText(string originalText)
        {
            // Keys must match the whole action text exactly, and the table is rebuilt on every
            // call.
            Dictionary<string, string> replacements = new Dictionary<string, string>
            {
                { "farewell", "say goodbye" },
                { "inform quest", "tell about quest" },
                { "tell story about", "tell story" },
                { "game menu", "player information" },
                { "ask generic directions", "generic directions" },
                { "ask about something", "ask about X" },
                { "ask ruler", "ask who governs" },
                { "ask traveling", "ask where headed" },
                { "consume", "consume / apply" },
                { "bind", "combine objects" },
                { "ask current structure", "ask this structure" },
                { "attack specific body part", "targeted attack" },
                { "attack body part with item", "directed attack" },
                { "distance from target", "move away from" },
                { "perform composition", "perform" }
            };

            // "increase strength" becomes "+strength" and then "+Strength". Replace swaps every
            // occurrence, not only the prefix, and the text needs at least one character after the
            // prefix for the index at 1.
            if (originalText.StartsWith("increase "))
            {
                originalText = originalText.Replace("increase ", "+");
                char.ToUpper(originalText[1]);
                originalText = originalText.Substring(0, 1) + char.ToUpper(originalText[1]) + originalText.Substring(2);
            }
            else if (originalText.StartsWith("decrease "))
            {
                originalText = originalText.Replace("decrease ", "-");
                char.ToUpper(originalText[1]);
                originalText = originalText.Substring(0, 1) + char.ToUpper(originalText[1]) + originalText.Substring(2);
            }
            // The lookup runs after the +/- rewrite, so rewritten texts never match a key here.
            if (replacements.ContainsKey(originalText))
            {
                originalText = replacements[originalText];
            }
            return CapitalizeWords(originalText);
        }
        internal static string CapitalizeWords(string text)
        {
            // Splits on single spaces and uppercases only each word's first letter, leaving the
            // rest as it was. An empty word, from a doubled space or empty text, has no first
            // character to index.
            return string.Join(" ", text.Split(' ').Select(word => char.ToUpper(word[0]) + word.Substring(1)));
        }
        internal static void DrawTabs(SpriteBatch spriteBatch, Texture2D tabTexture)
        {
            // Every tab is drawn untinted with one texture, and later draws overlap earlier ones
            // wherever tab rectangles intersect.
            spriteBatch.Draw(tabTexture, conversationTabRect, Color.White);
            spriteBatch.Draw(tabTexture, informationTabRect, Color.White);
            spriteBatch.Draw(tabTexture, requestsTabRect, Color.White);
            spriteBatch.Draw(tabTexture, engagementTabRect, Color.White);
            spriteBatch.Draw(tabTexture, combatTabRect, Color.White);
            spriteBatch.Draw(tabTexture, movementTabRect, Color.White);
            spriteBatch.Draw(tabTexture, expressionTabRect, Color.White);
            spriteBatch.Draw(tabTexture, objectsTabRect, Color.White);
            spriteBatch.Draw(tabTexture, environmentalTabRect, Color.White);
            spriteBatch.Draw(tabTexture, abilitiesTabRect, Color.White);
        }
        internal static void DrawTabActions(SpriteBatch spriteBatch, SpriteFont font, Color color)
        {
            Dictionary<string, Rectangle> tabRects = new Dictionary<string, Rectangle>
            {
                { "conversation", conversationTabRect },
                { "information", informationTabRect },
                { "requests", requestsTabRect },
                { "engagement", engagementTabRect },
                { "combat", combatTabRect },
                { "movement", movementTabRect },
                { "expression", expressionTabRect },
                { "objects", objectsTabRect },
                { "environmental", environmentalTabRect },
                { "abilities", abilitiesTabRect }
            };

            foreach (var categoryEntry in categoryActions)
            {
                string category = categoryEntry.Key;
                List<string> actions = categoryEntry.Value;

                // Every category key in categoryActions must be one of the ten names above, or the
                // indexer throws.
                Rectangle tabRect = tabRects[category];

                // The tab title is centred horizontally in the tab, 32 pixels below its top edge.
                DrawCenteredTextAtPosition(spriteBatch, Capitalize(category), tabRect.X + tabRect.Width / 2, tabRect.Y + 32, font, color);

                // SwitchDelay sets how far below the tab's top the first action row begins.
                int actionYPosition = tabRect.Y + SwitchDelay;

                foreach (var action in actions)
                {
                    string modifiedAction = FormatActionText(action);
                    // Each action row is a 192 by 30 box at the tab's left edge, and rows stack
                    // downward in steps of 30.
                    Rectangle tempActionRect = new Rectangle(tabRect.X, actionYPosition, 192, 30);
                    float centeredX = tempActionRect.X + tempActionRect.Width / 2;
                    float centeredY = tempActionRect.Y + tempActionRect.Height / 2;

                    DrawCenteredTextAtPosition(spriteBatch, modifiedAction, centeredX, centeredY, font, color);
                    // The stored key uses underscores, so "ask ruler" is recorded as "ask_ruler".
                    string originalActionKey = action.Replace(" ", "_");

                    // The first key stored for a rectangle is kept, so redrawing the same rows
                    // every frame adds no new entries.
                    if (!RectToString.ContainsKey(tempActionRect)) { RectToString[tempActionRect] = originalActionKey; };

                    actionYPosition += 30;
                }
            }
        }
        internal static string Capitalize(string input)
        {
            // Null and empty input come back unchanged. Otherwise only the first character is
            // uppercased.
            if (string.IsNullOrEmpty(input))
                return input;

            return char.ToUpper(input[0]) + input.Substring(1);
        }
        internal static void DrawRepresentation(SpriteBatch spriteBatch, Texture2D texture, string bodyPartType, Vector2 position)
        {
            Object bodyPart = MostRecentPartyTurnArchitect.FindBodyPart(bodyPartType);
            int exposure = bodyPart.Exposure;

            // Red runs from 1 to 125 across exposure 0 to 50 and from 125 to 255 across 50 to 100.
            // Blue runs from 1 to 255 up to exposure 50 and then stays at 255. At exposure 25 the
            // colour is (63, 0, 128), and at 100 it is (255, 0, 255).
            int red = exposure <= 50
                ? (int)(1 + (exposure / 50.0f) * (125 - 1))
                : (int)(125 + ((exposure - 50) / 50.0f) * (255 - 125));
            int blue = exposure <= 50
                        ? (int)(1 + (exposure / 50.0f) * (255 - 1))
                        : 255;

            Color bodyPartColor = new Color(red, 0, blue);

            // Drawn at 60% scale with no rotation, with the origin at the texture's top-left
            // corner.
            spriteBatch.Draw(texture, position, null, bodyPartColor, 0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0f);
        }
        /// <summary>
        /// The colours used to tint each kind of text part, chosen by GetPartColor.
        /// </summary>
        private struct PartColors
        {
            public Color defaultColor;
            public Color infrastructureColor;
            public Color subjectColor;
            public Color completePronounColor;
            public Color incompletePronounColor;
        }
        /// <summary>
        /// "infrastructure" gets its own colour only when complete and falls back to the default
        /// otherwise. Any unknown type also gets the default. Passing by ref avoids copying the
        /// five-colour struct.
        /// </summary>
        private static Color GetPartColor(string partType, bool isComplete, ref PartColors colors)
        {
            return partType switch
            {
                "infrastructure" => isComplete ? colors.infrastructureColor : colors.defaultColor,
                "subject" => colors.subjectColor,
                "completePronoun" => colors.completePronounColor,
                "incompletePronoun" => colors.incompletePronounColor,
                _ => colors.defaultColor,
            };
        }
        internal static void DrawAbilities(SpriteBatch spriteBatch, List<string> abilities, Vector2 startCoords, SpriteFont font, int indentSize)
        {
            int lineOffset = 0;

            foreach (string ability in abilities)
            {
                // indentSize acts as the vertical spacing between lines, and every ability is
                // drawn in LightCyan.
                Vector2 position = new Vector2(startCoords.X, startCoords.Y + (lineOffset * indentSize));
                spriteBatch.DrawString(font, ability, position, Color.LightCyan);

                lineOffset++;
            }
        }
        internal static EntityList<Entity> GetBodyPartEntities(IEnumerable<Architect> architects)
        {
            // Collects each distinct body-part type across all architects, so a type shared by
            // several architects is kept once.
            HashSet<string> bodyPartTypes = new HashSet<string>();
            foreach (Architect architect in architects)
            {
                foreach (Object part in architect.BodyParts)
                {
                    if (!bodyPartTypes.Contains(part.Type))
                    {
                        bodyPartTypes.Add(part.Type);
                    }
                }
            }

            // World body parts are kept only when their Metadata equals one of the collected
            // types.
            return GameWorld.AllBodyParts.Where(bodyPart => bodyPartTypes.Contains(bodyPart.Metadata));
        }
    }
}
