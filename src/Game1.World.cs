/*
 * Draws the hex world map into the shared sprite batch, either the whole map or a window
 * ("segment") around a centre tile, scaled by tileScale. DrawTiles restarts the batch several
 * times: an additive batch for an optional travel-menu cursor, an additive batch for base terrain,
 * then an alpha-blended batch for ports, locations, outlines and unit alerts. That batch is then
 * reused in the ascendant state for a rulership and cursor pass, in the history-generation state
 * for trade-route lines, and in segment mode for a ring of neighbour cursors. Odd rows are shifted
 * right by half a horizontal step, and every pass recomputes tile positions with the same formula.
 * What shows and how it blinks depends on the GameState string, the FlashTick counter and the
 * active party's map cursor, all read from shared Game1 state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Humanizer;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        private sealed partial class ScreenDrawer
        {
            /// <summary>
            /// Renders the full map when isSegment is false, otherwise only tiles near (centerX,
            /// centerZ). In segment mode centerX and centerZ must be supplied, because the
            /// draw-position code reads their Value without checking HasValue. segmentWidth and
            /// segmentHeight are needed to narrow the loop bounds, and tileRadius to trim the
            /// window further. The caller must already have begun the sprite batch, since the
            /// method starts with End. On return a batch is left open (the caller's own batch when
            /// the world is null, otherwise the alpha-blended one), so the caller is responsible
            /// for ending it.
            /// </summary>
            internal void DrawTiles(int? centerX = null, int? centerZ = null, int? segmentWidth = null, int? segmentHeight = null, float tileScale = 1f, int? tileRadius = null, bool isSegment = false)
            {
                // The TileView is passed by ref to WithinHexRadius, so its isSegment field must be
                // set before that call.
                Game1.TileView view;
                view.isSegment = isSegment;
                // Returning here leaves the caller's batch untouched, because no End or Begin has
                // run yet.
                if (Game1.GameWorld == null)
                    return;
                // Calculate render bounds
                int renderStartX = 0;
                // By default the loops cover every column and row; Width is the column count and
                // Length the row count.
                int renderEndX = Game1.GameWorld.Width;
                int renderStartZ = 0;
                int renderEndZ = Game1.GameWorld.Length;
                // Variables for local matrix calculations
                int segmentRegionXMod = 0;
                int segmentRegionYMod = 0;
                int zOffset = 0;
                // Segment bounds are applied only when all four size values are present; otherwise
                // the whole map is iterated even though isSegment may still be true.
                if (view.isSegment && centerX.HasValue && centerZ.HasValue && segmentWidth.HasValue && segmentHeight.HasValue)
                {
                    // Calculate segment bounds
                    int halfSegWidth = segmentWidth.Value / 2;
                    int halfSegHeight = segmentHeight.Value / 2;
                    // Clamping keeps indices inside the map near its edges, so a window near a
                    // border is cut off rather than shifted.
                    renderStartX = Math.Max(0, centerX.Value - halfSegWidth);
                    renderEndX = Math.Min(Game1.GameWorld.Width, centerX.Value + halfSegWidth);
                    renderStartZ = Math.Max(0, centerZ.Value - halfSegHeight);
                    renderEndZ = Math.Min(Game1.GameWorld.Length, centerZ.Value + halfSegHeight);
                    // The centre tile is placed (half - 2) steps right of and below the region
                    // origin. For example, with halfSegWidth 4 and a truncated horizontal step of
                    // 40, it lands 80 pixels right of RegionXMod.
                    segmentRegionXMod = Game1.RegionXMod + (halfSegWidth - 2) * (int)(Game1.TileXDistance * tileScale);
                    segmentRegionYMod = Game1.RegionYMod + (halfSegHeight - 2) * (int)(Game1.TileZDistance * tileScale);
                    // Apply z-offset for odd rows for pixel-perfect centering
                    zOffset = centerZ.Value % 2 == 1 ? -(int)(Game1.TileXDistance * tileScale) / 2 : 0;
                }
                else
                {
                    // The same full-map bounds as the defaults are reassigned here, so this branch
                    // only differs from the defaults by the travel-menu cursor origin.
                    renderStartX = 0;
                    renderEndX = Game1.GameWorld.Width;
                    renderStartZ = 0;
                    renderEndZ = Game1.GameWorld.Length;
                    // For travel menu, center on cursor position
                    if (Game1.GameState == "travelmenu")
                    {
                        Party activeParty = Game1.GameWorld.GamePlayerAssociation.ActiveParty;
                        int cursorScreenX = activeParty.MapCursorX;
                        int cursorScreenZ = activeParty.MapCursorZ;
                        // On the full map the cursor's screen origin uses the same formula as the
                        // terrain loop, including the half-step shift for odd rows. This keeps the
                        // cursor rectangle drawn below aligned with its tile.
                        segmentRegionXMod = Game1.RegionXMod + cursorScreenX * (int)(Game1.TileXDistance * tileScale);
                        segmentRegionYMod = Game1.RegionYMod + cursorScreenZ * (int)(Game1.TileZDistance * tileScale);
                        if (cursorScreenZ % 2 == 1)
                        {
                            segmentRegionXMod += (int)(Game1.TileXDistance * tileScale) / 2;
                        }
                    }
                }
                if (Game1.GameState == "travelmenu")
                {
                    // In segment mode this rectangle is at the segment origin (the centre tile
                    // before zOffset). On the full map it is at the map cursor.
                    Microsoft.Xna.Framework.Rectangle cursorRect = new Microsoft.Xna.Framework.Rectangle(segmentRegionXMod, segmentRegionYMod, (int)(Game1.TileSize * tileScale), (int)(Game1.TileSize * tileScale));
                    // The caller's batch is ended and an additive batch is begun only for the
                    // cursor. Linear filtering is used for the full map and point filtering for
                    // segments, the same choice as in every later Begin.
                    this.game._spriteBatch.End();
                    this.game._spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive, !view.isSegment ? SamplerState.LinearClamp : SamplerState.PointClamp, null, null, null, this.scaleMatrix);
                    this.game._spriteBatch.Draw(this.game.Tiles96, cursorRect, this.game.TileRects96["cursor"], Microsoft.Xna.Framework.Color.White);
                }
                // This End flushes the cursor batch, if any, so the cursor is rendered before any
                // terrain. The following additive batch then holds the base terrain.
                this.game._spriteBatch.End();
                this.game._spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive, !view.isSegment ? SamplerState.LinearClamp : SamplerState.PointClamp, null, null, null, this.scaleMatrix);
                // First pass: draw base terrain
                for (int x = renderStartX; x < renderEndX; x++)
                {
                    for (int z = renderStartZ; z < renderEndZ; z++)
                    {
                        // Tiles are stored row-major: (x, z) lives at x + z * Width.
                        int index = x + z * Game1.GameWorld.Width;
                        if (view.isSegment && tileRadius.HasValue && centerX.HasValue && centerZ.HasValue)
                        {
                            int terrainDx = x - centerX.Value;
                            int terrainDz = z - centerZ.Value;
                            // The radius test uses straight Euclidean distance on offset
                            // coordinates, not hex steps, so the trimmed area is roughly round.
                            // The ascendant pass further down uses true hex distance instead, so
                            // the two shapes differ slightly.
                            double euclideanDistance = Math.Sqrt(terrainDx * terrainDx + terrainDz * terrainDz);
                            // Only render tiles within the circular radius
                            if (euclideanDistance > tileRadius.Value)
                                continue;
                        }
                        // A tile counts as highlighted if, in the travel menu or rupture-trigger
                        // state, it is the map cursor. In the ascendant state it counts if it is
                        // the ascendant position, the active party leader's region, or any other
                        // party leader's region. The last test scans all parties for each tile.
                        // Highlighted terrain blinks off while FlashTick is above 50.
                        bool highlight = (Game1.GameState == "travelmenu" || Game1.GameState == "triggerrupture") && (Game1.GameWorld.GamePlayerAssociation.ActiveParty.MapCursorX == x && Game1.GameWorld.GamePlayerAssociation.ActiveParty.MapCursorZ == z) || Game1.GameState == "ascendant" && (Game1.GameWorld.GamePlayerAssociation.AscendantX == x && Game1.GameWorld.GamePlayerAssociation.AscendantZ == z || Game1.GameWorld.GamePlayerAssociation.ActiveParty.Leader.Location != null && Game1.GameWorld.GamePlayerAssociation.ActiveParty.Leader.Location.Region.X == x && Game1.GameWorld.GamePlayerAssociation.ActiveParty.Leader.Location.Region.Z == z || Game1.GameWorld.GamePlayerAssociation.Parties.Where((Party p) => p != Game1.GameWorld.GamePlayerAssociation.ActiveParty).Any((Party p) => p.Leader.Location != null && p.Leader.Location.Region.X == x && p.Leader.Location.Region.Z == z));
                        int drawX;
                        int drawZ;
                        if (view.isSegment)
                        {
                            int relativeX = x - centerX.Value;
                            int relativeZ = z - centerZ.Value;
                            // Screen position is the origin plus the offset from the centre in
                            // steps, plus half a step on odd rows, plus zOffset. With step 40,
                            // origin 100, zOffset 0 and a tile one column right of the centre on
                            // an odd row, drawX is 100 + 40 + 20 = 160.
                            drawX = segmentRegionXMod + relativeX * (int)(Game1.TileXDistance * tileScale) + (z % 2 == 1 ? (int)(Game1.TileXDistance * tileScale) / 2 : 0) + zOffset;
                            drawZ = segmentRegionYMod + relativeZ * (int)(Game1.TileZDistance * tileScale);
                        }
                        else
                        {
                            // On the full map, positions are absolute from the region origin
                            // rather than relative to a centre.
                            drawX = Game1.RegionXMod + x * (int)(Game1.TileXDistance * tileScale) + (z % 2 == 1 ? (int)(Game1.TileXDistance * tileScale) / 2 : 0);
                            drawZ = Game1.RegionYMod + z * (int)(Game1.TileZDistance * tileScale);
                        }
                        Microsoft.Xna.Framework.Rectangle drawRect = new Microsoft.Xna.Framework.Rectangle(drawX, drawZ, (int)(Game1.TileSize * tileScale), (int)(Game1.TileSize * tileScale));
                        // Check if this region is currently marked for movement
                        if (this.game.FlashTick > 50 && Game1.GameWorld.GamePlayerAssociation != null && Game1.GameWorld.GamePlayerAssociation.ActiveParty != null && Game1.GameWorld.GamePlayerAssociation.ActiveParty.CurrentlyMarkedRegions.Contains(Game1.GameWorld.WorldMap[index]))
                        {
                            this.game._spriteBatch.Draw(this.game.Tiles96, drawRect, this.game.TileRects96["cursor"], Microsoft.Xna.Framework.Color.LimeGreen);
                        }
                        else
                        {
                            if (!view.isSegment)
                            {
                                // -1 never matches a tile, so outside the travel-menu and
                                // rupture-trigger states this check finds no cursor.
                                var cursorX = -1;
                                var cursorZ = -1;
                                if (Game1.GameState == "travelmenu" || Game1.GameState == "triggerrupture")
                                {
                                    cursorX = Game1.GameWorld.GamePlayerAssociation.ActiveParty.MapCursorX;
                                    cursorZ = Game1.GameWorld.GamePlayerAssociation.ActiveParty.MapCursorZ;
                                }
                                if (Game1.GameState == "travelmenu" || Game1.GameState == "triggerrupture")
                                {
                                    if (cursorX == x && cursorZ == z)
                                    {
                                        // On the full map the cursor tile shows only the white
                                        // cursor sprite; continue skips its terrain entirely.
                                        this.game._spriteBatch.Draw(this.game.Tiles96, drawRect, this.game.TileRects96["cursor"], Microsoft.Xna.Framework.Color.White);
                                        continue;
                                    }
                                }
                            }
                            // The segment center is left empty while it is selected
                            if (!view.isSegment || x != centerX.Value || z != centerZ.Value || Game1.GameState != "travelmenu" && (Game1.GameState != "ascendant" || this.game.FlashTick < 50))
                            {
                                // In the three map-browsing states only explored regions are
                                // drawn; all other states show the whole map.
                                if (Game1.GameState != "travelmenu" && Game1.GameState != "ascendant" && Game1.GameState != "triggerrupture" || Game1.GameWorld.WorldMap[index].Explored)
                                {
                                    // Elevation noise is scaled into 0..1 and then into a
                                    // brightness of 0..1.55. For example, a noise value of 128
                                    // gives 0.5 and then 0.775. The Color float constructor clamps
                                    // components to 1, so values above 1 show at full brightness.
                                    float elevationValue = (float)Game1.GameWorld.ElevationNoiseValues[index] / 256f;
                                    float elevationOverlayValue = MathHelper.Lerp(0f, 1.55f, elevationValue);
                                    // In the travel menu, time of day replaces the elevation-based
                                    // brightness entirely.
                                    if (Game1.GameState == "travelmenu")
                                    {
                                        // Each in-game hour is 36000 cycles (cycles * 0.1 / 3600),
                                        // wrapped to 24 hours. For example, Cycle 216000 gives
                                        // hour 6.0, which is halfway through the 5–7 dawn ramp, so
                                        // brightness is Lerp(0.4, 1.55, 0.5) = 0.975.
                                        double worldTime = Game1.GameWorld.Cycle * 0.1 / 3600.0 % 24.0;
                                        float nightValue = 0.4f;
                                        float dayValue = 1.55f;
                                        if (worldTime >= 5.0 && worldTime < 7.0)
                                        {
                                            float progress = (float)((worldTime - 5.0) / 2.0);
                                            elevationOverlayValue = MathHelper.Lerp(nightValue, dayValue, progress);
                                        }
                                        else if (worldTime >= 7.0 && worldTime < 17.0)
                                        {
                                            elevationOverlayValue = dayValue;
                                        }
                                        else if (worldTime >= 17.0 && worldTime < 19.0)
                                        {
                                            float progress = (float)((worldTime - 17.0) / 2.0);
                                            elevationOverlayValue = MathHelper.Lerp(dayValue, nightValue, progress);
                                        }
                                        else
                                        {
                                            elevationOverlayValue = nightValue;
                                        }
                                    }
                                    Microsoft.Xna.Framework.Color combinedOverlay = new Microsoft.Xna.Framework.Color(elevationOverlayValue, elevationOverlayValue, elevationOverlayValue);
                                    // With an amount of 1, Lerp returns exactly the grey (100,
                                    // 100, 100). So any tile whose Blight differs from the world's
                                    // Purity ignores elevation and time of day.
                                    if (Game1.GameWorld.WorldMap[index].Blight != Game1.GameWorld.Purity)
                                    {
                                        Microsoft.Xna.Framework.Color purityOverlay = new Microsoft.Xna.Framework.Color(100, 100, 100);
                                        combinedOverlay = Microsoft.Xna.Framework.Color.Lerp(combinedOverlay, purityOverlay, 1f);
                                    }
                                    // Highlighted tiles are drawn only while FlashTick is 50 or
                                    // less, which makes them blink.
                                    if (!highlight || this.game.FlashTick <= 50)
                                    {
                                        // The keyboard is polled for each tile. While Left Control
                                        // and R are both held, every tile shows its hyperregion's
                                        // colour through the cursor sprite instead of its biome.
                                        KeyboardState state = Keyboard.GetState();
                                        if (state.IsKeyDown(Keys.LeftControl) && state.IsKeyDown(Keys.R))
                                        {
                                            this.game._spriteBatch.Draw(this.game.Tiles96, drawRect, this.game.TileRects96["cursor"], Game1.ColorConverter[Game1.GameWorld.WorldMap[index].Hyperregion.Color]);
                                        }
                                        else if (Game1.GameWorld.WorldMap[index].Biome != "void")
                                        {
                                            // The biome name is used directly as the key into the
                                            // 96-pixel atlas; "void" tiles draw nothing.
                                            this.game._spriteBatch.Draw(this.game.Tiles96, drawRect, this.game.TileRects96[Game1.GameWorld.WorldMap[index].Biome], combinedOverlay);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                this.game._spriteBatch.End();
                // This batch uses alpha blending, so ports, structures and outlines cover the
                // additive terrain instead of brightening it.
                this.game._spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, !view.isSegment ? SamplerState.LinearClamp : SamplerState.PointClamp, null, null, null, this.scaleMatrix);
                // Second pass: draw ports, locations, outlines and units
                for (int x = renderStartX; x < renderEndX; x++)
                {
                    for (int z = renderStartZ; z < renderEndZ; z++)
                    {
                        int drawX;
                        int drawZ;
                        if (view.isSegment)
                        {
                            int relativeX = x - centerX.Value;
                            int relativeZ = z - centerZ.Value;
                            drawX = segmentRegionXMod + relativeX * (int)(Game1.TileXDistance * tileScale) + (z % 2 == 1 ? (int)(Game1.TileXDistance * tileScale) / 2 : 0) + zOffset;
                            drawZ = segmentRegionYMod + relativeZ * (int)(Game1.TileZDistance * tileScale);
                        }
                        else
                        {
                            drawX = Game1.RegionXMod + x * (int)(Game1.TileXDistance * tileScale) + (z % 2 == 1 ? (int)(Game1.TileXDistance * tileScale) / 2 : 0);
                            drawZ = Game1.RegionYMod + z * (int)(Game1.TileZDistance * tileScale);
                        }
                        Microsoft.Xna.Framework.Rectangle drawRect = new Microsoft.Xna.Framework.Rectangle(drawX, drawZ, (int)(Game1.TileSize * tileScale), (int)(Game1.TileSize * tileScale));
                        int index = x + z * Game1.GameWorld.Width;
                        // The marked-region blink is repeated here, so a marked tile also gets its
                        // green cursor in this alpha-blended batch.
                        if (this.game.FlashTick > 50 && Game1.GameWorld.GamePlayerAssociation != null && Game1.GameWorld.GamePlayerAssociation.ActiveParty != null && Game1.GameWorld.GamePlayerAssociation.ActiveParty.CurrentlyMarkedRegions.Contains(Game1.GameWorld.WorldMap[index]))
                        {
                            this.game._spriteBatch.Draw(this.game.Tiles96, drawRect, this.game.TileRects96["cursor"], Microsoft.Xna.Framework.Color.LimeGreen);
                        }
                        else
                        {
                            // This is the same highlight rule as in the terrain pass.
                            bool highlight = (Game1.GameState == "travelmenu" || Game1.GameState == "triggerrupture") && Game1.GameWorld.GamePlayerAssociation.ActiveParty.MapCursorX == x && Game1.GameWorld.GamePlayerAssociation.ActiveParty.MapCursorZ == z || Game1.GameState == "ascendant" && (Game1.GameWorld.GamePlayerAssociation.AscendantX == x && Game1.GameWorld.GamePlayerAssociation.AscendantZ == z || Game1.GameWorld.GamePlayerAssociation.ActiveParty.Leader.Location != null && Game1.GameWorld.GamePlayerAssociation.ActiveParty.Leader.Location.Region.X == x && Game1.GameWorld.GamePlayerAssociation.ActiveParty.Leader.Location.Region.Z == z || Game1.GameWorld.GamePlayerAssociation.Parties.Where((Party p) => p != Game1.GameWorld.GamePlayerAssociation.ActiveParty).Any((Party p) => p.Leader.Location != null && p.Leader.Location.Region.X == x && p.Leader.Location.Region.Z == z));
                            // Decorations on highlighted tiles blink with the flash tick
                            if (!highlight || this.game.FlashTick < 50 && Game1.GameState != "travelmenu")
                            {
                                // The radius trim sits inside this branch, so the marked-region
                                // draw above is not limited by tileRadius in this pass.
                                if (view.isSegment && tileRadius.HasValue && centerX.HasValue && centerZ.HasValue)
                                {
                                    int localDx = x - centerX.Value;
                                    int localDz = z - centerZ.Value;
                                    double euclideanDistance = Math.Sqrt(localDx * localDx + localDz * localDz);
                                    if (euclideanDistance > tileRadius.Value)
                                        continue;
                                }
                                // Any non-empty PortName adds a port icon, subject to the same
                                // explored rule as terrain.
                                if (!string.IsNullOrEmpty(Game1.GameWorld.WorldMap[index].PortName))
                                {
                                    if (Game1.GameState != "travelmenu" && Game1.GameState != "ascendant" && Game1.GameState != "triggerrupture" || Game1.GameWorld.WorldMap[index].Explored)
                                        this.game._spriteBatch.Draw(this.game.Tiles96, drawRect, this.game.TileRects96["port"], Microsoft.Xna.Framework.Color.White);
                                }
                                if (Game1.GameWorld.WorldMap[index].Location != null)
                                {
                                    Location location = Game1.GameWorld.WorldMap[index].Location;
                                    // Location structures use their own Explored flag rather than
                                    // the region's.
                                    if (Game1.GameState != "travelmenu" && Game1.GameState != "ascendant" && Game1.GameState != "triggerrupture" || location.Explored)
                                    {
                                        // Structure types listed in ProcgenStructures use their
                                        // Layout sprite tinted with the location's colour. Other
                                        // types look up a sprite named by race name followed by
                                        // type; for example, race "A" with type "B" uses key "AB",
                                        // drawn untinted.
                                        if (Game1.GameWorld.ProcgenStructures.Contains(location.Type))
                                        {
                                            this.game._spriteBatch.Draw(this.game.Tiles64, drawRect, this.game.TileRects64[location.Layout], Game1.ColorConverter[location.Color]);
                                        }
                                        else
                                        {
                                            this.game._spriteBatch.Draw(this.game.Tiles64, drawRect, this.game.TileRects64[$"{location.PrimaryRace.Name}{location.Type}"], Microsoft.Xna.Framework.Color.White);
                                        }
                                    }
                                    // Draw faction outlines only for locations with active plans
                                    foreach (Faction faction in Game1.GameWorld.AllFactions)
                                    {
                                        // Only factions whose current plan targets this location
                                        // are considered, with the same explored gating as above.
                                        if (faction.CurrentPlan != null && faction.CurrentPlan.PlanLocation == location && (location.Explored || (Game1.GameState != "travelmenu" && Game1.GameState != "ascendant" && Game1.GameState != "triggerrupture")))
                                        {
                                            // Districts are visited in order. Each district
                                            // without an architect of this faction adds an orange
                                            // outline, and the first district with one adds a
                                            // goldenrod outline and stops the scan. If no district
                                            // matches, one orange outline is drawn per district,
                                            // and the draws stack.
                                            foreach (District district in location.Districts)
                                            {
                                                if (district.DistrictArchitects.Any((Architect f) => f.AssignedFaction == faction))
                                                {
                                                    this.game._spriteBatch.Draw(this.game.Tiles96, drawRect, this.game.TileRects96["outline"], Microsoft.Xna.Framework.Color.Goldenrod);
                                                    break;
                                                }
                                                else
                                                {
                                                    this.game._spriteBatch.Draw(this.game.Tiles96, drawRect, this.game.TileRects96["outline"], new Microsoft.Xna.Framework.Color(255, 100, 0));
                                                }
                                            }
                                        }
                                    }
                                }
                                // While history is being generated, owned regions get an outline
                                // in their owner's entity colour.
                                if (Game1.GameState == "generatehistory" && Game1.GameWorld.WorldMap[index].Owner != null)
                                {
                                    this.game._spriteBatch.Draw(this.game.Tiles96, drawRect, this.game.TileRects96["outline"], Game1.ColorConverter[Game1.GameWorld.WorldMap[index].Owner.EntityColor]);
                                }
                                if (Game1.GameState == "travelmenu")
                                {
                                    // In segment mode alerts are measured from the segment centre;
                                    // on the full map they are measured from the map cursor.
                                    int centerXForCollision;
                                    int centerZForCollision;
                                    if (view.isSegment)
                                    {
                                        centerXForCollision = centerX.Value;
                                        centerZForCollision = centerZ.Value;
                                    }
                                    else
                                    {
                                        centerXForCollision = Game1.GameWorld.GamePlayerAssociation.ActiveParty.MapCursorX;
                                        centerZForCollision = Game1.GameWorld.GamePlayerAssociation.ActiveParty.MapCursorZ;
                                    }
                                    // Only tiles that WithinHexRadius accepts for radius 2 around
                                    // that centre get unit alerts. view is passed so the helper
                                    // sees isSegment.
                                    if (Game1.WithinHexRadius(centerXForCollision, centerZForCollision, x, z, 2, ref view))
                                    {
                                        // At most one alert is drawn per tile. A colossal unit
                                        // wins (red), then a traveler (cyan), then any other unit
                                        // (white). Null entries in Units are skipped, so a list of
                                        // only nulls draws nothing.
                                        bool isTravelerFound = false;
                                        bool isColossalFound = false;
                                        bool isUnitFound = false;
                                        var tile = Game1.GameWorld.WorldMap[index];
                                        foreach (Unit u in tile.Units)
                                        {
                                            if (u != null)
                                            {
                                                isUnitFound = true;
                                                if (u.Type == "colossal")
                                                {
                                                    isColossalFound = true;
                                                }
                                                if (u.Type == "traveler")
                                                {
                                                    isTravelerFound = true;
                                                }
                                            }
                                        }
                                        // Apply color based on unit types found
                                        if (isColossalFound)
                                        {
                                            this.game._spriteBatch.Draw(this.game.ExclamationT, drawRect, Microsoft.Xna.Framework.Color.Red);
                                        }
                                        else if (isTravelerFound)
                                        {
                                            this.game._spriteBatch.Draw(this.game.ExclamationT, drawRect, Microsoft.Xna.Framework.Color.Cyan);
                                        }
                                        else if (isUnitFound)
                                        {
                                            this.game._spriteBatch.Draw(this.game.ExclamationT, drawRect, Microsoft.Xna.Framework.Color.White);
                                        }
                                    }
                                }
                                else if (Game1.GameState == "ascendant")
                                {
                                    // In ascendant state a blue alert is drawn once per unit whose
                                    // faction belongs to an associate. Several such units on one
                                    // tile stack their draws; null entries are skipped.
                                    foreach (Unit u in Game1.GameWorld.WorldMap[index].Units)
                                    {
                                        if (u != null && Game1.GameWorld.GamePlayerAssociation.Associates.Any((Architect f) => f.AssignedFaction == u.AssignedFaction))
                                        {
                                            this.game._spriteBatch.Draw(this.game.ExclamationT, drawRect, Microsoft.Xna.Framework.Color.Blue);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // This extra pass uses the alpha-blended batch that is still open.
                if (Game1.GameState == "ascendant")
                {
                    for (int x = renderStartX; x < renderEndX; x++)
                    {
                        for (int z = renderStartZ; z < renderEndZ; z++)
                        {
                            int drawX;
                            int drawZ;
                            if (view.isSegment && tileRadius.HasValue && centerX.HasValue && centerZ.HasValue)
                            {
                                // Use cube coordinates (q, r, s) for hexagonal distance
                                int q1 = centerX.Value - ((centerZ.Value - (centerZ.Value & 1)) / 2);
                                int r1 = centerZ.Value;
                                int s1 = -q1 - r1;
                                int q2 = x - ((z - (z & 1)) / 2);
                                int r2 = z;
                                int s2 = -q2 - r2;
                                int hexDistance = (Math.Abs(q1 - q2) + Math.Abs(r1 - r2) + Math.Abs(s1 - s2)) / 2;
                                if (hexDistance > tileRadius.Value)
                                    continue;
                            }
                            int index = x + z * Game1.GameWorld.Width;
                            if (view.isSegment)
                            {
                                int localCursorX = x - centerX.Value;
                                int localCursorZ = z - centerZ.Value;
                                drawX = segmentRegionXMod + localCursorX * (int)(Game1.TileXDistance * tileScale) + (z % 2 == 1 ? (int)(Game1.TileXDistance * tileScale) / 2 : 0) + zOffset;
                                drawZ = segmentRegionYMod + localCursorZ * (int)(Game1.TileZDistance * tileScale);
                            }
                            else
                            {
                                drawX = Game1.RegionXMod + x * (int)(Game1.TileXDistance * tileScale) + (z % 2 == 1 ? (int)(Game1.TileXDistance * tileScale) / 2 : 0);
                                drawZ = Game1.RegionYMod + z * (int)(Game1.TileZDistance * tileScale);
                            }
                            Microsoft.Xna.Framework.Rectangle drawRect = new Microsoft.Xna.Framework.Rectangle(drawX, drawZ, (int)(Game1.TileSize * tileScale), (int)(Game1.TileSize * tileScale));
                            Location location = Game1.GameWorld.WorldMap[index].Location;
                            // Explored locations get a rulership outline, drawn under the
                            // selection cursor that follows.
                            if (location != null && location.Explored)
                            {
                                // Draw rulership outline around the location
                                Microsoft.Xna.Framework.Color outlineColor = Microsoft.Xna.Framework.Color.Transparent;
                                // A location is outlined in purple when its government is one of
                                // the player's parties, one of their associates, or the faction
                                // assigned to an associate. Because that last test is repeated in
                                // the next condition, red results only from a party leader's
                                // faction governing the location. Every other case, including a
                                // null government, is outlined in yellow.
                                if (location.Government != null && (Game1.GameWorld.GamePlayerAssociation.Parties.Contains(location.Government) || Game1.GameWorld.GamePlayerAssociation.Associates.Contains(location.Government) || Game1.GameWorld.GamePlayerAssociation.Associates.Any((Architect f) => f.AssignedFaction == location.Government)))
                                {
                                    outlineColor = new Microsoft.Xna.Framework.Color(80, 0, 250);
                                }
                                else if (location.Government != null && (Game1.GameWorld.GamePlayerAssociation.Associates.Any((Architect f) => f.AssignedFaction == location.Government) || Game1.GameWorld.GamePlayerAssociation.Parties.Any((Party f) => f.Leader.AssignedFaction == location.Government)))
                                {
                                    outlineColor = Microsoft.Xna.Framework.Color.Red;
                                }
                                else
                                {
                                    outlineColor = Microsoft.Xna.Framework.Color.Yellow;
                                }
                                if (outlineColor != Microsoft.Xna.Framework.Color.Transparent)
                                {
                                    this.game._spriteBatch.Draw(this.game.Tiles96, drawRect, this.game.TileRects96["outline"], outlineColor);
                                }
                            }
                            int ascensionX = Game1.GameWorld.GamePlayerAssociation.AscendantX;
                            int ascensionZ = Game1.GameWorld.GamePlayerAssociation.AscendantZ;
                            // Draw selection cursor, cycling through the objects at this position
                            if (this.game.FlashTick >= 50)
                            {
                                bool showAscendantCursor = ascensionX == x && ascensionZ == z;
                                bool showPartyCursor = Game1.GameWorld.GamePlayerAssociation.ActiveParty.Leader.Location != null && Game1.GameWorld.GamePlayerAssociation.ActiveParty.Leader.Location.Region.X == x && Game1.GameWorld.GamePlayerAssociation.ActiveParty.Leader.Location.Region.Z == z;
                                bool showOtherPartyCursor = Game1.GameWorld.GamePlayerAssociation.Parties.Where((Party p) => p != Game1.GameWorld.GamePlayerAssociation.ActiveParty).Any((Party p) => p.Leader.Location != null && p.Leader.Location.Region.X == x && p.Leader.Location.Region.Z == z);
                                int availableCursors = (showAscendantCursor ? 1 : 0) + (showPartyCursor ? 1 : 0) + (showOtherPartyCursor ? 1 : 0);
                                if (availableCursors > 0)
                                {
                                    // The 50-tick window is split evenly between the cursors
                                    // present. With all three present, each gets 16 ticks: phases
                                    // 0–15 show white, 16–31 magenta and 32–47 cyan. Phases 48 and
                                    // above fall in no slot, so nothing is drawn there.
                                    int timePerCursor = 50 / availableCursors;
                                    int currentPhase = this.game.FlashTick - 50;
                                    int cursorIndex = 0;
                                    // A cursor that does not own the current phase moves
                                    // cursorIndex on, so the next present cursor checks the
                                    // following slot.
                                    if (showAscendantCursor)
                                    {
                                        if (currentPhase >= cursorIndex * timePerCursor && currentPhase < (cursorIndex + 1) * timePerCursor)
                                        {
                                            this.game._spriteBatch.Draw(this.game.Tiles96, drawRect, this.game.TileRects96["cursor"], Microsoft.Xna.Framework.Color.White);
                                            continue;
                                        }
                                        cursorIndex++;
                                    }
                                    if (showPartyCursor)
                                    {
                                        if (currentPhase >= cursorIndex * timePerCursor && currentPhase < (cursorIndex + 1) * timePerCursor)
                                        {
                                            this.game._spriteBatch.Draw(this.game.Tiles96, drawRect, this.game.TileRects96["cursor"], Microsoft.Xna.Framework.Color.Magenta);
                                            continue;
                                        }
                                        cursorIndex++;
                                    }
                                    if (showOtherPartyCursor)
                                    {
                                        if (currentPhase >= cursorIndex * timePerCursor && currentPhase < (cursorIndex + 1) * timePerCursor)
                                        {
                                            this.game._spriteBatch.Draw(this.game.Tiles96, drawRect, this.game.TileRects96["cursor"], Microsoft.Xna.Framework.Color.Cyan);
                                        }
                                        else
                                        {
                                            cursorIndex++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (Game1.GameState == "generatehistory")
                {
                    foreach (Group group in Game1.GameWorld.Groups)
                    {
                        // Groups with fewer than two route stops draw no lines.
                        if (group.TradeRoute.Count >= 2)
                        {
                            // Convert trade route locations to 2D screen points
                            var routePoints2D = new List<Vector2>();
                            foreach (Location location in group.TradeRoute)
                            {
                                // Points come from each region's bounding-box centre. They do not
                                // pass through tileScale or the segment offsets used for tiles
                                // above.
                                var regionRect = location.Region.BoundingBox();
                                routePoints2D.Add(regionRect.Center.ToVector2());
                            }
                            // Connect each location to the next, and the last to the first
                            for (int i = 0; i < routePoints2D.Count; i++)
                            {
                                var start = routePoints2D[i];
                                var end = routePoints2D[(i + 1) % routePoints2D.Count];
                                DrawTradeRouteLine(this.game._spriteBatch, start, end, Microsoft.Xna.Framework.Color.SaddleBrown);
                            }
                        }
                    }
                }
                // In segment mode, outside the ascendant state, the six tiles around the centre
                // get white cursors, drawn in the alpha-blended batch.
                if (view.isSegment && centerX.HasValue && centerZ.HasValue && Game1.GameState != "ascendant")
                {
                    // Highlight the neighbors of the segment center
                    int segmentCenterX = centerX.Value;
                    int segmentCenterZ = centerZ.Value;
                    int[][] neighborOffsets;
                    // The offsets match the layout where odd rows shift right. For example, centre
                    // (10,4) on an even row has neighbours (9,3), (10,3), (9,5), (10,5), (9,4) and
                    // (11,4). On an odd row the diagonal neighbours move one column right.
                    if (segmentCenterZ % 2 == 0)
                    {
                        neighborOffsets = new int[][]
                        {
                            new int[] { -1, -1 }, new int[] { 0, -1 },
                            new int[] { -1, 1 }, new int[] { 0, 1 },
                            new int[] { -1, 0 }, new int[] { 1, 0 }
                        };
                    }
                    else
                    {
                        neighborOffsets = new int[][]
                        {
                            new int[] { 0, -1 }, new int[] { 1, -1 },
                            new int[] { 0, 1 }, new int[] { 1, 1 },
                            new int[] { -1, 0 }, new int[] { 1, 0 }
                        };
                    }
                    foreach (var offset in neighborOffsets)
                    {
                        int neighborX = segmentCenterX + offset[0];
                        int neighborZ = segmentCenterZ + offset[1];
                        // Neighbours that fall off the map are skipped. This check does not apply
                        // tileRadius or the segment bounds.
                        if (neighborX >= 0 && neighborX < Game1.GameWorld.Width && neighborZ >= 0 && neighborZ < Game1.GameWorld.Length)
                        {
                            int relativeX = neighborX - segmentCenterX;
                            int relativeZ = neighborZ - segmentCenterZ;
                            // The position uses the same formula as the tile passes, so each
                            // cursor lands exactly on its tile. The odd-row half step is taken
                            // from the neighbour's row, not the centre's.
                            int drawX = segmentRegionXMod + relativeX * (int)(Game1.TileXDistance * tileScale) + (neighborZ % 2 == 1 ? (int)(Game1.TileXDistance * tileScale) / 2 : 0) + zOffset;
                            int drawZ = segmentRegionYMod + relativeZ * (int)(Game1.TileZDistance * tileScale);
                            Microsoft.Xna.Framework.Rectangle drawRect = new Microsoft.Xna.Framework.Rectangle(drawX, drawZ, (int)(Game1.TileSize * tileScale), (int)(Game1.TileSize * tileScale));
                            this.game._spriteBatch.Draw(this.game.Tiles96, drawRect, this.game.TileRects96["cursor"], Microsoft.Xna.Framework.Color.White);
                        }
                    }
                }
            }
        }
    }
}
