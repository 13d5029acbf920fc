/*
 * Base asset for menu addons, where subclasses name a component type. UpdateComponent hands the
 * addon to objects that implement IMenuAddon and ignores all others.
 */
using System;
using UnityEngine;
namespace WelbeVel.Hub {
    public abstract class MenuAddon : ScriptableObject
    {
        public virtual Type AddonComponentType
        {
            get { return null; }
        }

        public void UpdateComponent(object menuAddon)
        {
            IMenuAddon addon = menuAddon as IMenuAddon;
            if (addon != null)
            {
                addon.UpdateAddon(this);
            }
        }
    }
}
