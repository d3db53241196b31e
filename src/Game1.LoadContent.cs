/*
 * Loads the assets the game draws, plays or reads at startup, and fills the lookup tables that map
 * names to regions of shared sprite sheets. Plain text word lists are read straight from disk.
 * Textures, fonts, songs and sound effects come through the content manager, and several sheets
 * are passed through ScaleTexture before their regions are recorded. The rectangle and point
 * dictionaries are only keyed views into those sheets, so each entry has to agree with the layout
 * of its image and with the factor that sheet was given. The method ends by parsing a
 * comma-separated recipe file into Recipes, but only if that file exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Lightrealm;
public partial class Game1 : Game
{
    /// <summary>
    /// MonoGame calls this once the graphics device exists, which the SpriteBatch, the new textures
    /// and the GetData/SetData copies below all need. Every Content.Load resolves its asset name
    /// relative to Content.RootDirectory and throws if the asset cannot be found, so a renamed or
    /// missing asset stops startup here. Dictionary entries are set through the indexer, which adds
    /// a key or silently replaces an existing one, so a repeated key keeps only its last
    /// assignment.
    /// </summary>
    protected override void LoadContent()
    {
        // The SpriteBatch is bound to this GraphicsDevice, and creating it here has it ready
        // before the first Draw, because the game loop only starts drawing after LoadContent
        // returns.
        _spriteBatch = new SpriteBatch(GraphicsDevice);
        // ContentRoot keeps the content manager's root directory. The data folder below is built
        // from ContentPath instead, so the text files are found through that path and not through
        // the content manager.
        ContentRoot = Content.RootDirectory;

        // The trailing slash lets each file name be appended directly. Path.Combine in the recipe
        // loader yields the same path for this value.
        string dataPath = ContentPath + "/data/";

        // File.ReadAllLines throws if a file is missing and keeps one list entry per line, in file
        // order, blank lines included. Nothing here removes duplicates or trims whitespace from
        // these entries.
        FirstNames = File.ReadAllLines(dataPath + "names.txt").ToList();
        LastNames = File.ReadAllLines(dataPath + "last-names.txt").ToList();
        Words = File.ReadAllLines(dataPath + "words.txt").ToList();
        Syllables = File.ReadAllLines(dataPath + "syllables.txt").ToList();
        NameSuffixes = File.ReadAllLines(dataPath + "namesuffixes.txt").ToList();
        // The district map texture is kept at its loaded size, with no ScaleTexture call, unlike
        // the character, item, tile, furniture and structure sheets.
        DistrictTileMap = Content.Load<Texture2D>("distmap/tiles_32");
        ImbuementNode = Content.Load<Texture2D>("gui/imbuementnode");

        // The four character sheets go through ScaleTexture with the same factor 20 and are kept
        // only in their returned form. Any region later taken from them with the rectangles below
        // therefore refers to those returned textures.
        CharacterSheetBrands = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("character art/brands_sheet"), 20);
        CharacterSheetOther = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("character art/characters_sheet_other"), 20);
        CharacterSheet = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("character art/characters_sheet"), 20);
        CharacterSheetWeapons = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("character art/weapons_sheet"), 20);


        #region ac rects

        // Each character cell is 300 wide and 1000 tall. A cell is addressed as column times 300
        // and row times 1000, with eight columns (0 to 7) per row. For example, "hood" sits in
        // column 5, row 1, giving x = 1500 and y = 1000. Cells are written as index times size, so
        // a moved cell only needs its two indices changed.
        CharacterRects["amulet"] = new Rectangle(0*300, 0*1000, 300, 1000);
        CharacterRects["archaixfemale"] = new Rectangle(1*300, 0*1000, 300, 1000);
        CharacterRects["archaixmale"] = new Rectangle(2*300, 0*1000, 300, 1000);
        CharacterRects["brassiere"] = new Rectangle(0*300, 6*1000, 300, 1000);
        CharacterRects["cape"] = new Rectangle(3*300, 0*1000, 300, 1000);
        CharacterRects["chestplate female"] = new Rectangle(4*300, 0*1000, 300, 1000);
        CharacterRects["chestplate male"] = new Rectangle(5*300, 0*1000, 300, 1000);
        CharacterRects["dead"] = new Rectangle(6*300, 0*1000, 300, 1000);
        CharacterRects["debtshiba"] = new Rectangle(7*300, 0*1000, 300, 1000);
        // The diminished, swirl, vibrant and windswept names each come in _black, _gray and _white
        // variants, each with its own cell. A key with any other suffix has no entry, and an
        // indexer lookup for it throws KeyNotFoundException.
        CharacterRects["diminished_black"] = new Rectangle(0*300, 1*1000, 300, 1000);
        CharacterRects["diminished_gray"] = new Rectangle(1*300, 1*1000, 300, 1000);
        CharacterRects["diminished_white"] = new Rectangle(2*300, 1*1000, 300, 1000);
        CharacterRects["flair"] = new Rectangle(3*300, 1*1000, 300, 1000);
        CharacterRects["helmet"] = new Rectangle(4*300, 1*1000, 300, 1000);
        CharacterRects["hood"] = new Rectangle(5*300, 1*1000, 300, 1000);
        CharacterRects["kilt"] = new Rectangle(6*300, 1*1000, 300, 1000);
        CharacterRects["large hat"] = new Rectangle(7*300, 1*1000, 300, 1000);
        // Left and right pieces (boot, gauntlet, glove, shoe, wristwrap) are separate keys with
        // separate cells, rather than one key per pair.
        CharacterRects["left boot"] = new Rectangle(0*300, 2*1000, 300, 1000);
        CharacterRects["left gauntlet"] = new Rectangle(1*300, 2*1000, 300, 1000);
        CharacterRects["left glove"] = new Rectangle(2*300, 2*1000, 300, 1000);
        CharacterRects["left shoe"] = new Rectangle(3*300, 2*1000, 300, 1000);
        CharacterRects["left wristwrap"] = new Rectangle(4*300, 2*1000, 300, 1000);
        CharacterRects["leggings"] = new Rectangle(5*300, 2*1000, 300, 1000);
        CharacterRects["longsleeve shirt female"] = new Rectangle(6*300, 2*1000, 300, 1000);
        CharacterRects["longsleeve shirt male"] = new Rectangle(7*300, 2*1000, 300, 1000);
        CharacterRects["luminarchfemale"] = new Rectangle(0*300, 3*1000, 300, 1000);
        CharacterRects["luminarchmale"] = new Rectangle(1*300, 3*1000, 300, 1000);
        CharacterRects["nightfellfemale"] = new Rectangle(2*300, 3*1000, 300, 1000);
        CharacterRects["nightfellmale"] = new Rectangle(3*300, 3*1000, 300, 1000);
        CharacterRects["pants"] = new Rectangle(4*300, 3*1000, 300, 1000);
        CharacterRects["right boot"] = new Rectangle(5*300, 3*1000, 300, 1000);
        CharacterRects["right gauntlet"] = new Rectangle(6*300, 3*1000, 300, 1000);
        CharacterRects["right glove"] = new Rectangle(7*300, 3*1000, 300, 1000);
        CharacterRects["right shoe"] = new Rectangle(0*300, 4*1000, 300, 1000);
        CharacterRects["right wristwrap"] = new Rectangle(1*300, 4*1000, 300, 1000);
        CharacterRects["robe female"] = new Rectangle(2*300, 4*1000, 300, 1000);
        CharacterRects["robe male"] = new Rectangle(3*300, 4*1000, 300, 1000);
        CharacterRects["shadow"] = new Rectangle(4*300, 4*1000, 300, 1000);
        CharacterRects["shiba"] = new Rectangle(5*300, 4*1000, 300, 1000);
        CharacterRects["shorts"] = new Rectangle(6*300, 4*1000, 300, 1000);
        CharacterRects["shortsleeve shirt female"] = new Rectangle(7*300, 4*1000, 300, 1000);
        CharacterRects["shortsleeve shirt male"] = new Rectangle(0*300, 5*1000, 300, 1000);
        CharacterRects["skirt"] = new Rectangle(1*300, 5*1000, 300, 1000);
        CharacterRects["small hat"] = new Rectangle(2*300, 5*1000, 300, 1000);
        CharacterRects["straps"] = new Rectangle(3*300, 5*1000, 300, 1000);
        CharacterRects["swirl_black"] = new Rectangle(4*300, 5*1000, 300, 1000);
        CharacterRects["swirl_gray"] = new Rectangle(5*300, 5*1000, 300, 1000);
        CharacterRects["swirl_white"] = new Rectangle(6*300, 5*1000, 300, 1000);
        CharacterRects["undergarment"] = new Rectangle(7*300, 5*1000, 300, 1000);
        CharacterRects["uppergarment"] = new Rectangle(0*300, 6*1000, 300, 1000);
        CharacterRects["uppershirt female"] = new Rectangle(1*300, 6*1000, 300, 1000);
        CharacterRects["uppershirt male"] = new Rectangle(2*300, 6*1000, 300, 1000);
        CharacterRects["useyourimagination"] = new Rectangle(3*300, 6*1000, 300, 1000);
        CharacterRects["vibrant_black"] = new Rectangle(4*300, 6*1000, 300, 1000);
        CharacterRects["vibrant_gray"] = new Rectangle(5*300, 6*1000, 300, 1000);
        CharacterRects["vibrant_white"] = new Rectangle(6*300, 6*1000, 300, 1000);
        CharacterRects["windswept_black"] = new Rectangle(7*300, 6*1000, 300, 1000);
        CharacterRects["windswept_gray"] = new Rectangle(0*300, 7*1000, 300, 1000);
        CharacterRects["windswept_white"] = new Rectangle(1*300, 7*1000, 300, 1000);
        // "wraps" is the last character cell, at column 2, row 7 (x = 600, y = 7000). The cells
        // recorded here therefore span 8000 pixels in height and 2400 in width.
        CharacterRects["wraps"] = new Rectangle(2*300, 7*1000, 300, 1000);

        #endregion

        #region weapon rects

        // Weapon cells use the same 300 by 1000 size but only seven columns per row (0 to 6), so
        // this grid wraps one column earlier than the character grid. For example, "flaill" ends
        // row 0 at column 6, and "flailr" drops to column 0, row 1, at y = 1000. All 40 keys come
        // in pairs ending in l and r.
        CharacterRectsWeapons["battleaxel"] = new Rectangle(0*300, 0*1000, 300, 1000);
        CharacterRectsWeapons["battleaxer"] = new Rectangle(1*300, 0*1000, 300, 1000);
        CharacterRectsWeapons["chainl"] = new Rectangle(2*300, 0*1000, 300, 1000);
        CharacterRectsWeapons["chainr"] = new Rectangle(3*300, 0*1000, 300, 1000);
        CharacterRectsWeapons["daggerl"] = new Rectangle(4*300, 0*1000, 300, 1000);
        CharacterRectsWeapons["daggerr"] = new Rectangle(5*300, 0*1000, 300, 1000);
        CharacterRectsWeapons["flaill"] = new Rectangle(6*300, 0*1000, 300, 1000);
        CharacterRectsWeapons["flailr"] = new Rectangle(0*300, 1*1000, 300, 1000);
        CharacterRectsWeapons["greataxel"] = new Rectangle(1*300, 1*1000, 300, 1000);
        CharacterRectsWeapons["greataxer"] = new Rectangle(2*300, 1*1000, 300, 1000);
        CharacterRectsWeapons["knifel"] = new Rectangle(3*300, 1*1000, 300, 1000);
        CharacterRectsWeapons["knifer"] = new Rectangle(4*300, 1*1000, 300, 1000);
        CharacterRectsWeapons["longswordl"] = new Rectangle(5*300, 1*1000, 300, 1000);
        CharacterRectsWeapons["longswordr"] = new Rectangle(6*300, 1*1000, 300, 1000);
        CharacterRectsWeapons["macel"] = new Rectangle(0*300, 2*1000, 300, 1000);
        CharacterRectsWeapons["macer"] = new Rectangle(1*300, 2*1000, 300, 1000);
        CharacterRectsWeapons["pickaxel"] = new Rectangle(2*300, 2*1000, 300, 1000);
        CharacterRectsWeapons["pickaxer"] = new Rectangle(3*300, 2*1000, 300, 1000);
        CharacterRectsWeapons["pikel"] = new Rectangle(4*300, 2*1000, 300, 1000);
        CharacterRectsWeapons["piker"] = new Rectangle(5*300, 2*1000, 300, 1000);
        CharacterRectsWeapons["rapierl"] = new Rectangle(6*300, 2*1000, 300, 1000);
        CharacterRectsWeapons["rapierr"] = new Rectangle(0*300, 3*1000, 300, 1000);
        CharacterRectsWeapons["scourgel"] = new Rectangle(1*300, 3*1000, 300, 1000);
        CharacterRectsWeapons["scourger"] = new Rectangle(2*300, 3*1000, 300, 1000);
        CharacterRectsWeapons["scythel"] = new Rectangle(3*300, 3*1000, 300, 1000);
        CharacterRectsWeapons["scyther"] = new Rectangle(4*300, 3*1000, 300, 1000);
        CharacterRectsWeapons["shieldl"] = new Rectangle(5*300, 3*1000, 300, 1000);
        CharacterRectsWeapons["shieldr"] = new Rectangle(6*300, 3*1000, 300, 1000);
        CharacterRectsWeapons["shortswordl"] = new Rectangle(0*300, 4*1000, 300, 1000);
        CharacterRectsWeapons["shortswordr"] = new Rectangle(1*300, 4*1000, 300, 1000);
        CharacterRectsWeapons["shovell"] = new Rectangle(2*300, 4*1000, 300, 1000);
        CharacterRectsWeapons["shovelr"] = new Rectangle(3*300, 4*1000, 300, 1000);
        CharacterRectsWeapons["spearl"] = new Rectangle(4*300, 4*1000, 300, 1000);
        CharacterRectsWeapons["spearr"] = new Rectangle(5*300, 4*1000, 300, 1000);
        CharacterRectsWeapons["staffl"] = new Rectangle(6*300, 4*1000, 300, 1000);
        CharacterRectsWeapons["staffr"] = new Rectangle(0*300, 5*1000, 300, 1000);
        CharacterRectsWeapons["warhammerl"] = new Rectangle(1*300, 5*1000, 300, 1000);
        CharacterRectsWeapons["warhammerr"] = new Rectangle(2*300, 5*1000, 300, 1000);
        CharacterRectsWeapons["whipl"] = new Rectangle(3*300, 5*1000, 300, 1000);
        // "whipr" at column 4, row 5 is the last weapon cell, so the weapon cells end at y = 6000.
        CharacterRectsWeapons["whipr"] = new Rectangle(4*300, 5*1000, 300, 1000);

        #endregion

        #region brands?

        // Brand cells are again 300 by 1000, but this grid is five columns wide (0 to 4). "rage"
        // closes row 1 at x = 1200, and "rainfall" opens row 2 at y = 2000. The seventeen keys
        // fill rows 0 to 2 and the first two columns of row 3.
        CharacterRectsBrands["arc"] = new Rectangle(0 * 300, 0 * 1000, 300, 1000);
        CharacterRectsBrands["chrysalis"] = new Rectangle(1 * 300, 0 * 1000, 300, 1000);
        CharacterRectsBrands["delta"] = new Rectangle(2 * 300, 0 * 1000, 300, 1000);
        CharacterRectsBrands["dormant"] = new Rectangle(3 * 300, 0 * 1000, 300, 1000);
        CharacterRectsBrands["encapsulated"] = new Rectangle(4 * 300, 0 * 1000, 300, 1000);
        CharacterRectsBrands["ensnared"] = new Rectangle(0 * 300, 1 * 1000, 300, 1000);
        CharacterRectsBrands["eternal"] = new Rectangle(1 * 300, 1 * 1000, 300, 1000);
        CharacterRectsBrands["folly"] = new Rectangle(2 * 300, 1 * 1000, 300, 1000);
        CharacterRectsBrands["guardian"] = new Rectangle(3 * 300, 1 * 1000, 300, 1000);
        CharacterRectsBrands["rage"] = new Rectangle(4 * 300, 1 * 1000, 300, 1000);
        CharacterRectsBrands["rainfall"] = new Rectangle(0 * 300, 2 * 1000, 300, 1000);
        CharacterRectsBrands["ring"] = new Rectangle(1 * 300, 2 * 1000, 300, 1000);
        CharacterRectsBrands["seeker"] = new Rectangle(2 * 300, 2 * 1000, 300, 1000);
        CharacterRectsBrands["speaker"] = new Rectangle(3 * 300, 2 * 1000, 300, 1000);
        CharacterRectsBrands["strikethrough"] = new Rectangle(4 * 300, 2 * 1000, 300, 1000);
        CharacterRectsBrands["visionary"] = new Rectangle(0 * 300, 3 * 1000, 300, 1000);
        CharacterRectsBrands["watcher"] = new Rectangle(1 * 300, 3 * 1000, 300, 1000);

        #endregion

        #region classes?

        // These cells differ from all the others: 500 wide and 1100 tall, all on row 0. Their x is
        // index times 500 and y is always 0. The last entry, "shade" at index 20, starts at x =
        // 10000, so the row ends at x = 10500. "isofractal" has no _faded partner, so a lookup for
        // "isofractal_faded" finds no key.
        CharacterRectsOther["shade_faded"] = new Rectangle(0 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["quetzal"] = new Rectangle(1 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["quetzal_faded"] = new Rectangle(2 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["shadeheart"] = new Rectangle(3 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["shadeheart_faded"] = new Rectangle(4 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["shobe"] = new Rectangle(5 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["shobe_faded"] = new Rectangle(6 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["wyrm"] = new Rectangle(7 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["wyrm_faded"] = new Rectangle(8 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["hypernexus"] = new Rectangle(9 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["hypernexus_faded"] = new Rectangle(10 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["icosidodecahedron"] = new Rectangle(11 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["icosidodecahedron_faded"] = new Rectangle(12 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["cnidriarch"] = new Rectangle(13 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["cnidriarch_faded"] = new Rectangle(14 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["isofractal"] = new Rectangle(15 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["photonexus"] = new Rectangle(16 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["photonexus_faded"] = new Rectangle(17 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["serpent"] = new Rectangle(18 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["serpent_faded"] = new Rectangle(19 * 500, 0 * 1000, 500, 1100);
        CharacterRectsOther["shade"] = new Rectangle(20 * 500, 0 * 1000, 500, 1100);

        #endregion

        // The physical sheet is scaled with factor 10 and used only as a source. Two regions are
        // copied out of it into textures of their own, and the scaled sheet itself is not stored
        // in a field.
        Texture2D physicalSheet = Content.Load<Texture2D>("character art/characters_sheet_physical");
        Texture2D scaledPhysicalSheet = ScaleTexture(GraphicsDevice, physicalSheet, 10);
        // Both regions are 500 by 1150 and sit side by side at x = 0 and x = 500. The scaled sheet
        // must therefore be at least 1000 wide and 1150 tall, or GetData rejects the rectangle.
        Rectangle mirrorRect = new Rectangle(0, 0, 500, 1150);
        Rectangle waterRect = new Rectangle(500, 0, 500, 1150);

        // GetData with a rectangle copies that region into the array, and SetData without a
        // rectangle then fills the whole new texture. Both calls depend on the element count
        // matching width times height, 500 × 1150 = 575,000 colours here, which is why the array
        // is sized from the same rectangle as the texture.
        MirrorT = new Texture2D(GraphicsDevice, mirrorRect.Width, mirrorRect.Height);
        Color[] dataM = new Color[mirrorRect.Width * mirrorRect.Height];
        scaledPhysicalSheet.GetData<Color>(0, mirrorRect, dataM, 0, dataM.Length);
        MirrorT.SetData(dataM);

        // The same copy is made for the second region, starting at x = 500. Each result is a
        // separate Texture2D filled from its own array, so neither shares pixel storage with the
        // other or with the scaled sheet.
        WaterOverlayT = new Texture2D(GraphicsDevice, waterRect.Width, waterRect.Height);
        Color[] dataW = new Color[waterRect.Width * waterRect.Height];
        scaledPhysicalSheet.GetData<Color>(0, waterRect, dataW, 0, dataW.Length);
        WaterOverlayT.SetData(dataW);

        // The item grid goes through ScaleTexture with factor 4. ItemIndex below stores only grid
        // positions, so any pixel offset into this texture is worked out wherever those points are
        // read.
        ItemGridTexture = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("playarea/items/itemgrid"), 4);

        #region items

        // Each value is a (column, row) cell index, not pixels. X runs 0 to 7 and then wraps to
        // the next row, and Y runs 0 to 13. For example, "dagger" is column 3, row 3, and "prism"
        // closes the last row at (7, 13). Several keys match CharacterRects keys, such as "left
        // boot" or "cape", but the two dictionaries are separate and each has its own grid.
        ItemIndex["amulet"] = new Point(0, 0);
        ItemIndex["invocation crystal"] = new Point(1, 0);
        ItemIndex["work axe"] = new Point(2, 0);
        ItemIndex["bandage"] = new Point(3, 0);
        ItemIndex["bar"] = new Point(4, 0);
        ItemIndex["battle axe"] = new Point(5, 0);
        ItemIndex["big bowl"] = new Point(6, 0);
        ItemIndex["big chalice"] = new Point(7, 0);
        ItemIndex["big cup"] = new Point(0, 1);
        ItemIndex["big mug"] = new Point(1, 1);
        ItemIndex["big pot"] = new Point(2, 1);
        ItemIndex["big urn"] = new Point(3, 1);
        ItemIndex["block"] = new Point(4, 1);
        ItemIndex["bodypart"] = new Point(5, 1);
        ItemIndex["bolt"] = new Point(6, 1);
        ItemIndex["book"] = new Point(7, 1);
        ItemIndex["bottle"] = new Point(0, 2);
        ItemIndex["brassiere"] = new Point(1, 2);
        ItemIndex["brick"] = new Point(2, 2);
        ItemIndex["bunch"] = new Point(3, 2);
        ItemIndex["candle"] = new Point(4, 2);
        ItemIndex["cape"] = new Point(5, 2);
        ItemIndex["chain"] = new Point(6, 2);
        ItemIndex["chestplate"] = new Point(7, 2);
        ItemIndex["coffee crate"] = new Point(0, 3);
        ItemIndex["cube"] = new Point(1, 3);
        ItemIndex["cut gem"] = new Point(2, 3);
        ItemIndex["dagger"] = new Point(3, 3);
        ItemIndex["drink"] = new Point(4, 3);
        ItemIndex["dye"] = new Point(5, 3);
        ItemIndex["flail"] = new Point(6, 3);
        ItemIndex["flair"] = new Point(7, 3);
        ItemIndex["fragment"] = new Point(0, 4);
        ItemIndex["gem"] = new Point(1, 4);
        ItemIndex["greataxe"] = new Point(2, 4);
        ItemIndex["helmet"] = new Point(3, 4);
        ItemIndex["hood"] = new Point(4, 4);
        ItemIndex["isodust pouch"] = new Point(5, 4);
        ItemIndex["jar"] = new Point(6, 4);
        ItemIndex["kilt"] = new Point(7, 4);
        ItemIndex["knife"] = new Point(0, 5);
        ItemIndex["large hat"] = new Point(1, 5);
        ItemIndex["left boot"] = new Point(2, 5);
        ItemIndex["left gauntlet"] = new Point(3, 5);
        ItemIndex["left glove"] = new Point(4, 5);
        ItemIndex["left shoe"] = new Point(5, 5);
        ItemIndex["left wristwrap"] = new Point(6, 5);
        ItemIndex["leggings"] = new Point(7, 5);
        // Every row holds exactly eight entries, so the next free position after (7, 13) would be
        // (0, 14).
        ItemIndex["lightning grenade"] = new Point(0, 6);
        ItemIndex["log"] = new Point(1, 6);
        ItemIndex["longsleeve shirt"] = new Point(2, 6);
        ItemIndex["longsword"] = new Point(3, 6);
        ItemIndex["mace"] = new Point(4, 6);
        ItemIndex["orb"] = new Point(5, 6);
        ItemIndex["ore"] = new Point(6, 6);
        ItemIndex["pants"] = new Point(7, 6);
        ItemIndex["paprika pouch"] = new Point(0, 7);
        ItemIndex["pepper pouch"] = new Point(1, 7);
        ItemIndex["pickaxe"] = new Point(2, 7);
        ItemIndex["pike"] = new Point(3, 7);
        ItemIndex["pile"] = new Point(4, 7);
        ItemIndex["portion"] = new Point(5, 7);
        ItemIndex["rapier"] = new Point(6, 7);
        ItemIndex["right boot"] = new Point(7, 7);
        ItemIndex["right gauntlet"] = new Point(0, 8);
        ItemIndex["right glove"] = new Point(1, 8);
        ItemIndex["right shoe"] = new Point(2, 8);
        ItemIndex["right wristwrap"] = new Point(3, 8);
        ItemIndex["robe"] = new Point(4, 8);
        ItemIndex["roll"] = new Point(5, 8);
        ItemIndex["rope trap"] = new Point(6, 8);
        ItemIndex["salt pouch"] = new Point(7, 8);
        ItemIndex["salve"] = new Point(0, 9);
        ItemIndex["scaffold"] = new Point(1, 9);
        ItemIndex["scourge"] = new Point(2, 9);
        ItemIndex["scroll"] = new Point(3, 9);
        ItemIndex["scythe"] = new Point(4, 9);
        ItemIndex["sheet"] = new Point(5, 9);
        ItemIndex["shield"] = new Point(6, 9);
        ItemIndex["shock mine"] = new Point(7, 9);
        ItemIndex["shorts"] = new Point(0, 10);
        ItemIndex["shortsleeve shirt"] = new Point(1, 10);
        ItemIndex["shortsword"] = new Point(2, 10);
        ItemIndex["shovel"] = new Point(3, 10);
        ItemIndex["skill scroll"] = new Point(4, 10);
        ItemIndex["skirt"] = new Point(5, 10);
        ItemIndex["small bowl"] = new Point(6, 10);
        ItemIndex["small chalice"] = new Point(7, 10);
        ItemIndex["small cup"] = new Point(0, 11);
        ItemIndex["small hat"] = new Point(1, 11);
        ItemIndex["small mug"] = new Point(2, 11);
        ItemIndex["small pot"] = new Point(3, 11);
        ItemIndex["small urn"] = new Point(4, 11);
        ItemIndex["spark"] = new Point(5, 11);
        ItemIndex["spatial grenade"] = new Point(6, 11);
        ItemIndex["spear"] = new Point(7, 11);
        ItemIndex["spice"] = new Point(0, 12);
        ItemIndex["staff"] = new Point(1, 12);
        ItemIndex["star"] = new Point(2, 12);
        ItemIndex["stone"] = new Point(3, 12);
        ItemIndex["straps"] = new Point(4, 12);
        ItemIndex["tea crate"] = new Point(5, 12);
        ItemIndex["undergarment"] = new Point(6, 12);
        ItemIndex["uppershirt"] = new Point(7, 12);
        ItemIndex["urn"] = new Point(0, 13);
        ItemIndex["vial"] = new Point(1, 13);
        ItemIndex["war hammer"] = new Point(2, 13);
        ItemIndex["wave"] = new Point(3, 13);
        ItemIndex["wax tablet"] = new Point(4, 13);
        ItemIndex["whip"] = new Point(5, 13);
        ItemIndex["wraps"] = new Point(6, 13);
        ItemIndex["prism"] = new Point(7, 13);
        #endregion

        // Four fonts are loaded as two large/small pairs. The field names do not repeat the asset
        // names, so the asset path, not the field name, decides which font a field holds.
        DePixelLarge = Content.Load<SpriteFont>("spritefonts/shibafont2");
        DePixelSmall = Content.Load<SpriteFont>("spritefonts/BabyShibafont2");
        BlackChanceryLarge = Content.Load<SpriteFont>("spritefonts/shibafont");
        BlackChancerySmall = Content.Load<SpriteFont>("spritefonts/BabyShibafont");

        #region dist rects

        // District cells are 32 by 32, seven to a row (columns 0 to 6). So "emptydesert" starts
        // row 1 at (0, 32), and "mound" ends row 2 at (192, 64).
        DistrictRects["archway"] = new Rectangle(0, 0, 32, 32);
        DistrictRects["buildings"] = new Rectangle(1*32, 0, 32, 32);
        DistrictRects["chromaweaver"] = new Rectangle(2*32, 0, 32, 32);
        DistrictRects["commune"] = new Rectangle(3*32, 0, 32, 32);
        DistrictRects["console"] = new Rectangle(4*32, 0, 32, 32);
        DistrictRects["core"] = new Rectangle(5*32, 0, 32, 32);
        DistrictRects["dock"] = new Rectangle(6*32, 0, 32, 32);
        DistrictRects["emptydesert"] = new Rectangle(0, 1*32, 32, 32);
        DistrictRects["emptyplains"] = new Rectangle(1*32, 1*32, 32, 32);
        DistrictRects["emptysnow"] = new Rectangle(2*32, 1*32, 32, 32);
        DistrictRects["emptytrees"] = new Rectangle(3*32, 1*32, 32, 32);
        DistrictRects["fort"] = new Rectangle(4*32, 1*32, 32, 32);
        DistrictRects["fortress"] = new Rectangle(5*32, 1*32, 32, 32);
        DistrictRects["hallway"] = new Rectangle(6*32, 1*32, 32, 32);
        DistrictRects["heart"] = new Rectangle(0, 2*32, 32, 32);
        DistrictRects["keep"] = new Rectangle(1*32, 2*32, 32, 32);
        DistrictRects["manybuildings"] = new Rectangle(2*32, 2*32, 32, 32);
        DistrictRects["marketsurrounded"] = new Rectangle(3*32, 2*32, 32, 32);
        DistrictRects["monastery"] = new Rectangle(4*32, 2*32, 32, 32);
        DistrictRects["monument"] = new Rectangle(5*32, 2*32, 32, 32);
        DistrictRects["mound"] = new Rectangle(6*32, 2*32, 32, 32);
        DistrictRects["ocean"] = new Rectangle(0, 3*32, 32, 32);
        DistrictRects["outpost"] = new Rectangle(1*32, 3*32, 32, 32);
        DistrictRects["prism"] = new Rectangle(2*32, 3*32, 32, 32);
        DistrictRects["pyramid"] = new Rectangle(3*32, 3*32, 32, 32);
        DistrictRects["sanctum"] = new Rectangle(4*32, 3*32, 32, 32);
        DistrictRects["scaffold"] = new Rectangle(5*32, 3*32, 32, 32);
        DistrictRects["scum"] = new Rectangle(6*32, 3*32, 32, 32);
        DistrictRects["shadow fountain"] = new Rectangle(0, 4*32, 32, 32);
        DistrictRects["ship"] = new Rectangle(1*32, 4*32, 32, 32);
        DistrictRects["specialbuilding"] = new Rectangle(2*32, 4*32, 32, 32);
        DistrictRects["spire"] = new Rectangle(3*32, 4*32, 32, 32);
        DistrictRects["stronghold"] = new Rectangle(4*32, 4*32, 32, 32);
        DistrictRects["toroid"] = new Rectangle(5*32, 4*32, 32, 32);
        DistrictRects["tower"] = new Rectangle(6*32, 4*32, 32, 32);
        DistrictRects["towers"] = new Rectangle(0, 5*32, 32, 32);
        DistrictRects["well"] = new Rectangle(1*32, 5*32, 32, 32);
        // Row 5 is written out of column order: "specialandbuildings" takes column 2 after
        // "bastion" (3) and "market" (4). Dictionary order does not matter, only the x values, and
        // together they fill columns 0 to 4 of that row.
        DistrictRects["bastion"] = new Rectangle(3*32, 5*32, 32, 32);
        DistrictRects["market"] = new Rectangle(4*32, 5*32, 32, 32);
        DistrictRects["specialandbuildings"] = new Rectangle(2*32, 5*32, 32, 32);

        #endregion

        // Both location tile sheets use ScaleTexture with factor 4, while their tables below step
        // in 96 and 64 pixels.
        Tiles96 = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("locationtiles/tiles_96"), 4);
        Tiles64 = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("locationtiles/tiles_64"), 4);

        #region tile rects

        // This table is a four-column grid of 96 by 96 cells. "forest" starts row 1 at (0, 96),
        // and "void" at column 2, row 3 is at (192, 288). Column 3 of row 3 has no key.
        TileRects96["cursor"] = new Rectangle(0 * 96, 0 * 96, 96, 96);
        TileRects96["desert"] = new Rectangle(1 * 96, 0 * 96, 96, 96);
        TileRects96["emptytile"] = new Rectangle(2 * 96, 0 * 96, 96, 96);
        TileRects96["ethereal"] = new Rectangle(3 * 96, 0 * 96, 96, 96);
        TileRects96["forest"] = new Rectangle(0 * 96, 1 * 96, 96, 96);
        TileRects96["lightforest"] = new Rectangle(1 * 96, 1 * 96, 96, 96);
        TileRects96["mountain"] = new Rectangle(2 * 96, 1 * 96, 96, 96);
        TileRects96["ocean"] = new Rectangle(3 * 96, 1 * 96, 96, 96);
        TileRects96["outline"] = new Rectangle(0 * 96, 2 * 96, 96, 96);
        TileRects96["plains"] = new Rectangle(1 * 96, 2 * 96, 96, 96);
        TileRects96["port"] = new Rectangle(2 * 96, 2 * 96, 96, 96);
        TileRects96["snowpeak"] = new Rectangle(3 * 96, 2 * 96, 96, 96);
        TileRects96["taiga"] = new Rectangle(0 * 96, 3 * 96, 96, 96);
        TileRects96["tundra"] = new Rectangle(1 * 96, 3 * 96, 96, 96);
        TileRects96["void"] = new Rectangle(2 * 96, 3 * 96, 96, 96);


        // The 64-pixel table is seven columns wide (0 to 6). The blank separators mark the start
        // of each row; for example, "hallway" begins row 1 at (0, 64).
        TileRects64["archway"] = new Rectangle(0 * 64, 0 * 64, 64, 64);
        TileRects64["bastion"] = new Rectangle(1 * 64, 0 * 64, 64, 64);
        TileRects64["commune"] = new Rectangle(2 * 64, 0 * 64, 64, 64);
        TileRects64["cove"] = new Rectangle(3 * 64, 0 * 64, 64, 64);
        TileRects64["fort"] = new Rectangle(4 * 64, 0 * 64, 64, 64);
        TileRects64["fortress"] = new Rectangle(5 * 64, 0 * 64, 64, 64);
        TileRects64["gateway"] = new Rectangle(6 * 64, 0 * 64, 64, 64);

        TileRects64["hallway"] = new Rectangle(0 * 64, 1 * 64, 64, 64);
        TileRects64["hoard"] = new Rectangle(1 * 64, 1 * 64, 64, 64);
        TileRects64["isofractalcore"] = new Rectangle(2 * 64, 1 * 64, 64, 64);
        TileRects64["isofractalgarrison"] = new Rectangle(3 * 64, 1 * 64, 64, 64);
        TileRects64["keep"] = new Rectangle(4 * 64, 1 * 64, 64, 64);
        TileRects64["lostcamp"] = new Rectangle(5 * 64, 1 * 64, 64, 64);
        TileRects64["lostcity"] = new Rectangle(6 * 64, 1 * 64, 64, 64);

        TileRects64["losttown"] = new Rectangle(0 * 64, 2 * 64, 64, 64);
        TileRects64["lostvillage"] = new Rectangle(1 * 64, 2 * 64, 64, 64);
        TileRects64["luminarchcamp"] = new Rectangle(2 * 64, 2 * 64, 64, 64);
        TileRects64["luminarchcity"] = new Rectangle(3 * 64, 2 * 64, 64, 64);
        TileRects64["luminarchtown"] = new Rectangle(4 * 64, 2 * 64, 64, 64);
        TileRects64["luminarchvillage"] = new Rectangle(5 * 64, 2 * 64, 64, 64);
        TileRects64["monastery"] = new Rectangle(6 * 64, 2 * 64, 64, 64);

        TileRects64["monument"] = new Rectangle(0 * 64, 3 * 64, 64, 64);
        // The four archaix entries reuse the cells already given to lostcamp, lostcity, losttown
        // and lostvillage. Each pair therefore draws the same 64 by 64 region, and moving one of
        // those cells moves both keys unless both are edited.
        TileRects64["archaixcamp"] = new Rectangle(5 * 64, 1 * 64, 64, 64);
        TileRects64["archaixcity"] = new Rectangle(6 * 64, 1 * 64, 64, 64);
        TileRects64["archaixtown"] = new Rectangle(0 * 64, 2 * 64, 64, 64);
        TileRects64["archaixvillage"] = new Rectangle(1 * 64, 2 * 64, 64, 64);
        TileRects64["nightfellcamp"] = new Rectangle(1 * 64, 3 * 64, 64, 64);
        TileRects64["nightfellcity"] = new Rectangle(2 * 64, 3 * 64, 64, 64);
        TileRects64["nightfelltown"] = new Rectangle(3 * 64, 3 * 64, 64, 64);
        TileRects64["nightfellvillage"] = new Rectangle(4 * 64, 3 * 64, 64, 64);
        TileRects64["outpost"] = new Rectangle(5 * 64, 3 * 64, 64, 64);
        TileRects64["photonexuscore"] = new Rectangle(6 * 64, 3 * 64, 64, 64);

        TileRects64["photonexusgarrison"] = new Rectangle(0 * 64, 4 * 64, 64, 64);
        TileRects64["preserve"] = new Rectangle(1 * 64, 4 * 64, 64, 64);
        TileRects64["pyramid"] = new Rectangle(2 * 64, 4 * 64, 64, 64);
        TileRects64["sanctum"] = new Rectangle(3 * 64, 4 * 64, 64, 64);
        TileRects64["shadecore"] = new Rectangle(4 * 64, 4 * 64, 64, 64);
        TileRects64["shadegarrison"] = new Rectangle(5 * 64, 4 * 64, 64, 64);
        TileRects64["spire"] = new Rectangle(6 * 64, 4 * 64, 64, 64);

        TileRects64["stronghold"] = new Rectangle(0 * 64, 5 * 64, 64, 64);
        TileRects64["toroid"] = new Rectangle(1 * 64, 5 * 64, 64, 64);
        TileRects64["tower"] = new Rectangle(2 * 64, 5 * 64, 64, 64);
        // The 64-pixel table stops at "towers", column 3 of row 5, so columns 4 to 6 of that row
        // have no key.
        TileRects64["towers"] = new Rectangle(3 * 64, 5 * 64, 64, 64);

        #endregion

        // The GUI, icon and title textures from here on are stored at their loaded size, with no
        // ScaleTexture call.
        FrameT = Content.Load<Texture2D>("gui/frame");
        AbilityLensT = Content.Load<Texture2D>("gui/abilities");
        AbilityGUIT = Content.Load<Texture2D>("gui/abilitiesgui");
        MoveMapFrameT = Content.Load<Texture2D>("gui/moveframe");
        MoveMapInStructureT = Content.Load<Texture2D>("gui/moveframeinstructure");
        SpeakingT = Content.Load<Texture2D>("icons/speaking");
        QuitGuiT = Content.Load<Texture2D>("other/quitgui");
        TitleScreenT = Content.Load<Texture2D>("other/title screen");
        CuteGuyT = Content.Load<Texture2D>("gui/companion");
        InfoT = Content.Load<Texture2D>("gui/info");
        Title = Content.Load<Texture2D>("other/title");
        GUI = Content.Load<Texture2D>("gui/gui");
        InStructureGUI = Content.Load<Texture2D>("gui/instructuregui");
        QuickStartGUI = Content.Load<Texture2D>("gui/gettingstarted");
        ButtonT = Content.Load<Texture2D>("gui/button");
        InventoryGUI = Content.Load<Texture2D>("gui/inventory gui");

        ThisListT = Content.Load<Texture2D>("gui/thislist");
        FavoritesT = Content.Load<Texture2D>("gui/favorites");
        CombatLensT = Content.Load<Texture2D>("gui/combatlens");
        CombatLensTabT = Content.Load<Texture2D>("gui/combatlenstab");

        

        RepeatTabT = Content.Load<Texture2D>("gui/repeattab");
        TutorialT = Content.Load<Texture2D>("gui/tutorial");
        SkillPullUpT = Content.Load<Texture2D>("gui/skillpullup");
        SpellPullUpT = Content.Load<Texture2D>("gui/spellpullup");
        BodyPartPullUpT = Content.Load<Texture2D>("gui/bodypartpullup");
        CMDPullUpT = Content.Load<Texture2D>("gui/commandpullup");

        PaintThingT = Content.Load<Texture2D>("gui/paintthing");
        CompGUIT = Content.Load<Texture2D>("gui/companiongui");

        // Furniture is cut from 192 by 192 cells, six per row (x from 0 to 960 in steps of 192),
        // on the texture that ScaleTexture returns for factor 4.
        FurnitureSheet = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("playarea/furniture/furniture_sheet"), 4);

        #region furniture rects

        // These rectangles are written as literal pixels rather than index times size. For
        // example, "forge" is column 2, row 2, so x = 2 × 192 = 384 and y = 384.
        FurnitureRects["altar"] = new Rectangle(0, 0, 192, 192);
        FurnitureRects["armor stand"] = new Rectangle(192, 0, 192, 192);
        FurnitureRects["barrel"] = new Rectangle(384, 0, 192, 192);
        FurnitureRects["bed"] = new Rectangle(576, 0, 192, 192);
        FurnitureRects["bin"] = new Rectangle(768, 0, 192, 192);
        FurnitureRects["bookcase"] = new Rectangle(960, 0, 192, 192);
        FurnitureRects["bush"] = new Rectangle(0, 192, 192, 192);
        FurnitureRects["chair"] = new Rectangle(192, 192, 192, 192);
        FurnitureRects["chest"] = new Rectangle(384, 192, 192, 192);
        FurnitureRects["chromaweaver"] = new Rectangle(576, 192, 192, 192);
        FurnitureRects["console"] = new Rectangle(768, 192, 192, 192);
        FurnitureRects["door"] = new Rectangle(960, 192, 192, 192);
        FurnitureRects["downstaircase"] = new Rectangle(0, 384, 192, 192);
        FurnitureRects["exit door"] = new Rectangle(192, 384, 192, 192);
        FurnitureRects["forge"] = new Rectangle(384, 384, 192, 192);
        FurnitureRects["keg"] = new Rectangle(576, 384, 192, 192);
        FurnitureRects["magma channel"] = new Rectangle(768, 384, 192, 192);
        FurnitureRects["pedestal"] = new Rectangle(960, 384, 192, 192);
        FurnitureRects["pillar"] = new Rectangle(0, 576, 192, 192);
        FurnitureRects["plant"] = new Rectangle(192, 576, 192, 192);
        FurnitureRects["raft"] = new Rectangle(384, 576, 192, 192);
        FurnitureRects["rug"] = new Rectangle(576, 576, 192, 192);
        FurnitureRects["shadow fountain"] = new Rectangle(768, 576, 192, 192);
        FurnitureRects["staircase"] = new Rectangle(960, 576, 192, 192);
        // "statue" and "pylon" share the cell at (0, 768). Because Rectangle is a struct, each key
        // holds its own copy of the value, but both select the same pixels.
        FurnitureRects["statue"] = new Rectangle(0, 768, 192, 192);
        FurnitureRects["pylon"] = new Rectangle(0, 768, 192, 192);
        FurnitureRects["table"] = new Rectangle(192, 768, 192, 192);
        FurnitureRects["target board"] = new Rectangle(384, 768, 192, 192);
        FurnitureRects["tool rack"] = new Rectangle(576, 768, 192, 192);
        FurnitureRects["tree"] = new Rectangle(768, 768, 192, 192);
        FurnitureRects["weapon rack"] = new Rectangle(960, 768, 192, 192);
        // "well" starts row 5 alone at (0, 960), so the furniture cells reach down to y = 1152.
        FurnitureRects["well"] = new Rectangle(0, 960, 192, 192);

        #endregion

        BetterCursorT = Content.Load<Texture2D>("other/cursor");
        GuideT = Content.Load<Texture2D>("icons/moveguide");

        GameStateSwitcherT = Content.Load<Texture2D>("gui/gamestateswitcher");
        HealthGuiT = Content.Load<Texture2D>("icons/healthgui");
        Chain1T = Content.Load<Texture2D>("icons/chain1");
        Chain2T = Content.Load<Texture2D>("icons/chain2");
        Chain3T = Content.Load<Texture2D>("icons/chain3");
        BaseT = Content.Load<Texture2D>("gui/base");

        // This texture is the only one in the method passed to ScaleTexture with factor 8.
        ExclamationT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("distmap/architecthere"), 8);

        BleedT = Content.Load<Texture2D>("icons/droplet");

        whiteRect = Content.Load<Texture2D>("other/pixel");

        ReactionGUIT = Content.Load<Texture2D>("gui/reaction gui");
        ReactionGUIHelpT = Content.Load<Texture2D>("gui/reaction gui help");

        MessageGUIT = Content.Load<Texture2D>("gui/messageGUI");

        // These are Song assets, separate from the SoundEffect fields. Loading them does not start
        // playback.
        LightrealmMainTheme = Content.Load<Song>("audio/lightrealm main theme (2023)");
        Introspection = Content.Load<Song>("audio/introspection");
        SeaGlass = Content.Load<Song>("audio/seaglass");
        SlateBlueGlass = Content.Load<Song>("audio/slateblue");
        OrangeGlass = Content.Load<Song>("audio/orange");
        WhiteGlass = Content.Load<Song>("audio/white");

        BaseRepositionGUIT = Content.Load<Texture2D>("repositiongui/basegui");

        // The thirteen textures under repositiongui from here on each go through ScaleTexture with
        // factor 10. The base GUI loaded just before them is kept at its loaded size.
        BodyFrameT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("repositiongui/full"), 10);
        HeadRepT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("repositiongui/head"), 10);
        LeftArmRepT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("repositiongui/leftarm"), 10);
        RightArmRepT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("repositiongui/rightarm"), 10);
        LeftFootRepT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("repositiongui/leftfoot"), 10);
        LeftHandRepT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("repositiongui/lefthand"), 10);
        RightHandRepT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("repositiongui/righthand"), 10);
        RightFootLeftT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("repositiongui/rightfoot"), 10);
        RightLegT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("repositiongui/rightleg"), 10);
        LeftLegT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("repositiongui/leftleg"), 10);
        TorsoT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("repositiongui/torso"), 10);
        LeftShoulderT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("repositiongui/leftshoulder"), 10);
        RightShoulderT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("repositiongui/rightshoulder"), 10);

        #region structure rects

        // The factor 4 passed here is repeated as scale below, and the rectangle sizes are
        // computed from it. Changing one value without the other changes the cells without
        // changing this call, or the reverse.
        StructureSheet = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("playarea/structures/structurespritesheet"), 4);

        // Source cells are 64 wide and 96 tall; multiplied by scale they become 256 by 384.
        int width = 64;
        int height = 96;
        int scale = 4;

        int scaledWidth = width * scale;
        int scaledHeight = height * scale;

        // Array order is the layout: element i becomes the cell starting at x = i × 256.
        // Inserting, removing or reordering a name therefore shifts every later structure by one
        // cell. All 41 names lie on a single row, ending with "watchtower" at i = 40 and x =
        // 10240, so the row spans 10496 pixels.
        string[] items = {
            "archway",
            "bastion",
            "big house",
            "commune",
            "core",
            "dock",
            "forge",
            "fort",
            "fortress",
            "hallway",
            "heart",
            "hoard",
            "house1",
            "house2",
            "house3",
            "keep",
            "library",
            "market1",
            "market2",
            "market3",
            "monument",
            "outpost",
            "pyramid",
            "sanctum",
            "scaffold",
            "scum1",
            "scum2",
            "scum3",
            "ship",
            "shrine1",
            "shrine2",
            "shrine3",
            "spire",
            "stronghold",
            "tavern1",
            "tavern2",
            "tavern3",
            "toroid",
            "tower",
            "towers",
            "watchtower",
        };

        for (int i = 0; i < items.Length; i++)
        {
            // The y term multiplies row 0, so every structure shares y = 0 and height 384. A name
            // listed twice would overwrite its earlier rectangle with the one for its later index.
            StructureRects[items[i]] = new Rectangle(i * scaledWidth, 0 * scaledHeight, scaledWidth, scaledHeight);
        }

        // "monastery" has no cell of its own and copies the bastion rectangle value. It has to
        // follow the loop, since reading "bastion" earlier would throw KeyNotFoundException. Later
        // edits to the bastion entry do not update this copy.
        StructureRects["monastery"] = StructureRects["bastion"];

        #endregion

        #region SFX

        // Each SoundEffect is loaded once into its own field. ContentManager caches by asset name,
        // so loading the same name again returns the same instance.
        Apply = Content.Load<SoundEffect>("soundeffects/abilities/apply");
        Augment = Content.Load<SoundEffect>("soundeffects/abilities/augment");
        ConjureSpark = Content.Load<SoundEffect>("soundeffects/abilities/conjurespark");
        EvokeSpark = Content.Load<SoundEffect>("soundeffects/abilities/evokespark");
        FlameStrike = Content.Load<SoundEffect>("soundeffects/abilities/flamestrike");
        Invisibility = Content.Load<SoundEffect>("soundeffects/abilities/invisibility");
        SpectralBolt = Content.Load<SoundEffect>("soundeffects/abilities/spectralbolt");
        StarSmite = Content.Load<SoundEffect>("soundeffects/abilities/starsmite");
        StarStrike = Content.Load<SoundEffect>("soundeffects/abilities/starstrike");

        Brewing = Content.Load<SoundEffect>("soundeffects/actions/brewing");
        Clean = Content.Load<SoundEffect>("soundeffects/actions/clean");
        Craft = Content.Load<SoundEffect>("soundeffects/actions/craft");
        Holster = Content.Load<SoundEffect>("soundeffects/actions/holster");
        Swing = Content.Load<SoundEffect>("soundeffects/actions/swing");
        Swing2 = Content.Load<SoundEffect>("soundeffects/actions/swing2");
        Swing3 = Content.Load<SoundEffect>("soundeffects/actions/swing3");
        Throw = Content.Load<SoundEffect>("soundeffects/actions/throw");
        Wield = Content.Load<SoundEffect>("soundeffects/actions/wield");

        // DoorSound1 comes from doorclose0 and DoorSound2 from dooropen1. DoorSounds holds them in
        // that order, so index 0 is the first asset and index 1 the second.
        DoorSound1 = Content.Load<SoundEffect>("soundeffects/doors/doorclose0");
        DoorSound2 = Content.Load<SoundEffect>("soundeffects/doors/dooropen1");
        // The list captures the references current at this moment, so reassigning DoorSound1 or
        // DoorSound2 afterwards does not change its contents. A new list replaces the old one on
        // each call.
        DoorSounds = new List<SoundEffect> { DoorSound1, DoorSound2 };

        // The four footstep sounds are loaded here but are added to StepSounds only near the end
        // of the method.
        FS0 = Content.Load<SoundEffect>("soundeffects/footsteps/fs0");
        FS1 = Content.Load<SoundEffect>("soundeffects/footsteps/fs1");
        FS2 = Content.Load<SoundEffect>("soundeffects/footsteps/fs2");
        FS3 = Content.Load<SoundEffect>("soundeffects/footsteps/fs3");

        Cloth = Content.Load<SoundEffect>("soundeffects/items/cloth");
        Leather = Content.Load<SoundEffect>("soundeffects/items/leather");
        LightMetalOrGlass = Content.Load<SoundEffect>("soundeffects/items/lightmetalorglass");
        Metal = Content.Load<SoundEffect>("soundeffects/items/metal");
        Money = Content.Load<SoundEffect>("soundeffects/items/money");
        OpenInv = Content.Load<SoundEffect>("soundeffects/items/openinv");
        TurnPage = Content.Load<SoundEffect>("soundeffects/items/turn_page");

        BookFlip1 = Content.Load<SoundEffect>("soundeffects/menu/bookFlip1");
        BookFlip2 = Content.Load<SoundEffect>("soundeffects/menu/bookFlip2");
        MenuSelect = Content.Load<SoundEffect>("soundeffects/menu/menuselect");

        Block = Content.Load<SoundEffect>("soundeffects/reactions/block");
        Disarm = Content.Load<SoundEffect>("soundeffects/reactions/disarm");
        Duck = Content.Load<SoundEffect>("soundeffects/reactions/duck");
        Jump = Content.Load<SoundEffect>("soundeffects/reactions/jump");
        Parry = Content.Load<SoundEffect>("soundeffects/reactions/parry");
        Redirect = Content.Load<SoundEffect>("soundeffects/reactions/redirect");
        Roll = Content.Load<SoundEffect>("soundeffects/reactions/roll");

        Animate = Content.Load<SoundEffect>("soundeffects/spells and skills/animate");
        ChaosFlare = Content.Load<SoundEffect>("soundeffects/spells and skills/chaosflare");
        Echo = Content.Load<SoundEffect>("soundeffects/spells and skills/echo");
        Emergence = Content.Load<SoundEffect>("soundeffects/spells and skills/emergence");
        EmergentGrowth = Content.Load<SoundEffect>("soundeffects/spells and skills/emergentgrowth");
        EternalBind = Content.Load<SoundEffect>("soundeffects/spells and skills/eternalbind");
        EtherealRupture = Content.Load<SoundEffect>("soundeffects/spells and skills/etherealrupture");
        Expel = Content.Load<SoundEffect>("soundeffects/spells and skills/expel");
        Expunge = Content.Load<SoundEffect>("soundeffects/spells and skills/expunge");
        Extract = Content.Load<SoundEffect>("soundeffects/spells and skills/extract");
        FlashFlame = Content.Load<SoundEffect>("soundeffects/spells and skills/flashflame");
        ForceThrow = Content.Load<SoundEffect>("soundeffects/spells and skills/forcethrow");
        Hold = Content.Load<SoundEffect>("soundeffects/spells and skills/hold");
        IceShock = Content.Load<SoundEffect>("soundeffects/spells and skills/iceshock");
        Immortalize = Content.Load<SoundEffect>("soundeffects/spells and skills/immortalize");
        Intercept = Content.Load<SoundEffect>("soundeffects/spells and skills/intercept");
        Resurrect = Content.Load<SoundEffect>("soundeffects/spells and skills/resurrect");
        Revive = Content.Load<SoundEffect>("soundeffects/spells and skills/revive");
        Rise = Content.Load<SoundEffect>("soundeffects/spells and skills/rise");
        Shatter = Content.Load<SoundEffect>("soundeffects/spells and skills/shatter");
        Tremor = Content.Load<SoundEffect>("soundeffects/spells and skills/tremor");
        Truthfulness = Content.Load<SoundEffect>("soundeffects/spells and skills/truthfulness");
        WaterBolt = Content.Load<SoundEffect>("soundeffects/spells and skills/waterbolt");

        Talk1 = Content.Load<SoundEffect>("soundeffects/talking/talk1");
        Talk2 = Content.Load<SoundEffect>("soundeffects/talking/talk2");
        Talk3 = Content.Load<SoundEffect>("soundeffects/talking/talk3");
        Talk4 = Content.Load<SoundEffect>("soundeffects/talking/talk4");
        Talk5 = Content.Load<SoundEffect>("soundeffects/talking/talk5");
        Talk6 = Content.Load<SoundEffect>("soundeffects/talking/talk6");
        Talk7 = Content.Load<SoundEffect>("soundeffects/talking/talk7");

        // TalkSounds holds Talk1 to Talk7 in order, so valid indices run 0 to 6, and index i holds
        // the asset talk(i + 1). The list is rebuilt on each call from the field values at that
        // moment.
        TalkSounds = new List<SoundEffect>
        {
            Talk1,
            Talk2,
            Talk3,
            Talk4,
            Talk5,
            Talk6,
            Talk7
        };

        #endregion

        // The room and outside textures use factor 4, like the item, tile, furniture and structure
        // sheets.
        RoomT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("playarea/room"), 4);
        OutsideT = ScaleTexture(GraphicsDevice, Content.Load<Texture2D>("playarea/outside"), 4);

        #region step list

        // Unlike DoorSounds and TalkSounds, StepSounds is appended to rather than created here, so
        // it must already exist, and each call to this method adds four more entries after
        // whatever it holds. The adds come after FS0 to FS3 are loaded because each Add stores the
        // reference the field holds at that time.
        StepSounds.Add(FS0);
        StepSounds.Add(FS1);
        StepSounds.Add(FS2);
        StepSounds.Add(FS3);

        #endregion

        #region recipe loader

        // Unlike the word lists, recipes.txt is optional. When it is missing, a message goes to
        // the console, and this method does not assign Recipes, so it keeps whatever value it had
        // before.
        string recipesFilePath = Path.Combine(dataPath, "recipes.txt");
        if (File.Exists(recipesFilePath))
        {
            // Read the contents of the file
            string[] lines = File.ReadAllLines(recipesFilePath);

            // Parse each line as a result followed by its ingredients
            Recipes = new List<(string, List<string>)>();
            // Each line is one recipe in the form result, ingredient, ingredient, and so on. For
            // example, "salve, herb, herb" gives the result "salve" with ingredients ["herb",
            // "herb"], duplicates kept in order. Repeated result names are also kept as separate
            // recipes.
            foreach (var line in lines)
            {
                // The split is on commas only, with no quoting, so a name containing a comma
                // cannot be written in this file.
                var split = line.Split(',');

                // Every line passes this test, because Split returns at least one element. A blank
                // line yields a recipe with an empty result and no ingredients, and a line without
                // commas yields a result with an empty ingredient list.
                if (split.Length > 0)
                {
                    // The first element is the result
                    var result = split[0].Trim();
                    // Ingredients keep file order and are trimmed one by one, so "a , b" and "a,b"
                    // parse the same. An empty field between two commas becomes an empty-string
                    // ingredient.
                    var ingredients = new List<string>();

                    // Add the remaining elements as ingredients
                    for (int i = 1; i < split.Length; i++)
                    {
                        // Trim removes only leading and trailing whitespace. Letter case and inner
                        // spaces are kept exactly as written.
                        ingredients.Add(split[i].Trim());
                    }

                    // Add the parsed recipe to the list
                    Recipes.Add((result, ingredients));
                }
            }
        }
        else
        {
            // Write to the console that the file doesn't exist
            Console.WriteLine("Recipes file not found.");
        }

        #endregion
    }
}
