using Humanizer;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection.Emit;
using System.Security.Cryptography;
using System.Text.RegularExpressions;


namespace Lightrealm
{
    public partial class Game1 : Game
    {
        private static int GetSliderPositionX(int volume, int minX, int maxX) => minX + (int)(volume / 100f * (maxX - minX)) - MusicSlider.Hitbox.Width / 2;

        internal static void ResetCommandBuilder()
        {
            CommandBuilderStage = "none";
            SelectedCategory = "";
            SelectedCommand = "";
            CurrentSubjectIndex = 0;
            RelevantEntities.Clear();
            SelectedEntities.Clear();
        }

        private static int VolumeFromSliderPositionX(int sliderCenterX, int minX, int maxX) => (int)((float)(sliderCenterX - minX) / (maxX - minX) * 100f);

        /// <summary>
        /// Generates trade goods from the first district of the nation's capital and adds them to the player association's resources.
        /// </summary>
        /// <param name="nation"></param>
        private static void ApprenticeItemChance(Nation nation)
        {
            var generateItems = new[]
            {
                nation.Capitol.Districts[0].GenerateItems("textiles", 3),
                nation.Capitol.Districts[0].GenerateItems("spices", 1),
                nation.Capitol.Districts[0].GenerateItems("coffee", 1),
                nation.Capitol.Districts[0].GenerateItems("tea", 1),
                nation.Capitol.Districts[0].GenerateItems("metal", 2),
                nation.Capitol.Districts[0].GenerateItems("jewelry", 2),
                nation.Capitol.Districts[0].GenerateItems("tools", 2),
                nation.Capitol.Districts[0].GenerateItems("military", 3),
                nation.Capitol.Districts[0].GenerateItems("ceramics", 1),
                nation.Capitol.Districts[0].GenerateItems("glassmaking", 1),
                nation.Capitol.Districts[0].GenerateItems("waspkeeping", 1),
                nation.Capitol.Districts[0].GenerateItems("healing", 3)
            };

            foreach (var item in generateItems.SelectMany(list => list))
            {
                GameWorld.GamePlayerAssociation.Resources.AddRange(ConvertStringToObjects(item));
            }
        }

        /// <summary>
        /// Walks backwards from index to the nearest earlier row whose Item3 is smaller than this
        /// row's. In this flattened tree, Item3 is the nesting depth, so that row is the enclosing
        /// container. It returns null for top-level rows and for index 0. The index must be in
        /// range or the list access throws.
        /// </summary>
        internal static Object GetOpenContainingObject(int index)
        {
            var containerSize = StructuredStorageList[index].Item3;

            for (int i = index - 1; i >= 0; --i)
            {
                if (StructuredStorageList[i].Item3 < containerSize)
                {
                    return StructuredStorageList[i].Item5;  // Found the last container that is at least one level lower.
                }
            }

            return null;  // No active container found.
        }

        /// <summary>
        /// Same backward search for the enclosing container, but over a caller-supplied list rather
        /// than StructuredStorageList.
        /// </summary>
        internal static Object GetOpenContainingObject(int index, List<(string, int, int, Color, Object)> list)
        {
            var containerSize = list[index].Item3;

            for (int i = index - 1; i >= 0; --i)
            {
                if (list[i].Item3 < containerSize)
                {
                    return list[i].Item5;  // Found the last container that is at least one level lower.
                }
            }

            return null;  // No active container found.
        }

        /// <summary>
        /// Same lookup as GetOpenContainingObject(int, list).
        /// </summary>
        internal static Object FindOpenContainingObject(int index, List<(string, int, int, Color, Object)> list)
        {
            var containerSize = list[index].Item3;

            for (int i = index - 1; i >= 0; --i)
            {
                if (list[i].Item3 < containerSize)
                {
                    return list[i].Item5;  // Found the last container that is at least one level lower.
                }
            }

            return null;  // No active container found.
        }

        /// <summary>
        /// Formats a list of strings as a human-readable string.
        /// e.g., [X] -> "X"
        ///        [X, Y] -> "X and Y"
        ///        [X, Y, Z] -> "X, Y, and Z"
        /// </summary>
        internal static string FormatList(List<string> items)
        {
            int count = items.Count;

            if (count == 0)
                return "";
            if (count == 1)
                return items[0];
            if (count == 2)
                return items[0] + " and " + items[1];

            // For three or more items, use commas and add "and" before the last item
            string lastItem = items[count - 1];
            return string.Join(", ", items.GetRange(0, count - 1)) + ", and " + lastItem;
        }

