/*
 * Draws the text panels and mouse hitboxes of the game screen: details of the world-map tile under
 * the cursor, the scrolling announcement log, separator bars, hand states, two-column choice lists
 * and the slide-out action tabs. DrawAnnouncements wraps each message, finds entity names inside
 * it and passes each line to DrawMessengerLine, which appends a hitbox per matched word to the
 * shared EntityHitboxes list. DrawAnnouncements then merges neighbouring hitboxes of the same
 * entity, so it must run after the lines are drawn. DrawHandState also appends to EntityHitboxes,
 * while DrawItemColumns fills dynamicHitboxes by item index. CompareDrawOrder depends on
 * GetDrawStructureType to find sprite heights, and UpdateTabs drives ProcessTab for each category
 * tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Humanizer;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Newtonsoft.Json;

namespace Lightrealm
{
     public partial class Game1 : Game
    {
        private sealed partial class ScreenDrawer
        {
                
    /// <summary>
    /// Tests every map tile against the scaled mouse position and draws text for the tile it hits.
    /// Tiles sit in offset rows: odd rows shift right by half of TileXDistance, and rows are
    /// TileZDistance apart. If tile rectangles overlap, each one that holds the cursor draws its
    /// text at the same DrawX, DrawY spot.
    /// </summary>
    internal void DrawRegionInfo()
    {
    for (int x = 0; x < Game1.GameWorld.Width; x++)
    {
    for (int y = 0; y < Game1.GameWorld.Length; y++)
    {
    // Worked example: x = 2, y = 1 (odd row) gives left = RegionXMod + 2 * TileXDistance +
    // TileXDistance / 2 and top = RegionYMod + TileZDistance. The map is indexed row-major as x +
    // y * Width.
    Rectangle tileRect = new Rectangle(Game1.RegionXMod + x * Game1.TileXDistance + (y % 2 == 1 ? Game1.TileXDistance / 2 : 0), Game1.RegionYMod + y * Game1.TileZDistance, Game1.TileSize, Game1.TileSize);
    if (tileRect.Contains(scaledMousePosition))
    {
    // A tile without a Location only shows its biome; every line after this needs a Location.
    if ( Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Location == null)
    {
    game._spriteBatch.DrawString(Game1.BabyShibafont, "No Notable Location, " +  Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Biome, new Vector2(DrawX, DrawY), Color.White);
    }
    else
    {
    game._spriteBatch.DrawString(Game1.BabyShibafont, Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Location.Name + ", " + Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Biome + " " + Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Location.Type + ".", new Vector2(DrawX, DrawY), Color.White);
    // The "(Primarily ...)" suffix appears only when PrimaryRace is set and has a non-empty name.
    game._spriteBatch.DrawString(Game1.BabyShibafont, "Population: " + Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Location.TruePopulation().ToString() + (Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Location.PrimaryRace != null && Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Location.PrimaryRace.Name != "" ? " (Primarily " +  Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Location.PrimaryRace.Name + ")" : ""), new Vector2(DrawX, DrawY + 30), Color.White);
    int architectCount = 0;
    int structureCount = 0;
    int groupCount = 0;
    // A group counts toward this tile when its leader's Location equals the tile's Location.
    foreach(var kv in Game1.GameWorld.Groups)
    {
    if (kv.Leader.Location == Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Location)
    {
    groupCount += 1;
    }
    }
    
    foreach (var k in Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Location.Districts)
    {
    architectCount += k.DistrictArchitects.Count();
    
    // Each district map is read as a 7 by 7 grid at blockX + blockY * 7, so it must hold at least
    // 49 blocks.
    for (int blockX = 0; blockX < 7; blockX++)
    {
    for (int blockY = 0; blockY < 7; blockY++)
    {
    
    foreach (Structure s in k.DistrictMap[blockX + blockY * 7].Structures)
    {
    structureCount += 1;
    }
    }
    }
    }
    // The text rows step down by 30 pixels; the third and fifth rows use SwitchDelay and
    // TotalFadeCycles as their offsets.
    game._spriteBatch.DrawString(Game1.BabyShibafont, "Total Architects: " + architectCount.ToString(), new Vector2(DrawX, DrawY + SwitchDelay), Color.White);
    
    if (Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Location.Government == null)
    {
    game._spriteBatch.DrawString(Game1.BabyShibafont, "No Notable Government", new Vector2(DrawX, DrawY + 90), Color.White);
    }
    else
    {
    game._spriteBatch.DrawString(Game1.BabyShibafont, "Government: " + Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Location.Government.Name, new Vector2(DrawX, DrawY + 90), Color.White);
    
    }
    
    
    game._spriteBatch.DrawString(Game1.BabyShibafont, "Colonization Desire: " + Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Location.ColonizationDesire.ToString(), new Vector2(DrawX, DrawY + TotalFadeCycles), Color.White);
    game._spriteBatch.DrawString(Game1.BabyShibafont, "Wealth: " + Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Location.Wealth.ToString(), new Vector2(DrawX, DrawY + 150), Color.White);
    
    game._spriteBatch.DrawString(Game1.BabyShibafont, "Is Saving Up To Settle: " + Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Location.IsSavingUpToSettle.ToString(), new Vector2(DrawX, DrawY + 180), Color.White);
    
    game._spriteBatch.DrawString(Game1.BabyShibafont, "Structures: " + structureCount.ToString(), new Vector2(DrawX, DrawY + 210), Color.White);
    game._spriteBatch.DrawString(Game1.BabyShibafont, "Groups: " + groupCount.ToString(), new Vector2(DrawX, DrawY + 240), Color.White);
    
    game._spriteBatch.DrawString(Game1.BabyShibafont, "Districts: " + Game1.GameWorld.WorldMap[x + y * Game1.GameWorld.Width].Location.Districts.Count().ToString(), new Vector2(DrawX, DrawY + 270), Color.White);
    }
    
    }
    }
    }
    }
    
    /// <summary>
    /// Builds the announcement log newest first, wraps long messages to 590 pixels, tags words that
    /// name entities, and draws the visible lines upward from lineLimit. Lines are collected only
    /// up to the scroll offset plus the 36 visible lines, so older history is not wrapped each
    /// frame.
    /// </summary>
    internal void DrawAnnouncements()
    {
    int lineStart;
    int lineLimit;
    var MaxY = 1440;
    
    // The ascendant state gives the log a baseline 200 pixels lower (1340 instead of 1140).
    if (GameState == "ascendant")
    {
    lineLimit = MaxY - 100;
    lineStart = 36;
    }
    else
    {
    lineLimit = MaxY - 300;
    lineStart = 36;
    }
    
    int lineHeight = 20;
    
    int maxWidth = 590;
    int linesDrawn = 0;
    
    int effectiveLimit = AnnouncementScrollValue + lineStart;
    
    var messengerLines = new List<(string line, Color color, 
    List<(string word, int charPos, int wordIndex)> wordInfo, 
    List<(int wordIndex, Entity entity)> matchedWords)>();
    
    int linesCollected = 0;
    // Announcements is read from its end, so the newest message gives the first lines.
    for (int i = Announcements.Count - 1; i >= 0 && linesCollected < effectiveLimit; i--)
    {
    var message = Announcements[i];
    var wrappedLines = new List<(string line, List<(string word, int charPos, int wordIndex)> wordInfo)>();
    var allWordsInMessage = new List<(string word, int globalIndex)>();
    var matchedWords = new List<(int wordIndex, Entity entity)>();
    int globalWordIndex = 0;
    
    // Messages that fit in maxWidth stay one line; longer ones are filled word by word until the
    // test line grows too wide.
    if (BabyShibafont.MeasureString(message.Data).X > maxWidth)
    {
    string[] words = message.Data.Split(' ');
    string currentLine = "";
    var currentLineWords = new List<(string word, int charPos, int wordIndex)>();
    int currentCharPos = 0;
    
    foreach (string word in words)
    {
    string testLine = currentLine + word + " ";
    if (BabyShibafont.MeasureString(testLine).X > maxWidth)
    {
    wrappedLines.Add((currentLine.TrimEnd(), currentLineWords));
    
    // Start new line with current word
    currentLine = word + " ";
    currentLineWords = new List<(string word, int charPos, int wordIndex)> { (word, 0, globalWordIndex) };
    allWordsInMessage.Add((word, globalWordIndex++));
    // charPos counts from the start of the current wrapped line, with one space after each word:
    // in "The red fox" the words start at 0, 4 and 8.
    currentCharPos = word.Length + 1;
    }
    else
    {
    currentLineWords.Add((word, currentCharPos, globalWordIndex));
    allWordsInMessage.Add((word, globalWordIndex++));
    currentLine = currentLine + word + " ";
    currentCharPos += word.Length + 1;
    }
    }
    if (currentLine.Length > 0)
    {
    wrappedLines.Add((currentLine.TrimEnd(), currentLineWords));
    }
    }
    else
    {
    // Short messages are still split so each word gets a character position and a global index for
    // hitbox matching.
    string[] words = message.Data.Split(' ');
    var singleLineWords = new List<(string word, int charPos, int wordIndex)>();
    int charPos = 0;
    foreach (string word in words)
    {
    singleLineWords.Add((word, charPos, globalWordIndex));
    allWordsInMessage.Add((word, globalWordIndex++));
    charPos += word.Length + 1;
    }
    wrappedLines.Add((message.Data, singleLineWords));
    }
    
    // Each referred name of each entity is searched as a run of consecutive words, ignoring case;
    // only its first occurrence in the message is tagged, because of the break below.
    foreach (var entity in message.Entities)
    {
    foreach (string referredName in entity.ReferredToNames)
    {
    string[] nameTokens = referredName.Split(' ');
    
    for (int i2 = 0; i2 <= allWordsInMessage.Count - nameTokens.Length; i2++)
    {
    bool match = true;
    for (int j = 0; j < nameTokens.Length; j++)
    {
    // TrimEnd removes only trailing punctuation, so "Tom," matches "Tom" but a leading quote or
    // bracket stays on the word.
    if (!string.Equals(allWordsInMessage[i2 + j].word.TrimEnd('.', ',', ':', ';', '!', '?', ')', '(', '"', '\''), 
    nameTokens[j], StringComparison.OrdinalIgnoreCase))
    {
    match = false;
    break;
    }
    }
    
    if (match)
    {
    for (int j = 0; j < nameTokens.Length; j++)
    {
    // Matches store global word indexes, so one matchedWords list serves every wrapped line of the
    // message and each line only picks up the indexes it holds.
    matchedWords.Add((allWordsInMessage[i2 + j].globalIndex, entity));
    }
    break;
    }
    }
    }
    }
    
    // Wrapped lines are added last to first because the list is drawn from the bottom up; this
    // keeps a message's first line above its later lines.
    for (int lineOfABigText = wrappedLines.Count - 1; lineOfABigText >= 0; lineOfABigText--)
    {
    messengerLines.Add((wrappedLines[lineOfABigText].line, message.Color, 
    wrappedLines[lineOfABigText].wordInfo, matchedWords));
    linesCollected++;
    
    if (linesCollected >= effectiveLimit)
    break;
    }
    }
    var visibleLines = messengerLines
    .Skip(AnnouncementScrollValue)
    .Take(lineStart)
    .ToList();
    
    // During blindness in chronicle mode, three fixed yellow lines replace the log. They are drawn
    // upward, so they read top to bottom as "You are currently blind...", "like wait...", "on
    // targets...".
    if (MostRecentPartyTurnArchitect != null && GameWorld.GameMode == "chronicle" && MostRecentPartyTurnArchitect.BlindCycles > 0 && GameState != "dead")
    {
    
    
    lineLimit -= lineHeight;
    DrawMessengerLine("on targets your character remembers.", lineLimit, Color.Yellow, new EntityList<Entity>(),
    new List<(string word, int charPos, int wordIndex)>(), 
    new List<(int wordIndex, Entity entity)>());
    
    lineLimit -= lineHeight;
    DrawMessengerLine("like \"wait\" to wait out blindness, or initiate attacks", lineLimit, Color.Yellow, new EntityList<Entity>(),
    new List<(string word, int charPos, int wordIndex)>(), 
    new List<(int wordIndex, Entity entity)>());
    
    lineLimit -= lineHeight;
    DrawMessengerLine("You are currently blind. You can still use commands.", lineLimit, Color.Yellow, new EntityList<Entity>(),
    new List<(string word, int charPos, int wordIndex)>(), 
    new List<(int wordIndex, Entity entity)>());
    }
    else
    {
    foreach (var (line, color, wordInfo, matchedWords) in visibleLines)
    {
    // The baseline moves up before each draw. Outside ascendant, the newest line lands at 1120 and
    // the thirty-sixth at 420.
    lineLimit -= lineHeight;
    DrawMessengerLine(line, lineLimit, color, new EntityList<Entity>(), wordInfo, matchedWords);
    linesDrawn++;
    }
    }
    int instructionY;
    if (GameState == "ascendant")
    {
    instructionY = 1360;
    }
    else
    {
    // Outside ascendant this is 1440 - 760 - 300 = 380, just above the highest log line at 420; in
    // ascendant the hint sits at 1360, below the lowest line at 1320.
    instructionY = MaxY - (lineHeight * 38) - 300;
    }
    game._spriteBatch.DrawString(BabyShibafont, "Use Scroll Wheel to see Past Announcements", new Vector2(50, instructionY), Color.Gray);
    // Hitboxes of the same entity on the same row are sorted by X and joined when the gap between
    // them is 30 pixels or less, so a multi-word name becomes one clickable area. This acts on
    // every entry in EntityHitboxes, including ones added before this call.
    EntityHitboxes = EntityHitboxes
    .GroupBy(h => (h.entity, h.hitbox.Y))
    .SelectMany(group => {
    var hitboxes = group.OrderBy(h => h.hitbox.X).ToList();
    var merged = new List<(Rectangle hitbox, Entity entity)>();
    // GroupBy never yields an empty group, so index 0 exists.
    var current = hitboxes[0].hitbox;
    
    for (int i = 1; i < hitboxes.Count; i++)
    {
    var next = hitboxes[i].hitbox;
    if (next.X - (current.X + current.Width) <= 30) 
    {
    // The merged box runs from the first box's left edge to the next box's right edge and keeps
    // the first box's height.
    current = new Rectangle(
    current.X,
    current.Y,
    next.X + next.Width - current.X,
    current.Height
    );
    }
    else
    {
    merged.Add((current, group.Key.entity));
    current = next;
    }
    }
    merged.Add((current, group.Key.entity));
    return merged;
    })
    .Distinct()
    .ToList();
    }
    
    /// <summary>
    /// Draws one log line at x = 50 and adds a hitbox for each of its words whose global index
    /// appears in matchedWords. In the ascendant state a translucent black strip, 20 pixels tall
    /// and as wide as the text, is drawn behind it first.
    /// </summary>
    internal void DrawMessengerLine(string text, int yPosition, Color color, EntityList<Entity> entities, List<(string word, int charPos, int wordIndex)> wordInfo, List<(int wordIndex, Entity entity)> matchedWords)
    {
    Vector2 position = new Vector2(50, yPosition);
    if (GameState == "ascendant")
    {
    Vector2 textSize = BabyShibafont.MeasureString(text);
    int padding = 20;
    var backgroundRect = new Rectangle(50, yPosition, (int)textSize.X, padding);
    game._spriteBatch.Draw(game.whiteRect, backgroundRect, new Color(0, 0, 0, 180));
    }
    game._spriteBatch.DrawString(BabyShibafont, text, position, color);
    
    foreach (var (word, charPos, wordIndex) in wordInfo)
    {
    foreach (var (matchedWordIndex, entity) in matchedWords)
    {
    if (wordIndex == matchedWordIndex)
    {
    // The hitbox's left edge is the measured width of the text before the word, so charPos has to
    // match the positions inside this exact line string.
    string textBeforeWord = text.Substring(0, charPos);
    Vector2 offsetBefore = BabyShibafont.MeasureString(textBeforeWord);
    Vector2 wordSize = BabyShibafont.MeasureString(word);
    
    var hitboxRect = new Rectangle(
    new Vector2(50 + offsetBefore.X, yPosition).ToPoint(),
    wordSize.ToPoint()
    );
    
    EntityHitboxes.Add((hitboxRect, entity));
    }
    }
    }
    }
    
    /// <summary>
    /// Draws a 3-pixel dark band centred on y, then a 1-pixel light line on row y starting one
    /// pixel further right, across area.minX to area.maxX.
    /// </summary>
    internal void DrawSeparatorLine(int y, ref SeparatorStyle area)
    {
    game._spriteBatch.Draw(game.whiteRect, 
    new Rectangle(area.minX, y - 1, area.maxX - area.minX, 3), 
    area.darkGray);
    
    game._spriteBatch.Draw(game.whiteRect, 
    new Rectangle(area.minX + 1, y, area.maxX - area.minX - 1, 1), 
    area.lightGray);
    }
    
    /// <summary>
    /// Chooses the StructureRects key for a structure. A non-empty location Layout overrides the
    /// seven listed building types, "prism" becomes "monument", and otherwise type plus variant is
    /// used when that key exists. Example: type "house" with variant 2 gives "house2" if that key
    /// is present, else "house".
    /// </summary>
    internal string GetDrawStructureType(Structure s)
    {
    if (!string.IsNullOrEmpty(s.Block.District.Location.Layout))
    {
    var validTypes = new List<string> { "observatory", "library", "conservatory", "prison", "tomb", "gallery", "armory" };
    if (validTypes.Contains(s.Type))
    {
    return s.Block.District.Location.Layout;
    }
    }
    if (s.Type == "prism")
    {
    return "monument";
    }
    string key = s.Type + s.Variant.ToString();
    if (!game.StructureRects.ContainsKey(key))
    {
    return s.Type;
    }
    return key;
    }
    
    /// <summary>
    /// Orders entities for drawing by bottom edge, descending, then by left edge, ascending.
    /// Structures take their bottom from the DrawPositions Y plus the sprite height, not from rect.
    /// Example: a bottom 500 and b bottom 400 compares (400, …) with (500, …), which is negative,
    /// so a comes first.
    /// </summary>
    internal int CompareDrawOrder((Entity entity, Rectangle rect) a, (Entity entity, Rectangle rect) b)
    {
    int bottomA = a.entity is Structure structA ? DrawPositions[structA.DrawIndex].Item2 + game.StructureRects[GetDrawStructureType(structA)].Height : a.rect.Bottom;
    
    return (b.entity is Structure structB ? DrawPositions[structB.DrawIndex].Item2 + game.StructureRects[GetDrawStructureType(structB)].Height : b.rect.Bottom,
    a.rect.Left).CompareTo(
    (bottomA,
    b.rect.Left));
    }
    
    /// <summary>
    /// Draws one hand's text and registers its hitbox, which points to the held item or, for an
    /// empty hand, to the appendage.
    /// </summary>
    internal void DrawHandState(Object appendage, Entity heldObject, bool isMain, Vector2 position, bool otherHandEmpty)
    {
    bool wasDropped = heldObject == null;
    if (heldObject != null && heldObject is Object heldItem && heldItem.IsTwoHanded)
    {
    // A two-handed item is drawn only when the other hand reports empty; otherwise nothing is
    // drawn or registered for this hand.
    if (!otherHandEmpty)
    {
    return;
    }
    
    var handText = AppendageItemText(appendage, heldObject, isMain, true);
    game._spriteBatch.DrawString(Shibafont, handText, position, Color.White);
    Entity toAdd = heldObject != null ? heldObject : appendage;
    EntityHitboxes.Add((new Rectangle(position.ToPoint(), Shibafont.MeasureString(handText).ToPoint()), toAdd));
    return;
    }
    else
    {
    // "[Dropped]" in yellow shows only when the hand holds nothing and the appendage has
    // OopsIDroppedIt set.
    bool wasActuallyDropped = wasDropped && appendage != null && appendage.OopsIDroppedIt;
    var handName = GetHandDescription(appendage, isMain, heldObject, false);
    var handState = wasActuallyDropped ? handName + "[Dropped]" : AppendageItemText(appendage, heldObject, isMain, false);
    var handColor = wasActuallyDropped ? new Color(255, 255, 0) : Color.White;
    game._spriteBatch.DrawString(Shibafont, handState, position, handColor);
    Entity toAdd = heldObject != null ? heldObject : appendage;
    EntityHitboxes.Add((new Rectangle(position.ToPoint(), Shibafont.MeasureString(handState).ToPoint()), toAdd));
    
    }
    }
    
    /// <summary>
    /// Lays out items in two columns 530 pixels apart, each row a 400-wide hitbox stored in
    /// dynamicHitboxes at the item's index. The picking-subjects stage adds a prompt and a hint
    /// line above the list and colours Object entries by their first material.
    /// </summary>
    internal void DrawItemColumns(List<string> items, int startX, int startY, int lineSpacing, int boundaryPadding, SpriteFont font, List<Entity> Entities)
    {
    int x;
    int y;
    int xNext;
    int itemsPerColumn;
    int i;
    if (CommandBuilderStage == "pickingsubjects")
    {
    
    
    x = startX;
    y = startY + lineSpacing * 2; // 1 per command, then 1 for "hold ctrl"
    xNext = 530;
    // The first column takes the larger half: 5 items give 3 rows on the left and 2 on the right.
    itemsPerColumn = (items.Count() + 1) / 2;
    
    // Generate prompt
    string beginning;
    // The prompt is picked by how many subjects are already selected, so the selected command's
    // prompt list needs an entry for that count.
    beginning = RecognizedCommands[SelectedCommand].Item3[SelectedEntities.Count];
    game._spriteBatch.DrawString(font, beginning, new Vector2(startX, startY), Color.White);
    
    // Draw message for new subject
    game._spriteBatch.DrawString(font, "If you need a subject not mentioned recently, hold [CTRL] and start typing.", new Vector2(startX, startY + lineSpacing), Color.White);
    
    // Draw the first column
    for (i = 0; i < itemsPerColumn; i++)
    {
    Color itemColor;
    itemColor = Color.White;
    if (i < Entities.Count)
    {
    if (Entities[i] is Object)
    {
    // Entities lines up with items by index; entries past its end stay white.
    itemColor = ColorConverter[((Object)Entities[i]).Materials[0].Color];
    }
    }
    game._spriteBatch.DrawString(font, items[i].Replace('_', ' '), new Vector2(x, y), itemColor);
    dynamicHitboxes[i] = new Rectangle(x, y, 400, lineSpacing);
    y += lineSpacing;
    }
    
    // Draw the second column
    y = startY + lineSpacing * 2; // 1 per command, then 1 for "hold ctrl"
    x += xNext;
    for (i = itemsPerColumn; i < items.Count(); i++)
    {
    Color itemColor;
    itemColor = Color.White;
    if (i < Entities.Count && Entities[i] is Object)
    {
    itemColor = ColorConverter[((Object)Entities[i]).Materials[0].Color];
    }
    game._spriteBatch.DrawString(font, items[i].Replace('_', ' '), new Vector2(x, y), itemColor);
    dynamicHitboxes[i] = new Rectangle(x, y, 400, lineSpacing);
    y += lineSpacing;
    }
    return;
    }
    int x1 = startX;
    int y1 = startY;
    int xNext1 = 530;
    
    int itemsPerColumn1 = (items.Count() + 1) / 2;
    
    // Draw the first column
    for (int i1 = 0; i1 < itemsPerColumn1; i1++)
    {
    game._spriteBatch.DrawString(font, items[i1].Replace('_', ' '), new Vector2(x1, y1), Color.White);
    dynamicHitboxes[i1] = new Rectangle(x1, y1, 400, lineSpacing);
    y1 += lineSpacing;
    }
    
    // Draw the second column
    y1 = startY;
    x1 += xNext1;
    for (int i2 = itemsPerColumn1; i2 < items.Count(); i2++)
    {
    game._spriteBatch.DrawString(font, items[i2].Replace('_', ' '), new Vector2(x1, y1), Color.White);
    dynamicHitboxes[i2] = new Rectangle(x1, y1, 400, lineSpacing);
    y1 += lineSpacing;
    }
    }
    
    /// <summary>
    /// Handles hover for the pinned tab (collapsed at X 2496, open at 2304). Category tabs react to
    /// the mouse only while it is collapsed.
    /// </summary>
    internal void UpdateTabs()
    {
    if (pinnedTabRect.X == 2496)
    {
    ProcessTab(ref conversationTabRect, "conversation");
    ProcessTab(ref informationTabRect, "information");
    ProcessTab(ref requestsTabRect, "requests");
    ProcessTab(ref engagementTabRect, "engagement");
    ProcessTab(ref combatTabRect, "combat");
    ProcessTab(ref movementTabRect, "movement");
    ProcessTab(ref expressionTabRect, "expression");
    ProcessTab(ref objectsTabRect, "objects");
    ProcessTab(ref environmentalTabRect, "environmental");
    ProcessTab(ref abilitiesTabRect, "abilities");
    }
    
    
    var leftTabRect = new Rectangle(pinnedTabRect.X, pinnedTabRect.Y, 64, 64);
    var rightTabRect = new Rectangle(pinnedTabRect.X + 64, pinnedTabRect.Y, pinnedTabRect.Width - 64, pinnedTabRect.Height);
    
    bool isHovering = false;
    // Hover counts only when the raw mouse lies within the window client area; the rectangle tests
    // then use the scaled position.
    if (MouseState.X >= 0 && MouseState.Y >= 0 && MouseState.X < game.Window.ClientBounds.Width && MouseState.Y < game.Window.ClientBounds.Height)
    {
    isHovering = leftTabRect.Contains(scaledMousePosition) ||
    rightTabRect.Contains(scaledMousePosition);
    }
    
    // The panel opens only while the abilities tab rests at Y 1380, and opening moves the tutorial
    // to step 7.
    if (isHovering && pinnedTabRect.X == 2496 && abilitiesTabRect.Y == 1380)
    {
    pinnedTabRect = new Rectangle(2304, 720, 256, 720);
    ProgressTutorial(7);
    }
    else if (!isHovering && pinnedTabRect.X == 2304)
    {
    pinnedTabRect = new Rectangle(2496, 720, 256, 720);
    }
    }
    
    /// <summary>
    /// A hovered tab rises so its top is at 1440 minus 30 pixels per action plus SwitchDelay; for 4
    /// actions that is 1440 - (120 + SwitchDelay). Other tabs return to Y 1380. The height is
    /// always set to 1440.
    /// </summary>
    internal void ProcessTab(ref Rectangle tabRect, string categoryName)
    {
    if (tabRect.Contains(scaledMousePosition))
    {
    
    int height = categoryActions[categoryName].Count * 30 + SwitchDelay; // 30 pixels per command
    int newY = 1440 - height;
    tabRect = new Rectangle(tabRect.X, newY, tabRect.Width, 1440);
    }
    else
    {
    tabRect = new Rectangle(tabRect.X, 1380, tabRect.Width, 1440);
    }
    }
        }
    }
}
