using System;
using System.Collections.Generic;

namespace Lightrealm
{
    /// <summary>
    /// A magical property of an object. A trigger ("ondamage", "onattack", "onparry", "onblock",
    /// "onduck", "onjump", "onroll", "onredirect") activates the power BuffOrResult on its bearer
    /// each time the event happens; a condition (a phrase such as "wielded") grants the buff
    /// BuffOrResult while it holds. FirstPower and SecondPower are its strengths. Only active
    /// imbuements work; new ones start active when the player auto-enables imbuements.
    /// </summary>
    [Serializable]
    public class Imbuement
    {
        private static readonly Dictionary<string, string> TriggerPhrases = new()
        {
            { "ondamage", "is damaged" },
            { "onattack", "lands an attack" },
            { "onparry", "parries" },
            { "onblock", "blocks" },
            { "onduck", "ducks" },
            { "onjump", "jumps" },
            { "onroll", "rolls" },
            { "onredirect", "redirects an attack" },
        };

        public bool IsTrigger;
        public string ConditionOrTrigger;
        public string BuffOrResult;
        public int FirstPower;
        public int SecondPower;
        public bool IsActive = Game1.AutoTurnOn;
        /// <summary>
        /// The object that carries this imbuement.
        /// </summary>
        public Object ImbuedObject;

        public Imbuement(bool isTrigger, string conditionOrTrigger, string buffOrResult, int firstPower, int secondPower, Object imbuedObject)
        {
            IsTrigger = isTrigger;
            ConditionOrTrigger = conditionOrTrigger;
            BuffOrResult = buffOrResult;
            FirstPower = firstPower;
            SecondPower = secondPower;
            ImbuedObject = imbuedObject;
        }

        /// <summary>
        /// A sentence for the pickup window, e.g. "When its bearer parries, the sword unleashes
        /// haste (power 3, 5)." or "While wielded, the sword grants strength (power 2, 0)."
        /// </summary>
        public string GetDescription()
        {
            string powers = $"(power {FirstPower}, {SecondPower})";
            if (IsTrigger)
            {
                string when = TriggerPhrases.TryGetValue(ConditionOrTrigger, out string phrase) ? "When its bearer " + phrase : "On " + (ConditionOrTrigger.StartsWith("on") ? ConditionOrTrigger[2..] : ConditionOrTrigger);
                return $"{when}, the {ImbuedObject.Type} unleashes {BuffOrResult} {powers}.";
            }
            return $"While {ConditionOrTrigger}, the {ImbuedObject.Type} grants {BuffOrResult} {powers}.";
        }
    }
}