        /// <summary>
        /// Calculates EXP needed for a given level, starting at 25 and multiplying by 2.5 on every
        /// third level and by 2 on all others.
        /// Returns 0 if level <= 0.
        /// </summary>
        internal static int CalculateXpNeeded(int level)
        {
            // Levels of zero or below need no experience.
            if (level <= 0) return 0;
            double XPneeded = 25.0;

            // Loop from level 1 up to (level - 1) to simulate the recursion.
            for (int i = 1; i < level; i++)
            {
                // Determine growth factor: if i % 3 == 0, growth = 2.5, otherwise 2.
                double growth = (i % 3 == 0) ? 2.5 : 2.0;
                // The factor is chosen by the level being left, not the level being reached.
                // Levels 1..4 give 25, 50, 100, 250. Because this version has no cap, the int cast
                // at the end overflows for high levels.
                XPneeded *= growth;
            }

            // Round to the nearest integer.
            return (int)Math.Round(XPneeded);
        }

        /// <summary>
        /// Calculates EXP needed for a given level, starting at 25 and multiplying by 2.5 on every
        /// third level and by 2 on all others, capped to a maximum value of 2147483647.
        /// Returns 0 if level <= 0.
        /// </summary>
        internal static long CalculateXPneeded(int level)
        {
            // Starts from the same curve as CalculateXpNeeded, but returns a long and stops
            // growing at int.MaxValue.
            if (level <= 0) return 0;
            double XPneeded = 25.0;

            // Loop from level 1 up to (level - 1)
            for (int i = 1; i < level; i++)
            {
                // Determine growth factor: if i % 3 == 0, growth = 2.5, otherwise 2.
                double growth = i % 3 == 0 ? 2.5 : 2.0;
                XPneeded *= growth;

                // Cap the growing value at 2,147,483,647
                if (XPneeded > int.MaxValue)
                {
                    // Returns as soon as the value passes int.MaxValue, so later levels never
                    // overflow.
                    return int.MaxValue;
                }
            }

            // Round to the nearest integer.
            return (long)Math.Round(XPneeded);
        }

        /// <summary>
        /// Converts voice or text input into a unique string command for a game.
        /// Returns the command key, or null.  Finds the command in RecognizedCommands whose first list contains the whole input.
        /// </summary>
        internal static string? RecognizeCommand(string input)
        {
            // Only the input is lowercased, so the phrase lists must already hold lowercase
            // entries to match. Contains checks for a whole-phrase match, not a substring.
            input = input.ToLower(); // Convert input to lowercase for case-insensitive matching

            foreach (var command in RecognizedCommands)
            {
                if (command.Value.Item1.Contains(input))
                {
                    return command.Key;  // Return the recognized command key, e.g., "destroy"
                }
            }
            return null;  // Return null if no command is matched
        }

        /// <summary>
        /// Calls commandProcessor function to convert the command into a call method
        /// and execute the method.  
        /// </summary>
        /// <param name="executor"></param>
        /// <param name="userInput"></param>
        /// <param name="subjects"></param>
        /// <returns></returns>
        internal static bool ExecuteCommand(Architect executor, string userInput, List<Entity> subjects)
        {
            string[] pronounsToReplace = new[] // Used to calculate the causality of words that are third person.
            {
                "he", "she", "it", "they", "him", "her", "them", "that", "his", "their",
                "himself", "herself", "themself", "themselves"
            };

            // Each whole-word pronoun becomes "/p" before recognition. Phrases in
            // RecognizedCommands have to use "/p" in place of a pronoun to match.
            foreach (var pr in pronounsToReplace)
            {
                string pattern = @"\b" + Regex.Escape(pr) + @"\b";  // Match whole word only
                userInput = Regex.Replace(userInput, pattern, "/p", RegexOptions.IgnoreCase);
            }

            string? input = RecognizeCommand(userInput);
            if (input == null)
            {
                // Unrecognised input is passed through as-is, so CommandProcessor receives either
                // a command key or the raw text.
                input = userInput;
            }

            ThisList.Clear(); // Reset since it's not being cleared anywhere

            // This code below pertains to the Ketara Tutorial and the optional situation where
            // a party member asks the Ketara city guard for directions.

            // Compare user input to Name.

            if (input == "ask_directions")
            {
                if (subjects.Count > 1 && subjects[0] is Architect tempArch)
                {
                    if (tempArch.Race.Name == "nightfell")
                    {
                        if (subjects[1] is Structure tempStructure)
                        {
                            if (tempStructure.Name == "Ketara Avarne")
                            {
                                ProgressTutorial(24);
                            }
                        }
                    }
                }
            }

            // userInput is also passed on with its pronouns already replaced by "/p".
            bool done = CommandProcessor.RunCommand(executor, input, subjects, LoadedArchitects, GameWorld, r, userInput);
            if (done) FollowQuests(input, subjects);
            return done;

            
        }

