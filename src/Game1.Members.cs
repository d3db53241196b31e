using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// Adds a line to the observation log that DrawAnnouncements shows.
        /// </summary>
        public static void MakeObservation(string data, Color color, List<Entity> entities)
        {
            Announcements.Add(new TextStorage(data, color, entities));
        }

        /// <summary>
        /// Fills RelevantEntities with what can fill a command's slot of the given kind: an
        /// "architect" near the acting architect, an "object" at hand, an "item" it carries, a
        /// "nearby" object lying by it, a "contained" one inside something at hand, a
        /// "container" near it, a "structure" or "door" of its block, an "entrance" (a door of its
        /// room, or a structure of its block when outside), a "direction", a "bodypart" of another
        /// architect near it, one of its own ("ownbodypart"), a "weapon" it holds or its own body
        /// part, a "place" (a structure of its district, a district of its location or a location
        /// of the world), "theiritem" (what the architect picked before carries, wears or holds);
        /// any other kind takes every subject the world knows. A slot after the first is never the entity picked before it.
        /// </summary>
        public static void SetUpRelevantEntities(string subjectType, Entity lastPicked)
        {
            Architect executor = MostRecentPartyTurnArchitect;
            IEnumerable<Entity> nearObjects = (executor.Room != null ? executor.Room.Objects : executor.Block.Objects).Cast<Entity>();
            IEnumerable<Entity> carried = executor.Inventory.Concat(executor.Clothing).Concat(new[] { executor.MainHeldObject, executor.OffHeldObject }.Where(o => o != null));
            RelevantEntities = (subjectType switch
            {
                "architect" => (executor.Room != null ? executor.Room.Architects : executor.Block.Architects).Cast<Entity>(),
                "object" => nearObjects.Concat(carried),
                "item" => carried,
                "nearby" => nearObjects,
                "contained" => ReachableContents(executor).Select(c => c.Item),
                "container" => nearObjects.Concat(carried).Where(e => ((Object)e).ContainedObjects.Count > 0 || ((Object)e).IsContainer),
                "structure" => executor.Block.Structures.Cast<Entity>(),
                "door" => nearObjects.Where(e => e is Door),
                "entrance" => executor.Room != null ? nearObjects.Where(e => e is Door || e.Type == "exit door") : executor.Block.Structures.Cast<Entity>(),
                "direction" => GameWorld.ExtraEntities.Where(e => e.Metadata == "direction"),
                "ownbodypart" => executor.BodyParts.Cast<Entity>(),
                "bodypart" => (executor.Room != null ? executor.Room.Architects : executor.Block.Architects).Where(a => a != executor).SelectMany(a => a.BodyParts).Cast<Entity>(),
                "weapon" => new[] { executor.MainHeldObject, executor.OffHeldObject }.Where(o => o != null).Concat(executor.BodyParts).Cast<Entity>(),
                "place" => executor.District.DistrictMap.SelectMany(b => b.Structures).Cast<Entity>().Concat(executor.Location.Districts).Concat(GameWorld.AllLocations),
                "spell" => executor.Spells,
                "skill" => executor.Skills,
                "theiritem" => lastPicked is Architect owner ? Belongings(owner) : new List<Entity>(),
                _ => CollectAllSubjects(executor, subjectType),
            }).Where(e => e != lastPicked).ToList();
        }

        /// <summary>
        /// Whether the tile (x, z) lies within radius hexes of the centre; off the segment view the
        /// centre is the party's map cursor, as CheckSpatialRelation measures it.
        /// </summary>
        private static bool WithinHexRadius(int centerX, int centerZ, int x, int z, int radius, ref TileView view)
        {
            return CheckSpatialRelation(centerX, centerZ, x, z, radius, view.isSegment);
        }

        /// <summary>
        /// Whether DrawTiles draws the 7x7 segment around a centre or the whole map.
        /// </summary>
        private struct TileView
        {
            public bool isSegment;
        }

        /// <summary>
        /// The horizontal span and the two shades of a separator line in the observation log.
        /// </summary>
        private struct SeparatorStyle
        {
            public int minX;
            public int maxX;
            public Color darkGray;
            public Color lightGray;
        }

        private sealed partial class ScreenDrawer
        {
            /// <summary>
            /// The game whose sprite batch, textures and fonts these helpers draw with.
            /// </summary>
            internal Game1 game;
            internal Matrix? scaleMatrix;
            internal Point scaledMousePosition;
            internal float DrawX;
            internal int DrawY;

            internal ScreenDrawer(Game1 game)
            {
                this.game = game;
            }

            /// <summary>
            /// A straight line one pixel thick from start to end.
            /// </summary>
            internal void DrawTradeRouteLine(SpriteBatch spriteBatch, Vector2 start, Vector2 end, Color color)
            {
                Vector2 edge = end - start;
                float angle = (float)Math.Atan2(edge.Y, edge.X);
                spriteBatch.Draw(game.whiteRect, new Rectangle((int)start.X, (int)start.Y, (int)edge.Length(), 1), null, color, angle, Vector2.Zero, SpriteEffects.None, 0);
            }
        }
    }
}
