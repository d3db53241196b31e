using System;

namespace Lightrealm
{
    /// <summary>
    /// An attack as it is announced to its target: the verb, who attacks, the body part aimed at
    /// and the weapon (null when bare-handed).
    /// </summary>
    [Serializable]
    public class Attack
    {
        public string Verb;
        public Architect Attacker;
        public Object Target;
        public Object Weapon;

        public Attack(string verb, Architect attacker, Object target, Object weapon)
        {
            Verb = verb;
            Attacker = attacker;
            Target = target;
            Weapon = weapon;
        }
    }
}