        internal static string? ConvertShortDirectionToName(string shortDirection)
        {
            switch (shortDirection)
            {
                case "N":
                    return "north";
                case "NE":
                    return "northeast";
                case "E":
                    return "east";
                case "SE":
                    return "southeast";
                case "S":
                    return "south";
                case "SW":
                    return "southwest";
                case "W":
                    return "west";
                case "NW":
                    return "northwest";
                default:
                    // Anything that is not one of the eight compass abbreviations comes back
                    // unchanged. Matching is case-sensitive.
                    return shortDirection;
            }
        }

        internal static void RemoveSpecifiedDyeFromInventory(string color)
        {
            // Inventory is searched before containers, and only one dye is ever removed. Container
            // contents are searched one level deep.
            var matchingDye = MostRecentPartyTurnArchitect.Inventory.FirstOrDefault(item => item.Type == "dye" && item.Materials.Any(mat => mat.Color == color));
            if (matchingDye != null)
            {
                MostRecentPartyTurnArchitect.Inventory.Remove(matchingDye);    
            }
            else
            {
                foreach (var container in MostRecentPartyTurnArchitect.Inventory.Where(item => item.ContainedObjects != null))
                {
                    // ToList takes a snapshot, so removing an item does not invalidate the
                    // enumeration.
                    foreach (var item in container.ContainedObjects.ToList())
                    {
                        if (item.Type == "dye" && item.Materials.Any(mat => mat.Color == color))
                        {
                            container.ContainedObjects.Remove(item);
                            return; 
                        }
                    }
                }
            }
        }

        
        internal static bool CheckEncumbrance()
        {
            return true;
        }

        // Helper method to check if the current architect holds a weapon in either hand
        internal static bool IsWeaponsEncumbered()
        {
            if ((MostRecentPartyTurnArchitect.OffHeldObject != null && MostRecentPartyTurnArchitect.OffHeldObject.IsWeapon) 
                || (MostRecentPartyTurnArchitect.MainHeldObject != null && MostRecentPartyTurnArchitect.MainHeldObject.IsWeapon))
                return true;
            return false;
        }

        internal static bool ShieldedCheck()
        {
            // Check if main hand or off hand holds a shield
            if ((MostRecentPartyTurnArchitect.MainHeldObject != null && MostRecentPartyTurnArchitect.MainHeldObject.Type == "shield")
                || (MostRecentPartyTurnArchitect.OffHeldObject != null && MostRecentPartyTurnArchitect.OffHeldObject.Type == "shield"))
            {
                return true;
            }
            return false;
        }

        // Adds a response option with its hitbox and key binding unless the key is already present
        private static void AddResponseOption(string key, Rectangle rectangle, Keys keyBinding, Dictionary<string, (Rectangle, Keys)> responseOptions)
        {
            // The first registration of a key wins. Later calls with the same key are ignored.
            if (!responseOptions.ContainsKey(key))
            {
                responseOptions[key] = (rectangle, keyBinding);
            }
        }

        /// <summary>
        /// Scales a rectangle's position and size by the given horizontal and vertical factors.
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="scaleX"></param>
        /// <param name="scaleY"></param>
        /// <returns></returns>
        internal static Rectangle ScaleRectByTileSize(Rectangle rect, float scaleX, float scaleY)
        {
            return new Rectangle(
                (int)(rect.X * scaleX),
                (int)(rect.Y * scaleY),
                (int)(rect.Width * scaleX),
                (int)(rect.Height * scaleY)
            );
        }

        /// <summary>
        /// Returns a color rainbow transition for interactable color values in the world.
        /// </summary>
        /// <param name="colorTick"></param>
        /// <returns></returns>
        internal static Color RainbowTransitionProducer(int colorTick)
        {
            int switchDelay = SwitchDelay; // Speed factor for transitions
            // With SwitchDelay = 10 and colorTick = 25, the stage is 2 and the progress is 0.5.
            // That gives (0, 255, 127), which is midway from green to cyan. SwitchDelay must not
            // be 0, and a negative colorTick gives a negative stage, which falls to White.
            int colorStage = (colorTick / switchDelay) % 6; // Ensure it cycles through all 6 colors
            float stageProgress = (colorTick % switchDelay) / (float)switchDelay; // Progress within the transition

            return colorStage switch
            {
                0 => new Color(255, (int)(stageProgress * 255), 0),
                1 => new Color(255 - (int)(stageProgress * 255), 255, 0),
                2 => new Color(0, 255, (int)(stageProgress * 255)),
                3 => new Color(0, 255 - (int)(stageProgress * 255), 255),
                4 => new Color((int)(stageProgress * 255), 0, 255),
                5 => new Color(255, 0, 255 - (int)(stageProgress * 255)),
                _ => Color.White,
            };
        }
        
