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
        /// An architect outside the party fights a party member whom it thinks this little of (an
        /// attack lowers the opinion by 75; a surrender leaves it at -30).
        /// </summary>
        private const int HostileOpinion = -50;

        /// <summary>
        /// Each reaction of the reaction screen with its rectangle and key (Enter lets the
        /// character decide).
        /// </summary>
        private static readonly Dictionary<string, (Rectangle, Keys)> ReactionOptions = new();

        /// <summary>
        /// What each reaction does, as CalculateAttack resolves it.
        /// </summary>
        private static readonly Dictionary<string, string> ReactionHelp = new()
        {
            { "sustain", "Take the hit as it comes; nothing else is exposed." },
            { "parry", "Turn the blow aside with a held weapon. Exposes the parrying hand and arm." },
            { "block", "Catch the blow, best on a shield: without one the chance is cut by a quarter twice. Blocking proficiency adds 4 per level. A block exposes every other body part." },
            { "duck", "Duck under the blow. Fails against legs and feet. Exposes the head, neck, torso and shoulders." },
            { "jump", "Jump over the blow. Fails against the head, neck and torso. Exposes the legs and feet, win or lose, and opens the moment for a ready dropkick." },
            { "roll", "Roll away. Lowers the exposure of every body part, even when it fails." },
            { "disarm", "Knock the weapon from the attacker's hand. The hit still lands." },
            { "redirect", "Steer the blow away with a weapon; its proficiency adds 4 per level. Exposes the redirecting hand and arm." },
        };

        // The panels keep clear of the buttons drawn over them: below Summon Architect (down to y
        // 606), above the buttons of the bottom left and Got It (from y 1160 and 1300).
        private static readonly Rectangle ReactionPanel = new Rectangle(640, 620, 1100, 740);
        private static readonly Rectangle ReactionHelpPanel = new Rectangle(1760, 620, 620, 660);
        private static readonly Rectangle CombatLensPanel = new Rectangle(300, 640, 2180, 480);

        /// <summary>
        /// The reaction screen, the combat lens over the play screen, the arena, and the turn of a
        /// hostile architect.
        /// </summary>
        partial void RegisterCombat()
        {
            string[] reactions = { "sustain", "parry", "block", "duck", "jump", "roll", "disarm", "redirect" };
            Rectangle Row(int i) => new Rectangle(ReactionPanel.X + 40, ReactionPanel.Y + 160 + i * 62, ReactionPanel.Width - 80, 54);
            (SustainR, ParryR, BlockR, DuckR, JumpR, RollR, DisarmR, RedirectR) = (Row(0), Row(1), Row(2), Row(3), Row(4), Row(5), Row(6), Row(7));
            Rectangle[] rows = { SustainR, ParryR, BlockR, DuckR, JumpR, RollR, DisarmR, RedirectR };
            for (int i = 0; i < reactions.Length; i++)
            {
                AddResponseOption(reactions[i], rows[i], Keys.D1 + i, ReactionOptions);
            }
            AddResponseOption("decideforme", Row(8), Keys.Enter, ReactionOptions);

            StateUpdates["reaction"] = UpdateReaction;
            StateDraws["reaction"] = DrawReaction;

            // The lens and the exposure graph lie over the play screen (RegisterPlay has made it);
            // an ALT-click that lenses someone is not taken as a click on them.
            Action partyTurn = StateUpdates["partyturn"];
            StateUpdates["partyturn"] = () =>
            {
                if (!UpdateCombatLens())
                {
                    partyTurn();
                }
            };
            foreach (string state in new[] { "partyturn", "otherturn" })
            {
                Action play = StateDraws[state];
                StateDraws[state] = () =>
                {
                    play();
                    DrawCombatLens();
                };
            }

            ButtonActions[CombatSimButton] = EnterCombatArena;
        }

        /// <summary>
        /// What the acting architect can strike with, a page of the combat lens each: what it
        /// holds, then its hands.
        /// </summary>
        private static List<Object> LensWeapons(Architect a)
        {
            return new[] { a.MainHeldObject, a.OffHeldObject, a.MainInteractionAppendage, a.OffInteractionAppendage }.Where(o => o != null).Distinct().ToList();
        }

        /// <summary>
        /// ALT-click on an architect lenses them; a click on the lens tab turns its page. Returns
        /// whether the click was taken.
        /// </summary>
        private bool UpdateCombatLens()
        {
            KeyboardState keyboard = Keyboard.GetState();
            AltPressedForLensing = keyboard.IsKeyDown(Keys.LeftAlt) || keyboard.IsKeyDown(Keys.RightAlt);
            MaxCombatPage = LensWeapons(MostRecentPartyTurnArchitect).Count - 1;
            if (!Clicked())
            {
                return false;
            }
            if (AltPressedForLensing && EntityHitboxes.LastOrDefault(h => h.hitbox.Contains(ScaledMouse)).entity is Architect lensed)
            {
                LensedArchitect = lensed;
                MakeObservation($"{Capitalize(lensed.ReferredToNames[0])} is now lensed.", Color.Aquamarine, new List<Entity> { lensed });
                return true;
            }
            if (pinnedTabRect.X == 2496 && combatLensRect.Contains(ScaledMouse))
            {
                CurrentCombatPage = (CurrentCombatPage + 1) % (MaxCombatPage + 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The exposure graph of the acting architect (bottom right) and the combat lens tab; while
        /// the tab is hovered, the lens: the power of a strike with the page's weapon and its
        /// effects, and the chances against the lensed architect.
        /// </summary>
        private void DrawCombatLens()
        {
            Architect me = MostRecentPartyTurnArchitect;
            if (me?.Block == null)
            {
                return;
            }
            GenerateRepresentation(_spriteBatch, bodyPartsPosition);
            if (pinnedTabRect.X != 2496)
            {
                return;
            }
            _spriteBatch.Draw(CombatLensTabT, combatLensRect, Color.White);
            if (!combatLensRect.Contains(ScaledMouse))
            {
                return;
            }
            List<Object> weapons = LensWeapons(me);
            Object weapon = weapons[Math.Min(CurrentCombatPage, weapons.Count - 1)];
            List<string> lines = new List<string>
            {
                $"Combat lens: {me.ReferredToNames[0]} striking with {weapon.ReferredToNames[0]} (page {Math.Min(CurrentCombatPage, weapons.Count - 1) + 1} of {weapons.Count}; click for the next)",
                CalculateAttackPowerString(me, weapon),
            };
            lines.AddRange(ConvertPowerToEffectsString(weapon, CalculateAttackPower(me, weapon)));
            if (LensedArchitect != null && LensedArchitect != me && LensedArchitect.IsAlive)
            {
                Object open = LensedArchitect.BodyParts.OrderByDescending(p => p.Exposure).First();
                Attack attack = new Attack(DetermineAttackVerb(weapon.DamageType), me, open, weapon);
                var (success, parry, block, duck, jump, roll, disarm, redirect) = LensedArchitect.CalculateSuccessChances(attack, GameWorld.ReactionModifierInt, me, AttackersProficiency(attack));
                lines.Add($"Against {LensedArchitect.ReferredToNames[0]} (energy {Math.Round(LensedArchitect.Energy)}, most exposed: {open.Type} at {open.Exposure}): average success chance {AverageSuccessChance(LensedArchitect, me, attack, GameWorld.ReactionModifierInt, AttackersProficiency(attack)):0}%");
                lines.Add($"Lands unopposed {success}%; their parry {parry}%, block {block}%, duck {duck}%, jump {jump}%, roll {roll}%, disarm {disarm}%, redirect {redirect}%");
            }
            else
            {
                lines.Add("ALT-click an architect to lens them.");
            }
            _spriteBatch.Draw(CombatLensT, CombatLensPanel, new Color(20, 30, 40));
            for (int i = 0; i < lines.Count; i++)
            {
                _spriteBatch.DrawString(BabyShibafont, lines[i], new Vector2(CombatLensPanel.X + 30, CombatLensPanel.Y + 30 + i * 40), i == 0 ? Color.Gold : Color.White);
            }
        }

        /// <summary>
        /// The weapon an architect strikes with when it names none: a held weapon, else its main
        /// hand (or any body part left).
        /// </summary>
        internal static Object ReadyWeapon(Architect a)
        {
            return new[] { a.MainHeldObject, a.OffHeldObject }.FirstOrDefault(o => o != null && o.IsWeapon) ?? a.MainInteractionAppendage ?? a.BodyParts.FirstOrDefault();
        }

        /// <summary>
        /// The body part an attack without aim goes for: one of the most exposed.
        /// </summary>
        internal static Object MostExposedPart(Architect target)
        {
            int most = target.BodyParts.Max(p => p.Exposure);
            List<Object> open = target.BodyParts.Where(p => p.Exposure == most).ToList();
            return open[r.Next(open.Count)];
        }

        /// <summary>
        /// The attacker's proficiency with the weapon as CalculateAttack reads it: the weapon's
        /// damage type on a living body part, otherwise half of bashing.
        /// </summary>
        internal static int AttackersProficiency(Attack attack)
        {
            Architect defender = attack.Target.Creator as Architect;
            if (attack.Weapon != null && attack.Weapon.IsWeapon && attack.Target.IsBodyPart && defender != null && defender.BodyParts.Contains(attack.Target) && defender.IsAlive)
            {
                return attack.Attacker.GetProficiency(new[] { "slashing", "piercing", "bashing", "thrashing" }.Contains(attack.Weapon.DamageType) ? attack.Weapon.DamageType : "bashing");
            }
            return attack.Attacker.GetProficiency("bashing") / 2;
        }

        /// <summary>
        /// An attack made on the attacker's own turn: the defender, party member or not, decides
        /// its reaction for itself.
        /// </summary>
        internal static void Strike(Architect attacker, Object bodyPart, Object weapon)
        {
            ResolveAttack(new Attack(DetermineAttackVerb(weapon.DamageType), attacker, bodyPart, weapon), "decideforme");
        }

        /// <summary>
        /// Resolves the attack with the defender's reaction (CalculateAttack); a mortal architect
        /// whose energy the exchange has spent dies. The attack uses up a ready finale, which goes
        /// off when the attack kills.
        /// </summary>
        internal static void ResolveAttack(Attack attack, string defenderAction)
        {
            Architect defender = attack.Target.Creator as Architect;
            bool finale = attack.Attacker.FinaleReady && defender != null && defender.IsAlive;
            attack.Attacker.FinaleReady = false;
            CalculateAttack(attack.Verb, attack.Attacker, attack.Target, defenderAction, attack.Weapon);
            foreach (Architect a in new[] { attack.Attacker, attack.Target.Creator as Architect }.Where(a => a != null && a.IsAlive && a.Energy <= 0 && !a.Immortal))
            {
                a.IsAlive = false;
                a.AnnounceToParty($"{Capitalize(a.ReferredToNames[0])} dies!", Color.Red, new List<Entity> { a });
            }
            if (finale && !defender.IsAlive)
            {
                CommandProcessor.Finale(attack.Attacker);
            }
        }

        /// <summary>
        /// The party member a non-party architect fights: the one its offensive task aims at, else
        /// one it holds in hostile opinion; only the living in its own room or block, and only while
        /// it can fight.
        /// </summary>
        internal static Architect FoeOf(Architect a)
        {
            Party party = GameWorld.GamePlayerAssociation.ActiveParty;
            if (!a.IsAlive || a.UnconsciousCycles > 0 || a.HoldCycles > 0 || party.Architects.Contains(a))
            {
                return null;
            }
            List<Architect> near = party.Architects.Where(p => p.IsAlive && p.Block == a.Block && p.Room == a.Room).ToList();
            return near.FirstOrDefault(p => OffensiveTasks.Contains(a.Task) && a.TargetArchitect == p) ?? near.FirstOrDefault(p => a.GetOpinion(p) <= HostileOpinion);
        }

        /// <summary>
        /// A hostile architect attacks its foe on its turn: a party member who can react is asked
        /// how (the reaction screen); one who cannot takes what comes. One whose offensive task
        /// aims at someone elsewhere in the district makes for where they are now (its way there
        /// is gone about as usual).
        /// </summary>
        partial void ActOnOwnTurn(Architect a, ref bool acted)
        {
            Architect foe = FoeOf(a);
            Architect hunted = a.TargetArchitect;
            if (foe == null && OffensiveTasks.Contains(a.Task) && hunted != null && hunted.IsAlive && hunted.District == a.District)
            {
                a.Target = (hunted.Location, hunted.District, hunted.Block, hunted.Room);
            }
            if (foe == null)
            {
                return;
            }
            Object weapon = ReadyWeapon(a);
            Attack attack = new Attack(DetermineAttackVerb(weapon.DamageType), a, MostExposedPart(foe), weapon);
            if (foe.UnconsciousCycles > 0 || foe.HoldCycles > 0 || foe.TutorialSickness)
            {
                ResolveAttack(attack, "decideforme");
            }
            else
            {
                StoredAttack = attack;
                AttemptedAttacker = a;
                MostRecentPartyTurnArchitect = foe;
                GameState = "reaction";
            }
            acted = true;
        }

        /// <summary>
        /// The reaction clicked or keyed resolves the stored attack, as of the attacker's turn (the
        /// turn has passed on meanwhile); play then goes on with the other architects' turns.
        /// </summary>
        private void UpdateReaction()
        {
            string chosen = ReactionOptions.FirstOrDefault(o => (Clicked() && o.Value.Item1.Contains(ScaledMouse)) || KeysNewlyPressed.Contains(o.Value.Item2)).Key;
            if (chosen == null)
            {
                return;
            }
            Attack attack = StoredAttack;
            StoredAttack = null;
            AttemptedAttacker = null;
            int turn = ArchitectIndex;
            ArchitectIndex = LoadedArchitects.IndexOf(attack.Attacker);
            ResolveAttack(attack, chosen);
            ArchitectIndex = turn;
            ProgressTutorial(27);
            GameState = "otherturn";
        }

        /// <summary>
        /// The play screen under the attack: who strikes what with what, each reaction with its
        /// chance, and what the hovered reaction does beside the defender's exposure graph.
        /// </summary>
        private void DrawReaction()
        {
            if (StateDraws.TryGetValue("otherturn", out Action play))
            {
                play();
            }
            if (StoredAttack == null)
            {
                return;
            }
            Architect defender = (Architect)StoredAttack.Target.Creator;
            var (success, parry, block, duck, jump, roll, disarm, redirect) = defender.CalculateSuccessChances(StoredAttack, GameWorld.ReactionModifierInt, StoredAttack.Attacker, AttackersProficiency(StoredAttack));
            Dictionary<string, string> odds = new()
            {
                { "sustain", $"the hit lands" },
                { "parry", $"{parry}%" + (IsWeaponsEncumbered() ? "" : " (no weapon held)") },
                { "block", $"{block}%" + (ShieldedCheck() ? " + blocking" : " + blocking, no shield") },
                { "duck", $"{duck}%" },
                { "jump", $"{jump}%" },
                { "roll", $"{roll}%" },
                { "disarm", $"{disarm}%" },
                { "redirect", $"{redirect}% + proficiency" + (IsWeaponsEncumbered() ? "" : " (no weapon held)") },
                { "decideforme", "" },
            };

            _spriteBatch.Draw(ReactionGUIT, ReactionPanel, Color.DarkSlateGray);
            DrawCenteredTextAtPosition(_spriteBatch, $"{Capitalize(StoredAttack.Attacker.ReferredToNames[0])} means to {StoredAttack.Verb} {StoredAttack.Target.ReferredToNames[0]}", ReactionPanel.Center.X, ReactionPanel.Y + 40, BabyShibafont, Color.White);
            DrawCenteredTextAtPosition(_spriteBatch, $"with {StoredAttack.Weapon.ReferredToNames[0]}. How does {defender.ReferredToNames[0]} react?", ReactionPanel.Center.X, ReactionPanel.Y + 80, BabyShibafont, Color.White);
            DrawCenteredTextAtPosition(_spriteBatch, $"Chance the attack lands unopposed: {success}%", ReactionPanel.Center.X, ReactionPanel.Y + 120, BabyShibafont, Color.LightGray);
            int i = 0;
            string hovered = null;
            foreach (var (reaction, (rect, key)) in ReactionOptions)
            {
                bool over = rect.Contains(ScaledMouse);
                hovered = over ? reaction : hovered;
                string keyName = key == Keys.Enter ? "Enter" : (i + 1).ToString();
                string label = reaction == "decideforme" ? "Decide for me" : Capitalize(reaction);
                _spriteBatch.DrawString(BabyShibafont, $"[{keyName}] {label}", new Vector2(rect.X + 10, rect.Y + 14), over ? Color.Gold : Color.White);
                _spriteBatch.DrawString(BabyShibafont, odds[reaction], new Vector2(rect.X + 420, rect.Y + 14), over ? Color.Gold : Color.LightGray);
                i++;
            }

            _spriteBatch.Draw(ReactionGUIHelpT, ReactionHelpPanel, Color.DarkSlateGray);
            string help = hovered == null ? "Hover over a reaction to see what it does." : hovered == "decideforme" ? "Your character picks a reaction it can make." : ReactionHelp[hovered];
            DrawWrapped(help, ReactionHelpPanel.X + 30, ReactionHelpPanel.Y + 30, ReactionHelpPanel.Width - 60, Color.White);
            _spriteBatch.DrawString(BabyShibafont, "Exposure of " + defender.ReferredToNames[0], new Vector2(ReactionHelpPanel.X + 30, ReactionHelpPanel.Y + 330), Color.LightGray);
            GenerateRepresentation(_spriteBatch, new Vector2(ReactionHelpPanel.X + 200, ReactionHelpPanel.Y + 380));
        }

        /// <summary>
        /// The combat arena: a world is made from the settings on the screen (without its
        /// history); on an open region of it stands a camp of one empty district, where a fighter
        /// of the chosen race is the player's, and three opponents, each better armed than the
        /// last, come for them. It is played, and left, like any district.
        /// </summary>
        private void EnterCombatArena()
        {
            World w = WorldGenerator.Generate(r.Next());
            w.GameMode = "chronicle";
            Race race = w.HumanoidRaces[CurrentlySelectingRace % w.HumanoidRaces.Count];
            List<Region> open = w.WorldMap.Where(region => region.Location == null && region.Biome != "ocean").ToList();
            CombatRegion = open[w.rnd.Next(open.Count)];
            CombatLocation = new Location { Region = CombatRegion, Type = "camp", PrimaryRace = race, Name = "the Arena", Explored = true };
            CombatLocation.AddReferredToName(CombatLocation.Name);
            CombatRegion.Location = CombatLocation;
            w.AllLocations.Add(CombatLocation);
            CombatDistrict = new District { Location = CombatLocation, Name = "the Arena Grounds", Industry = "military" };
            CombatDistrict.AddReferredToName(CombatDistrict.Name);
            CombatDistrict.DistrictMap.ForEach(b => b.Biome = CombatRegion.Biome);
            CombatLocation.Districts.Add(CombatDistrict);

            string Named() => Capitalize(FirstNames[w.rnd.Next(FirstNames.Count)].Trim().ToLower()) + " " + Capitalize(LastNames[w.rnd.Next(LastNames.Count)].Trim().ToLower());
            Architect fighter = new Architect(Named(), Sexes[CurrentlySelectingSex], race, CurrentlySelectingHandedness ? 0 : 1, "mercenary", new EntityList<Object>(), null, null, CombatLocation, CombatDistrict, 4);
            fighter.KitOutArchitect(fighter.Profession);
            TakeControlOf(fighter);
            for (int tier = 1; tier <= 3; tier++)
            {
                Architect opponent = new Architect(Named(), Sexes[w.rnd.Next(Sexes.Count)], w.HumanoidRaces[w.rnd.Next(w.HumanoidRaces.Count)], 0, "generic" + tier, new EntityList<Object>(), null, null, CombatLocation, CombatDistrict, tier);
                (opponent.Task, opponent.TargetArchitect, opponent.CyclesLeftInTask) = ("killtarget", fighter, 10000);
                CombatDistrict.DistrictArchitects.Add(opponent);
            }
            CombatSimActive = true;
            LoadDistrict(CombatDistrict);
        }

        /// <summary>
        /// Text broken into lines no wider than the width, from (x, y) down.
        /// </summary>
        private void DrawWrapped(string text, int x, int y, int width, Color color)
        {
            string line = "";
            foreach (string word in text.Split(' '))
            {
                if (line != "" && BabyShibafont.MeasureString(line + " " + word).X > width)
                {
                    _spriteBatch.DrawString(BabyShibafont, line, new Vector2(x, y), color);
                    y += 30;
                    line = word;
                }
                else
                {
                    line = line == "" ? word : line + " " + word;
                }
            }
            _spriteBatch.DrawString(BabyShibafont, line, new Vector2(x, y), color);
        }

        /// <summary>
        /// The answer an architect gives to a challenge, a demand to surrender or a surrender; the
        /// answers that agree begin with the phrases MessageWorldEdit looks for.
        /// </summary>
        internal static string CombatReply(Architect sender, Architect receiver, string messageID)
        {
            bool fighting = receiver.GetOpinion(sender) <= HostileOpinion || (OffensiveTasks.Contains(receiver.Task) && receiver.TargetArchitect == sender);
            return messageID switch
            {
                "challenge" => GameWorld.GamePlayerAssociation.ActiveParty.Architects.Contains(receiver) ? "We fight on the same side." : receiver.GetOpinion(sender) < 0 ? "I accept your challenge!" : "I don't think I can refuse you.",
                "surrender" => fighting ? "Stay put and do as I say." : "We are not fighting.",
                _ => !fighting ? "Okay! I didn't mean any trouble." : receiver.Energy < sender.Energy ? "I yield!" : "Never!",
            };
        }
    }
}
