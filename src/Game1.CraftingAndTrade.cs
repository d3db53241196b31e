using Humanizer;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// The tool (as HasValidTool reads it) that works each material of the recipes, which
        /// recipes.txt does not name: a pickaxe breaks ore and stone, an axe cuts logs, a hammer
        /// beats metal and a blade cuts gems. A recipe needs the tool of its first ingredient.
        /// </summary>
        private static readonly Dictionary<string, string> CraftingTools = new()
        {
            { "ore", "pickaxe" }, { "stone", "pickaxe" }, { "block", "pickaxe" }, { "log", "axe" },
            { "bar", "war hammer or mace" }, { "sheet", "war hammer or mace" }, { "chain", "war hammer or mace" },
            { "gem", "knife or dagger" }, { "cut gem", "knife or dagger" },
        };

        /// <summary>
        /// How many rows the crafting screen lists at once.
        /// </summary>
        private const int CraftRows = 20;

        /// <summary>
        /// The ingredients chosen so far for the recipe being crafted (Recipes[RecipeIndex]), one
        /// for each of its ingredients in order.
        /// </summary>
        private static readonly List<Object> CraftingMaterials = new();

        /// <summary>
        /// The architect the trade menu trades with.
        /// </summary>
        private static Architect Trader;

        /// <summary>
        /// The crafting screen (the craft action), the trade menu (the Trade button in play) and
        /// the carried architects that keep by their carriers. The Summon Architect button, which
        /// nothing gives a job, stays hidden.
        /// </summary>
        partial void RegisterCraftingAndTrade()
        {
            SummonArchitectButton.InvisibleLock = true;
            StateUpdates["crafting"] = UpdateCrafting;
            StateDraws["crafting"] = DrawCrafting;

            ButtonActions[TradeButton] = () => OpenTrade(TradePartner(MostRecentPartyTurnArchitect));
            ButtonActions[ReturnTradeButton] = () => SwitchState(MostRecentPartyTurnArchitect.CooldownCycles > 0 ? "otherturn" : "partyturn");
            ButtonActions[InvLeft] = () => InventoryPage = Math.Max(0, InventoryPage - 1);
            ButtonActions[InvRight] = () => InventoryPage = Math.Min(InventoryMaxPage, InventoryPage + 1);
            ButtonActions[TradeLeft] = () => RoomPage = Math.Max(0, RoomPage - 1);
            ButtonActions[TradeRight] = () => RoomPage = Math.Min(RoomMaxPage, RoomPage + 1);
            StateUpdates["tradegui"] = UpdateTrade;
            StateDraws["tradegui"] = DrawTrade;

            EveryFrameUpdates.Add(() =>
            {
                KeepCarriedWithCarriers();
                TradeButton.InvisibleLock = GameState != "partyturn" || InInventory || TradePartner(MostRecentPartyTurnArchitect) == null;
            });
        }

        /// <summary>
        /// The tool that works a material of the recipes ("" for none).
        /// </summary>
        internal static string ToolFor(string material) => CraftingTools.GetValueOrDefault(material, "");

        /// <summary>
        /// The craft action: the crafting screen opens on the list of recipes.
        /// </summary>
        internal static bool OpenCrafting()
        {
            if (!Recipes.Any(r => r.Item2.Count > 0))
            {
                MakeObservation("You know no recipes.", Color.Yellow, new List<Entity>());
                return false;
            }
            CraftingPhase = "selectrecipe";
            RecipeIndex = 0;
            InventoryCraftingIndex = 0;
            CraftingMaterials.Clear();
            GameState = "crafting";
            return true;
        }

        /// <summary>
        /// The recipes (indexes in Recipes) whose result or ingredients hold the search typed on the
        /// crafting screen (CraftingPrompt).
        /// </summary>
        private List<int> FoundRecipes()
        {
            return Enumerable.Range(0, Recipes.Count).Where(i => Recipes[i].Item2.Count > 0 && Recipes[i].Item2.Prepend(Recipes[i].Item1).Any(n => n.Contains(CraftingPrompt.ToLower()))).ToList();
        }

        /// <summary>
        /// What the recipe takes, counted: "2 bars and 1 log".
        /// </summary>
        private static string Needs(List<string> ingredients)
        {
            return FormatList(ingredients.Distinct().Select(i => i.ToQuantity(ingredients.Count(x => x == i))).ToList());
        }

        /// <summary>
        /// Why the architect can't craft the recipe now (it lacks ingredients in its inventory, or
        /// the tool, as HasValidTool checks), or null when it can.
        /// </summary>
        private static string WhyNotCraft(Architect a, int recipe)
        {
            var (result, ingredients) = Recipes[recipe];
            if (ingredients.Any(i => a.Inventory.Count(o => o.Type == i) < ingredients.Count(x => x == i)))
            {
                return $"To craft the {result} you need {Needs(ingredients)} in your inventory.";
            }
            string tool = ToolFor(ingredients[0]);
            return HasValidTool(a, tool) ? null : $"You need a tool to craft the {result}: {tool}.";
        }

        /// <summary>
        /// The things in the inventory that could be the next ingredient of the recipe.
        /// </summary>
        private static List<Object> CraftingCandidates()
        {
            string ingredient = Recipes[RecipeIndex].Item2[CraftingMaterials.Count];
            return MostRecentPartyTurnArchitect.Inventory.Where(o => o.Type == ingredient && !CraftingMaterials.Contains(o)).ToList();
        }

        private static Rectangle CraftRow(int i) => new Rectangle(760, 330 + 44 * i, 1040, 42);

        /// <summary>
        /// The crafting screen: first a recipe is chosen from those the typed search finds (one
        /// that can't be crafted now says why), then each of its ingredients from the inventory,
        /// and the last one crafts it. [Up]/[Down] and [Enter] or a click choose; [Esc] goes back
        /// a step, and from the recipes back to play.
        /// </summary>
        private void UpdateCrafting()
        {
            Architect a = MostRecentPartyTurnArchitect;
            bool choosingRecipe = CraftingPhase == "selectrecipe";
            if (KeysNewlyPressed.Contains(Keys.Escape))
            {
                if (choosingRecipe)
                {
                    CloseCrafting("partyturn");
                }
                CraftingPhase = "selectrecipe";
                CraftingMaterials.Clear();
                return;
            }
            if (choosingRecipe)
            {
                CraftingPrompt = TypeInto(CraftingPrompt);
            }
            List<int> found = choosingRecipe ? FoundRecipes() : null;
            List<Object> candidates = choosingRecipe ? null : CraftingCandidates();
            int count = choosingRecipe ? found.Count : candidates.Count;
            if (count == 0)
            {
                return;
            }
            int at = Math.Clamp(choosingRecipe ? found.IndexOf(RecipeIndex) : InventoryCraftingIndex, 0, count - 1);
            at = Math.Clamp(at + (KeysNewlyPressed.Contains(Keys.Down) ? 1 : 0) - (KeysNewlyPressed.Contains(Keys.Up) ? 1 : 0), 0, count - 1);
            int first = at / CraftRows * CraftRows;
            int clicked = Clicked() ? Enumerable.Range(0, Math.Min(CraftRows, count - first)).FirstOrDefault(i => CraftRow(i).Contains(ScaledMouse), -1) : -1;
            at = clicked >= 0 ? first + clicked : at;
            RecipeIndex = choosingRecipe ? found[at] : RecipeIndex;
            InventoryCraftingIndex = choosingRecipe ? 0 : at;
            if (clicked < 0 && !KeysNewlyPressed.Contains(Keys.Enter))
            {
                return;
            }
            if (choosingRecipe)
            {
                string why = WhyNotCraft(a, RecipeIndex);
                if (why != null)
                {
                    MakeObservation(why, Color.Yellow, new List<Entity>());
                    return;
                }
                CraftingPhase = "selectmaterials";
                return;
            }
            CraftingMaterials.Add(candidates[at]);
            InventoryCraftingIndex = 0;
            if (CraftingMaterials.Count == Recipes[RecipeIndex].Item2.Count)
            {
                CraftItem(a);
            }
        }

        /// <summary>
        /// Makes the recipe's result from the chosen ingredients, which are used up: it is made of
        /// their materials, is its maker's and goes into its inventory, and the turn passes.
        /// </summary>
        private void CraftItem(Architect a)
        {
            var made = new Object(a, Recipes[RecipeIndex].Item1, new EntityList<Material>(CraftingMaterials.SelectMany(o => o.Materials).Distinct()), a);
            CraftingMaterials.ForEach(o => a.Inventory.Remove(o));
            a.Inventory.Add(made);
            a.CooldownCycles += 30 * CraftingMaterials.Count;
            SFX.Add(Craft);
            MakeObservation($"You craft the {made.ReferredToNames[0]}.", Color.LightGreen, new List<Entity> { made });
            CloseCrafting("otherturn");
        }

        private void CloseCrafting(string state)
        {
            CraftingPrompt = "";
            CraftingMaterials.Clear();
            CraftingPhase = "selectrecipe";
            GameState = state;
        }

        /// <summary>
        /// The play screen under the crafting list: the recipes found (grey while they can't be
        /// crafted) with what each takes and its tool, or the inventory's things that can be the
        /// next ingredient.
        /// </summary>
        private void DrawCrafting()
        {
            StateDraws["partyturn"]();
            Architect a = MostRecentPartyTurnArchitect;
            _spriteBatch.Draw(whiteRect, new Rectangle(720, 140, 1120, 1200), new Color(0, 0, 0, 235));
            bool choosingRecipe = CraftingPhase == "selectrecipe";
            List<(string text, Color color)> rows;
            int at;
            if (choosingRecipe)
            {
                DrawCenteredTextAtPosition(_spriteBatch, "Craft", 1280, 190, Shibafont, Color.White);
                DrawCenteredTextAtPosition(_spriteBatch, $"Search: {CraftingPrompt}_", 1280, 250, BabyShibafont, Color.White);
                List<int> found = FoundRecipes();
                rows = found.Select(i => ($"{Capitalize(Recipes[i].Item1)}: {Needs(Recipes[i].Item2)}; tool: {(ToolFor(Recipes[i].Item2[0]) is string t && t != "" ? t : "none")}", WhyNotCraft(a, i) == null ? Color.White : Color.Gray)).ToList();
                at = Math.Max(0, found.IndexOf(RecipeIndex));
            }
            else
            {
                List<string> ingredients = Recipes[RecipeIndex].Item2;
                string next = ingredients[CraftingMaterials.Count];
                DrawCenteredTextAtPosition(_spriteBatch, $"Craft the {Recipes[RecipeIndex].Item1}", 1280, 190, Shibafont, Color.White);
                DrawCenteredTextAtPosition(_spriteBatch, $"Which {next} do you use? (ingredient {CraftingMaterials.Count + 1} of {ingredients.Count})", 1280, 250, BabyShibafont, Color.White);
                rows = CraftingCandidates().Select(o => (Capitalize(o.ReferredToNames[0]), Color.White)).ToList();
                at = Math.Min(InventoryCraftingIndex, Math.Max(0, rows.Count - 1));
            }
            int first = at / CraftRows * CraftRows;
            for (int i = 0; i < CraftRows && first + i < rows.Count; i++)
            {
                Rectangle row = CraftRow(i);
                if (first + i == at || row.Contains(ScaledMouse))
                {
                    _spriteBatch.Draw(whiteRect, row, Color.White * (first + i == at ? 0.25f : 0.1f));
                }
                _spriteBatch.DrawString(BabyShibafont, rows[first + i].text, new Vector2(row.X + 10, row.Y + 6), rows[first + i].color);
            }
            DrawCenteredTextAtPosition(_spriteBatch, rows.Count == 0 ? "Nothing found." : "[Up]/[Down] and [Enter] or click to choose.   [Esc] back.", 1280, 1300, BabyShibafont, Color.LightGray);
        }

        /// <summary>
        /// A carried architect keeps by the party member who carries it: it is brought to its
        /// carrier's block and room whenever the carrier has moved on, and let go when the carrier
        /// leaves the district.
        /// </summary>
        private static void KeepCarriedWithCarriers()
        {
            foreach (Architect a in GameWorld?.GamePlayerAssociation?.ActiveParty?.Architects ?? new EntityList<Architect>())
            {
                if (a.CarryingEntity is not Architect carried || (carried.Block == a.Block && carried.Room == a.Room))
                {
                    continue;
                }
                if (a.Block == null || a.District != carried.District)
                {
                    a.CarryingEntity = null;
                    continue;
                }
                (carried.Room != null ? carried.Room.Architects : carried.Block.Architects).Remove(carried);
                (a.Room != null ? a.Room.Architects : a.Block.Architects).Add(carried);
                (carried.Block, carried.Room, carried.Structure, carried.CurrentlyMovingPlace) = (a.Block, a.Room, a.Structure, "");
            }
        }

        /// <summary>
        /// Whom the acting party member trades with: the nearest architect here outside the party
        /// who is alive, awake and free.
        /// </summary>
        private static Architect TradePartner(Architect a)
        {
            if (a?.Block == null)
            {
                return null;
            }
            var party = GameWorld.GamePlayerAssociation.ActiveParty.Architects;
            return (a.Room != null ? a.Room.Architects : a.Block.Architects).Where(x => !party.Contains(x) && x.IsAlive && !x.Bound && x.UnconsciousCycles == 0).OrderBy(x => x.GetDistance(a)).FirstOrDefault();
        }

        /// <summary>
        /// The Trade button (with the nearest architect here) and "ask trade": the trade menu opens
        /// with the partner, unless it thinks ill of the party member (opinion below 0).
        /// </summary>
        internal static void OpenTrade(Architect partner)
        {
            Architect me = MostRecentPartyTurnArchitect;
            Trader = partner;
            if (Trader.GetOpinion(me) < 0)
            {
                MakeObservation($"{Capitalize(SpokenName(Trader))} won't trade with you.", Color.Yellow, new List<Entity> { Trader });
                return;
            }
            SelectedTrade = null;
            InventoryPage = RoomPage = 0;
            SwitchState("tradegui");
        }

        /// <summary>
        /// Offers one thing the architect carries for one the other carries. The other takes the
        /// swap when what it is offered, raised by its opinion of the architect (opinion 100
        /// doubles it), is worth at least what it gives (Object.Value).
        /// </summary>
        internal static bool Trade(Architect a, Architect other, Object offered, Object asked)
        {
            string name = SpokenName(other);
            var named = new List<Entity> { other, offered, asked };
            if (offered.Value() * (100 + other.GetOpinion(a)) < asked.Value() * 100)
            {
                MakeObservation($"{Capitalize(name)} won't give the {asked.ReferredToNames[0]} ({asked.Value()}*) for your {offered.ReferredToNames[0]} ({offered.Value()}*).", Color.Yellow, named);
                return false;
            }
            CommandProcessor.Hand(a, other, offered);
            CommandProcessor.Hand(other, a, asked);
            SFX.Add(Money);
            a.CooldownCycles += 5;
            MakeObservation($"You trade your {offered.ReferredToNames[0]} for {name}'s {asked.ReferredToNames[0]}.", Color.LightGreen, named);
            other.TryComment("exchange", 50);
            return true;
        }

        private static Rectangle TradeRow(int x, int i) => new Rectangle(x, 200 + 25 * i, 1000, 25);

        /// <summary>
        /// The trade menu: the party member's things (left, paged by InvLeft/InvRight) and the
        /// other's (right, paged by TradeLeft/TradeRight). A click on one of one's own things
        /// selects it as the offer (SelectedTrade); a click on one of the other's then offers the
        /// swap. [Esc] returns as the Return button does. The clicks go to the rows drawn last, which
        /// are then laid out anew.
        /// </summary>
        private void UpdateTrade()
        {
            Architect me = MostRecentPartyTurnArchitect;
            var (_, offered, asked) = Clicked() && StateToSwitchTo == "" ? TradeHitboxes.FirstOrDefault(h => h.Item1.Contains(ScaledMouse)) : default;
            if (offered != null)
            {
                SelectedTrade = SelectedTrade == offered ? null : offered;
            }
            else if (asked != null && SelectedTrade == null)
            {
                MakeObservation("First click one of your things to offer for it.", Color.Yellow, new List<Entity>());
            }
            else if (asked != null && Trade(me, Trader, SelectedTrade, asked))
            {
                SelectedTrade = null;
            }
            if (KeysNewlyPressed.Contains(Keys.Escape) && StateToSwitchTo == "")
            {
                ButtonActions[ReturnTradeButton]();
            }

            List<Object> mine = CarriedObjects(me).ToList(), theirs = CarriedObjects(Trader).ToList();
            InventoryMaxPage = Math.Max(0, (mine.Count - 1) / InventoryItemsPerPage);
            RoomMaxPage = Math.Max(0, (theirs.Count - 1) / RoomItemsPerPage);
            InventoryPage = Math.Min(InventoryPage, InventoryMaxPage);
            RoomPage = Math.Min(RoomPage, RoomMaxPage);
            TradeHitboxes.Clear();
            TradeHitboxes.AddRange(mine.Skip(InventoryPage * InventoryItemsPerPage).Take(InventoryItemsPerPage).Select((o, i) => (TradeRow(100, i), o, (Object)null)));
            TradeHitboxes.AddRange(theirs.Skip(RoomPage * RoomItemsPerPage).Take(RoomItemsPerPage).Select((o, i) => (TradeRow(1400, i), (Object)null, o)));
        }

        /// <summary>
        /// The two lists of the trade menu with what each thing is worth, the offer marked, and
        /// the latest observations below.
        /// </summary>
        private void DrawTrade()
        {
            string name = Capitalize(SpokenName(Trader));
            DrawCenteredText(_spriteBatch, $"Trading with {name}", 40, Shibafont, Color.White);
            DrawCenteredText(_spriteBatch, $"Click one of your things to offer it, then one of {name}'s to ask for it in exchange. {name}'s opinion of you: {Trader.GetOpinion(MostRecentPartyTurnArchitect)}.", 110, BabyShibafont, Color.LightGray);
            _spriteBatch.DrawString(BabyShibafont, $"Your things (page {InventoryPage + 1} of {InventoryMaxPage + 1})", new Vector2(100, 160), Color.LightGray);
            _spriteBatch.DrawString(BabyShibafont, $"{name}'s things (page {RoomPage + 1} of {RoomMaxPage + 1})", new Vector2(1400, 160), Color.LightGray);
            foreach (var (rect, offered, asked) in TradeHitboxes)
            {
                Object o = offered ?? asked;
                bool selected = o == SelectedTrade;
                if (selected || rect.Contains(ScaledMouse))
                {
                    _spriteBatch.Draw(whiteRect, rect, (selected ? Color.Gold : Color.White) * 0.2f);
                }
                _spriteBatch.DrawString(BabyShibafont, $"{(selected ? "[X] " : "")}{Capitalize(o.ReferredToNames[0])} ({o.Value()}*)", new Vector2(rect.X + 6, rect.Y), Color.White);
            }
            List<TextStorage> latest = Announcements.TakeLast(2).ToList();
            for (int i = 0; i < latest.Count; i++)
            {
                DrawCenteredText(_spriteBatch, latest[i].Data, 1310 + 40 * i, BabyShibafont, latest[i].Color);
            }
        }
    }
}
