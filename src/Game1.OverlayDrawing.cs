/*
 * Draws overlay pieces on top of the game: the pinned-actions panel, a body representation scaled
 * to 0.6, a path status line, one-pixel hitbox outlines and a column list of entity names. While
 * drawing, the panel and name list also record screen rectangles: RectToString pairs each pinned
 * item's rectangle with its raw action string, and EntityHitboxes gets one (rectangle, entity)
 * pair per drawn name.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Linq;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// The tab texture is always drawn; the title, items and hint text appear only when the tab
        /// rectangle sits at X 2304.
        /// </summary>
        private void DrawPinnedActionsPanel(SpriteBatch spriteBatch, SpriteFont font, Color color)
        {
			spriteBatch.Draw(FavoritesT, pinnedTabRect, Color.White);

			if (pinnedTabRect.X == 2304)
			{
				string Title = "Pinned Actions";
				// 64 + 96 equals an item's left inset plus half its 192-pixel width, so the title
				// is centred over the item column.
				float titleX = pinnedTabRect.X + 64 + 96;
				float titleY = pinnedTabRect.Y + 32;
				DrawCenteredTextAtPosition(spriteBatch, Title, titleX, titleY, font, color);

				// The first item's top is SwitchDelay pixels below the tab's top; each item is 30
				// pixels tall, so item n starts at pinnedTabRect.Y + SwitchDelay + 30n.
				int yOffset = pinnedTabRect.Y + SwitchDelay;
				int itemHeight = 30;
				int itemWidth = 192;

				foreach (string item in PinnedActions)
				{
					Rectangle itemRect = new Rectangle(pinnedTabRect.X + 64, yOffset, itemWidth, itemHeight);
					// Underscores become spaces only for display; RectToString below stores the
					// raw item with its underscores.
					string itemText = FormatActionText(item.Replace('_', ' '));
					float itemX = itemRect.X + (itemRect.Width / 2);
					float itemY = itemRect.Y + (itemRect.Height / 2);

					DrawCenteredTextAtPosition(spriteBatch, itemText, itemX, itemY, font, color);

					// An existing entry is never overwritten, so a rectangle keeps the first item
					// stored for it.
					if (!(RectToString.ContainsKey(itemRect)))
					{
						RectToString[itemRect] = item;
					}

					yOffset += itemHeight;
				}

				// Draw option text
				string optionText1 = "or remove pins";
				string optionText2 = "CTRL click to add";
				// The hint is split across two lines: the second string sits 20 pixels above the
				// first, so it reads top to bottom as "CTRL click to add" then "or remove pins".
				float bottomY = pinnedTabRect.Y + pinnedTabRect.Height - 40;
				float optionX = pinnedTabRect.X + 64 + 96;
				DrawCenteredTextAtPosition(spriteBatch, optionText1, optionX, bottomY, font, color);
				DrawCenteredTextAtPosition(spriteBatch, optionText2, optionX, bottomY - 20, font, color);
			}
		}

		/// <summary>
		/// The base and frame textures are drawn first, then each of the twelve body parts is
		/// handed to DrawRepresentation with the same position.
		/// </summary>
		private void GenerateRepresentation(SpriteBatch spriteBatch, Vector2 position)
		{
			spriteBatch.Draw(BaseRepositionGUIT, position, null, Color.White, 0.0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0f);
			spriteBatch.Draw(BodyFrameT, position, null, Color.White, 0.0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0f);

			DrawRepresentation(spriteBatch, HeadRepT, "head", position);
			DrawRepresentation(spriteBatch, LeftArmRepT, "left arm", position);
			DrawRepresentation(spriteBatch, RightArmRepT, "right arm", position);
			DrawRepresentation(spriteBatch, LeftFootRepT, "left foot", position);
			DrawRepresentation(spriteBatch, LeftHandRepT, "left hand", position);
			DrawRepresentation(spriteBatch, RightHandRepT, "right hand", position);
			DrawRepresentation(spriteBatch, RightFootLeftT, "right foot", position);
			DrawRepresentation(spriteBatch, RightLegT, "right leg", position);
			DrawRepresentation(spriteBatch, LeftLegT, "left leg", position);
			DrawRepresentation(spriteBatch, TorsoT, "torso", position);
			DrawRepresentation(spriteBatch, RightShoulderT, "right shoulder", position);
			DrawRepresentation(spriteBatch, LeftShoulderT, "left shoulder", position);
		}

		private void DrawPath(SpriteBatch spriteBatch, SpriteFont BabyShibafont, string pathName, int level, int Y, Color color)
		{
			// A level above zero shows as "Name Level 3" in the given colour; zero or less shows
			// "(not activated)" in dark grey (40, 40, 40).
			string text = level > 0 ? $"{pathName} Level {level}" : $"{pathName} (not activated)";
			DrawCenteredText(_spriteBatch, text, Y, BabyShibafont, level > 0 ? color : new Color(40, 40, 40));
		}

		/// <summary>
		/// Each edge is a one-pixel strip of whiteRect; bottom and right are shifted by -1 to stay
		/// inside rect, e.g. X 10 and width 50 give a right strip at X 59.
		/// </summary>
		private void ShowEntityHitbox(SpriteBatch spriteBatch, Rectangle rect, Color color)
		{
			// Draw the rectangle's border as the hitbox

			spriteBatch.Draw(whiteRect, new Rectangle(rect.X, rect.Y, rect.Width, 1), color); // Top
			spriteBatch.Draw(whiteRect, new Rectangle(rect.X, rect.Y + rect.Height - 1, rect.Width, 1), color); // Bottom
			spriteBatch.Draw(whiteRect, new Rectangle(rect.X, rect.Y, 1, rect.Height), color); // Left
			spriteBatch.Draw(whiteRect, new Rectangle(rect.X + rect.Width - 1, rect.Y, 1, rect.Height), color); // Right
		}

		/// <summary>
		/// Draws the same four-strip outline as ShowEntityHitbox.
		/// </summary>
		private void ShowInterfaceHitbox(SpriteBatch spriteBatch, Rectangle rect, Color color)
		{
			// Draw the rectangle's border as the hitbox

			spriteBatch.Draw(whiteRect, new Rectangle(rect.X, rect.Y, rect.Width, 1), color); // Top
			spriteBatch.Draw(whiteRect, new Rectangle(rect.X, rect.Y + rect.Height - 1, rect.Width, 1), color); // Bottom
			spriteBatch.Draw(whiteRect, new Rectangle(rect.X, rect.Y, 1, rect.Height), color); // Left
			spriteBatch.Draw(whiteRect, new Rectangle(rect.X + rect.Width - 1, rect.Y, 1, rect.Height), color); // Right
		}

		/// <summary>
		/// Names start 50 pixels right and 100 pixels below position, one font line apart, and wrap
		/// once a name's bottom passes 460 pixels below position.Y.
		/// </summary>
		private void DrawEntityNames(Vector2 position, EntityList<Entity> items, string itemType)
		{
			float yOffset = position.Y + 100;
			float xOffset = position.X + 50;
			float secondColumnX = position.X + 200 + 10; // Start of the second column

			if (items.Count() == 0)
			{
				_spriteBatch.DrawString(BabyShibafont, "No Relevant " + itemType + ".", new Vector2(xOffset, yOffset), Color.White);
				return;
			}

			int itemIndex = 0;
			foreach (var item in items)
			{
				// Only the first referred-to name is shown, so every entity must have at least
				// one.
				var itemName = item.ReferredToNames[0];
				float drawY = yOffset + itemIndex * (BabyShibafont.LineSpacing);
				_spriteBatch.DrawString(BabyShibafont, itemName, new Vector2(xOffset, drawY), Color.White);
				Vector2 textSize = BabyShibafont.MeasureString(itemName);

				// Define the hitbox for the item name
				Rectangle hitbox = new Rectangle((int)(xOffset), (int)(drawY), (int)textSize.X, (int)textSize.Y);

				// Store the hitbox with its corresponding item name
				EntityHitboxes.Add((hitbox, item));

				// Wrap check runs after the item is drawn and its hitbox stored, so the item that
				// crosses the bottom limit stays in its column and the next one starts the next
				// column, as far right again as the second is from the first, at the top.
				if (drawY + textSize.Y > position.Y + 560 - 100)
				{
					// The column step is secondColumnX - (position.X + 50) = 160, so with
					// position.X 0 the columns start at X 50, 210, 370.
					xOffset += secondColumnX - (position.X + 50);
					itemIndex = 0;
					yOffset = position.Y + 100;
				}
				else
				{
					itemIndex++;
				}
			}
		}
	}
}
