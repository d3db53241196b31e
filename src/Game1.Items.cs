using Humanizer;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    public partial class Game1
    {
        /// <summary>
        /// The states that ask how many of a chosen item to move: one, half or all of them.
        /// </summary>
        private static readonly string[] QuantityStates = { "trypickup", "trytake", "trydrop", "tryplace" };

        /// <summary>
        /// Lays out the One/Half/All rectangles of the quantity states, hides the pick-up notice until
        /// PickUpItems shows it, and registers the quantity screens and the notice's OK.
        /// </summary>
        partial void RegisterItems()
        {
            PickUpOneR = TakeOneR = DropOneR = PlaceOneR = new Rectangle(960, 740, 200, 64);
            PickUpHalfR = TakeHalfR = DropHalfR = PlaceHalfR = new Rectangle(1180, 740, 200, 64);
            PickUpAllR = TakeAllR = DropAllR = PlaceAllR = new Rectangle(1400, 740, 200, 64);
            PickupConfirm.InvisibleLock = true;

            foreach (string state in QuantityStates)
            {
                StateUpdates[state] = UpdateQuantityChoice;
                StateDraws[state] = DrawQuantityChoice;
            }
            // The notice is shown after a pick-up whose turn has already passed.
            ButtonActions[PickupConfirm] = () =>
            {
                IsInGui = false;
                ItemPickupGuiLines.Clear();
                PickupConfirm.InvisibleLock = true;
                GameState = "otherturn";
            };
            OverlayDraws.Add(DrawItemPickupGui);
        }

        /// <summary>
        /// The choice the current quantity state offers: its three rectangles, how many "half" and
        /// "all" stand for, the method that moves them and the question asked.
        /// </summary>
        private static (Rectangle One, Rectangle Half, Rectangle All, int HalfCount, int AllCount, Action<int> Move, string Question) QuantityChoice()
        {
            Architect a = MostRecentPartyTurnArchitect;
            return GameState switch
            {
                "trypickup" => (PickUpOneR, PickUpHalfR, PickUpAllR, GetPairableLValue(a.TryPickUpItemType, new EntityList<Material>(a.TryPickUpMaterials)),
                    GetLValue(a.TryPickUpItemType, new EntityList<Material>(a.TryPickUpMaterials)), PickUpItems, $"Pick up how many of the {a.TryPickUpItemType.Pluralize()}?"),
                "trytake" => (TakeOneR, TakeHalfR, TakeAllR, GetPairableTouchableLValue(a.TryTakeItemType, new EntityList<Material>(a.TryTakeMaterials)),
                    GetTouchableLValue(a.TryTakeItemType, new EntityList<Material>(a.TryTakeMaterials)), TakeItems, $"Take how many of the {a.TryTakeItemType.Pluralize()} from the {a.SelectedContainer.ReferredToNames[0]}?"),
                "trydrop" => (DropOneR, DropHalfR, DropAllR, GetPairableInventoryLValue(a.TryDropItemType, new EntityList<Material>(a.TryDropMaterials)),
                    GetInventoryLValue(a.TryDropItemType, new EntityList<Material>(a.TryDropMaterials)), DropItems, $"Drop how many of your {a.TryDropItemType.Pluralize()}?"),
                _ => (PlaceOneR, PlaceHalfR, PlaceAllR, GetPairableOwnableLValue(a.TryPlaceItemType, a.TryPlaceMaterials),
                    GetOwnableLValue(a.TryPlaceItemType, a.TryPlaceMaterials), PlaceObjectIntoContainer, $"Place how many of your {a.TryPlaceItemType.Pluralize()} into the {a.SelectedContainerForPlacing.ReferredToNames[0]}?"),
            };
        }

        /// <summary>
        /// A click on One, Half or All moves that many; Escape, or a click beside the choice and the
        /// buttons, goes back to the turn without moving anything.
        /// </summary>
        private void UpdateQuantityChoice()
        {
            bool clicked = Clicked();
            if (KeysNewlyPressed.Contains(Keys.Escape) || (clicked && !Buttons.ToList().Any(b => b.IsActive(GameState) && b.Hitbox.Contains(ScaledMouse))))
            {
                var choice = QuantityChoice();
                int count = !clicked ? 0 : choice.One.Contains(ScaledMouse) ? 1 : choice.Half.Contains(ScaledMouse) ? choice.HalfCount : choice.All.Contains(ScaledMouse) ? choice.AllCount : 0;
                if (count == 0)
                {
                    GameState = "partyturn";
                    return;
                }
                MoveItems(choice.Move, count);
            }
        }

        /// <summary>
        /// Runs one of the item methods and lets the turn pass as it says: taking and placing end the
        /// turn themselves, picking up and dropping leave cooldown to sit out (picking up has already
        /// cycled the world), and a pick-up notice waits for its OK on the turn's screen. When nothing
        /// moved, the turn goes on.
        /// </summary>
        private static void MoveItems(Action<int> move, int count)
        {
            string before = GameState;
            move(count);
            if (IsInGui)
            {
                GameState = "partyturn";
            }
            else if (GameState == before)
            {
                GameState = MostRecentPartyTurnArchitect.CooldownCycles > 0 ? "otherturn" : "partyturn";
            }
        }

        /// <summary>
        /// The turn's screen under a box with the question and One, Half (with the number it stands
        /// for) and All.
        /// </summary>
        private void DrawQuantityChoice()
        {
            if (StateDraws.TryGetValue("partyturn", out Action play))
            {
                play();
            }
            var choice = QuantityChoice();
            _spriteBatch.Draw(whiteRect, new Rectangle(880, 630, 800, 240), new Color(0, 0, 0, 220));
            DrawCenteredTextAtPosition(_spriteBatch, choice.Question, 1280, 680, BabyShibafont, Color.White);
            foreach (var (rect, label) in new[] { (choice.One, "One"), (choice.Half, $"Half ({choice.HalfCount})"), (choice.All, $"All ({choice.AllCount})") })
            {
                _spriteBatch.Draw(ButtonT, rect, rect.Contains(ScaledMouse) ? Color.LightGray : Color.White);
                DrawCenteredTextAtPosition(_spriteBatch, label, rect.Center.X, rect.Center.Y, BabyShibafont, Color.White);
            }
            DrawCenteredTextAtPosition(_spriteBatch, "[Esc] or click elsewhere to cancel.", 1280, 840, BabyShibafont, Color.Gray);
        }

        /// <summary>
        /// The notice PickUpItems fills for a weapon, an imbued object or an amulet, above its OK.
        /// </summary>
        private void DrawItemPickupGui()
        {
            if (!IsInGui || GameState != "partyturn")
            {
                return;
            }
            int top = PickupConfirm.Hitbox.Y - 20 - 40 * ItemPickupGuiLines.Count;
            _spriteBatch.Draw(whiteRect, new Rectangle(680, top - 20, 1200, PickupConfirm.Hitbox.Bottom + 20 - (top - 20)), new Color(0, 0, 0, 220));
            for (int i = 0; i < ItemPickupGuiLines.Count; i++)
            {
                DrawCenteredTextAtPosition(_spriteBatch, ItemPickupGuiLines[i], 1280, top + 40 * i + 20, i == 0 ? Shibafont : BabyShibafont, Color.White);
            }
        }

        /// <summary>
        /// What the architect has lying by it: its room's objects, or its block's outside.
        /// </summary>
        internal static EntityList<Object> ObjectsHere(Architect a)
        {
            return a.Room != null ? a.Room.Objects : a.Block.Objects;
        }

        /// <summary>
        /// Everything the architect carries: its inventory, what it wears and what it holds.
        /// </summary>
        internal static IEnumerable<Object> CarriedObjects(Architect a)
        {
            return a.Inventory.Concat(a.Clothing).Concat(new[] { a.MainHeldObject, a.OffHeldObject }.Where(o => o != null));
        }

        /// <summary>
        /// Every object inside something the architect can reach (lying here or carried, at any
        /// depth), with the container that holds it; a shadow fountain here holds the architect's
        /// shadow storage.
        /// </summary>
        internal static IEnumerable<(Object Container, Object Item)> ReachableContents(Architect a)
        {
            var open = new Queue<Object>(ObjectsHere(a).Concat(CarriedObjects(a)));
            var seen = new HashSet<Object>(open);
            while (open.Count > 0)
            {
                Object container = open.Dequeue();
                foreach (Object item in container.Type == "shadow fountain" ? a.ShadowStorage : container.ContainedObjects)
                {
                    if (seen.Add(item))
                    {
                        open.Enqueue(item);
                        yield return (container, item);
                    }
                }
            }
        }

        /// <summary>
        /// A click on an item's row in the list of objects here ("Click to Pick Up. Shift Click to
        /// Pick Up Stack."), or the pick up and take actions: an item lying here is picked up and one
        /// inside a container here is taken out of it. A single item moves at once, so does the whole
        /// stack when stack is set; otherwise the player is asked how many. Answers as
        /// ChooseQuantity, false as well when it is out of reach.
        /// </summary>
        public static bool ChooseItemToPickUp(Object o, bool stack)
        {
            Architect a = MostRecentPartyTurnArchitect;
            Object container = ReachableContents(a).FirstOrDefault(c => c.Item == o).Container;
            if (container != null)
            {
                return ChooseItemToTake(o, container, stack);
            }
            if (!ObjectsHere(a).Contains(o))
            {
                MakeObservation($"There is no {o.ReferredToNames[0]} lying here to pick up.", Color.Yellow, new EntityList<Entity>());
                return false;
            }
            a.TryPickUpItemType = o.Type;
            a.TryPickUpMaterials = o.Materials.ToList();
            return ChooseQuantity("trypickup", GetLValue(o.Type, o.Materials), stack, PickUpItems);
        }

        /// <summary>
        /// The take action: things of the item's kind come out of the container (for a shadow
        /// fountain, out of the architect's shadow storage), as many as the player chooses.
        /// </summary>
        public static bool ChooseItemToTake(Object o, Object container, bool stack)
        {
            Architect a = MostRecentPartyTurnArchitect;
            a.SelectedContainer = container;
            int all = GetTouchableLValue(o.Type, o.Materials);
            if (all == 0)
            {
                MakeObservation($"There is no {o.ReferredToNames[0]} in the {container.ReferredToNames[0]}.", Color.Yellow, new EntityList<Entity>());
                return false;
            }
            a.TryTakeItemType = o.Type;
            a.TryTakeMaterials = o.Materials.ToList();
            return ChooseQuantity("trytake", all, stack, TakeItems);
        }

        /// <summary>
        /// The drop action: an item the architect holds or wears is first put away, then it, or as
        /// many of its kind as the player chooses, drops here.
        /// </summary>
        public static bool ChooseItemToDrop(Object o)
        {
            Architect a = MostRecentPartyTurnArchitect;
            if (!CommandProcessor.Stow(a, o))
            {
                MakeObservation($"You don't carry the {o.ReferredToNames[0]}.", Color.Yellow, new EntityList<Entity>());
                return false;
            }
            a.TryDropItemType = o.Type;
            a.TryDropMaterials = o.Materials.ToList();
            return ChooseQuantity("trydrop", GetInventoryLValue(o.Type, o.Materials), false, DropItems);
        }

        /// <summary>
        /// The place action: an item the architect carries goes, with as many of its kind as the
        /// player chooses, into a container it can reach; nothing goes into itself or what it holds.
        /// </summary>
        public static bool ChooseItemToPlace(Object o, Object container)
        {
            Architect a = MostRecentPartyTurnArchitect;
            if (!container.IsContainer)
            {
                MakeObservation($"The {container.ReferredToNames[0]} can't hold anything.", Color.Yellow, new EntityList<Entity>());
                return false;
            }
            bool Holds(Object outer, Object inner) => outer.ContainedObjects.Any(c => c == inner || Holds(c, inner));
            if (container == o || Holds(o, container))
            {
                MakeObservation($"The {o.ReferredToNames[0]} can't go inside itself.", Color.Yellow, new EntityList<Entity>());
                return false;
            }
            if (!CommandProcessor.Stow(a, o))
            {
                MakeObservation($"You don't carry the {o.ReferredToNames[0]}.", Color.Yellow, new EntityList<Entity>());
                return false;
            }
            a.SelectedContainerForPlacing = container;
            a.TryPlaceItemType = o.Type;
            a.TryPlaceMaterials = new EntityList<Material>(o.Materials);
            return ChooseQuantity("tryplace", GetOwnableLValue(o.Type, o.Materials), false, PlaceObjectIntoContainer);
        }

        /// <summary>
        /// Moves a lone item (or the whole stack) at once, or asks how many in the given state.
        /// True when the turn has moved on or the question is asked; false when nothing moved, or
        /// when a pick-up notice waits on the turn's screen for its OK (the turn has passed already).
        /// </summary>
        private static bool ChooseQuantity(string state, int all, bool stack, Action<int> move)
        {
            if (stack || all <= 1)
            {
                MoveItems(move, all);
            }
            else
            {
                GameState = state;
            }
            return GameState != "partyturn";
        }
    }
}
