/*
 * Draws an architect as a stack of sprites, plus a single worn item, the tutorial text box and a
 * paged list of objects. Each method draws straight onto game._spriteBatch, so it must run between
 * the caller's Begin and End, and a later draw covers an earlier one. DrawArchitect draws in a
 * fixed order: shadow, mirror backdrop, left weapon, body, hair, brand, clothing layers, right
 * weapon, companion, water overlay and protection tint. It returns early for dead, non-humanoid
 * and origin-placed figures. DrawArchitect and ShowChronicleObjectPage both append clickable
 * rectangles to the shared EntityHitboxes list. ShowChronicleObjectPage reads MaximumObjectPage
 * for its header before recomputing it at the end of the call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Humanizer;


namespace Lightrealm
{
    public partial class Game1 : Game
    {
        private sealed partial class ScreenDrawer {
            /// <summary>
            /// Draws the given architect at the specified coordinates on the screen.
            /// </summary>
            internal void DrawArchitect(Architect a, int x, int y, double Scale, bool Inverted, bool Mirror) {
                int ArchitectWidth;
                int ArchitectHeight;
                Rectangle ArchitectRect;
                int WeaponWidth;
                int WeaponHeight;
                int weaponX;
                int weaponY;
                Rectangle WeaponRect;
                SpriteEffects SpriteEffect;
                Object mainHand;
                Object offHand;
                Object lHand;
                Object rHand;
                string characterLRectName;
                string characterRRectName;
                Texture2D characterLSheet = null;
                Rectangle? characterLRect = null;
                Texture2D characterRSheet = null;
                Rectangle? characterRRect = null;
                Color weaponLColor = Color.White;
                Color weaponRColor = Color.White;
                // An airborne architect gets a shadow at its ground position, and then the whole
                // figure is raised by 30 scaled pixels per foot. For example, Scale 0.2 at 3 feet
                // moves y up by 18. Mirror draws never get the shadow or the lift.
                if(a.YLevelInFeet > 0 && !Mirror) {
                    int shadowWidth = (int)(300 * Scale);
                    int shadowHeight = (int)(1000 * Scale);
                    Rectangle shadowRect = new Rectangle(x, y, shadowWidth, shadowHeight);
                    game._spriteBatch.Draw(game.CharacterSheet, shadowRect, game.CharacterRects["shadow"], Color.White);
                    y -= (int)(30 * Scale * a.YLevelInFeet);
                }
                // Calculate the dimensions of the architect based on the scale
                ArchitectWidth = (int)(300 * Scale);
                // The body box is 300 by 1000 art units times Scale, so Scale 0.2 gives a 60 by
                // 200 box. Sprites from the base sheet, brands and clothing are all stretched into
                // this box.
                ArchitectHeight = (int)(1000 * Scale);

                // Define the rectangle to draw
                ArchitectRect = new Rectangle(x, y, ArchitectWidth, ArchitectHeight);

                // Calculate the dimensions of the weapon based on the scale
                WeaponWidth = (int)(500 * Scale);
                // The weapon box is wider and taller than the body box, at 500 by 1150 times Scale
                // (100 by 230 at Scale 0.2). It also serves as the click box, the mirror backdrop,
                // the water overlay area and the frame for most non-humanoid sprites.
                WeaponHeight = (int)(1150 * Scale);

                // Center the weapon rect over the architect rect
                weaponX = x + ArchitectWidth / 2;
                weaponY = y + ArchitectHeight / 2;

                // Adjust the position to center the weapon rect over the architect rect
                weaponX = weaponX - WeaponWidth / 2;
                // Both boxes share a centre. For example, x 100, y 50 and Scale 0.2 give a centre
                // of (130, 150), so the weapon box starts at (80, 35) and overhangs the body box
                // by 20 pixels on each side and 15 above and below.
                weaponY = weaponY - WeaponHeight / 2;
                // Define the rectangle to draw
                WeaponRect = new Rectangle(weaponX, weaponY, WeaponWidth, WeaponHeight);

                SpriteEffect = Inverted ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

                // A position of exactly (0, 0) is taken as nothing to draw. This check uses y
                // after the airborne lift, and it comes after the shadow has already been drawn.
                if (x == 0 && y == 0)
                    return;

                Architect originalArchitect = a;
                // Appearance comes from the look-alike architect from here on. Alive or dead, the
                // hitbox, party membership and where it stands are still read from the real one.
                a = a.ArchitectILookLike;

                // The main appendage decides the hands: if its type starts with "right", the main
                // held object is in the right hand, otherwise the off-hand object is. The next
                // block then maps hands to the left and right sprite slots. Inverting swaps the
                // slots so that they follow the horizontal flip.
                bool isRightMainHand = a.MainInteractionAppendage.Type.StartsWith("right");
                mainHand = isRightMainHand ? a.MainHeldObject : a.OffHeldObject;
                offHand = isRightMainHand ? a.OffHeldObject : a.MainHeldObject;

                if (!Inverted)
                {
                    lHand = offHand;
                    rHand = mainHand;
                }    
                else
                {
                    lHand = mainHand;
                    rHand = offHand;
                }

                characterLRectName = null;
                characterRRectName = null;
                characterLSheet = null;
                characterLRect = null;
                characterRSheet = null;
                characterRRect = null;

                // Handle each hand separately
                weaponLColor = Color.White;
                weaponRColor = Color.White;

                if (lHand != null) // Left hand
                {
                    // The weapon sprite key is the held object's type with spaces removed,
                    // lowercased, plus "l", so "Short Sword" looks up "shortswordl". With no such
                    // key the sheet stays null and this hand draws nothing, although its tint is
                    // still worked out.
                    characterLRectName = lHand.Type.Replace(" ", "").ToLower() + "l";
                    if (game.CharacterRectsWeapons.TryGetValue(characterLRectName, out var lHandWeaponRect))
                    {
                        characterLSheet = game.CharacterSheetWeapons;
                        characterLRect = lHandWeaponRect;
                    }

                    if (lHand.Materials?.Count > 0)
                    {
                        // The tint is the colour name of the object's first material, mapped
                        // through ColorConverter. An object with no materials stays white.
                        weaponLColor = ColorConverter[lHand.Materials[0].Color];
                    }
                }

                if (rHand != null) // Right hand
                {
                    // This is the same key rule as for the left slot, with an "r" suffix, so both
                    // slots can hold different art for one weapon type.
                    characterRRectName = rHand.Type.Replace(" ", "").ToLower() + "r";
                    if (game.CharacterRectsWeapons.TryGetValue(characterRRectName, out var rHandWeaponRect))
                    {
                        characterRSheet = game.CharacterSheetWeapons;
                        characterRRect = rHandWeaponRect;
                    }

                    if (rHand.Materials?.Count > 0)
                    {
                        weaponRColor = ColorConverter[rHand.Materials[0].Color];
                    }
                }
                

                // In a mirror view the mirror texture is drawn first across the weapon box, so
                // every later layer sits on top of it.
                if (Mirror)
                {
                    game._spriteBatch.Draw(game.MirrorT, WeaponRect, Color.White);
                }

                // The left-slot weapon is drawn before the body so the body covers it, while the
                // right-slot weapon is drawn after the clothing. It is skipped only when the
                // architect is invisible and PathOfShadowLevel is at least 6. Because this comes
                // before the alive and race checks, dead and non-humanoid architects still get
                // their left-slot weapon.
                if (!a.Invisible || a.PathOfShadowLevel < 6) { 
                    if (characterLSheet != null && characterLRect.HasValue)
                    {
                        game._spriteBatch.Draw(characterLSheet, ArchitectRect, characterLRect.Value, weaponLColor, 0.0f, Vector2.Zero, SpriteEffect, 0.0f);
                    }
                }


                // Set SamplerState based on screen height
                game._spriteBatch.GraphicsDevice.SamplerStates[0] = game._graphics.PreferredBackBufferHeight >= 1440
                                                ? SamplerState.LinearClamp  // High resolution
                                                : SamplerState.PointClamp;  // Low resolution

                // Liveness comes from the real architect, but the race comes from the look-alike.
                // Humanoid races get the "dead" sprite: dark gray for nightfell, light gray for
                // archaix, white otherwise. Every dead architect returns here, before any hitbox
                // is added, so dead figures cannot be clicked.
                if (!originalArchitect.IsAlive) {
                    Color deadColor = Color.White;
                    switch(a.Race.Name.ToLower()) {
                      case "nightfell":
                        deadColor = new Color(46, 46, 46);
                        break;
                      case "archaix":
                        deadColor = new Color(142, 142, 141);
                        break;
                    }
                    if (GameWorld.HumanoidRaces.Contains(a.Race)) {
                        game._spriteBatch.Draw(game.CharacterSheet, ArchitectRect, game.CharacterRects["dead"], deadColor);
                    }
                    return;
                }


                // Hitboxes are recorded only while no skills, spells or body-parts panel is open.
                // In SplitMode a member of the active party gets only the top half of the weapon
                // box (115 of 230 pixels at Scale 0.2). Every other architect gets the full box.
                if (!IsShowingSkills && !IsShowingSpells && !IsShowingBodyParts)
                {
                    if (SplitMode && GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(originalArchitect))
                    {
                        Rectangle halfRect = new Rectangle(WeaponRect.X, WeaponRect.Y, WeaponRect.Width, WeaponRect.Height / 2);
                        EntityHitboxes.Add((halfRect, originalArchitect));
                    }
                    else
                    {
                        EntityHitboxes.Add((WeaponRect, originalArchitect));
                    }
                }

                string characterTexture;
                Texture2D characterSheetToDraw = null;
                // Non-humanoid races are drawn as one sprite and the method returns. An invisible
                // non-humanoid draws nothing more, but it already has a hitbox from the step
                // above.
                if (!GameWorld.HumanoidRaces.Contains(a.Race))
                {
                    
                    if (!a.Invisible)
                    {
                        characterSheetToDraw = null;
                        bool hasStripes = false;
                        characterTexture = "white";
                        string raceColor = a.Race.Name.ToLower();
                        // Races listed in RacesWithFades use a "<race>_faded" key, except in
                        // mirror draws, which keep the plain race name.
                        if (!Mirror && RacesWithFades.Contains(raceColor))
                        {
                            raceColor = raceColor + "_faded";
                        }

                        bool isUseYourImagination = false;
                        // The key is looked up first on the secondary sheet, then on the main
                        // sheet, and last as the "useyourimagination" sprite on the main sheet.
                        // The matching sheet is remembered so the right texture is drawn.
                        if (game.CharacterRectsOther.TryGetValue(raceColor, out Rectangle raceColorARect))
                        {
                            characterSheetToDraw = game.CharacterSheetOther;
                        }
                        else if (game.CharacterRects.TryGetValue(raceColor, out raceColorARect))
                        {
                            characterSheetToDraw = game.CharacterSheet;
                        }
                        else if (game.CharacterRects.TryGetValue("useyourimagination", out raceColorARect))
                        {
                            isUseYourImagination = true;
                            characterSheetToDraw = game.CharacterSheet;
                        }
                           
                        // Race names are matched here exactly and without lowercasing. The listed
                        // colossal races take their tint name from ColossalColoring, and every
                        // other race takes it from Race.Color.
                        switch (a.Race.Name)
                        {
                            case "wyrm":
                            case "shobe":
                            case "serpent":
                            case "cnidriarch":
                            case "quetzal":
                                characterTexture = a.ColossalColoring;
                                break;
                            default:
                                characterTexture = a.Race.Color;
                                break;
                        }
                        // Only the two listed races are striped. They ignore their colour name and
                        // get the cycling rainbow tint below.
                        switch (a.Race.Name)
                        {
                            case "isofractal":
                            case "icosidodecahedron":
                                hasStripes = true;
                                break;
                            default:
                                hasStripes = false;
                                break;
                        }
                        // Calculate the interpolation factor based on the color tick
                        int ticksPerChar = game.ColorTick / SwitchDelay;
                        int index = ticksPerChar % 6; // Number of colors
                        float progress = (float)(game.ColorTick % SwitchDelay) / SwitchDelay;

                        // Start with the initial colors
                        int r = 0, g = 0, b = 0;

                        // Interpolate between the colors
                        switch (index)
                        {
                            case 0: // Red to Yellow
                                r = 255;
                                g = (int)(progress * 255);
                                b = 0;
                                break;
                            case 1: // Yellow to Green
                                r = 255 - (int)(progress * 255);
                                g = 255;
                                b = 0;
                                break;
                            case 2: // Green to Cyan
                                r = 0;
                                g = 255;
                                b = (int)(progress * 255);
                                break;
                            case 3: // Cyan to Blue
                                r = 0;
                                g = 255 - (int)(progress * 255);
                                b = 255;
                                break;
                            case 4: // Blue to Magenta
                                r = (int)(progress * 255);
                                g = 0;
                                b = 255;
                                break;
                            case 5: // Magenta to Red
                                r = 255;
                                g = 0;
                                b = 255 - (int)(progress * 255);
                                break;
                        }

                        // A non-striped race starts at white and takes its named colour only when
                        // that name is not empty. A striped race keeps the rainbow colour.
                        Color shinningColor = hasStripes ? new Color(r, g, b) : Color.White;

                        if (characterTexture != "" && !hasStripes)
                        {
                            shinningColor = ColorConverter[characterTexture];
                        }

                        // Any race whose name contains "shiba", and the fallback sprite, fit the
                        // body box. Every other non-humanoid sprite fills the larger weapon box.
                        Rectangle drawingRect = (a.Race.Name.Contains("shiba") | isUseYourImagination) ? ArchitectRect : WeaponRect;
                        game._spriteBatch.Draw(characterSheetToDraw, drawingRect, raceColorARect, shinningColor, rotation: 0f, Vector2.Zero, Inverted ? SpriteEffects.FlipHorizontally : SpriteEffects.None, layerDepth: 0f);

                        return;

                    }
                    return;
                }


                // Only the exact string "female" picks the female art; any other value of Sex uses
                // the male art.
                string startingHeadTile = a.Sex == "female" ? "FemaleT" : "MaleT";


                //draw the top and bottom of the architect...
                string racePlate;
                // An invisible humanoid skips the base plate, hair and brand, but still goes on to
                // the clothing loop, which applies its own invisibility rules.
                if (!a.Invisible)
                {
                    // The base plate is luminarch or nightfell art for those races. Any other
                    // humanoid race uses the archaix plate, in the female or male form.
                    switch(a.Race.Name) {
                      case "luminarch":
                        racePlate = startingHeadTile == "FemaleT" ? "luminarchfemale" : "luminarchmale";
                        break;
                      case "nightfell":
                        racePlate = startingHeadTile == "FemaleT" ? "nightfellfemale" : "nightfellmale";
                        break;
                      default:
                        racePlate = startingHeadTile == "FemaleT" ? "archaixfemale" : "archaixmale";
                        break;
                    }
                    if (Inverted)
                    {
                        game._spriteBatch.Draw(game.CharacterSheet, ArchitectRect, game.CharacterRects[racePlate], Color.White, rotation: 0f, Vector2.Zero, SpriteEffects.FlipHorizontally, 0f);
                    }
                    else
                    {
                        game._spriteBatch.Draw(game.CharacterSheet, ArchitectRect, game.CharacterRects[racePlate], Color.White);
                    }



                    // The same race split picks the hair colour suffix that DrawSkinTone adds to
                    // the style name to form its sprite key.
                    switch(a.Race.Name) {
                      case "luminarch":
                        racePlate = "white";
                        break;
                      case "nightfell":
                        racePlate = "black";
                        break;
                      default:
                        racePlate = "gray";
                        break;
                    }
                    DrawSkinTone(a, racePlate, ArchitectRect, Inverted);

                    //draw the architect's brand
                    if (GameWorld.HumanoidRaces.Contains(a.Race))
                    {
                        if (Inverted)
                        {
                            // The brand sprite is looked up by the architect's Brand and tinted
                            // through ColorConverter with BrandColor, flipped to match the body.
                            game._spriteBatch.Draw(game.CharacterSheetBrands, ArchitectRect, game.CharacterRectsBrands[a.Brand], ColorConverter[a.BrandColor], 0f, Vector2.Zero, SpriteEffects.FlipHorizontally, 0f);
                        }
                        else
                        {
                            game._spriteBatch.Draw(game.CharacterSheetBrands, ArchitectRect, game.CharacterRectsBrands[a.Brand], ColorConverter[a.BrandColor]);
                        }
                    }
                    
                }
                


                // Groups are drawn from first to last, so later groups appear on top, and the
                // chestplate layer ends up over robes and everything before it. Within a group,
                // types are visited in the order listed.
                List<string[]> layerOrder = new List<string[]>
                {
                    new string[] { "body"},
                    new string[] { "undergarment", "brassiere" },
                    new string[] { "flair" },
                    new string[] { "pants", "shorts" },
                    new string[] { "leggings" },
                    new string[] { "otherClothing" },
                    new string[] { "armor" },
                    new string[] { "skirt", "kilt" },
                    new string[] { "left boot", "right boot" },
                    new string[] { "robe" },
                    new string[] { "chestplate" }
                    
                };

                // Helmets, boots and gauntlets all fall into the single "armor" category, which is
                // drawn after "otherClothing".
                HashSet<string> armorItems = new HashSet<string>
                    {
                        "helmet", "left boot", "right boot", "left gauntlet", "right gauntlet"
                    };

                // These types keep their own name as their category. A chestplate is its own
                // category, and any other type goes into "otherClothing".
                HashSet<string> wornItemsExceptArmor = new HashSet<string>
                    {
                        "undergarment", "brassiere", "robe", "shirt", "pants", "leggings", "skirt", "kilt", "hat", "flair"
                    };

                // Each category name maps to the items that fell into it, filled by the loop below
                // from a.Clothing.
                Dictionary<string, EntityList<Object>> clothingDict = new Dictionary<string, EntityList<Object>>();

                // Categorize the architect's clothing
                foreach (Object clothingItem in a.Clothing)
                {
                    string category = "otherClothing";
                    if (clothingItem.Type == "chestplate")
                    {
                        category = "chestplate";
                    }
                    else if (armorItems.Contains(clothingItem.Type))
                    {
                        category = "armor";
                    }
                    else if (wornItemsExceptArmor.Contains(clothingItem.Type))
                    {
                        category = clothingItem.Type;
                    }

                    if (!clothingDict.ContainsKey(category))
                    {
                        clothingDict[category] = new EntityList<Object>();
                    }
                    clothingDict[category].Add(clothingItem);
                }

                // Draw the clothing in the correct layer order
                foreach (var layer in layerOrder)
                {
                    foreach (string type in layer)
                    {
                        if (clothingDict.ContainsKey(type))
                        {
                            foreach (var clothingItem in clothingDict[type])
                            {
                                // While invisible, undergarments and brassieres are always hidden.
                                // At PathOfShadowLevel 6 or more, every clothing item is hidden.
                                if (a.Invisible && (clothingItem.Type == "undergarment" || clothingItem.Type == "brassiere"))
                                {
                                    continue;
                                }
                                if (a.Invisible && a.PathOfShadowLevel >= 6)
                                {
                                    continue;
                                }

                                //remap left and right based of ficked art
                                string clothingItemTypeFixed = clothingItem.Type;
                                // When the figure is flipped, the left and right prefixes are
                                // swapped so that the mirrored sprite uses the art for the other
                                // side. For example, "left boot" becomes "right boot", since
                                // Substring(4) keeps " boot".
                                if (Inverted)
                                {
                                    if (clothingItemTypeFixed.StartsWith("left"))
                                    {
                                        clothingItemTypeFixed = "right" + clothingItemTypeFixed.Substring(4);
                                    }
                                    else if (clothingItemTypeFixed.StartsWith("right"))
                                    {
                                        clothingItemTypeFixed = "left" + clothingItemTypeFixed.Substring(5);
                                    }
                                }
                                // Shirts, robes and chestplates have separate art by sex, so
                                // "robe" worn by a female architect looks up "robe female".
                                if (clothingItemTypeFixed.EndsWith("shirt") || clothingItemTypeFixed == "robe" || clothingItemTypeFixed == "chestplate")
                                {
                                    clothingItemTypeFixed = clothingItemTypeFixed + " " + a.Sex;
                                }

                                // A dye overrides the material colour. Only the value "none" falls
                                // back to the colour of the first material.
                                Color ClothingColor = clothingItem.DyedColor != "none" ? ColorConverter[clothingItem.DyedColor] : ColorConverter[clothingItem.Materials[0].Color];

                                // An item is drawn only if a sprite exists for its adjusted type
                                // and the item is marked visible. The colour above is worked out
                                // either way.
                                if (game.CharacterRects.ContainsKey(clothingItemTypeFixed) && clothingItem.ClothingVisible)
                                {
                                    Rectangle clothingRect = game.CharacterRects[clothingItemTypeFixed];
                                    if (Inverted)
                                    {
                                        game._spriteBatch.Draw(game.CharacterSheet, ArchitectRect, clothingRect, ClothingColor, rotation: 0f, Vector2.Zero, SpriteEffects.FlipHorizontally, 0f);
                                    }
                                    else
                                    {
                                        game._spriteBatch.Draw(game.CharacterSheet, ArchitectRect, clothingRect, ClothingColor);
                                    }
                                }
                            }
                        }
                    }
                }

                
                
                //draw the hand weapons
                if (!a.Invisible || a.PathOfShadowLevel < 6)
                {
                    // The right-slot weapon goes on after every clothing layer, with the same
                    // invisibility rule as the left slot.
                    if (characterRSheet != null && characterRRect.HasValue)
                    {
                        game._spriteBatch.Draw(characterRSheet, ArchitectRect, characterRRect.Value, weaponRColor, 0.0f, Vector2.Zero, SpriteEffect, 0.0f);
                    }
                }


                //draw the companion
                if(a.CompanionColor != "nocomp" && !a.Invisible) {
                    // A companion is drawn one body width beside the figure: to the right when
                    // inverted, to the left otherwise. It is a fixed 64 by 64 pixels that does not
                    // scale, and it is not drawn for "nocomp" or for invisible architects.
                    int offset = Inverted ? ArchitectRect.Width : -ArchitectRect.Width;

                    Rectangle CompRect = new Rectangle(
                        ArchitectRect.X + offset, //x
                        ArchitectRect.Y, //y
                        64, //width
                        64); //height

                    SpriteEffects a_effect = Inverted ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
                    game._spriteBatch.Draw(game.CuteGuyT, CompRect, null, ColorConverter[a.CompanionColor], rotation: 0.0f, Vector2.Zero, a_effect, 0.0f);
                }

                //draw the shallow water overlay if the architect is standing over shallow water biome
                if (!Mirror && GameState != "charedit" && originalArchitect.YLevelInFeet == 0 && originalArchitect.Room == null && originalArchitect.Block != null && originalArchitect.Block.Biome == "ocean") {
                    game._spriteBatch.Draw(game.WaterOverlayT, WeaponRect, Color.White);
                }



              // A protected look-alike gets a gray-tinted full-body sprite as its topmost layer,
              // never flipped, so it covers everything drawn before it.
              if (a.Protected && game.CharacterRects.TryGetValue("useyourimagination", out Rectangle FullRect))
              {
                game._spriteBatch.Draw(game.CharacterSheet, ArchitectRect, FullRect, Color.Gray, rotation: 0f, Vector2.Zero, SpriteEffects.None, 0f);
              }
            }

            /// <summary>
            /// Draws the architect's hair style in the given skin tone.
            /// </summary>
            internal void DrawSkinTone(Architect a, string raceColor, Rectangle rect, bool inverted)
            {
                // HairID indexes this array, and any ID outside 0 to 3 draws no hair. HairID 1
                // with colour "black" forms the key "windswept_black", and a missing key also
                // draws nothing.
                string[] hairTypes = new string[] { "vibrant", "windswept", "diminished", "swirl" };

                if (a.HairID >= 0 && a.HairID < hairTypes.Length)
                {
                    string hairKey = hairTypes[a.HairID] + "_" + raceColor;

                    if (game.CharacterRects.TryGetValue(hairKey, out Rectangle hairRect))
                    {
                        game._spriteBatch.Draw(game.CharacterSheet, rect, hairRect, Color.White, 0f, Vector2.Zero, inverted ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0f);
                    }
                }
            }

            /// <summary>
            /// Will not necessarily be clothing item (may also be armor or others)
            /// </summary>
            internal void DrawClothingItem(Vector2 position, Object clothingItem, float scale, bool inverted, Architect a, bool Mirror)
            {
                // The invisibility rules match DrawArchitect's clothing loop: undergarments are
                // hidden while invisible, and everything is hidden at PathOfShadowLevel 6 or more.
                if (clothingItem == null) return;

                if (a.Invisible)
                {
                    if (clothingItem.Type == "undergarment" || clothingItem.Type == "brassiere")
                    {
                        return;
                    }
                    if (a.PathOfShadowLevel >= 6)
                    {
                        return;
                    }
                }

                //remap left and right based of ficked art
                string[] parts = clothingItem.Type.Split(' ');
                // Here the left and right swap depends on Mirror, not on inverted. Only an exact
                // first word "left" or "right" is swapped, so "left gauntlet" becomes "right
                // gauntlet".
                if (Mirror)
                {
                    if (parts[0] == "left")
                    {
                        parts[0] = "right";
                    }
                    else if (parts[0] == "right")
                    {
                        parts[0] = "left";
                    }
                }
                string clothingItemType = string.Join(' ', parts);

                // This is the same sex suffix rule as in DrawArchitect, applied after the side
                // swap.
                if (clothingItemType == "chestplate" || clothingItemType.EndsWith("shirt") || clothingItemType == "robe")
                {
                    clothingItemType = clothingItemType + " " + a.Sex;
                }

                // The method returns on a missing sprite before the colour lookup, so items
                // without art draw neither their backdrop nor themselves.
                if (!game.CharacterRects.ContainsKey(clothingItemType))
                {
                    return;
                }
                Color clothingColor = clothingItem.DyedColor != "none" ? ColorConverter[clothingItem.DyedColor] : ColorConverter[clothingItem.Materials[0].Color];

                // Calculate the dimensions of the clothing item based on the scale
                int clothingWidth = (int)(300 * scale);
                // The item box is body-sized at the given scale: 300 by 1000 times scale, placed
                // with its top-left at the position.
                int clothingHeight = (int)(1000 * scale);

                // Define the rectangle to draw
                Rectangle clothingRect = new Rectangle((int)position.X, (int)position.Y, clothingWidth, clothingHeight);

                // Draw the clothing item
                SpriteEffects spriteEffect = inverted ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
                // The mirror texture is drawn as a backdrop in the same box and with the same
                // flip, and the tinted item is drawn over it.
                game._spriteBatch.Draw(game.MirrorT, clothingRect, null, Color.White, 0.0f, Vector2.Zero, spriteEffect, 0.0f);

                game._spriteBatch.Draw(game.CharacterSheet, clothingRect, game.CharacterRects[clothingItemType], clothingColor, 0.0f, Vector2.Zero, spriteEffect, 0.0f);
            }



            internal void DrawTutorialText()
            {

                // The box is shown while the tutorial is active at any phase other than 0, and
                // phase 40 shows even when inactive. In every other case the continue control is
                // locked.
                if ((TutorialPhase != 0 && TutorialActive) || TutorialPhase == 40)
                {
                    // The layout uses a fixed 2560 by 1440 frame, not the actual back buffer size.
                    int screenWidth = 2560;
                    int screenHeight = 1440;

                    int textBoxWidth = 979;
                    int textBoxHeight = 192;

                    // The box is centred horizontally and sits 64 pixels above the bottom. (2560 −
                    // 979) / 2 gives 790.5, which is truncated to 790, and Y is 1440 − 192 − 64 =
                    // 1184.
                    float textBoxX = (screenWidth - textBoxWidth) / 2f;

                    float textBoxY = screenHeight - textBoxHeight - 64;

                    Rectangle textBoxRect = new Rectangle((int)textBoxX, (int)textBoxY, textBoxWidth, textBoxHeight);
                    game._spriteBatch.Draw(game.TutorialT, new Vector2(textBoxRect.X, textBoxRect.Y), Color.White);

                    // Choose the appropriate text string based on the tutorial phase
                    string text;
                    if (TutorialPhase != 40)
                    {
                        // Placeholders are filled from the current district and, when the text
                        // names someone, the first nightfell architect. Phase 40 uses its text as
                        // written.
                        text = TutorialSteps[TutorialPhase].Item1
                                        .Replace("[DISTRICTNAME]", MostRecentPartyTurnArchitect.District.Name)
                                        .Replace("[NAME]", TutorialSteps[TutorialPhase].Item1.Contains("[NAME]") ? LoadedArchitects.First(a => a.Race.Name == "nightfell").Name : "");
                    }
                    else
                    {
                        text = TutorialSteps[TutorialPhase].Item1;
                    }

                    //wrap the text at around 90 characters, preferably at a space
                    List<string> wrappedText = new List<string>();
                    // LastIndexOf(' ', 90) searches backwards from index 90, so each line breaks
                    // at the last space at or before that point. With no space, the line is cut
                    // hard at 90. Trim drops the break space, and the loop ends once the rest fits
                    // in 90 characters.
                    while (text.Length > 90)
                    {
                        int wrapIndex = text.LastIndexOf(' ', 90);
                        if (wrapIndex == -1)
                        {
                            wrapIndex = 90;
                        }

                        wrappedText.Add(text.Substring(0, wrapIndex).Trim());
                        text = text.Substring(wrapIndex).Trim();
                    }
                    wrappedText.Add(text);


                    // Lines are 30 pixels apart and centred in the box, raised by 20. For example,
                    // three lines start at 1184 + (192 − 90) / 2 − 20 = 1215.
                    float lineY = textBoxRect.Y + ((textBoxHeight - (wrappedText.Count * 30)) / 2) - 20;

                    // Draw each line of text
                    for (int i = 0; i < wrappedText.Count; i++)
                    {
                        // Each line is centred on the full frame width, which matches the box
                        // centre because the box is centred on that width too.
                        Vector2 textSize = BabyShibafont.MeasureString(wrappedText[i]);

                        //center the text over the entire window...
                        float lineX = (screenWidth - textSize.X) / 2; // Centered horizontally

                        game._spriteBatch.DrawString(BabyShibafont, wrappedText[i], new Vector2(lineX, lineY + (i * 30)), Color.White);
                    }
                    // The second value of the current step decides whether the continue control is
                    // unlocked while this step is shown.
                    if (TutorialSteps[TutorialPhase].Item2)
                    {
                        TutorialContinue.InvisibleLock = false;
                    }
                    else
                    {
                        TutorialContinue.InvisibleLock = true;
                    }
                }
                else
                {
                    TutorialContinue.InvisibleLock = true;
                }
            }



            internal void ShowChronicleObjectPage(SpriteBatch spriteBatch, List<(string, int, int, Color, Object)> list, Vector2 startCoords, SpriteFont font, int CurrentObjectPage, int itemsPerPage, int selectedIndex)
            {
                // lineNumber counts 25-pixel rows below startCoords and is shared by the header,
                // the hints and the item rows.
                int lineNumber = 0;

                // Check if the most recent Party Turn Architect is blind
                if (MostRecentPartyTurnArchitect != null && GameWorld.GameMode == "chronicle" && MostRecentPartyTurnArchitect.BlindCycles > 0)
                {
                    // Display a message that the architect is blind
                    string blindMessage = "You are currently blind.";
                    // A blind party architect in chronicle mode sees only this message. No items
                    // or hitboxes are drawn, and MaximumObjectPage is not updated.
                    Vector2 blindMessagePos = new Vector2(startCoords.X, startCoords.Y + lineNumber * 25);
                    spriteBatch.DrawString(font, blindMessage, blindMessagePos, Color.Yellow);
                    return; // Exit the method early
                }

                // Calculate the starting and ending index for the current page
                int start = CurrentObjectPage * itemsPerPage;
                // The page slice is clamped to the list: page 2 with 10 per page and 23 items
                // covers indexes 20 to 22. At the end, MaximumObjectPage becomes the number of
                // pages rounded up, minus one (2 here), and it is 0 for an empty list.
                int end = Math.Min(start + itemsPerPage, list.Count);

                //draw the current page #
                string currentPageMsg = $"(page {CurrentObjectPage + 1} of {MaximumObjectPage + 1}, use CTRL + / -)";
                // The header shows MaximumObjectPage as left by the previous call, because it is
                // recomputed only after the items are drawn.
                Vector2 currentPageMsgCoords = new Vector2(startCoords.X, startCoords.Y + lineNumber * 25);
                spriteBatch.DrawString(font, currentPageMsg, currentPageMsgCoords, Color.White);
                lineNumber++;

                if (!InInventory)
                {
                    // The pick-up hint appears outside the inventory, while Tab is not held, and
                    // outside ascendant mode.
                    if (!Keyboard.GetState().IsKeyDown(Keys.Tab) && GameWorld.GameMode != "ascendant")
                    {
                        currentPageMsg = "Click to Pick Up. Shift Click to Pick Up Stack.";
                        currentPageMsgCoords = new Vector2(startCoords.X, startCoords.Y + lineNumber * 25);
                        spriteBatch.DrawString(font, currentPageMsg, currentPageMsgCoords, Color.White);
                        lineNumber++;
                    }
                }

                // In the give and take ascendant states a hint line for the Enter action is added.
                // Only one of the two can show.
                if (AscendantState == "giveitems")
                {
                    currentPageMsg = "Press Enter to gift an item to this architect. [X] to cancel.";
                    currentPageMsgCoords = new Vector2(startCoords.X, startCoords.Y + lineNumber * 25);
                    spriteBatch.DrawString(font, currentPageMsg, currentPageMsgCoords, Color.White);
                    lineNumber++;
                }
                else if (AscendantState == "takeitems")
                {
                    currentPageMsg = "Press Enter to move an item to your organizational stockpile. [X] to cancel.";
                    currentPageMsgCoords = new Vector2(startCoords.X, startCoords.Y + lineNumber * 25);
                    spriteBatch.DrawString(font, currentPageMsg, currentPageMsgCoords, Color.White);
                    lineNumber++;
                }


                // The exit hint appears only when the party architect is inside a structure,
                // outside the inventory, and Tab is not held.
                if (MostRecentPartyTurnArchitect.Structure != null && !InInventory)
                {
                    if (!Keyboard.GetState().IsKeyDown(Keys.Tab))
                    {
                        currentPageMsg = "[<] denotes a nearby exit. Click Door To Enter.";
                        currentPageMsgCoords = new Vector2(startCoords.X, startCoords.Y + lineNumber * 25);
                        spriteBatch.DrawString(font, currentPageMsg, currentPageMsgCoords, Color.White);
                        lineNumber++;
                    }
                }
                // An empty list in the ascendant game state shows "empty" and returns before the
                // items and the page recount.
                if(GameState == "ascendant" && list.Count == 0)
                {
                    currentPageMsg = "This storage is empty";
                    currentPageMsgCoords = new Vector2(startCoords.X, startCoords.Y + lineNumber * 25);
                    spriteBatch.DrawString(font, currentPageMsg, currentPageMsgCoords, Color.White);
                    return;
                }
                // Item rows start 20 pixels lower than the header rows but keep counting
                // lineNumber from where the hints stopped.
                startCoords = new Vector2(startCoords.X, startCoords.Y + 20);

                for (int i = start; i < end; i++)
                {
                    var (text, count, hierarchyCount, textColor, obj) = list[i];

                    //add artificatility levels if it's the marketplace to let players know the item's value.
                    string priceMesg = MostRecentPartyTurnArchitect.Structure != null && MostRecentPartyTurnArchitect.Structure.Type == "market"
                        ? ", (" + obj.Value() + "* ea.)" : "";

                    // A selectedIndex of -1 hides the checkboxes; otherwise the selected row gets
                    // "[X] " and the rest "[ ] ". Each hierarchy level indents by four spaces.
                    // SplitMode shows only the name, and otherwise the count and any market price
                    // follow, so "Rope" at level 1 with count 3 reads "    Rope x3".
                    string textWithIndex = (selectedIndex == -1 ? "" : (i == selectedIndex ? "[X] " : "[ ] "))
                       + (SplitMode ? new string(' ', 4 * hierarchyCount) + text
                       : new string(' ', 4 * hierarchyCount) + text + " x" + count + priceMesg);

                    Vector2 textPosition = new Vector2(startCoords.X, startCoords.Y + lineNumber * 25);
                    spriteBatch.DrawString(font, textWithIndex, textPosition, textColor);
                    // The measured size centres the imbuement icons vertically on the line, and
                    // the same measured extent becomes the item's click hitbox.
                    Vector2 textSize = font.MeasureString(textWithIndex);




                    // Imbuement icons are 16-pixel squares placed leftwards from the text in
                    // 28-pixel steps. Active imbuements are white and inactive ones gray.
                    if (ShowImbuements)
                    {
                        for (int imbuementNumber = 0; imbuementNumber < obj.Imbuements.Count; imbuementNumber++)
                        {
                            Color imbuementColor = obj.Imbuements[imbuementNumber].IsActive ? Color.White : Color.Gray;
                            float imbuementX = textPosition.X - 28 * (imbuementNumber + 1);
                            float imbuementY = textPosition.Y + textSize.Y / 2 - 8;
                            Rectangle imbuementRect = new Rectangle((int)imbuementX, (int)imbuementY, 16, 16);

                            spriteBatch.Draw(game.ImbuementNode, imbuementRect, imbuementColor);
                        }
                    }


                    // Add the hitbox of the TextCoordinate
                    EntityHitboxes.Add((new Rectangle(textPosition.ToPoint(), font.MeasureString(textWithIndex).ToPoint()), obj));
                    lineNumber++;
                }



                // Calculate the MaximumObjectPage (the last page's index)
                MaximumObjectPage = Math.Max(0, (int)Math.Round((decimal)list.Count / itemsPerPage, 0, MidpointRounding.ToPositiveInfinity) - 1);
            }
        }
    }

}
