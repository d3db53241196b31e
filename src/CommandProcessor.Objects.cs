using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    public static partial class CommandProcessor
    {
        /// <summary>
        /// Material types that do not burn.
        /// </summary>
        private static readonly HashSet<string> Unburnable = new() { "metal", "stone", "gemstone", "glass", "metaphysic" };

        /// <summary>
        /// The actions of the "objects" and "environmental" tabs that no other group takes: moving
        /// things (through the quantity choice of Game1.Items), using them and working on the
        /// surroundings.
        /// </summary>
        static partial void RegisterObjects()
        {
            Add("game_menu", new() { "game menu", "menu", "player information" }, new(), new(), (a, s, _) => { Game1.SetCharacterMenu(true); return false; });
            Add("pick_up_item", new() { "pick up ~", "pick ~ up", "grab ~", "take ~", "get ~", "lift ~" }, new() { "nearby" }, new() { "What do you want to pick up?" },
                (a, s, _) => Is(s[0], "pick up", out Object o) && Game1.ChooseItemToPickUp(o, false));
            Add("take_item_from", new() { "take ~ from ~", "take ~ out of ~", "get ~ from ~", "remove ~ from ~" }, new() { "contained", "container" }, new() { "What do you want to take?", "Take it from what?" }, TakeFrom);
            Add("drop_item", new() { "drop ~", "put down ~", "put ~ down", "discard ~" }, new() { "item" }, new() { "What do you want to drop?" },
                (a, s, _) => Is(s[0], "drop", out Object o) && Game1.ChooseItemToDrop(o));
            Add("place_item_in", new() { "place ~ in ~", "place ~ into ~", "put ~ in ~", "put ~ into ~", "store ~ in ~" }, new() { "item", "container" }, new() { "What do you want to place?", "Place it in what?" },
                (a, s, _) => Is(s[0], "place", out Object o) && Is(s[1], "place things in", out Object c) && Game1.ChooseItemToPlace(o, c));
            Add("drop_haul", new() { "drop haul", "drop everything", "drop all", "empty inventory" }, new(), new(), DropHaul);

            Add("wear_item", new() { "wear ~", "put on ~", "put ~ on", "don ~", "equip ~" }, new() { "item" }, new() { "What do you want to wear?" }, Wear);
            Add("wield_item", new() { "wield ~", "hold ~", "draw ~", "ready ~" }, new() { "item" }, new() { "What do you want to wield?" }, Wield);
            Add("holster_item", new() { "holster ~", "sheathe ~", "sheath ~", "put away ~", "stow ~" }, new() { "item" }, new() { "What do you want to holster?" }, Holster);
            Add("remove_worn_item", new() { "remove ~", "take off ~", "take ~ off", "doff ~", "unequip ~" }, new() { "item" }, new() { "What do you want to take off?" }, TakeOff);
            Add("consume", new() { "consume ~", "eat ~", "drink ~", "apply ~" }, new() { "item" }, new() { "What do you want to consume?" }, Consume);
            Add("invoke_crystal", new() { "invoke ~", "shatter ~" }, new() { "item" }, new() { "Which crystal do you invoke?" }, InvokeCrystal);
            Add("bind", new() { "bind ~ and ~", "bind ~ to ~", "bind ~ with ~", "combine ~ and ~", "combine ~ with ~", "tie ~ to ~" }, new() { "item", "item" }, new() { "What do you want to bind?", "Bind it to what?" }, Bind);
            Add("examine", new() { "examine ~", "look at ~", "inspect ~", "check ~" }, new() { "entity" }, new() { "What do you want to examine?" }, Examine);

            Add("clean", new() { "clean ~", "wash ~", "scrub ~" }, new() { "object" }, new() { "What do you want to clean?" }, Clean);
            Add("polish", new() { "polish ~", "shine ~", "buff ~" }, new() { "object" }, new() { "What do you want to polish?" }, Polish);
            Add("repair", new() { "repair ~", "fix ~", "mend ~" }, new() { "object" }, new() { "What do you want to repair?" }, Repair);
            Add("reinforce", new() { "reinforce ~", "strengthen ~", "brace ~" }, new() { "object" }, new() { "What do you want to reinforce?" }, Reinforce);
            Add("ignite", new() { "ignite ~", "light ~", "burn ~", "set fire to ~", "set ~ on fire" }, new() { "object" }, new() { "What do you want to ignite?" }, Ignite);
            Add("toggle_console", new() { "toggle ~", "switch ~", "flip ~" }, new() { "object" }, new() { "Which console do you toggle?" }, ToggleConsole);
            Add("knock", new() { "knock on ~", "knock at ~", "knock ~" }, new() { "door" }, new() { "Which door do you knock on?" }, Knock);
            Add("bury_something", new() { "bury ~" }, new() { "object" }, new() { "What do you want to bury?" }, Bury);
            Add("dig", new() { "dig", "dig here", "dig a hole", "dig up" }, new(), new(), Dig);
            Add("ascend", new() { "ascend", "go upstairs", "climb the stairs" }, new(), new(), Ascend);
            Add("assemble_trap", new() { "assemble ~", "set ~", "arm ~" }, new() { "item" }, new() { "Which trap do you set?" }, AssembleTrap);
            Add("disarm_traps", new() { "disarm traps", "disarm the traps", "defuse traps" }, new(), new(), DisarmTraps);
            Add("claim_structure", new() { "claim structure", "claim this structure", "claim this place" }, new(), new(), ClaimStructure);
            Add("wait", new() { "wait", "rest", "wait a moment" }, new(), new(), (a, s, _) => Done(a, "You wait.", 1));
        }

        /// <summary>
        /// Whether the subject is of the kind the action needs; when not, says so.
        /// </summary>
        private static bool Is<T>(Entity e, string verb, out T thing) where T : Entity
        {
            thing = e as T;
            return thing != null || Say($"You can't {verb} {e.ReferredToNames.FirstOrDefault() ?? "that"}.");
        }

        /// <summary>
        /// Tells the player why an action can't be done; always false.
        /// </summary>
        private static bool Say(string why)
        {
            Game1.MakeObservation(why, Color.Yellow, new EntityList<Entity>());
            return false;
        }

        /// <summary>
        /// Tells what was done (unless it told itself) and lets it take its time in cooldown
        /// cycles; true.
        /// </summary>
        private static bool Done(Architect a, string what, int cycles)
        {
            if (what != null)
            {
                Game1.MakeObservation(what, Color.LightGreen, new EntityList<Entity>());
            }
            a.CooldownCycles += cycles;
            return true;
        }

        /// <summary>
        /// Whether the object is within the architect's reach: lying here, carried, inside something
        /// at hand, or on someone here; when not, says so.
        /// </summary>
        private static bool Within(Architect a, Object o)
        {
            var here = a.Room != null ? a.Room.Architects : a.Block.Architects;
            return Game1.ObjectsHere(a).Contains(o) || Game1.CarriedObjects(a).Contains(o) || Game1.ReachableContents(a).Any(c => c.Item == o)
                || here.Any(x => x.BodyParts.Contains(o) || Game1.CarriedObjects(x).Contains(o))
                || Say($"The {o.ReferredToNames[0]} is out of reach.");
        }

        /// <summary>
        /// The integrity an object of its materials has when whole, as it is made.
        /// </summary>
        private static int FullIntegrity(Object o)
        {
            return (int)(20 + 10 * o.FindObjectGenericStrength());
        }

        /// <summary>
        /// Puts an item the architect holds or wears into its inventory; false when it doesn't carry it.
        /// </summary>
        internal static bool Stow(Architect a, Object o)
        {
            if (!Release(a, o))
            {
                return false;
            }
            a.Inventory.Add(o);
            return true;
        }

        /// <summary>
        /// Takes an item out of the architect's hands, clothing or inventory; false when it doesn't
        /// carry it.
        /// </summary>
        private static bool Release(Architect a, Object o)
        {
            if (a.MainHeldObject == o)
            {
                a.MainHeldObject = null;
            }
            else if (a.OffHeldObject == o)
            {
                a.OffHeldObject = null;
            }
            else if (!a.Clothing.Remove(o) && !a.Inventory.Remove(o))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lays an object down where the architect is, as DropItems does, owned by owner.
        /// </summary>
        private static void Lay(Architect a, Object o, Entity owner)
        {
            Game1.ObjectsHere(a).Add(o);
            o.Room = a.Room;
            o.Block = a.Block;
            o.Owner = owner;
        }

        /// <summary>
        /// Puts away an object the architect holds.
        /// </summary>
        private static bool Holster(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "holster", out Object o))
            {
                return false;
            }
            if (a.MainHeldObject != o && a.OffHeldObject != o)
            {
                return Say($"You aren't holding the {o.ReferredToNames[0]}.");
            }
            Stow(a, o);
            return Done(a, $"You put the {o.ReferredToNames[0]} away.", 1);
        }

        /// <summary>
        /// Takes off something the architect wears; it goes to the inventory.
        /// </summary>
        private static bool TakeOff(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "take off", out Object o))
            {
                return false;
            }
            if (!a.Clothing.Contains(o))
            {
                return Say($"You aren't wearing the {o.ReferredToNames[0]}.");
            }
            Stow(a, o);
            return Done(a, $"You take off the {o.ReferredToNames[0]}.", 1);
        }

        /// <summary>
        /// Cleans an object at hand.
        /// </summary>
        private static bool Clean(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "clean", out Object o) || !Within(a, o))
            {
                return false;
            }
            if (o.Cleaned)
            {
                return Say($"The {o.ReferredToNames[0]} is already clean.");
            }
            o.Cleaned = true;
            return Done(a, $"You clean the {o.ReferredToNames[0]}.", 1);
        }

        /// <summary>
        /// Polishes an object at hand.
        /// </summary>
        private static bool Polish(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "polish", out Object o) || !Within(a, o))
            {
                return false;
            }
            if (o.Polished)
            {
                return Say($"The {o.ReferredToNames[0]} is already polished.");
            }
            o.Polished = true;
            return Done(a, $"You polish the {o.ReferredToNames[0]} until it shines.", 1);
        }

        /// <summary>
        /// Brings a damaged object back to the integrity it has when whole; bodies heal instead.
        /// </summary>
        private static bool Repair(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "repair", out Object o) || !Within(a, o))
            {
                return false;
            }
            if (o.IsBodyPart)
            {
                return Say("Wounds heal; they can't be repaired.");
            }
            if (o.Integrity >= FullIntegrity(o))
            {
                return Say($"The {o.ReferredToNames[0]} needs no repair.");
            }
            o.Integrity = FullIntegrity(o);
            return Done(a, $"You repair the {o.ReferredToNames[0]}.", 10);
        }

        /// <summary>
        /// Adds half of an object's whole integrity, up to twice it.
        /// </summary>
        private static bool Reinforce(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "reinforce", out Object o) || !Within(a, o))
            {
                return false;
            }
            if (o.IsBodyPart || o.Integrity >= 2 * FullIntegrity(o))
            {
                return Say($"The {o.ReferredToNames[0]} can't be made any stronger.");
            }
            o.Integrity = Math.Min(2 * FullIntegrity(o), o.Integrity + FullIntegrity(o) / 2);
            return Done(a, $"You reinforce the {o.ReferredToNames[0]}.", 10);
        }

        /// <summary>
        /// Sets a dry object with something burnable in it on fire; it burns down as
        /// Object.UpdateSelfActionsAndSuch says.
        /// </summary>
        private static bool Ignite(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "ignite", out Object o) || !Within(a, o))
            {
                return false;
            }
            if (o.Materials.All(m => Unburnable.Contains(m.Type)))
            {
                return Say($"The {o.ReferredToNames[0]} won't burn.");
            }
            if (o.WetCycles > 0)
            {
                return Say($"The {o.ReferredToNames[0]} is too wet to catch fire.");
            }
            o.FireSeconds += 30;
            return Done(a, $"The {o.ReferredToNames[0]} catches fire.", 1);
        }

        /// <summary>
        /// Switches a console on or off; the quest objectives ask who toggled it last.
        /// </summary>
        private static bool ToggleConsole(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "toggle", out Object o) || !Within(a, o))
            {
                return false;
            }
            if (o.Type != "console")
            {
                return Say($"The {o.ReferredToNames[0]} is not a console.");
            }
            o.ConsoleOn = !o.ConsoleOn;
            o.LastToggler = a;
            return Done(a, $"You switch the {o.ReferredToNames[0]} {(o.ConsoleOn ? "on" : "off")}.", 1);
        }

        /// <summary>
        /// Knocks on a door here, and hears whether anyone is behind it.
        /// </summary>
        private static bool Knock(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "knock on", out Door d) || !Within(a, d))
            {
                return false;
            }
            bool someone = d.DestinationRoom != null && d.DestinationRoom.Architects.Any(x => x.IsAlive);
            return Done(a, $"You knock on the {d.ReferredToNames[0]}. {(someone ? "Someone stirs on the other side." : "No one answers.")}", 1);
        }

        /// <summary>
        /// Sets a trap the architect carries (a shock mine or rope trap) down here as its own.
        /// </summary>
        private static bool AssembleTrap(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "set", out Object o))
            {
                return false;
            }
            if (o.Type != "shock mine" && o.Type != "rope trap")
            {
                return Say($"The {o.ReferredToNames[0]} is not a trap.");
            }
            if (!Release(a, o))
            {
                return Say($"You don't carry the {o.ReferredToNames[0]}.");
            }
            Lay(a, o, a);
            return Done(a, $"You set the {o.ReferredToNames[0]} here.", 5);
        }

        /// <summary>
        /// Makes the traps here that others set harmless to the architect: they become its own, so
        /// that they no longer go off for it.
        /// </summary>
        private static bool DisarmTraps(Architect a, List<Entity> s, string _)
        {
            List<Object> traps = Game1.ObjectsHere(a).Where(o => (o.Type == "shock mine" || o.Type == "rope trap") && o.Owner != a).ToList();
            if (traps.Count == 0)
            {
                return Say("There are no traps here to disarm.");
            }
            foreach (Object trap in traps)
            {
                trap.Owner = a;
            }
            return Done(a, $"You disarm {Game1.FormatList(traps.Select(t => "the " + t.ReferredToNames[0]).ToList())}.", 5 * traps.Count);
        }

        /// <summary>
        /// Takes things of the item's kind out of a container lying here, carried, or inside one of
        /// those.
        /// </summary>
        private static bool TakeFrom(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "take", out Object o) || !Is(s[1], "take things from", out Object c))
            {
                return false;
            }
            if (!Game1.ObjectsHere(a).Contains(c) && !Game1.CarriedObjects(a).Contains(c) && !Game1.ReachableContents(a).Any(x => x.Item == c))
            {
                return Say($"The {c.ReferredToNames[0]} is out of reach.");
            }
            return Game1.ChooseItemToTake(o, c, false);
        }

        /// <summary>
        /// Drops every kind of thing in the inventory, all of each.
        /// </summary>
        private static bool DropHaul(Architect a, List<Entity> s, string _)
        {
            if (a.Inventory.Count == 0)
            {
                return Say("You have nothing in your inventory to drop.");
            }
            foreach (Object o in a.Inventory.GroupBy(o => (o.Type, string.Join(",", o.Materials.Select(m => m.Name)))).Select(g => g.First()).ToList())
            {
                a.TryDropItemType = o.Type;
                a.TryDropMaterials = o.Materials.ToList();
                Game1.DropItems(Game1.GetInventoryLValue(o.Type, o.Materials));
            }
            return true;
        }

        /// <summary>
        /// Puts on something wearable that the architect carries, unless it already wears one of
        /// its kind.
        /// </summary>
        private static bool Wear(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "wear", out Object o) || !(o.IsWearable || Say($"You can't wear the {o.ReferredToNames[0]}.")))
            {
                return false;
            }
            Object worn = a.Clothing.FirstOrDefault(c => c.Type == o.Type);
            if (worn != null)
            {
                return Say(worn == o ? $"You are already wearing the {o.ReferredToNames[0]}." : $"You already wear a {o.Type}.");
            }
            if (!Release(a, o))
            {
                return Say($"You don't carry the {o.ReferredToNames[0]}.");
            }
            a.Clothing.Add(o);
            o.PlaySound();
            return Done(a, $"You put on the {o.ReferredToNames[0]}.", 1);
        }

        /// <summary>
        /// Takes an item the architect carries in hand: the main hand when free, else the off hand;
        /// with both full, the main hand's object is put away. A two-handed object empties both hands.
        /// </summary>
        private static bool Wield(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "wield", out Object o))
            {
                return false;
            }
            if (a.MainHeldObject == o || a.OffHeldObject == o)
            {
                return Say($"You already hold the {o.ReferredToNames[0]}.");
            }
            if (!Release(a, o))
            {
                return Say($"You don't carry the {o.ReferredToNames[0]}.");
            }
            bool offHand = !o.IsTwoHanded && a.MainHeldObject != null && !a.MainHeldObject.IsTwoHanded && a.OffHeldObject == null;
            if (!offHand)
            {
                foreach (Object held in new[] { a.MainHeldObject, o.IsTwoHanded ? a.OffHeldObject : null }.Where(h => h != null))
                {
                    Stow(a, held);
                }
                a.MainHeldObject = o;
            }
            else
            {
                a.OffHeldObject = o;
            }
            o.PlaySound();
            Game1.ProgressTutorial(19);
            return Done(a, $"You wield the {o.ReferredToNames[0]}{(offHand ? " in your off hand" : "")}.", 1);
        }

        /// <summary>
        /// Uses up something consumable the architect carries: it gives back energy, and a bandage
        /// or salve stops bleeding.
        /// </summary>
        private static bool Consume(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "consume", out Object o) || !(o.IsConsumable || Say($"You can't consume the {o.ReferredToNames[0]}.")))
            {
                return false;
            }
            if (!Release(a, o))
            {
                return Say($"You don't carry the {o.ReferredToNames[0]}.");
            }
            a.Energy = Math.Max(a.Energy, Math.Min(100, a.Energy + 10));
            string effect = "You feel restored.";
            if (o.Type == "bandage" || o.Type == "salve")
            {
                a.Bleeding = 0;
                effect = "Your bleeding stops.";
            }
            return Done(a, $"You {(o.Type == "drink" ? "drink" : o.Type == "bandage" || o.Type == "salve" ? "apply" : "consume")} the {o.ReferredToNames[0]}. {effect}", 1);
        }

        /// <summary>
        /// An invocation crystal the architect carries shatters and grants its gift (its amulet gift
        /// when it has one, else one the architect lacks) as an invocation.
        /// </summary>
        private static bool InvokeCrystal(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "invoke", out Object o) || !(o.Type == "invocation crystal" || Say($"The {o.ReferredToNames[0]} is not an invocation crystal.")))
            {
                return false;
            }
            List<string> unknown = Game1.GiftDescriptions.Keys.Where(g => !a.Invocations.Contains(g)).ToList();
            string gift = o.AmuletGift != "" ? o.AmuletGift : unknown.Count > 0 ? unknown[Game1.r.Next(unknown.Count)] : null;
            if (gift == null || a.Invocations.Contains(gift))
            {
                return Say("The crystal has nothing left to give you.");
            }
            if (!Release(a, o))
            {
                return Say($"You don't carry the {o.ReferredToNames[0]}.");
            }
            a.Invocations.Add(gift);
            return Done(a, $"The crystal shatters and grants you {gift}: {Game1.GiftDescriptions[gift]}", 1);
        }

        /// <summary>
        /// Binds two things the architect carries into one multi-object in its inventory.
        /// </summary>
        private static bool Bind(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "bind", out Object first) || !Is(s[1], "bind", out Object second))
            {
                return false;
            }
            if (!Game1.CarriedObjects(a).Contains(first) || !Game1.CarriedObjects(a).Contains(second))
            {
                return Say("You can only bind things you carry.");
            }
            Release(a, first);
            Release(a, second);
            var bound = new MultiObject(a, new EntityList<Object> { first, second });
            a.Inventory.Add(bound);
            return Done(a, $"You bind them into {bound.ReferredToNames[0]}.", 5);
        }

        /// <summary>
        /// Describes an architect or object at hand in the observation log.
        /// </summary>
        private static bool Examine(Architect a, List<Entity> s, string _)
        {
            var here = a.Room != null ? a.Room.Architects : a.Block.Architects;
            if (s[0] is Architect x && here.Contains(x))
            {
                string holding = Game1.FormatList(new[] { x.MainHeldObject, x.OffHeldObject }.Where(h => h != null).Select(h => h.ReferredToNames[0]).ToList());
                string wearing = Game1.FormatList(x.Clothing.Select(c => c.ReferredToNames[0]).ToList());
                Object exposed = x.BodyParts.OrderByDescending(p => p.Exposure).FirstOrDefault(p => p.Exposure > 0);
                Game1.MakeObservation($"{Game1.Capitalize(x.ReferredToNames[0])}: a level {x.Level} {x.Race.Name} {x.Profession}, {(x.IsAlive ? $"energy {Math.Round(x.Energy)}" : "dead")}"
                    + (x.Bleeding > 0 ? $", bleeding {x.Bleeding}" : "") + ".", Color.White, new EntityList<Entity> { x });
                Game1.MakeObservation($"Holding {(holding == "" ? "nothing" : holding)}; wearing {(wearing == "" ? "nothing" : wearing)}.", Color.White, new EntityList<Entity> { x });
                if (exposed != null)
                {
                    Game1.MakeObservation($"Most exposed: the {exposed.Type} ({exposed.Exposure}).", Color.White, new EntityList<Entity> { x, exposed });
                }
                Game1.ProgressTutorial(11);
                Game1.ProgressTutorial(28);
            }
            else if (s[0] is Object o && Within(a, o))
            {
                Game1.MakeObservation($"{Game1.Capitalize(o.ReferredToNames[0])}{(o.Name != null ? $", {o.Name}" : "")}: {o.Weight} grams, integrity {o.Integrity}"
                    + (o.FireSeconds > 0 ? ", burning" : "") + (o.WetCycles > 0 ? ", wet" : "") + (o.Polished ? ", polished" : "") + (o.Cleaned ? ", clean" : "") + ".", Color.White, new EntityList<Entity> { o });
                foreach (string line in new[] { o.Description }.Concat(o.Imbuements.Select(i => i.GetDescription())).Where(l => !string.IsNullOrEmpty(l)))
                {
                    Game1.MakeObservation(line, Color.White, new EntityList<Entity> { o });
                }
                if (o.ContainedObjects.Count > 0)
                {
                    Game1.MakeObservation($"It holds {Game1.FormatList(o.ContainedObjects.Select(c => c.ReferredToNames[0]).ToList())}.", Color.White, new EntityList<Entity>(o.ContainedObjects));
                }
            }
            else
            {
                return s[0] is not Object && Say($"You can't see {s[0].ReferredToNames.FirstOrDefault() ?? "that"} from here.");
            }
            return Done(a, null, 1);
        }

        /// <summary>
        /// Puts an object at hand under the ground of the block, outside and with a digging tool.
        /// </summary>
        private static bool Bury(Architect a, List<Entity> s, string _)
        {
            if (!Is(s[0], "bury", out Object o) || !CanDig(a) || !Within(a, o))
            {
                return false;
            }
            if (o.Weight > 6000 || o is Door || o.IsBodyPart)
            {
                return Say($"You can't bury the {o.ReferredToNames[0]}.");
            }
            Object holder = Game1.ReachableContents(a).FirstOrDefault(c => c.Item == o).Container;
            if (!Release(a, o) && !Game1.ObjectsHere(a).Remove(o) && holder?.ContainedObjects.Remove(o) != true)
            {
                return Say($"You can't get the {o.ReferredToNames[0]} free to bury it.");
            }
            o.Room = null;
            o.Block = a.Block;
            a.Block.BuriedObjects.Add(o);
            return Done(a, $"You bury the {o.ReferredToNames[0]}.", 20);
        }

        /// <summary>
        /// Digs up whatever lies buried in the block, outside and with a digging tool.
        /// </summary>
        private static bool Dig(Architect a, List<Entity> s, string _)
        {
            if (!CanDig(a))
            {
                return false;
            }
            List<Object> found = a.Block.BuriedObjects.ToList();
            a.Block.BuriedObjects.Clear();
            foreach (Object o in found)
            {
                Lay(a, o, o.Owner);
            }
            return Done(a, found.Count == 0 ? "You dig, but find nothing." : $"You dig up {Game1.FormatList(found.Select(o => o.ReferredToNames[0]).ToList())}.", 20);
        }

        /// <summary>
        /// Digging needs open ground and a shovel or pickaxe; when not, says so.
        /// </summary>
        private static bool CanDig(Architect a)
        {
            return (a.Room == null || Say("You can't dig indoors."))
                && (Game1.HasValidTool(a, "shovel or pickaxe") || Say("You need a shovel or a pickaxe to dig."));
        }

        /// <summary>
        /// Goes up the stairs: enters the door of the room that leads up.
        /// </summary>
        private static bool Ascend(Architect a, List<Entity> s, string userInput)
        {
            Door up = a.Room?.Objects.OfType<Door>().FirstOrDefault(d => d.Direction == "up" && d.DestinationRoom != null);
            return up != null ? Commands["enter"](a, new List<Entity> { up }, userInput) : Say("There is no way up here.");
        }

        /// <summary>
        /// Makes the things in the structure the architect is in its own, when no one else there
        /// still lives and owns them.
        /// </summary>
        private static bool ClaimStructure(Architect a, List<Entity> s, string _)
        {
            if (a.Structure == null)
            {
                return Say("You are not inside a structure.");
            }
            var party = Game1.GameWorld.GamePlayerAssociation.ActiveParty.Architects;
            if (a.Structure.Rooms.Any(r => r.Architects.Any(x => x.IsAlive && !party.Contains(x))))
            {
                return Say($"You can't claim {a.Structure.ReferredToNames.FirstOrDefault() ?? "this structure"} while others live in it.");
            }
            foreach (Object o in a.Structure.Rooms.SelectMany(r => r.Objects).Where(o => !(o.Owner is Architect owner && owner.IsAlive)))
            {
                o.Owner = a;
            }
            return Done(a, $"You claim {a.Structure.ReferredToNames.FirstOrDefault() ?? "this structure"} as your own.", 5);
        }
    }
}
