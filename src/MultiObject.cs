using System;
using System.Collections.Generic;
using System.Linq;

namespace Lightrealm
{
    /// <summary>
    /// Several objects bound into one, e.g. "iron sword and oak shield". It weighs and holds
    /// together as its parts do, and it is a weapon when one of its parts is.
    /// </summary>
    [Serializable]
    public class MultiObject : Object
    {
        public List<Object> BoundObjects;

        public MultiObject(Architect creator, EntityList<Object> boundObjects)
        {
            Creator = creator;
            BoundObjects = boundObjects;
            Type = string.Join(" and ", boundObjects.Select(o => o.Type));
            Materials = new EntityList<Material>(boundObjects.SelectMany(o => o.Materials).Distinct());
            Weight = boundObjects.Sum(o => o.Weight);
            Integrity = boundObjects.Sum(o => o.Integrity);
            Object weapon = boundObjects.FirstOrDefault(o => o.IsWeapon);
            IsWeapon = weapon != null;
            DamageType = weapon?.DamageType ?? "";
            AddReferredToName(Game1.FormatList(boundObjects.Select(o => (Game1.FormatMaterialList(o.Materials) + " " + o.Type).Trim()).ToList()));
            AddReferredToName(Type);
        }
    }
}