        /// <summary>
        /// Returns the left, right, or main hand identifier for wield subroutine.
        /// </summary>
        /// <param name="appendage"></param>
        /// <param name="isMain"></param>
        /// <returns></returns>
        internal static string GetHandDescription(Object appendage, bool isMain, Entity heldObject, bool otherHandEmpty)
        {
            // A two-handed item is labelled "TH: " only when the other hand is empty. Otherwise,
            // the appendage label is used.
            if (heldObject != null && heldObject is Object heldObj
                && heldObj.IsTwoHanded && otherHandEmpty)
                return "TH: "; // Two-Handed

            if (appendage.Type == "left hand") return "LH: ";
            if (appendage.Type == "right hand") return "RH: ";
            return isMain ? "M: " : "O: "; // M = Main, O = Offhand
        }

        // Helper method to generate the hand/object display text
        internal static string AppendageItemText(Object appendage, Entity heldObject, bool isMain, bool otherHandEmpty)
        {
            // heldObject must have at least one referred-to name.
            string text = heldObject != null ? GetHandDescription(appendage, isMain, heldObject, otherHandEmpty) + heldObject.ReferredToNames[0] : GetHandDescription(appendage, isMain, heldObject, otherHandEmpty) + "(empty)";
            // Text longer than 18 characters is cut to 18 and given an ellipsis.
            return text.Length > 18 ? text.Substring(0, 18) + "..." : text;
            
        }

        /// <summary>
        /// Keeps track of all characters nearby to the one that has the turn, using ConvertArchitectToDescription to determine how to deliniate similar individuals.
        /// </summary>
        /// <param name="architects"></param>
        /// <returns></returns>
        internal static List<(string Description, int Count, Architect FirstArchitect)> GetUniqueArchitects(IEnumerable<Architect> architects)
        {
            var descriptionCount = new Dictionary<string, (int Count, Architect FirstArchitect)>();

            // Loop through each architect other than the one that has the turn
            foreach (var architect in architects)
            {
                if (architect != MostRecentPartyTurnArchitect)
                {
                    // Architects whose description text matches exactly are grouped together.
                    // Distance and rounded altitude are part of the key, so the same kind at a
                    // different range gets its own row.
                    var description = $"{architect.Race.RaceLetter} {ConvertArchitectToDescription(architect)}, distance {architect.GetDistance(MostRecentPartyTurnArchitect)}";
                    if (architect.YLevelInFeet > 0)
                    {
                        description += ", " + ((int)Math.Round(architect.YLevelInFeet)).ToString() + " ft. altitude";
                    }

                    // Count how many architects match the same description
                    if (descriptionCount.ContainsKey(description))
                    {
                        // The first architect seen stays as the representative of its group.
                        descriptionCount[description] = (descriptionCount[description].Count + 1, descriptionCount[description].FirstArchitect);
                    }
                    else
                    {
                        descriptionCount.Add(description, (1, architect));
                    }
                }
            }

            // Convert the dictionary to a list of tuples with Description, Count, and FirstArchitect


            return descriptionCount.Select(kvp => (kvp.Key, kvp.Value.Count, kvp.Value.FirstArchitect)).ToList();
        }

        /// <summary>
        /// This subroutine handles displaying the list of unique Architect descriptions in a window pane on the right side of screen.
        /// </summary>
        /// <param name="uniqueArchitects"></param>
        /// <param name="startCoords"></param>
        /// <param name="font"></param>
        /// <param name="indentSize"></param>
        internal static void DrawContinuous(SpriteBatch spriteBatch, List<(string Description, int Count, Architect FirstArchitect)> uniqueArchitects, Vector2 startCoords, SpriteFont font, int indentSize)
        { 
            // Rows are 20 pixels apart. Each drawn row's measured text box is added to
            // EntityHitboxes, mapped to the group's first architect.
            int counter = 0;

            // If the architect that has the turn is blind, only a notice is drawn.

            if (MostRecentPartyTurnArchitect.BlindCycles > 0)
            {
                string line2 = $"You are currently blind.";
                Vector2 textPosition = new Vector2(startCoords.X, startCoords.Y + (counter * 20));  // Position for the count
                spriteBatch.DrawString(font, line2, textPosition, Color.Yellow);
                return;
            }

            // Draw the architect descriptions and counts
            foreach (var uniqueArchitect in uniqueArchitects)
            {
                string line = $"{uniqueArchitect.Description}, x{uniqueArchitect.Count}";

                // Calculate the position of the architect description and count
                
                Vector2 position = new Vector2(startCoords.X, startCoords.Y + (counter * 20)); // Position for the description
                

                // Draw the architect description in white
                spriteBatch.DrawString(font, line, position, Microsoft.Xna.Framework.Color.White);

                // Both branches register the same hitbox.
                if (SplitMode || uniqueArchitect.Count == 1)
                {
                    EntityHitboxes.Add((new Rectangle(position.ToPoint(), font.MeasureString(line).ToPoint()), uniqueArchitect.FirstArchitect)); // Add the hitbox for the architect description
                    
                }
                else
                {
                    EntityHitboxes.Add((new Rectangle(position.ToPoint(), font.MeasureString(line).ToPoint()), uniqueArchitect.FirstArchitect)); // Add the hitbox for the architect description
                }

                counter++;
            }
        }

