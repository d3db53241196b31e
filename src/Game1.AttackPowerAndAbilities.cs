/*
 * Collects combat, ability and interface helpers for the game class. A search filter fills
 * ValidSearchArchitects, a dye check looks at the current party architect, and attack power is
 * computed and then broken down into strings of likely pain, damage, bleeding and energy effects.
 * Ability cost and effect text is built per ability, and the ability menu is rebuilt from path
 * levels and invocations. A tutorial flag is stored in a text file under the user's Documents
 * folder, and other helpers advance tutorial phases, queue state switches and step sounds, and
 * shuffle lists. Most methods are static and read or write shared static fields such as
 * LensedArchitect, SFX, TutorialPhase, StateToSwitchTo and categoryActions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Humanizer;

namespace Lightrealm
{
	public partial class Game1 : Game
	{
		/// <summary>
		/// Rebuilds ValidSearchArchitects from scratch on each call, matching OtherPrompt
		/// case-insensitively as a substring of the architect's name or race name.
		/// </summary>
		private void UpdateValidSearchArchitects()
		{
			ValidSearchArchitects.Clear();
			foreach (var item in GameWorld.AllHistoricalArchitects)
			{
				bool criteria1 = item.Name.ToLower().Contains(OtherPrompt.ToLower()) || (item.Race != null && item.Race.Name.ToLower().Contains(OtherPrompt.ToLower()));
				// Only living architects that have both a location and a district are kept, and
				// the placeholder name "Someone lost to time" is excluded.
				bool criteria2 = item.Location != null && item.IsAlive && item.District != null && item.Name != "Someone lost to time";
				// Architects listed in GameWorld.Calamity are dropped unless IncludeEvil is set.
				bool criteria3 = (IncludeEvil ? true : !GameWorld.Calamity.Contains(item));

				if (criteria1 && criteria2 && criteria3)
				{
					ValidSearchArchitects.Add(item);
				}
			}
		}


		/// <summary>
		/// Checks the most recent party-turn architect for a dye whose materials include the given
		/// color by exact string equality. It looks at top-level items first, then one level inside
		/// containers; containers nested deeper are not searched.
		/// </summary>
		private bool HasDyeInInventory(string color)
		{
			if (MostRecentPartyTurnArchitect.Inventory.Any(item => item.Type == "dye" && item.Materials.Any(mat => mat.Color == color)))
			{
				return true;
			}
			// if nothing directly in inventory, check any containers (e.g. pouches) in inventory
			foreach (var obj in MostRecentPartyTurnArchitect.Inventory.Where((item) => item.ContainedObjects != null))
			{
				foreach (var item in obj.ContainedObjects)
				{
					if (item.Type == "dye")
					{
						if (item.Materials.Any(mat => mat.Color == color))
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Power is the damage-type proficiency times the strength modifier, times
		/// ExtraAttackPowerPercentage when positive, times 0.7 for light weapons, then rounded.
		/// Example: proficiency 10 and Strength 5 give a modifier of 1.4 and a power of 14; a light
		/// weapon gives 9.8, which rounds to 10.
		/// </summary>
		public static int CalculateAttackPower(Architect attacker, Object weapon)
		{
			int proficiency;

			// Without a weapon, or holding an object that is not a weapon, the attacker falls back
			// to half their bashing proficiency.
			if (weapon != null && weapon.IsWeapon)
			{
				switch (weapon.DamageType)
				{
					case "slashing":
						proficiency = attacker.GetProficiency("slashing");
						break;
					case "piercing":
						proficiency = attacker.GetProficiency("piercing");
						break;
					case "bashing":
						proficiency = attacker.GetProficiency("bashing");
						break;
					case "thrashing":
						proficiency = attacker.GetProficiency("thrashing");
						break;
					default: // Assuming any unknown damage type is bashing as a fallback
						proficiency = attacker.GetProficiency("bashing");
						break;
				}
			}
			else
			{
				proficiency = Convert.ToInt32(Math.Floor((double)(attacker.GetProficiency("bashing") / 2)));
			}

			// Each Strength point adds 8%, so Strength 0 leaves 1.0 and Strength 5 gives 1.4.
			double strengthModifier = 1 + (.08 * attacker.Strength);
			double extraAttackPower = attacker.ExtraAttackPowerPercentage;

			double power = proficiency * strengthModifier;
			// The percentage is used as a direct multiplier and only when above zero. A value of
			// 1.25 raises power by a quarter, while zero or a negative value leaves power
			// unchanged.
			if (attacker.ExtraAttackPowerPercentage > 0)
			{
				power *= extraAttackPower;
			}
			// Light weapons keep 70% of the power. The check is nested so a null weapon never has
			// its flags read.
			if (weapon != null)
				if (weapon.IsWeapon)
					if (weapon.IsLight)
					{
						power *= .7;
					}

			// Math.Round uses banker's rounding by default, so 12.5 becomes 12 and 13.5 becomes
			// 14.
			return Convert.ToInt32(Math.Round(power));
		}
		/// <summary>
		/// Repeats CalculateAttackPower's arithmetic while building a readable breakdown such as
		/// "Power: [Proficiency Modifier: 10] x [Strength Modifier: 1.4] ==&gt; Total Power: [ 14
		/// ]". Here the light factor is applied before the extra factor, which gives the same
		/// product, so the total matches.
		/// </summary>
		public static string CalculateAttackPowerString(Architect attacker, Object weapon)
		{
			int proficiency;

			if (weapon != null && weapon.IsWeapon)
			{
				switch (weapon.DamageType)
				{
					case "slashing":
						proficiency = attacker.GetProficiency("slashing");
						break;
					case "piercing":
						proficiency = attacker.GetProficiency("piercing");
						break;
					case "bashing":
						proficiency = attacker.GetProficiency("bashing");
						break;
					case "thrashing":
						proficiency = attacker.GetProficiency("thrashing");
						break;
					default: // Assuming any unknown damage type is bashing as a fallback
						proficiency = attacker.GetProficiency("bashing");
						break;
				}
			}
			else
			{
				proficiency = Convert.ToInt32(Math.Floor((double)(attacker.GetProficiency("bashing") / 2)));
			}

			double strengthModifier = 1 + (.08 * attacker.Strength);
			double extraAttackPower = attacker.ExtraAttackPowerPercentage;
			// The strength modifier is shown to one decimal but is used at full precision.
			// Strength 6 gives 1.48, which displays as "1.5".
			string output = "Power: [" +
				"Proficiency Modifier: " + proficiency + "] x [" +
				"Strength Modifier: " + strengthModifier.ToString("F1") + "]";

			double power = proficiency * strengthModifier;
			if (weapon != null)
				if (weapon.IsWeapon)
					if (weapon.IsLight)
					{
						output += " x [Light Weapon: 0.7]";
						power *= .7;
					}
			if (attacker.ExtraAttackPowerPercentage > 0)
			{
				output += $" x [ExtraAttackPower: {extraAttackPower:F2}]";
				power *= attacker.ExtraAttackPowerPercentage;
			}

			return output + "     ==>     Total Power: [ " + Convert.ToInt32(Math.Round(power)).ToString() + " ]";
		}
		/// <summary>
		/// Estimates pain, integrity damage, bleeding and energy loss for object o at the given
		/// power. Each base value is scaled by the damage-type modifiers from GetModifiers, a power
		/// factor of 1 plus 5% per power point (power 10 gives 1.5) and a material factor of 1 plus
		/// 5% per generic strength point. Only pain also takes a focus modifier, which uses the
		/// lensed architect's Focus or 4 when none is lensed; Focus 4 gives 0.6.
		/// </summary>
		public static List<string> ConvertPowerToEffectsString(Object o, int power)
		{
			// Initialize base values
			double baseOutputPain = 20.0, baseOutputIntegrity = 20.0, baseOutputBleeding = 2.0, baseOutputEnergy = 10.0;
			
			// Directly determine all modifiers based on weapon type
			var (painModifier, integrityModifier, bleedingModifier, energyModifier) = GetModifiers(o.DamageType);

			// Calculate the power factor
			double powerFactor = 1 + (power * 0.05);

			// Calculate object's material strength factor
			double objectMaterialStrengthModifier = 1 + (o.FindObjectGenericStrength() * 0.05);

			// Compute focus modifier (decrease pain by 10% per focus point):
			double focusModifier = 1.0 - (0.10 * (LensedArchitect != null ? LensedArchitect.Focus : 4));

			// The int casts truncate, so a product of 17.9 becomes 17 pain.
			int adjustedPain = (int)(baseOutputPain * painModifier * powerFactor * objectMaterialStrengthModifier * focusModifier);
			// Example: base 20 with a modifier of 1.0, a material factor of 1.0 and a power factor
			// of 1.5 gives 30 integrity damage.
			int adjustedIntegrity = (int)(baseOutputIntegrity * integrityModifier * objectMaterialStrengthModifier * powerFactor);
			int adjustedBleeding = (int)(baseOutputBleeding * bleedingModifier * powerFactor * objectMaterialStrengthModifier);
			int adjustedEnergy = (int)(baseOutputEnergy * energyModifier * powerFactor * objectMaterialStrengthModifier);
			// The label only tells the player whether the focus value came from a lensed architect
			// or from the default of 4.
			string focusString = LensedArchitect != null ? "(for lensed architect, lens new w/ alt click)" : "(average, lens architect w/ alt click for better data)";
			return new List<string>
			{
			"Effects Based On Power:",
			$"Pain: [Base: {baseOutputPain}] x [Weapon Type Modifier: {painModifier}] x [Power Factor: {powerFactor:F2}] x [Material Factor: {objectMaterialStrengthModifier:F2}] x [Focus Modifier {focusString}: {focusModifier:F2}] => {adjustedPain} Pain.",
			$"Integrity Damage: [Base: {baseOutputIntegrity}] x [Weapon Type Modifier: {integrityModifier}] x [Power Factor: {powerFactor:F2}] x [Material Factor: {objectMaterialStrengthModifier:F2}] => {adjustedIntegrity} Integrity Damage.",
			$"Bleeding: [Base: {baseOutputBleeding}] x [Weapon Type Modifier: {bleedingModifier}] x [Power Factor: {powerFactor:F2}] x [Material Factor: {objectMaterialStrengthModifier:F2}] => {adjustedBleeding} Bleeding.",
			$"Energy Loss: [Base: {baseOutputEnergy}] x [Weapon Type Modifier: {energyModifier}] x [Power Factor: {powerFactor:F2}] x [Material Factor: {objectMaterialStrengthModifier:F2}] => {adjustedEnergy} Energy Loss."
			};
		}
		/// <summary>
		/// Averages only the positive entries of the eight success chances, so zero entries don't
		/// pull the mean down. For example, 40, 60 and six zeros average to 50; when none are
		/// positive the result is 0.
		/// </summary>
		public static float AverageSuccessChance(Architect target, Architect attacker, Attack attack, int reactionModifierInt, int attackersProficiency)
		{
			var chances = target.CalculateSuccessChances(attack, reactionModifierInt, attacker, attackersProficiency);
			var successChances = new[] { chances.Item1, chances.Item2, chances.Item3, chances.Item4, chances.Item5, chances.Item6, chances.Item7, chances.Item8 }.Where(chance => chance > 0);
			if (successChances.Any() == false)
			{
				return 0;
			}
			return (float)successChances.Average();
		}
		/// <summary>
		/// Returns an "Energy, X   Cooldown, Y" line and an "Effects:" text for an ability.
		/// Underscores become spaces and the name is lowercased before matching, so
		/// "Fire_Spectral_Bolt" selects "fire spectral bolt". Unknown names return ("n/", "/a"),
		/// which reads "n/a" when the two are joined.
		/// </summary>
		public static (string abilityCostCooldown, string effects) GetAbilityDescription(string abilityName, Architect caster)
		{
			// Initialize the descriptions
			string abilityCostCooldown = "";
			string effects = "Effects:";

			// Uses 10 minus (SpellcastingPower + Focus/2) with integer halving, with a floor of 1.
			// SpellcastingPower 3 and Focus 5 give 10 − (3 + 2) = 5. Water bolt, chaos flare, ice
			// shock and flash flame show this value as their energy figure.
			int baseCooldownTime = Math.Max(1, 10 - (caster.SpellcastingPower + caster.Focus / 2));

			switch (abilityName.Replace("_", " ").ToLower())
			{
				case "flamestrike":
					// Energy cost drops by one per Heat level down to 0; the cooldown is 15
					// divided by Speed, rounded to two places.
					abilityCostCooldown = $"Energy, {Math.Max(0, 15 - caster.PathOfHeatLevel)}" + $"   Cooldown, {Math.Round(15 / caster.Speed, 2)}";
					Architect? taregetedfsarchitect = Game1.LensedArchitect;
					int targetedfsdex = taregetedfsarchitect?.Dexterity ?? 4;
					// The dodge chance is 30% plus 5% per target Dexterity, so the default
					// Dexterity of 4 gives 50%.
					int fsdodge = 30 + (targetedfsdex * 5);
					string dodgefs = taregetedfsarchitect != null ? "(for lensed architect, lens new w/ alt click)" : "(average, lens architect w/ alt click for better data)";
					effects += "   Launches a flaming projectile at a random body part. ";
					effects += $"Damage: r(2 x Dexterity + Throwing Proficiency), {fsdodge}% chance to be dodged {dodgefs}. ";
					int brnmin = 0, brnmax = 3;
					// The burn range rises from 0-3 to 2-5 at Heat level 6. At level 8 the
					// caster's current FireSeconds extend the maximum, so 3 FireSeconds give 2-8.
					if (caster.PathOfHeatLevel >= 6)
					{
						brnmin = 2;
						brnmax = 5;
						if (caster.PathOfHeatLevel >= 8 && caster.FireSeconds > 0)
						{
							brnmax += caster.FireSeconds; // ADDITIONAL effect
						}
					}
					effects += $"On hit, applies burning: r({brnmin}-{brnmax}) FireSeconds (w/ path level and self-burn).";
					break;
				case "starstrike":
					// Energy is 12 minus the Stars level, with a floor of 0.
					int adjustedstarenergy = Math.Max(0, 12 - caster.PathOfStarsLevel);
					double starStrikeCooldown = Math.Round(15 / caster.Speed, 2);
					abilityCostCooldown = $"Energy, {adjustedstarenergy}" + $"   Cooldown, {starStrikeCooldown}";
					int SPFocus = caster.Focus;
					int SPStrength = caster.Strength;
					int SPDex = caster.Dexterity;
					Architect? stararchitect = Game1.LensedArchitect;
					int starTargetdex = stararchitect?.Dexterity ?? 4;
					string starfocusstring = stararchitect != null ? "(for lensed architect, lens new w/ alt click)" : "(average, lens architect w/ alt click for better data)";
					int dodge = 30 + (starTargetdex * 5);
					// Deals differing amounts of damage based on focus, strength, and dex.
					int integritydamagemin = (int)Math.Floor(5.0);
					// (20 + 2×Focus)/2 equals 10 + Focus, so Focus 4 gives a maximum of 14 against
					// a fixed minimum of 5.
					int integritydamagemax = (int)Math.Floor((double)(20 + 2 * SPFocus) / 2);
					int painmin = (int)Math.Floor(5.0);
					int painmax = (int)Math.Floor((double)(20 + 2 * SPFocus) / 2);
					// Strength 5 gives (10 + 5)/2 = 7 pain. Dexterity 5 gives (4 + 2.5)/2 = 3.25
					// bleeding, floored to 3.
					int painAvg = (int)Math.Floor((double)(10 + SPStrength) / 2);
					int bleedAvg = (int)Math.Floor((4.0 + (double)SPDex / 2) / 2);
					effects += " Throws 2-3 blazing stars at target. Each star has a " + dodge + "% chance to be dodged " + starfocusstring + ". ";
					effects += $"Per star: r({integritydamagemin}-{integritydamagemax}) integrity damage, ~{painAvg} pain, ~{bleedAvg} bleeding, ";
					// The energy range reuses the pain bounds, which equal the integrity bounds.
					effects += $"and reduces energy by r({painmin}-{painmax}). ";
					// The DestabilizedCycles line is added only from Stars level 4.
					if (caster.PathOfStarsLevel >= 4)
					{
						effects += "Applies r(10-30) DestabilizedCycles on hit.";
					}
					break;
				case "fire spectral bolt":
					// Energy cost falls with Death level, down to 0.
					abilityCostCooldown = $"Energy, {Math.Max(0, 15 - caster.PathOfDeathLevel)}" + $"   Cooldown, {Math.Round(15 / caster.Speed, 2)}";
					Architect? fsbarchitect = Game1.LensedArchitect;
					int fsbTargetdex = fsbarchitect?.Dexterity ?? 4;
					int fsbdodge = 30 + (fsbTargetdex * 5);
					string fsbfocusstring = fsbarchitect != null ? "(for lensed architect, lens new w/ alt click)" : "(average, lens architect w/ alt click for better data)";
					effects += "   " + fsbdodge + "% chance to be dodged " + fsbfocusstring + ", ";
					// The energy drain shown is 10 + 2×Focus, so Focus 4 shows −18.
					effects += "-" + (10 + caster.Focus * 2) + " Energy, ";
					effects += "Converts target to undead if energy reaches 0.";
					break;
				case "water bolt":
					// For water bolt the energy figure is baseCooldownTime, not a cost tied to a
					// path.
					abilityCostCooldown = $"Energy, {baseCooldownTime}" + $"   Cooldown, {Math.Round(15 / caster.Speed, 2)}";
					effects += "   -r(3-" + (5 + caster.Focus) + ") Energy," +
						"   +r(0-100) DestabilizedCycles," +
						"   +r(50-100) WetCycles," +
						"   +r(20-" + (40 + caster.Focus * 5) + ") BlindCycles," +
						"   -2 Integrity to all BodyParts";
					break;
				case "chaos flare":
					// Chaos flare's cooldown uses 20 rather than 15 as the dividend.
					abilityCostCooldown = $"Energy, {baseCooldownTime}" + $"   Cooldown, {Math.Round(20 / caster.Speed, 2)}";
					effects += "   +r(2-4) FireSeconds," +
						"   -r(4-" + (7 + caster.Focus * 2) + ") Energy," +
						"   +r(0-49) DestabilizedCycles," +
						"   -r(" + (10 + caster.Focus * 2) + ") Integrity to some BodyParts (50% chance each)";
					break;
				case "ice shock":
					abilityCostCooldown = $"Energy, {baseCooldownTime}" + $"   Cooldown, {Math.Round(18 / caster.Speed, 2)}";
					effects += "   +r(0-" + (100 + caster.Focus * 10) + ") WetCycles," +
						"   +r(0-" + (100 + caster.Focus * 10) + ") DestabilizedCycles," +
						"   -r(" + (10 + caster.Focus) + ") Integrity to half of BodyParts";
					break;
				case "starsmite":
					// Energy is 25 minus the Stars level, floored at 0, so Stars level 8 gives 17.
					int adjustedenergy = Math.Max(0, 25 - caster.PathOfStarsLevel);
					abilityCostCooldown = $"Energy, {adjustedenergy}" + $"   Cooldown, {Math.Round(15 / caster.Speed, 2)}";

					effects += "   Deals r(10-" + (15 + caster.PathOfStarsLevel) + ") Integrity damage to each body part," +
					"   +r(2-" + (2 + caster.PathOfStarsLevel) + ") Bleeding," +
					"   -r(4-" + (8 + caster.PathOfStarsLevel) + ") Energy,";
					break;
				case "evoke strike":
					// Energy is 10 minus the Light level. The damage ceiling is Light×5, so level
					// 4 shows r(10-20).
					int adjustedEvokeStrikeEnergy = Math.Max(0, 10 - caster.PathOfLightLevel);
					abilityCostCooldown = $"Energy, {adjustedEvokeStrikeEnergy}" + $"   Cooldown, {Math.Round(15 / caster.Speed, 2)}";

					effects += "   Requires spark to evoke, deals r(10-" + (caster.PathOfLightLevel * 5) + ") Integrity damage to a random body part," +
					"   +r(5-" + (5 + caster.PathOfLightLevel) + ") Bleeding," +
					"   +r(5-" + (5 + caster.PathOfLightLevel) + ") Pain.";
					break;
				case "flash flame":
					abilityCostCooldown = $"Energy, {baseCooldownTime}" + $"   Cooldown, {Math.Round(12 / caster.Speed, 2)}";
					effects += $"   +r(3-6) FireSeconds";
					break;
				// Default case if ability name does not match any case
				default:
					return ("n/", "/a");
			}

			return (abilityCostCooldown, effects);
		}
		/// <summary>
		/// Offsets the draw position by half the measured text size so the text is centered on
		/// (centerX, centerY). It returns the drawn bounds with each coordinate truncated to an
		/// int.
		/// </summary>
		public static Rectangle DrawCenteredTextAtPosition(SpriteBatch spriteBatch, string text, float centerX, float centerY, SpriteFont font, Color c)
		{
			Vector2 textSize = font.MeasureString(text);
			float topLeftX = centerX - textSize.X / 2;
			float topLeftY = centerY - textSize.Y / 2;
			Vector2 textPosition = new Vector2(topLeftX, topLeftY);
			spriteBatch.DrawString(font, text, textPosition, c);
			return new Rectangle((int)topLeftX, (int)topLeftY, (int)textSize.X, (int)textSize.Y);
		}
		public static void StepSound(int Count)
		{
			// New step sounds are queued only while fewer than two are already in SFX. A single
			// call can still add Count entries at once and push the total past two.
			if (SFX.Where((s) => StepSounds.Contains(s)).Count() < 2)
			{
				for (int i = 0; i < Count; i++)
				{
					SFX.Add(StepSounds[r.Next(4)]);
				}
			}
		}


		/// <summary>
		/// Resolves to Documents/LightrealmData/gamedata.txt and is recomputed on every access.
		/// </summary>
		private static string GameDataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "LightrealmData", "gamedata.txt");

		/// <summary>
		/// Stores the tutorial flag as the file's first line, "TutorialDone:1" or "TutorialDone:0".
		/// The getter returns true only for 1. A missing file, a different first line, a parse
		/// failure or any exception yields false.
		/// </summary>
		public static bool TutorialDone
		{
			get
			{
				try
				{
					string? firstLine = File.ReadLines(GameDataPath).FirstOrDefault();
					if (firstLine != null && firstLine.StartsWith("TutorialDone:"))
					{
						var parts = firstLine.Split(':');
						// The line must split into exactly two parts, so "TutorialDone:1:x" reads
						// as false.
						if (parts.Length == 2 && int.TryParse(parts[1], out int value))
						{
							return value == 1;
						}
					}
				}
				catch { }

				return false;
			}
			set
			{
				try
				{
					// The setter keeps every other line and overwrites the first line only when it
					// already holds the flag.
					var lines = File.Exists(GameDataPath) ? File.ReadAllLines(GameDataPath) : new string[0];
					if (lines.Length > 0 && lines[0].StartsWith("TutorialDone:"))
					{
						lines[0] = $"TutorialDone:{(value ? 1 : 0)}";
					}
					else
					{
						// When the first line lacks the tutorial flag it is inserted ahead of the
						// existing lines so other data is kept. A missing file is made.
						lines = new[] { $"TutorialDone:{(value ? 1 : 0)}" }.Concat(lines).ToArray();
					}

					// The folder is created before writing. Any failure is swallowed, so the flag
					// is silently left unsaved.
					Directory.CreateDirectory(Path.GetDirectoryName(GameDataPath));
					File.WriteAllLines(GameDataPath, lines);
				}
				catch { }
			}
		}

		/// <summary>
		/// Removes, in place, buttons whose Text begins with a stat prefix regardless of case, so
		/// "[str] +1" is removed too.
		/// </summary>
		private void RemoveStatButtons(List<Button> buttons)
		{
			List<string> statPrefixes = new List<string> { "[STR]", "[AGL]", "[DEX]", "[END]", "[CRE]", "[CHA]", "[FOC]" };

			// Remove buttons that start with any of the stat prefixes
			buttons.RemoveAll(button => statPrefixes.Any(prefix => button.Text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)));
		}

		/// <summary>
		/// Advances TutorialPhase by one only while the tutorial is active and the current phase
		/// equals the argument, so calls for a phase already passed do nothing. Going past 40 wraps
		/// the phase to 0.
		/// </summary>
		public static void ProgressTutorial(int YouMustBeOnThisTutorialPhaseForTheFunctionToWork)
		{

			if (TutorialActive == false)
			{
				return;
			}
			if (TutorialPhase == YouMustBeOnThisTutorialPhaseForTheFunctionToWork)
			{
				TutorialPhase++;
				if (TutorialPhase > 40)
				{
					TutorialPhase = 0;
				}
			}

		}

		/// <summary>
		/// Rebuilds the ability list on each call: six base entries plus those unlocked by
		/// path-level thresholds and invocations. It then replaces categoryActions["abilities"].
		/// Each threshold is checked on its own, so Light level 8 adds conjure spark, evoke strike,
		/// evoke blindness, evoke healing and evoke nexus.
		/// </summary>
		public static void UpdateAbilitiesBasedOnArchitect(Architect MostRecentPartyTurnArchitect)
		{
			// Start with base abilities that all architects can always access
			List<string> triedAbilities = new List<string> {
  "cast (1 Target)", "cast (2 Targets)", "cast (3 Targets)", "cast (4 Targets)", "cast (5 Targets)", "use skill" };

			// Conditionally add abilities based on architect's path levels and invocations
			if (MostRecentPartyTurnArchitect.PathOfShadowLevel >= 4)
			{
				triedAbilities.Add("become shadow");
				triedAbilities.Add("exit invisibility");
			}
			if (MostRecentPartyTurnArchitect.PathOfLifeLevel >= 6)
			{
				triedAbilities.Add("tame creature");
			}
			if (MostRecentPartyTurnArchitect.PathOfStarsLevel >= 6)
			{
				triedAbilities.Add("starstrike");
			}
			if (MostRecentPartyTurnArchitect.PathOfHeatLevel >= 2)
			{
				triedAbilities.Add("flamestrike");
			}
			if (MostRecentPartyTurnArchitect.PathOfHeatLevel >= 4)
			{
				triedAbilities.Add("heat object");
			}
			if (MostRecentPartyTurnArchitect.PathOfStarsLevel >= 8)
			{
				triedAbilities.Add("starsmite");
			}
			if (MostRecentPartyTurnArchitect.PathOfLightLevel >= 1)
			{
				triedAbilities.Add("conjure spark");
			}
			if (MostRecentPartyTurnArchitect.PathOfLightLevel >= 4)
			{
				triedAbilities.Add("evoke strike");
			}
			if (MostRecentPartyTurnArchitect.PathOfLightLevel >= 2)
			{
				triedAbilities.Add("evoke blindness");
			}
			if (MostRecentPartyTurnArchitect.PathOfLightLevel >= 6)
			{
				triedAbilities.Add("evoke healing");
			}
			if (MostRecentPartyTurnArchitect.PathOfLightLevel >= 8)
			{
				triedAbilities.Add("evoke nexus");
			}
			if (MostRecentPartyTurnArchitect.PathOfHeatLevel >= 8)
			{
				triedAbilities.Add("inflame");
				triedAbilities.Add("unflame");
			}
			if (MostRecentPartyTurnArchitect.PathOfLifeLevel >= 8)
			{
				triedAbilities.Add("augment creature");
			}
			if (MostRecentPartyTurnArchitect.PathOfDeathLevel >= 2)
			{
				triedAbilities.Add("raise dead");
			}
			if (MostRecentPartyTurnArchitect.PathOfDeathLevel >= 4)
			{
				triedAbilities.Add("fire spectral bolt");
			}
			if (MostRecentPartyTurnArchitect.PathOfRealityLevel >= 2)
			{
				// Reality level 2 unlocks eight entries that raise or lower weight, temperature,
				// aerodynamics and integrity.
				triedAbilities.AddRange(new List<string> { "increase weight", "increase temperature", "increase aerodynamics", "increase integrity", "decrease weight", "decrease temperature", "decrease aerodynamics", "decrease integrity" });
			}
			if (MostRecentPartyTurnArchitect.PathOfRealityLevel >= 4)
			{
				triedAbilities.Add("liquify");
			}
			if (MostRecentPartyTurnArchitect.PathOfRealityLevel >= 6)
			{
				triedAbilities.Add("split");
			}
			if (MostRecentPartyTurnArchitect.PathOfRealityLevel >= 8)
			{
				triedAbilities.Add("blip");
			}
			if (MostRecentPartyTurnArchitect.Invocations.Contains("wind"))
			{
				triedAbilities.Add("toggle flight");
				triedAbilities.Add("flight boost");
			}
			if (MostRecentPartyTurnArchitect.Invocations.Contains("mindreaving"))
			{
				triedAbilities.Add("mindreave");
			}
			if (MostRecentPartyTurnArchitect.Invocations.Contains("detection"))
			{
				triedAbilities.Add("peer");
			}
			if (MostRecentPartyTurnArchitect.Invocations.Contains("transformation"))
			{
				triedAbilities.Add("shapeshift");
			}
			if (MostRecentPartyTurnArchitect.Invocations.Contains("swiftness"))
			{
				triedAbilities.Add("degravitate");
			}
			if (MostRecentPartyTurnArchitect.Invocations.Contains("blight"))
			{
				triedAbilities.Add("curse");
			}

			// Update the global or relevant context with the computed abilities
			Game1.categoryActions["abilities"] = triedAbilities;

			// A count above six means at least one ability beyond the base entries, and the
			// companion message is sent on each call where this holds.
			if (Game1.categoryActions["abilities"].Count > 6)
			{
				MostRecentPartyTurnArchitect.CompanionMessage("abilities", "");
			}
		}

		public static void SwitchState(string State, bool Override = false)
		{
			// A pending switch blocks new requests unless Override is true, so the first queued
			// state wins.
			if (Override || StateToSwitchTo == "")
			{
				GameStateSwitchTicks = -250;
				StateToSwitchTo = State;
			}
		}

		/// <summary>
		/// Differences are based on the given index.
		/// - 0 = ethereal
		/// - 1 = miniscule
		/// - 2 = smaller
		/// - 3 = small
		/// - 4 = medium
		/// - 5 = humanoid
		/// - 6 = large
		/// - 7 = huge
		/// - 8 = colossal
		/// - 9 = archancient
		/// </summary>
		/// <param name="x">The first size.</param>
		/// <param name="y">The second size.</param>
		/// <returns>The index of x minus the index of y.</returns>
		public static int SizeDifference(string x, string y)
		{
			// Define the list of valid sizes.
			var validSizes = new List<string>
			{
				"ethereal",
				"miniscule",
				"smaller",
				"small",
				"medium",
				"humanoid",
				"large",
				"huge",
				"colossal",
				"archancient"
			};

			// Find indexes of the given sizes.
			int xIndex = validSizes.IndexOf(x.ToLower());
			// Both names are lowercased before lookup, so SizeDifference("Large", "medium")
			// returns 6 − 4 = 2.
			int yIndex = validSizes.IndexOf(y.ToLower());

			// Check if both sizes are valid.
			if (xIndex == -1 || yIndex == -1)
			{
				// An unrecognized size on either side throws instead of returning a sentinel.
				throw new ArgumentException("Invalid size specified.");
			}

			// Calculate the difference.
			int difference = xIndex - yIndex;
			return difference;
		}

		/// <summary>
		/// Selects a random item from an entity set.
		/// </summary>
		/// <typeparam name="T">The type of items in the set.</typeparam>
		/// <param name="set">The set from which to select an item.</param>
		/// <returns>A random item from the set.</returns>
		public static T GetRandomItem<T>(EntityHashSet<T> set) where T : Entity
		{
			// A null or empty set throws, so callers must check before picking.
			if (set == null || set.Count == 0)
				throw new InvalidOperationException("Cannot select a random item from an empty or null set.");

			// GameWorld.rnd is used when present, otherwise TemporaryRand.
			var random = GameWorld.rnd == null ? TemporaryRand : GameWorld.rnd;

			int index = random.Next(set.Count);
			return set.ElementAt(index);
		}
		/// <summary>
		/// Shuffles in place by walking n down from the end and swapping position n with an index
		/// drawn by random.Next(n + 1). Lists of zero or one items are returned unchanged.
		/// </summary>
		public static void Shuffle<T>(IList<T> list)
		{
			int n = list.Count();
			while (n > 1)
			{
				n--;
				// The random source is chosen again on each pass, so it follows GameWorld.rnd if
				// that becomes set mid-loop.
				SerializableRandom random = GameWorld.rnd == null ? TemporaryRand : GameWorld.rnd;
				int k = random.Next(n + 1);
				T value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
		}
		public static List<T> ShuffleNew<T>(IList<T> list)
		{
			// Copies the items into a new list, so the caller's list keeps its order.
			var shuffledList = new List<T>(list);
			int n = shuffledList.Count;
			while (n > 1)
			{
				n--;
				SerializableRandom random = GameWorld.rnd == null ? TemporaryRand : GameWorld.rnd;
				int k = random.Next(n + 1);
				T value = shuffledList[k];
				shuffledList[k] = shuffledList[n];
				shuffledList[n] = value;
			}
			return shuffledList;
		}

		/// <summary>
		/// Applies the same in-place swap loop to an EntityList.
		/// </summary>
		public static void ShuffleEL<T>(EntityList<T> list) where T : Entity
		{
			int n = list.Count;
			while (n > 1)
			{
				n--;
				SerializableRandom random = GameWorld.rnd == null ? TemporaryRand : GameWorld.rnd;
				int k = random.Next(n + 1);
				T value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
		}

		public static EntityList<T> ShuffleNewEL<T>(EntityList<T> list) where T : Entity
		{
			// Shuffles the EntityList built from list by its constructor and returns that list.
			var shuffledList = new EntityList<T>(list);
			int n = shuffledList.Count;
			while (n > 1)
			{
				n--;
				SerializableRandom random = GameWorld.rnd == null ? TemporaryRand : GameWorld.rnd;
				int k = random.Next(n + 1);
				T value = shuffledList[k];
				shuffledList[k] = shuffledList[n];
				shuffledList[n] = value;
			}
			return shuffledList;
		}
	}
}
