/*
 * Holds static helpers on the game class, plus the program entry point. They build the stat-choice
 * buttons, give damage-type multipliers, upscale textures pixel by pixel, restore held-back
 * announcements, move items between the acting architect's surroundings, containers and inventory,
 * clone objects, and filter the list of command subjects. They also compute on-screen hitboxes for
 * structures, architects and objects, and gather dye colours. Most of them read and write shared
 * static state centred on MostRecentPartyTurnArchitect, whose TryPickUp, TryTake and TryDrop
 * filters must be set before the matching item method runs. GetEntityHitbox depends on
 * GetStructureHitbox, which only works for structures that already have an entry in DrawPositions.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Humanizer;

namespace Lightrealm;

using System.Runtime.CompilerServices;
using static System.Runtime.CompilerServices.RuntimeHelpers;

/// <summary>
/// This is the main type for your game.
/// </summary>
public partial class Game1 : Game
{
    /// <summary>
    /// Replaces all seven stat buttons with new instances, so earlier Button objects are dropped.
    /// They share the x argument 100 and the 1224 argument, sit 100 apart from 150 to 750 in the
    /// third argument, and each gets its own list holding "pickstatpreferences".
    /// </summary>
    public static void UpdateStatButtons()
    {
        StrButton = new Button("[STR]: Strength (+Melee Power/Speed, +Gathering Efficiency)", 100, 150, 1224, new List<string> { "pickstatpreferences" });
        AglButton = new Button("[AGL]: Agility (+Reaction Chance, +Action Speed, +Escape Chance)", 100, 250, 1224, new List<string> { "pickstatpreferences" });
        DexButton = new Button("[DEX]: Dexterity (-Limb Exposure, +Throwing Power, +Projectile Dodge)", 100, 350, 1224, new List<string> { "pickstatpreferences" });
        EndButton = new Button("[END]: Endurance (+Max Energy, +Weight Capacity)", 100, 450, 1224, new List<string> { "pickstatpreferences" });
        CreButton = new Button("[CRE]: Creativity (+Imbuement Cap, +Craft Quality/Rarity, +Composition Skill)", 100, 550, 1224, new List<string> { "pickstatpreferences" });
        ChaButton = new Button("[CHA]: Charisma (+Conversation/Persuasion, +Performance Skill)", 100, 650, 1224, new List<string> { "pickstatpreferences" });
        FocButton = new Button("[FOC]: Focus (+Magic Power, Feel Less Pain, Body Damage Weakens Less)", 100, 750, 1224, new List<string> { "pickstatpreferences" });
    }

    /// <summary>
    /// Returns multipliers in the order power, speed, PaDmg, EscAc. Matching ignores case because
    /// of ToLower, so "Slashing" gives (1.1, 0.9, 1.2, 1.3). Any unlisted type falls through and
    /// keeps all four at 1. A null argument throws at ToLower.
    /// </summary>
    public static (double, double, double, double) GetModifiers(string damageType)
    {
        double modPower = 1,
               modSpeed = 1,
               modPaDmg = 1,
               modEscAc = 1;
        switch (damageType.ToLower())
        {
            case "piercing":
                modPower = 1.0;
                modSpeed = 2.0;
                modPaDmg = 0.6;
                modEscAc = 1.5;
                break;
            case "slashing":
                modPower = 1.1;
                modSpeed = 0.9;
                modPaDmg = 1.2;
                modEscAc = 1.3;
                break;
            // Thrashing trades speed and EscAc (both 0.3) for the highest power and PaDmg (both
            // 1.5) of the four types.
            case "thrashing":
                modPower = 1.5;
                modSpeed = 0.3;
                modPaDmg = 1.5;
                modEscAc = 0.3;
                break;
            case "bashing":
                modPower = 1.4;
                modSpeed = 1.8;
                modPaDmg = 0.3;
                modEscAc = 1.5;
                break;
        }
        return (modPower, modSpeed, modPaDmg, modEscAc);
    }

    /// <summary>
    /// Loads the asset through the ContentManager, then returns the separate, enlarged texture that
    /// ScaleTexture builds from it.
    /// </summary>
    public static Texture2D LoadAndUpscale(GraphicsDevice graphicsDevice, Microsoft.Xna.Framework.Content.ContentManager content, string assetName, int scale)
    {
        Texture2D original = content.Load<Texture2D>(assetName);
        return ScaleTexture(graphicsDevice, original, scale);
    }

    /// <summary>
    /// Nearest-neighbour upscale: each source pixel becomes a scaleFactor by scaleFactor block of
    /// the same colour. With a 16x16 source and factor 4, the result is 64x64, and source pixel
    /// (2,1) fills x 8..11 and y 4..7. A factor of 1 gives a same-size copy.
    /// </summary>
    public static Texture2D ScaleTexture(GraphicsDevice graphicsDevice, Texture2D source, int scaleFactor)
    {
        int scaledWidth = source.Width * scaleFactor;
        int scaledHeight = source.Height * scaleFactor;

        Texture2D scaled = new Texture2D(graphicsDevice, scaledWidth, scaledHeight);
        // Both arrays are row-major: pixel (x, y) lives at y * width + x, so GetData needs exactly
        // width * height entries.
        Color[] original = new Color[source.Width * source.Height];
        source.GetData(original);
        Color[] scaledData = new Color[scaledWidth * scaledHeight];

        for (int y = 0; y < source.Height; y++)
        {
            for (int x = 0; x < source.Width; x++)
            {
                Color color = original[y * source.Width + x];
                for (int sy = 0; sy < scaleFactor; sy++)
                {
                    for (int sx = 0; sx < scaleFactor; sx++)
                    {
                        int scaledX = x * scaleFactor + sx;
                        int scaledY = y * scaleFactor + sy;
                        // The destination index uses scaledWidth as the row stride, because it
                        // addresses the enlarged image, not the source.
                        scaledData[scaledY * scaledWidth + scaledX] = color;
                    }
                }
            }
        }

        // All pixels go to the GPU texture in one SetData call after the loops fill the array.
        scaled.SetData(scaledData);
        return scaled;
    }

    /// <summary>
    /// Reinserts each saved (index, segment) pair into Announcements in the stored order, then
    /// empties the saved list and resets scrolling. If the list is now shorter than a saved index,
    /// the index is clamped. For example, with 3 announcements, a saved index of 5 inserts at 3,
    /// which appends.
    /// </summary>
    public static void RestoreBlindAnnouncements()
    {
        foreach ((int index, TextStorage seg) in BlindAnnouncements)
        {
            int restoreIndex = Math.Min(index, Announcements.Count);
            Announcements.Insert(restoreIndex, seg);
        }
        BlindAnnouncements.Clear();
        AnnouncementScrollValue = 0;
        // Records the restored total as the last seen count.
        AnnouncementsLastTick = Announcements.Count();
    }

    /// <summary>
    /// Picks up to count items from the acting architect's room, or from its block when it is not
    /// in a room. An item matches when its type equals TryPickUpItemType and its materials equal
    /// TryPickUpMaterials in the same order, as SequenceEqual requires. Items heavier than 6000 are
    /// skipped and counted separately, and they do not use up the count. Each picked item adds one
    /// cooldown cycle, and the world advances at the end if any cooldown is pending.
    /// </summary>
    internal static void PickUpItems(int count)
    {
        // Gather objects from Room or Block
        var searchLocation = MostRecentPartyTurnArchitect.Room != null
            ? MostRecentPartyTurnArchitect.Room.Objects
            : MostRecentPartyTurnArchitect.Block.Objects;

        // Find all candidates: matching type and all material IDs
        var matchingItems = searchLocation.Where(item => item.Type == MostRecentPartyTurnArchitect.TryPickUpItemType
        && item.Materials.SequenceEqual(MostRecentPartyTurnArchitect.TryPickUpMaterials)).ToList();

        // pickedUp is capped by count; failedDueToWeight only counts heavy items met before that
        // cap is reached.
        int pickedUp = 0;
        int failedDueToWeight = 0;
        Object? firstPicked = null;

        // The loop walks the ToList snapshot rather than searchLocation itself, so removing items
        // from the location inside the loop is allowed.
        foreach (var item in matchingItems)
        {
            // The cap is checked first, so a count of 0 picks nothing. With count 2 and items
            // [light, heavy, light, heavy], two light items are taken, one heavy item is counted,
            // and the last one is never reached.
            if (pickedUp >= count)
                break;

            // Over-weight items stay in place and are reported after the loop.
            if (item.Weight > 6000)
            {
                failedDueToWeight++;
                continue;
            }

            // Remove from location
            searchLocation.Remove(item);
            // The location links are cleared as the item leaves the room or block; it then lives
            // only in the inventory list.
            item.Room = null;
            item.Block = null;

            // Called once for every item actually picked up, before it is added to the inventory.
            MostRecentPartyTurnArchitect.IDidSomethingBadSoScanForShockMines();

            // Add to inventory
            MostRecentPartyTurnArchitect.Inventory.Add(item);
            // Only the first picked item drives the sound, the companion hint and the pickup GUI.
            if (firstPicked == null)
            {
                firstPicked = item;
            }

            // Adjust market debt if at a market
            if (MostRecentPartyTurnArchitect.Structure != null && MostRecentPartyTurnArchitect.Structure.Type == "market")
                MostRecentPartyTurnArchitect.Structure.MarketDebtToUs -= item.Value();

            // One cycle per item; the total is checked before advancing the world.
            MostRecentPartyTurnArchitect.CooldownCycles += 1;

            pickedUp++;
        }

        // Returns early only when nothing matched at all. If every match was too heavy, the method
        // still reaches the weight report below.
        if (pickedUp == 0 && failedDueToWeight == 0)
        {
            MakeObservation("There are no matching items to pick up.", Color.Yellow, new EntityList<Entity>());
            return;
        }

        // The sound plays once for the whole batch, not once per item.
        if (firstPicked != null)
        {
            firstPicked.PlaySound();
        }

        if (firstPicked != null)
        {
            // At most one companion hint is sent, chosen by the first rule that holds: imbuements,
            // then readable items, then wearable items, then consumables other than fragments,
            // then invocation crystals.
            if (firstPicked.Imbuements.Count > 0)
            {
                MostRecentPartyTurnArchitect.CompanionMessage("imbuements");
            }
            else if (firstPicked.CompositionContent != null
            || (LoadedHooks.Contains(firstPicked) && firstPicked.HookedObjective!.RequiredInteraction == "read")
            || firstPicked.Type == "skill scroll" || firstPicked.LetterContent != null || (
            firstPicked.Type == "book" && firstPicked.Name != null && firstPicked.Name.StartsWith("Chapter")))
            {
                MostRecentPartyTurnArchitect.CompanionMessage("reading");
            }
            else if (firstPicked.IsWearable)
            {
                MostRecentPartyTurnArchitect.CompanionMessage("wear");
            }
            else if (firstPicked.IsConsumable && firstPicked.Type != "fragment")
            {
                MostRecentPartyTurnArchitect.CompanionMessage("consume");
            }
            else if (firstPicked.Type == "invocation crystal")
            {
                MostRecentPartyTurnArchitect.CompanionMessage("invocationcrystal");
            }
        }

        // Optional GUI for unique items
        if (pickedUp == 1 && firstPicked != null)
        {
            // The detail GUI opens only when exactly one item was picked and it is imbued, is a
            // weapon, or has a non-empty AmuletGift.
            if (firstPicked.Imbuements.Count > 0 || firstPicked.IsWeapon || firstPicked.AmuletGift != "")
            {
                IsInGui = true;
                ItemPickupGuiLines.Clear();
                if (firstPicked.Name != null && firstPicked.Imbuements.Count > 0)
                {
                    // The header line puts the item's name in front only when it is both named and
                    // imbued. It uses Materials[0], so the item is expected to have at least one
                    // material.
                    ItemPickupGuiLines.Add($"{Capitalize(firstPicked.Name)}, {Capitalize(firstPicked.Materials[0].Name)} {Capitalize(firstPicked.Type)}");
                }
                else
                {
                    ItemPickupGuiLines.Add($"{Capitalize(firstPicked.Materials[0].Name)} {Capitalize(firstPicked.Type)}");
                }
                // A metal first material sends an extra companion hint, on top of any hint chosen
                // above.
                if (firstPicked.Materials[0].Type == "metal")
                {
                    MostRecentPartyTurnArchitect.CompanionMessage("materials");
                }
                if (firstPicked.Imbuements.Count == 0)
                {
                    ItemPickupGuiLines.Add("This object has no imbuements.");
                }
                else
                {
                    ItemPickupGuiLines.Add("This object has some intriguing properties.");
                    foreach (Imbuement imb in firstPicked.Imbuements)
                    {
                        ItemPickupGuiLines.Add(imb.GetDescription());
                    }
                }
                if (firstPicked.AmuletGift != "")
                {
                    ItemPickupGuiLines.Add("This amulet provides a divine power.");
                    ItemPickupGuiLines.Add(firstPicked.Description);
                }
                // Clearing InvisibleLock lets the pickup confirm button be used while the GUI is
                // open.
                PickupConfirm.InvisibleLock = false;
                MostRecentPartyTurnArchitect.TryComment("ontreasure", 25);
            }
        }

        // Feedback
        if (pickedUp > 0)
        {
            // The name is capitalized and then lower-cased again, so the sentence shows it in
            // lower case. It is pluralized through Humanizer when more than one item was taken.
            string rawName = Capitalize(MostRecentPartyTurnArchitect.TryPickUpItemType);
            string displayName = pickedUp == 1
                ? rawName.ToLowerInvariant()
                : rawName.ToLowerInvariant().Pluralize();

                            // One item gets an article chosen by its first letter, so "apple"
                            // becomes "an apple". Larger counts are spelled out, so 3 swords
                            // become "three swords".
                            string count_expr = pickedUp == 1
                ? ("aeiou".Contains(displayName.ToLower()[0]) ? "an" : "a") + " " + displayName
                : pickedUp.ToWords() + " " + displayName;
                string itOrThem = pickedUp > 1 ? "them" : "it";

            MakeObservation($"You pick up {count_expr} and put {itOrThem} in your inventory.", Color.Yellow, new EntityList<Entity>());
            // Tutorial step 18 only advances when at least one item was actually picked up.
            ProgressTutorial(18);
        }
        if (failedDueToWeight > 0)
        {
            string countWord = failedDueToWeight.ToWords();
            // The suffix builds both the plural and the verb, so 2 gives "two items were too heavy
            // to pick up." and 1 gives "one item was too heavy to pick up."
            string wasOrWere = failedDueToWeight > 1 ? "s were" : " was";
            MakeObservation($"{countWord} item{wasOrWere} too heavy to pick up.", Color.Yellow, new EntityList<Entity>());
        }
        // Checks the architect's whole cooldown total, which includes the cycles added in the loop
        // above.
        if (MostRecentPartyTurnArchitect.CooldownCycles > 0)
        {
            IncrementAndCycleWorld();
        }
    }

    /// <summary>
    /// Builds a new Door, MultiObject or plain Object to match the source, then copies its fields.
    /// Materials, CoverageValues, Tags, AwareArchitects and CarvedSymbols get new lists that hold
    /// the same elements. Contained objects and bound objects are cloned recursively, and
    /// imbuements are rebuilt to point at the clone. Reference fields such as Room, Block, Creator
    /// and Owner are shared with the source. The clone is not added to any location's object list
    /// here. Rotation and Distance are randomized rather than copied.
    /// </summary>
    public static Object Clone(Object baseObject)
    {
        Object clone;
        if (baseObject is Door)
        {
            clone = new Door();
        }
        else if (baseObject is MultiObject bo)
        {
            // Bound objects are cloned first because the MultiObject constructor takes them.
            // Creator is passed with "as Architect", which gives null when the creator is not an
            // Architect.
            EntityList<Object> cloneBoundObjs = new(bo.BoundObjects.Select(Clone).ToList());
            clone = new MultiObject(bo.Creator as Architect, cloneBoundObjs);
        }
        else
        {
            clone = new Object();
        }
        clone.Type = baseObject.Type;
        // This is a new list, but it holds the same Material instances as the source.
        clone.Materials = new EntityList<Material>(baseObject.Materials);
        clone.Description = baseObject.Description;
        clone.IsContainer = baseObject.IsContainer;
        clone.IfTrueUseInIfFalseUseOn = baseObject.IfTrueUseInIfFalseUseOn;
        clone.YLevelInFeet = baseObject.YLevelInFeet;
        clone.YVelocity = baseObject.YVelocity;
        clone.Weight = baseObject.Weight;
        clone.Block = baseObject.Block;
        clone.Room = baseObject.Room;
        clone.HeatInCelsius = baseObject.HeatInCelsius;
        clone.IsConsumable = baseObject.IsConsumable;
        clone.IsWearable = baseObject.IsWearable;
        clone.Rarity = baseObject.Rarity;
        clone.IsBodyPart = baseObject.IsBodyPart;
        clone.MajorArteryIsSevered = baseObject.MajorArteryIsSevered;
        clone.AirborneTarget = baseObject.AirborneTarget;
        clone.AirbornePower = baseObject.AirbornePower;
        clone.AirborneCyclesToHitTarget = baseObject.AirborneCyclesToHitTarget;
        clone.Creator = baseObject.Creator;
        clone.FireSeconds = baseObject.FireSeconds;
        clone.WetCycles = baseObject.WetCycles;
        clone.DestabilizedCycles = baseObject.DestabilizedCycles;
        clone.FractalCycles = baseObject.FractalCycles;
        clone.RematerializeLocation = baseObject.RematerializeLocation;
        clone.PlantCycles = baseObject.PlantCycles;
        // The coverage tuples are value types, so the new list holds independent copies of each
        // (string, int) pair.
        clone.CoverageValues = new List<(string, int)>(baseObject.CoverageValues);
        clone.Coverage = baseObject.Coverage;
        clone.CoverageName = baseObject.CoverageName;
        clone.IsWeapon = baseObject.IsWeapon;
        clone.DamageType = baseObject.DamageType;
        clone.ProjectileAerodynamic = baseObject.ProjectileAerodynamic;
        clone.Strength = baseObject.Strength;
        clone.Dissipating = baseObject.Dissipating;
        clone.Integrity = baseObject.Integrity;
        clone.IsWritable = baseObject.IsWritable;
        clone.SpecialKnowledge = baseObject.SpecialKnowledge;
        clone.IsGeneralGood = baseObject.IsGeneralGood;
        clone.CompositionContent = baseObject.CompositionContent;
        clone.Thrower = baseObject.Thrower;
        clone.Owner = baseObject.Owner;
        // Each contained object is cloned through this same method, so nested containers are
        // copied to any depth.
        clone.ContainedObjects = new();
        foreach (var containment in baseObject.ContainedObjects)
        {
            clone.ContainedObjects.Add(Clone(containment));
        }
        // Each imbuement is rebuilt with the clone as its last argument, which is why this runs
        // after the clone object exists.
        clone.Imbuements = new(baseObject.Imbuements.Select(imb => new Imbuement(imb.IsTrigger, imb.ConditionOrTrigger, imb.BuffOrResult, imb.FirstPower, imb.SecondPower, clone)).ToList());
        clone.LetterContent = baseObject.LetterContent;
        clone.ClothingVisible = baseObject.ClothingVisible;
        clone.SpecialLooted = baseObject.SpecialLooted;
        clone.ConsoleOn = baseObject.ConsoleOn;
        clone.LatestUpdateCycle = baseObject.LatestUpdateCycle;
        clone.Tags = new(baseObject.Tags);
        clone.DyedColor = baseObject.DyedColor;
        clone.WeaponMaximumRange = baseObject.WeaponMaximumRange;
        clone.RealityAugmented = baseObject.RealityAugmented;
        clone.TemporaryStructureStorage = baseObject.TemporaryStructureStorage;
        clone.AwareArchitects = new(baseObject.AwareArchitects);
        clone.CarvedSymbols = new(baseObject.CarvedSymbols);
        clone.Polished = baseObject.Polished;
        clone.Cleaned = baseObject.Cleaned;
        clone.Exposure = baseObject.Exposure;
        // Rotation is drawn uniformly from [0, 2π).
        clone.Rotation = r.NextDouble() * 2 * Math.PI;
        // Random.Next excludes its upper bound, so furniture lands at distance 400 to 499 and
        // everything else at 200 to 399.
        clone.Distance = FurnitureItems.Contains(clone.Type) ? r.Next(400, 500) : r.Next(200, 400);
        // Door-only fields are copied only when both the clone and the source are doors.
        if (clone is Door doorClone && baseObject is Door doorBase)
        {
            doorClone.Direction = doorBase.Direction;
            doorClone.Number = doorBase.Number;
            doorClone.SourceRoom = doorBase.SourceRoom;
            doorClone.DestinationRoom = doorBase.DestinationRoom;
            doorClone.IsQuickestExit = doorBase.IsQuickestExit;
        }
        return clone;
    }

    /// <summary>
    /// Picks the label shown for an entity in the subject list. The acting architect's own body
    /// parts drop the possessive, so "X's arm" or "X' arm" becomes "arm". Houses show "Name (house
    /// N)". When the current subject slot expects "entity", a non-blank Name is used. Otherwise the
    /// label is ReferredToNames[0], which must exist.
    /// </summary>
    private static string GetDisplayName(Entity entity)
    {
        if (entity is Object obj && obj.IsBodyPart && MostRecentPartyTurnArchitect.BodyParts.Contains(obj))
        {
            if (entity.ReferredToNames[0] == $"{MostRecentPartyTurnArchitect.Name}' {obj.Type}" ||
                entity.ReferredToNames[0] == $"{MostRecentPartyTurnArchitect.Name}'s {obj.Type}")
            {
                return obj.Type;
            }
        }

        if (entity is Structure house && house.Type.Contains("house"))
        {
            return $"{house.Name} (house {house.HouseIndex})";
        }

        // The result depends on the global SelectedCommand and CurrentSubjectIndex, so the same
        // entity can be labelled differently in different subject slots.
        if ((RecognizedCommands[SelectedCommand].Item2[CurrentSubjectIndex] == "entity") && !string.IsNullOrWhiteSpace(entity.Name))
        {
            return entity.Name;
        }

        return entity.ReferredToNames[0];
    }

    /// <summary>
    /// Rebuilds the subject list for the current command slot. It fills the list for the slot's
    /// kind, passing the last selected entity or null. Then it sorts by proximity score, keeps only
    /// entities whose display name contains SubjectPrompt ignoring case, and recomputes paging. An
    /// empty prompt keeps every entity, because every string contains "".
    /// </summary>
    public static void UpdateSubjects()
    {
        EntityList<Architect> NearbyArchitects = MostRecentPartyTurnArchitect.Room != null
    ? MostRecentPartyTurnArchitect.Room.Architects
    : MostRecentPartyTurnArchitect.Block.Architects;
        EntityList<Object> NearbyObjects = MostRecentPartyTurnArchitect.Room != null
    ? MostRecentPartyTurnArchitect.Room.Objects
    : MostRecentPartyTurnArchitect.Block.Objects;
        RelevantEntities.Clear();
        SetUpRelevantEntities(RecognizedCommands[SelectedCommand].Item2[CurrentSubjectIndex], SelectedEntities.Count > 0 ? SelectedEntities.Last() : null);
        // OrderBy is a stable sort and produces a new list. RemoveAll then keeps that order among
        // the entities that survive the filter.
        RelevantEntities = RelevantEntities.OrderBy(e => CalculateProximityScore(e, MostRecentPartyTurnArchitect, NearbyArchitects, NearbyObjects, true)).ToList();
        RelevantEntities.RemoveAll(e => !GetDisplayName(e).ToLower().Contains(SubjectPrompt.ToLower()));
        // Page count is taken after the name filter, so it counts only the entities shown, e.g.
        // 41 entities give 3 pages of 20.
        MaxCommandBuilderPage = (int)Math.Ceiling(RelevantEntities.Count() / 20m);
        // The page resets to the first page, so a shorter filtered list cannot leave the current
        // page past the end. With no matches, MaxCommandBuilderPage is 0.
        CurrentCommandBuilderPage = 0;
    }

    /// <summary>
    /// Takes up to count items matching TryTakeItemType and TryTakeMaterials from the selected
    /// container. A "shadow fountain" draws from the architect's ShadowStorage instead of its own
    /// contents. There is no weight check and no cooldown here. The take filters are cleared and
    /// GameState becomes "otherturn" afterwards.
    /// </summary>
    internal static void TakeItems(int count)
    {
        Architect architect = MostRecentPartyTurnArchitect;
        Object? container = architect.SelectedContainer!;

        var matchingItems = container.Type == "shadow fountain"
    ? architect.ShadowStorage.Where(item => item.Type == architect.TryTakeItemType && item.Materials.SequenceEqual(architect.TryTakeMaterials)).Take(count).ToList()
    : container.ContainedObjects.Where(item => item.Type == architect.TryTakeItemType && item.Materials.SequenceEqual(architect.TryTakeMaterials)).Take(count).ToList();

        // Take(count) runs before ToList, so this is already capped at count.
        int actuallyTaken = matchingItems.Count;

        if (actuallyTaken == 0)
        {
            MakeObservation("There are no matching items to take.", Color.Yellow, new EntityList<Entity>());
            return;
        }

        // For each item to take, move it to hands or inventory
        bool isFirst = true;
        // Each item fills the main hand first, then the off hand, then the inventory. Taking 3
        // with both hands empty puts one in each hand and the third in the inventory.
        foreach (Object item in matchingItems)
        {
            if (container.Type == "shadow fountain")
            {
                architect.ShadowStorage.Remove(item);
            }
            else
            {
                container.ContainedObjects.Remove(item);
            }

            if (architect.MainHeldObject == null)
            {
                architect.MainHeldObject = item;
            }
            else if (architect.OffHeldObject == null)
            {
                architect.OffHeldObject = item;
            }
            else
            {
                architect.Inventory.Add(item);
            }

            // As with pickup, only the first item plays its sound.
            if (isFirst)
            {
                item.PlaySound();
                isFirst = false;
            }

            // At a market, taking an item lowers MarketDebtToUs by its value, the same direction
            // as picking up.
            if (architect.Structure != null && architect.Structure.Type == "market")
                architect.Structure.MarketDebtToUs -= item.Value();
            architect.IDidSomethingBadSoScanForShockMines();
        }

        // Optional feedback
        string rawName = Capitalize(architect.TryTakeItemType);
        string displayName = actuallyTaken == 1
            ? rawName.ToLowerInvariant()
            : rawName.ToLowerInvariant().Pluralize();

        // The count is printed as digits here, as in "You take 3 ...".
        MakeObservation($"You take {actuallyTaken} {displayName} from the {container.ReferredToNames[0]}.", Color.Green, new EntityList<Entity>());
        // The filters are reset so a later take does not reuse the previous type and materials.
        architect.TryTakeItemType = "";
        architect.TryTakeMaterials = new();
        GameState = "otherturn";
    }

    /// <summary>
    /// Moves up to count matching inventory items to the acting architect's room, or to its block
    /// when outside. Items dropped in a room get both Room and Block set; outside, only Block is
    /// set. At a market, each item's value is added to MarketDebtToUs, the opposite direction from
    /// pickup and take. Each item adds a cooldown cycle, but this method does not advance the world
    /// itself.
    /// </summary>
    internal static void DropItems(int count)
    {
        var matchingItems = MostRecentPartyTurnArchitect.Inventory
    .Where(item => item.Type == MostRecentPartyTurnArchitect.TryDropItemType &&
    item.Materials.SequenceEqual(MostRecentPartyTurnArchitect.TryDropMaterials))
    .Take(count)
    .ToList();

        int actuallyDropped = matchingItems.Count;

        if (actuallyDropped == 0)
        {
            MakeObservation("You have no matching items to drop.", Color.Yellow, new EntityList<Entity>());
            return;
        }

        // The flag makes the exchange comment fire at most once per drop, however many items were
        // at the market.
        bool doTryComment = false;
        foreach (Object item in matchingItems)
        {
            MostRecentPartyTurnArchitect.Inventory.Remove(item);
            if (MostRecentPartyTurnArchitect.Room != null)
            {
                MostRecentPartyTurnArchitect.Room.Objects.Add(item);
                item.Room = MostRecentPartyTurnArchitect.Room;
                item.Block = MostRecentPartyTurnArchitect.Block;
            }
            else
            {
                MostRecentPartyTurnArchitect.Block.Objects.Add(item);
                item.Block = MostRecentPartyTurnArchitect.Block;
            }

            if (MostRecentPartyTurnArchitect.Structure != null && MostRecentPartyTurnArchitect.Structure.Type == "market")
            {
                // The debt grows by each item's value, so selling two items worth 5 and 7 adds 12.
                MostRecentPartyTurnArchitect.Structure.MarketDebtToUs += item.Value();
                doTryComment = true;
            }

            MostRecentPartyTurnArchitect.CooldownCycles += 1;
        }

        // Optional feedback

        string rawName = Capitalize(MostRecentPartyTurnArchitect.TryDropItemType);
        if (doTryComment)
        {
            MostRecentPartyTurnArchitect.TryComment("exchange", 20);
        }
        string displayName = actuallyDropped == 1
            ? rawName.ToLowerInvariant()
            : rawName.ToLowerInvariant().Pluralize();

        // The count is spelled out, so 2 gives "You drop two ...".
        MakeObservation($"You drop {actuallyDropped.ToWords()} {displayName}.", Color.Yellow, new EntityList<Entity>());
    }

    /// <summary>
    /// Centres the text across a 2560-unit width: x = (2560 − text width) / 2, so a 560-wide string
    /// starts at 1000. Text wider than 2560 gets a negative x. The y position is used as given.
    /// </summary>
    public static void DrawCenteredText(SpriteBatch spriteBatch, string text, int yPosition, SpriteFont Font, Color color)
    {
        Vector2 textSize = Font.MeasureString(text);
        float xPosition = (2560 - textSize.X) / 2;
        Vector2 position = new(xPosition, yPosition);
        spriteBatch.DrawString(Font, text, position, color);
    }

    /// <summary>
    /// Returns Empty unless the structure has a non-negative DrawIndex with an entry in
    /// DrawPositions. The box's corner is the stored draw position, and its size comes from
    /// StructureRects.
    /// </summary>
    public Rectangle GetStructureHitbox(Structure s)
    {
        if (s.DrawIndex < 0 || !DrawPositions.ContainsKey(s.DrawIndex))
            return Rectangle.Empty;

        var (cx, cy, _) = DrawPositions[s.DrawIndex];

        // Size lookup tries three keys in order: the type (prisms use "monument"), then the type
        // plus Variant, then the district location's layout. A "house" with Variant 2 tries
        // "house", then "house2", then the layout. If none is found, it throws.
        string keyBase = s.Type == "prism" ? "monument" : s.Type;
        string keyFallback = keyBase + s.Variant.ToString();
        string layoutKey = s.Block.District.Location.Layout;

        // Use TryGetValue to get the rectangle
        if (!StructureRects.TryGetValue(keyBase, out var rect) &&
            !StructureRects.TryGetValue(keyFallback, out rect) &&
            !StructureRects.TryGetValue(layoutKey, out rect))
        {
            throw new Exception($"Missing structure rectangle for: '{keyBase}', fallback: '{keyFallback}', layout: '{layoutKey}'");
        }

        return new Rectangle(cx, cy, rect.Width, rect.Height);
    }

    /// <summary>
    /// Gives screen rectangles for the three kinds of entity. An architect standing on a structure
    /// is stacked over that structure. The acting architect sits at the draw centre. Other listed
    /// architects sit on a ring around the draw centre. Side and exit doors are placed along floor
    /// edges, and other objects on a flattened ellipse. Every other case returns Rectangle.Empty.
    /// </summary>
    public Rectangle GetEntityHitbox(Entity entity)
    {
        // Integer rounding to the nearest multiple of 4 for non-negative values, with halves going
        // up: 1041 gives 1040 and 1042 gives 1044.
        static int RoundToNearest4(int value)
        {
            return ((value + 2) / 4) * 4;  // add 2 so the value rounds to the nearest multiple of 4
        }

        bool inRoom = MostRecentPartyTurnArchitect.Room != null;
        // The stretch factors differ between inside a room and outside, so the same offsets spread
        // out differently in each view.
        float roomScale = inRoom ? StretchScaleRoomX : StretchScaleOutsideX;
        float roomScaleY = inRoom ? StretchScaleRoomY : StretchScaleOutsideY;
        // A party member at clamped distance 6 sits on the full 300 radius.
        float RingRadius = 300;
        if (entity is Architect arch)
        {
            // 1) If this architect is mounted on a structure
            if (arch.OnTopOfStructure != null)
            {
                // get the hit-box of the structure itself
                var structureRect = GetStructureHitbox(arch.OnTopOfStructure);
                if (structureRect == Rectangle.Empty)
                    return Rectangle.Empty;  // structure wasn’t drawn earlier
                // A 0.2 scale makes every architect box 60 wide and 200 tall.
                float scale = 0.2f;
                // ==== PARAMETERS – adjust to taste ====
                int stackW = (int)(300 * scale);  // offsets houst sprites that are 300 units wide
                int stackH = (int)(1000 * scale); // offsets houst sprites that are 1000 units tall
                // ======================================

                // compute the center of the structure
                int centerX = structureRect.Center.X;  // horizontal center
                int centerY = structureRect.Center.Y;

                // The position among architects on the same structure follows the block's list
                // order. Each step moves the box 70 units: right when the draw entry's third value
                // is true, left otherwise. Index 2 with false gives xMod −140.
                int myIndex = arch.Block.Architects
                .Where(a => a.OnTopOfStructure == arch.OnTopOfStructure)
                .ToList()
                .IndexOf(arch);

                int drawIndex = arch.OnTopOfStructure.DrawIndex;
                bool dirIsBottom = DrawPositions.TryGetValue(drawIndex, out var drawInfo) && drawInfo.Item3;
                int xMod = myIndex * 70 * (dirIsBottom ? 1 : -1);
                int finalX = centerX + xMod - stackW / 2;
                int finalY = centerY - stackH / 2;
                // HeightAboveStructure lifts or lowers the whole stack relative to the structure's
                // centre.
                return new Rectangle(finalX, finalY + HeightAboveStructure, stackW, stackH);
            }
            else if (arch == MostRecentPartyTurnArchitect)
            {
                // The acting architect is placed at the draw centre shifted 15 to the right, using
                // that point as the rectangle's corner.
                int mainCenterX = DrawCenterX + 15;
                int mainCenterY = DrawCenterY;
                float scale = 0.2f;
                // ==== PARAMETERS – adjust to taste ====
                int w = (int)(300 * scale); // offsets houst sprites that are 300 units wide
                int h = (int)(1000 * scale); // offsets houst sprites that are 1000 units tall
                                             // ======================================
                return new Rectangle(
                    mainCenterX,
                    mainCenterY,
                    w,
                    h
                );
            }
            else
            {
                // 2) Otherwise: your normal “party‐member around the MainArchitect” logic
                int indexInList = MostRecentPartyTurnArchitect._architects.IndexOf(arch);
                // An architect that is not in the acting architect's list has no ring position and
                // gets no hitbox.
                if (indexInList < 0)
                    return Rectangle.Empty;

                // The stored distance gets 1 added and is capped at 6 before being scaled to the
                // radius. A stored 2 becomes 3, giving radius 3/6 × 300 = 150.
                float distance = MostRecentPartyTurnArchitect._distances[indexInList] + 1f;
                float rotation = MostRecentPartyTurnArchitect._rotations[indexInList];


                float clampedDist = MathF.Min(distance, 6f);
                float ringRadius = clampedDist / 6f * RingRadius;

                float offsetX = ringRadius * MathF.Cos(rotation) * roomScale;
                float offsetY = ringRadius * MathF.Sin(rotation) * roomScaleY;
                // In rooms the vertical offset is halved, which flattens the ring into a wider
                // ellipse.
                if (MostRecentPartyTurnArchitect.Room != null)
                {
                    offsetY /= 2;
                }
                float centerX = DrawCenterX + offsetX;
                float centerY = DrawCenterY + offsetY;
                float scale = 0.2f;
                // ==== PARAMETERS – adjust to taste ====
                int w = (int)(300 * scale);  // offsets houst sprites that are 300 units wide
                int h = (int)(1000 * scale); // offsets houst sprites that are 1000 units tall
                                             // ======================================
                return new Rectangle(
                    (int)centerX,
                    (int)centerY,
                    w,
                    h
                );
            }
        }
        else if (entity is Object o)
        {
            // Handles doors facing a compass direction and "exit door" objects; up and down doors
            // use the general object path below. An exit door picks its edge from ID mod 4. A door
            // maps its direction name, ignoring case, and any unknown name falls back to 0.
            if ((o is Door dd && dd.Direction != "down" && dd.Direction != "up") || o.Type == "exit door")
            {
                // — pick exit based on ID or explicit north/east/south/west —
                int exitIndex = o.Type == "exit door"
                    ? o.ID % 4
                    : (o as Door)?.Direction?.ToLower() switch
                    {
                        "north" => 0,
                        "east" => 1,
                        "south" => 2,
                        "west" => 3,
                        _ => 0
                    };

                // — define the four corner landmarks of the floor —
                int tri_left_bigZigZagX = 808;
                int tri_left_bigZigZagY = 1040;
                int tri_right_bigZigZagX = 1278;
                int tri_right_bigZigZagY = 869;
                int tri_left_smallZigZagX = 1749;
                int tri_left_smallZigZagY = 1040;
                int tri_right_smallZigZagX = 1277;
                int tri_right_smallZigZagY = 1206;

                // pick the edge for this exit
                (int startX, int startY, int endX, int endY) edge = exitIndex switch
                {
                    0 => (tri_left_bigZigZagX, tri_left_bigZigZagY, tri_right_bigZigZagX, tri_right_bigZigZagY), // North
                    1 => (tri_right_bigZigZagX, tri_right_bigZigZagY, tri_left_smallZigZagX, tri_left_smallZigZagY),  // East
                    2 => (tri_left_smallZigZagX, tri_left_smallZigZagY, tri_right_smallZigZagX, tri_right_smallZigZagY),// South
                    3 => (tri_right_smallZigZagX, tri_right_smallZigZagY, tri_left_bigZigZagX, tri_left_bigZigZagY),  // West
                    _ => (tri_left_bigZigZagX, tri_left_bigZigZagY, tri_right_bigZigZagX, tri_right_bigZigZagY)
                };

                // — compute how far along (0..1) this door's rotation falls —
                float rotationFrac = (float)((o.Rotation % (2 * Math.PI)) / (2 * Math.PI));

                // — linearly interpolate along the chosen edge —
                float tX = edge.startX + (edge.endX - edge.startX) * rotationFrac;
                // rotationFrac is the rotation's share of a full turn, used to move along the
                // chosen edge. A rotation of π gives 0.5, the midpoint of the North edge: x = 808
                // + 470 × 0.5 = 1043, y = 1040 − 171 × 0.5 = 954.5.
                float tY = edge.startY + (edge.endY - edge.startY) * rotationFrac;

                // — pick per-direction adjustments using a switch expression —
                (int adjX, int adjY) offset = exitIndex switch
                {
                    0 => (150, 145), // North
                    1 => (40, 145),   // East
                    2 => (150, 145), // South
                    3 => (40, 145),   // West
                    _ => (150, 145)
                };
                // The adjustment is subtracted from the edge point, so North and South shift 150
                // left and East and West 40 left, each also 145 up.
                int offsetX = offset.adjX, offsetY = offset.adjY;

                int xUnrounded = (int)Math.Round(tX) - offsetX;
                int yUnrounded = (int)Math.Round(tY) - offsetY;
                // Room and object offsets are added before rounding, so the final y still lands on
                // a multiple of 4.
                yUnrounded += RoomAndObjectOffset;
                yUnrounded += roomHeightAdj;
                // — apply the tweak —
                int x = RoundToNearest4(xUnrounded);
                int y = RoundToNearest4(yUnrounded);
                // Door hitboxes are fixed at 192 by 192 with their corner snapped to the 4-unit
                // grid.
                return new Rectangle(x, y, 96*2, 96*2);
            }
            else
            {
                // 1) pick a “distance” from the center
                double distance = o.Distance;
                // Furniture is pushed 100 further out, and the distance is then divided by 1.5
                // inside rooms. Furniture at 450 in a room ends at 550 / 1.5 ≈ 366.7.
                double rotation = o.Rotation;
                if (FurnitureRects.ContainsKey(o.Type))
                {
                    distance += 100;
                }
                if (inRoom)
                {
                    distance /= 1.5;
                }

                // mimic ring logic, but effectively just 'distance' from center
                float clampedDist = (float)distance;

                // compute the same ellipse offsetting as for architects
                float offsetX = clampedDist * MathF.Cos((float)rotation) * roomScale;
                // The Y offset is scaled by the vertical stretch and then halved, so objects lie
                // on a flattened ellipse around the object centre.
                float offsetY = clampedDist * MathF.Sin((float)rotation) * roomScaleY;
                offsetY *= 0.5f;
                float centerX = OBJCenterX + offsetX;
                // OBJRoomOffsetY is added on top of the object centre, before any size-based
                // adjustment.
                float centerY = OBJCenterY + OBJRoomOffsetY + offsetY;
                int size;
                // apply your “smaller items in the room” scaling if needed
                if (ItemIndex.ContainsKey(o.Type))
                {
                    // Item types get a 64 box. Furniture types and staircases get 192, and only
                    // non-door ones are shifted by FurnitureYAdj. Any other type also falls back
                    // to 64.
                    size = 64;
                }
                else if (FurnitureRects.ContainsKey(o.Type) || o.Type == "staircase")
                {
                    size = 192;
                    if (o.Type != "exit door" && o is not Door)
                        centerY += FurnitureYAdj;
                }
                else size = 64;

                // Subtracting half the size turns the computed centre into the top-left corner
                // before snapping to the 4-unit grid.
                int xUnrounded = (int)Math.Round(centerX) - size / 2;
                int yUnrounded = (int)Math.Round(centerY) - size / 2;

                // — apply the tweak —
                int x = RoundToNearest4(xUnrounded);
                int y = RoundToNearest4(yUnrounded);

                return new Rectangle(
                    x,
                    y,
                    size,
                    size
                );
            }
        }

        // Reached for entities that are neither architects nor objects.
        return Rectangle.Empty;
    }

    /// <summary>
    /// Collects the Color of every material of every "dye" item in the inventory and one level down
    /// inside inventory containers. Dyes nested deeper are not searched. The HashSet drops repeated
    /// colours, and the returned list's order is whatever the set yields.
    /// </summary>
    private List<string> GetAvailableDyes()
    {
        var dyes = new HashSet<string>();

        foreach (Object o in MostRecentPartyTurnArchitect.Inventory)
        {
            if (o.Type == "dye")
            {
                foreach (Material mat in o.Materials)
                {
                    dyes.Add(mat.Color);
                }
            }
        }

        // Only inventory items with a non-null contents list are opened.
        foreach (Object o in MostRecentPartyTurnArchitect.Inventory
            .Where(item => item.ContainedObjects != null))
        {
            foreach (Object contained in o.ContainedObjects)
            {
                if (contained.Type == "dye")
                {
                    foreach (Material mat in contained.Materials)
                    {
                        dyes.Add(mat.Color);
                    }
                }
            }
        }

        return dyes.ToList();
    }
}

/// <summary>
/// Entry point: creates the game and runs it.
/// </summary>
public static class Program
{
    /// <summary>
    /// STAThread marks the main thread as a single-threaded apartment, which Windows COM-based
    /// components expect.
    /// </summary>
    [STAThread]
    static void Main()
    {
        // The using declaration disposes the game after Run returns.
        using var game = new Game1();
        game.Run();
    }
}