        /// <summary>
        /// Draws the pile of paper with the quicklook on the roster, as well as the text within that paper displaying the description of that character.
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="text"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="font"></param>
        /// <param name="color"></param>
        internal static void DrawRosterQuicklook(SpriteBatch spriteBatch, string text, float x, float y, SpriteFont font, Color color)
        {

            // Split the text into two halves
            string[] words = text.Split(' ');
            // For an odd word count, the extra word goes to the second line. A single word leaves
            // the first line empty.
            int midPoint = words.Length / 2;

            string firstHalf = string.Join(" ", words.Take(midPoint));
            string secondHalf = string.Join(" ", words.Skip(midPoint));

            // Measure text size
            Vector2 firstHalfSize = font.MeasureString(firstHalf);
            Vector2 secondHalfSize = font.MeasureString(secondHalf);

            // Draw the first half centered
            spriteBatch.DrawString(font, firstHalf, new Vector2(x - firstHalfSize.X / 2, y), color);

            // Draw the second half below with some padding
            spriteBatch.DrawString(font, secondHalf, new Vector2(x - secondHalfSize.X / 2, y + firstHalfSize.Y + 5), color);
        }

        /// <summary>
        /// Rounds an int to the nearest multiple of 5 (i.e., 10 HP)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static int RoundUpToNearest5(int value)
        {
            // Rounds to the nearest multiple of 5, with remainders of 3 or more going up. For
            // example, 12 gives 10 and 13 gives 15. Because integer division truncates toward
            // zero, negative inputs do not round the same way.
            return (value + 2) / 5 * 5;
        }

        /// <summary>
        /// Specifically does not use position for the positioning calculation.
        /// </summary>
        /// <param name="rect"></param>
        internal static void SetRectangleToTextBounds(ref Rectangle rect, string text, int yPosition, SpriteFont font)
        {
            // Measure the size of the text
            Vector2 textSize = font.MeasureString(text);

            // Calculate the X position for center alignment
            float xPosition = (2560 - textSize.X) / 2;

            // Set the rectangle's position and dimensions
            rect = new Rectangle(
                (int)xPosition,   // X position for centering
                yPosition,        // Y position
                (int)textSize.X,  // Width based on the text width
                (int)textSize.Y   // Height based on the text height
            );
        }

        /// <summary>
        /// Centers the rectangle on the text, scaling from a 2560x1440 layout to the given screen size.
        /// </summary>
        internal static void SetRectangleToTextBounds(ref Rectangle rect, string text, int yPosition, SpriteFont font, int screenWidth, int screenHeight)
        {
            Vector2 textSize = font.MeasureString(text);

            // Layout values are authored for 2560x1440. The text size and y are scaled to the
            // actual screen, then the box is centred horizontally.
            float scaleX = screenWidth / 2560f;
            float scaleY = screenHeight / 1440f;

            int width = (int)(textSize.X * scaleX);
            int height = (int)(textSize.Y * scaleY);
            int xPosition = (screenWidth - width) / 2;

            rect = new Rectangle(xPosition, (int)(yPosition * scaleY), width, height);
        }

        /// <summary>
        /// Centers the rectangle on the text, scaling from a 2560x1440 layout to the given screen size.
        /// </summary>
        internal static void CenterRectangleToScaledTextBounds(ref Rectangle rect, string text, int yPosition, SpriteFont font, int screenWidth, int screenHeight)
        {
            Vector2 size = font.MeasureString(text);

            // Same scaling and centring as the six-argument SetRectangleToTextBounds.
            float widthScale = screenWidth / 2560f;
            float heightScale = screenHeight / 1440f;

            int scaledWidth = (int)(size.X * widthScale);
            int scaledHeight = (int)(size.Y * heightScale);
            int left = (screenWidth - scaledWidth) / 2;

            rect = new Rectangle(left, (int)(yPosition * heightScale), scaledWidth, scaledHeight);
        }

        /// <summary>
        /// Centers the rectangle horizontally on a 2560-wide screen around the measured text.
        /// </summary>
        internal static void CenterRectangleToTextBounds(ref Rectangle rect, string text, int yPosition, SpriteFont font)
        {
            Vector2 size = font.MeasureString(text);
            // Centres on a fixed 2560-pixel width without scaling.
            float left = (2560 - size.X) / 2;
            rect = new Rectangle((int)left, yPosition, (int)size.X, (int)size.Y);
        }

        /// <summary>
        /// Returns quantity of matching objects in hand or list that can be placed in a reference-world location.
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="itemMaterials"></param>
        /// <returns></returns>
        internal static int GetPairableLValue(string itemType, EntityList<Material> itemMaterials)
        {
            // The room is used when present, otherwise the block. Matching needs the same type and
            // the same materials in the same order. Pairs round up, so 3 matches give 2.
            return (int)Math.Ceiling(MostRecentPartyTurnArchitect.Room != null ?
                MostRecentPartyTurnArchitect.Room.Objects.Count(item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials)) / 2.0 :
                MostRecentPartyTurnArchitect.Block.Objects.Count(item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials)) / 2.0);
        }

        internal static int GetLValue(string itemType, EntityList<Material> itemMaterials)
        {
            return MostRecentPartyTurnArchitect.Room != null ?
                MostRecentPartyTurnArchitect.Room.Objects.Count(item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials)) :
                MostRecentPartyTurnArchitect.Block.Objects.Count(item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials));
        }

        /// <summary>
        /// Returns the number of pairs of objects of the given type in the current room or block, regardless of materials.
        /// </summary>
        internal static int GetPairableLValue(string itemType)
        {
            // Counts by type alone and rounds pairs up, so 5 objects count as 3.
            return (int)Math.Ceiling(MostRecentPartyTurnArchitect.Room != null ?
                MostRecentPartyTurnArchitect.Room.Objects.Count(item => item.Type == itemType) / 2.0 :
                MostRecentPartyTurnArchitect.Block.Objects.Count(item => item.Type == itemType) / 2.0);
        }

        /// <summary>
        /// Returns the number of objects of the given type in the current room or block, regardless of materials.
        /// </summary>
        internal static int GetLValue(string itemType)
        {
            return MostRecentPartyTurnArchitect.Room != null ?
                MostRecentPartyTurnArchitect.Room.Objects.Count(item => item.Type == itemType) :
                MostRecentPartyTurnArchitect.Block.Objects.Count(item => item.Type == itemType);
        }

        /// <summary>
        /// Returns quantity of matching objects in inventory that can be used to wield
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="itemMaterials"></param>
        /// <returns></returns>
        internal static int GetOwnablePairableLValue(string itemType, EntityList<Material> itemMaterials)
        {
            // Pairs round up, so a single matching item still counts as 1.
            return (int)Math.Ceiling(MostRecentPartyTurnArchitect.Inventory.Count(item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials)) / 2.0);
        }

        /// <summary>
        /// Returns quantity of matching objects in inventory that can be used to wield
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="itemMaterials"></param>
        /// <returns></returns>
        internal static int GetOwnableLValue(string itemType, EntityList<Material> itemMaterials)
        {
            return MostRecentPartyTurnArchitect.Inventory.Count(item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials));
        }

        /// <summary>
        /// Returns the number of pairs of matching objects in the inventory.
        /// </summary>
        internal static int GetPairableInventoryLValue(string itemType, EntityList<Material> itemMaterials)
        {
            return (int)Math.Ceiling(MostRecentPartyTurnArchitect.Inventory.Count(
                item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials)) / 2.0);
        }

        /// <summary>
        /// Returns the number of matching objects in the inventory.
        /// </summary>
        internal static int GetInventoryLValue(string itemType, EntityList<Material> itemMaterials)
        {
            return MostRecentPartyTurnArchitect.Inventory.Count(
                item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials));
        }

        /// <summary>
        /// Returns the number of pairs of matching objects in the inventory.
        /// </summary>
        internal static int GetPairableInventoryLValueS(string itemType, EntityList<Material> itemMaterials)
        {
            return (int)Math.Ceiling(MostRecentPartyTurnArchitect.Inventory.Count(
                item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials)) / 2.0);
        }

        /// <summary>
        /// Returns quantity of matching objects in hand or list that can be not-placed in a reference-world location.
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="itemMaterials"></param>
        /// <returns></returns>
        internal static int GetPairableTouchableLValue(string itemType, EntityList<Material> itemMaterials)
        {
            Architect tempArch = MostRecentPartyTurnArchitect;
            Object container = tempArch.SelectedContainer;

            // A shadow fountain draws from the architect's ShadowStorage rather than its own
            // ContainedObjects. SelectedContainer must not be null.
            int tempValue = (int)Math.Ceiling((container.Type == "shadow fountain" ?
                tempArch.ShadowStorage.Count(item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials)) :
                container.ContainedObjects.Count(item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials))) / 2.0);

            return tempValue;

        }
        /// <summary>
        /// Returns quantity of matching objects in hand or list that can be not-placed in a reference-world location.
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="itemMaterials"></param>
        /// <returns></returns>
        internal static int GetTouchableLValue(string itemType, EntityList<Material> itemMaterials)
        {
            Architect tempArch = MostRecentPartyTurnArchitect;
            Object container = tempArch.SelectedContainer;

            // Same source choice as the pair count, without halving.
            int tempValue = container.Type == "shadow fountain" ?
                tempArch.ShadowStorage.Count(item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials)) :
                container.ContainedObjects.Count(item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials));

            return tempValue;

        }

        /// <summary>
        /// Returns the number of pairs of matching objects in the selected container, or in shadow storage for a shadow fountain.
        /// </summary>
        internal static int GetPairableTouchableLValueS(string itemType, EntityList<Material> itemMaterials)
        {
            Architect tempArch = MostRecentPartyTurnArchitect;
            Object container = tempArch.SelectedContainer;

            // Same count as GetPairableTouchableLValue.
            int tempValue = (int)Math.Ceiling((container.Type == "shadow fountain" ?
                tempArch.ShadowStorage.Count(item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials)) :
                container.ContainedObjects.Count(item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials))) / 2.0);

            return tempValue;
        }

        /// <summary>
        /// Returns the number of matching objects in the selected container, or in shadow storage for a shadow fountain.
        /// </summary>
        internal static int GetTouchableLValueS(string itemType, EntityList<Material> itemMaterials)
        {
            Architect tempArch = MostRecentPartyTurnArchitect;
            Object container = tempArch.SelectedContainer;

            int tempValue = container.Type == "shadow fountain" ?
                tempArch.ShadowStorage.Count(item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials)) :
                container.ContainedObjects.Count(item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials));

            return tempValue;
        }

        /// <summary>
        /// This handles placing objects into containers.  TryPlaceItemType and TryPlaceMaterials are storage variables, from the Architect class, holding
        /// this information while the text box is waiting to be resolved.  If the total count of what's being placed is 0, nothing is being placed.
        /// </summary>
        /// <param name="count"></param>
        internal static void PlaceObjectIntoContainer(int count)
        {
            Architect tempArch = MostRecentPartyTurnArchitect;
            Object container = tempArch.SelectedContainerForPlacing;

            // Get matching items from the Architect's inventory
            var itemsToPlace = tempArch.Inventory.Where(item => item.Type == tempArch.TryPlaceItemType && item.Materials.SequenceEqual(tempArch.TryPlaceMaterials)).Take(count).ToList();
            int numItemsToPlace = itemsToPlace.Count;

            if (numItemsToPlace == 0)
            {
                MakeObservation("You have no matching items to place.", Color.Yellow, new EntityList<Entity>());
                return;
            }

            bool playedSound = false;

            foreach (var item in itemsToPlace)
            {
                // Each item leaves the inventory before it is added to the container, so it is
                // never in both.
                tempArch.Inventory.Remove(item); // Remove from inventory

                if (container.Type == "shadow fountain")
                {
                    tempArch.ShadowStorage.Add(item);
                }
                else
                {
                    container.ContainedObjects.Add(item); // Add to container
                }

                // Placing into a market structure adds each item's value to the market's debt.
                if (tempArch.Structure != null && tempArch.Structure.Type == "market") tempArch.Structure.MarketDebtToUs += item.Value();
                // Only one sound plays, however many items move.
                if (!playedSound)
                {
                    item.PlaySound();
                    playedSound = true;
                }
            }

            string singularItem = Capitalize(tempArch.TryPlaceItemType);
            // Uses the plural form when the count is not 1.
            string itemName = numItemsToPlace != 1 ? singularItem.ToLowerInvariant().Pluralize(true) : singularItem.ToLowerInvariant();

            MakeObservation($"You place {numItemsToPlace} {itemName} into the {container.ReferredToNames[0]}.", Color.Green, new EntityList<Entity>());

            // Reset storage variables

            tempArch.TryPlaceItemType = "";

            // Clearing the pending type and materials keeps a later placement from reusing them.
            tempArch.TryPlaceMaterials = new EntityList<Material>();

            // The turn moves on only on success. The empty case returns earlier and keeps the
            // state.
            GameState = "otherturn"; // Move to next state

            return;
        }




        /// <summary>
        /// Returns quantity of matching objects in hand or list that can be not-placed in a reference-world location.
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="itemMaterials"></param>
        /// <returns></returns>
        internal static int GetPairableOwnableLValue(string itemType, EntityList<Material> itemMaterials)
        {
            return (int)Math.Ceiling(MostRecentPartyTurnArchitect.Inventory.Count(
                item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials)) / 2.0);
        }

        /// <summary>
        /// Returns quantity of matching objects in hand or list that can be not-placed in a reference-world location.
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="itemMaterials"></param>
        /// <returns></returns>
        internal static int GetOwnableLValueS(string itemType, EntityList<Material> itemMaterials)
        {
            return MostRecentPartyTurnArchitect.Inventory.Count(
                item => item.Type == itemType && item.Materials.SequenceEqual(itemMaterials));
        }

        /// <summary>
        /// Used to figure out if an architect is trying to choose a tool that is able to fulfill the need of a crafting mission.  If an "in case of" modifier is
        /// used, that modifier can get through as true, as well as either one or the other option, or a third tool that measures to the thin fencepost of either.
        /// For example, "sword" would be approved for ==> "longsword", "shortsword"
        /// </summary>
        /// <param name="architect"></param>
        /// <param name="toolRequirements"></param>
        /// <returns></returns>
        internal static bool HasValidTool(Architect architect, string toolRequirements)
        {
            // Handle case: no tool requirement at all
            if (string.IsNullOrEmpty(toolRequirements))
            {
                return true; // No tool needed
            }

            // Support generic tool names that match multiple tool types
            var toolAliases = new Dictionary<string, string[]>
            {
                { "sword", new[] { "longsword", "shortsword" } },
                { "axe", new[] { "greataxe", "battle axe", "work axe" } },
            };

            // Split into alternatives: e.g., "hammer, axe or sword"
            string[] alternatives = toolRequirements.Split(new[] { ", ", " or " }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < alternatives.Length; i++)
            {
                string requiredTool = alternatives[i];

                // Check if the architect has it directly
                bool hasDirectTool = architect.Inventory.Any(obj => obj.Type == requiredTool);

                // Check if wielded
                bool isWielded =
                    (architect.MainHeldObject != null && architect.MainHeldObject.Type == requiredTool) ||
                    (architect.OffHeldObject != null && architect.OffHeldObject.Type == requiredTool);

                // Check for alias match (like "sword" -> "longsword")
                bool aliasMatch = toolAliases.TryGetValue(requiredTool, out var aliases) &&
                                  (architect.Inventory.Any(obj => aliases.Contains(obj.Type)) ||
                                   (architect.MainHeldObject != null && aliases.Contains(architect.MainHeldObject.Type)) ||
                                   (architect.OffHeldObject != null && aliases.Contains(architect.OffHeldObject.Type)));

                if (hasDirectTool || isWielded || aliasMatch)
                {
                    return true;
                }
            }

            return false;
        }
        
        
        
        
        
        /// <summary>
        /// Tests whether two odd-row offset hex cells lie within radius steps of each other. Each
        /// cell is converted to cube coordinates, x = col - (row - (row &amp; 1)) / 2, z = row, y =
        /// -x - z, so that x + y + z is always 0. The hex distance is then half the sum of the
        /// absolute cube differences. When isSegment is false, the first cell is taken from the
        /// active party's map cursor and gridXI and gridYI are ignored.
        /// </summary>
        static bool CheckSpatialRelation(int gridXI, int gridYI, int gridXJ, int gridYJ, int radius, bool isSegment)
        {
            //gridXI and gridYI define the center of the circle (segment I for the left parameter)
            ///When passing in segment to segment, p(ART)/p(structure), (gridXI, gridYI, gridXJ, and gridYJ) = .MovePoint..X and .MovePoint..Z respectively.

            if(!isSegment)
            {
                // The "& 1" keeps odd rows from rounding the wrong way on the shift. For example,
                // a cursor at column 3, row 5 gives 3 - (5 - 1) / 2 = 1.
                int cubeXI = Lightrealm.Game1.GameWorld.GamePlayerAssociation.ActiveParty.MapCursorX - (Lightrealm.Game1.GameWorld.GamePlayerAssociation.ActiveParty.MapCursorZ - (Lightrealm.Game1.GameWorld.GamePlayerAssociation.ActiveParty.MapCursorZ&1)) / 2;
                int cubeZI = Lightrealm.Game1.GameWorld.GamePlayerAssociation.ActiveParty.MapCursorZ;
                int cubeYI = -cubeXI - cubeZI;

                int cubeXJ = gridXJ - (gridYJ - (gridYJ & 1)) / 2;
                //gridYJ is effectively the Z parameter
                int cubeZJ = gridYJ;
                int cubeYJ = -cubeXJ - cubeZJ;

                // Calculate Manhattan distance in axial coordinates
                return (Math.Abs(cubeXI - cubeXJ) + Math.Abs(cubeYI - cubeYJ) + Math.Abs(cubeZI - cubeZJ)) / 2 <= radius;
            }

            // Here both cells come from the parameters, using the same odd-row conversion as
            // above.
            int cubeXI2 = gridXI - (gridYI - (gridYI & 1)) / 2;
            int cubeZI2 = gridYI;  // Use gridZI directly for Z
            int cubeYI2 = -cubeXI2 - cubeZI2;  // ycoordinate is -xCoord - zCoord

            int cubeXJ2 = gridXJ - (gridYJ - (gridYJ & 1)) / 2;
            //gridYJ is effectively the Z parameter
            int cubeZJ2 = gridYJ;
            int cubeYJ2 = -cubeXJ2 - cubeZJ2;

            // Calculate Manhattan distance in axial coordinates
            return (Math.Abs(cubeXI2 - cubeXJ2) + Math.Abs(cubeYI2 - cubeYJ2) + Math.Abs(cubeZI2- cubeZJ2)) / 2 <= radius;
        }
    }
}
