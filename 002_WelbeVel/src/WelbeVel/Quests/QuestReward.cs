/*
 * Base asset type for a quest reward. Subclasses must implement the two claim overloads and may
 * override the display properties. By default these give no icon, an empty name and amount, the
 * runtime type name as key, and scale 1. RewardHelper merges rewards that set CanCombine: it
 * groups them by GetCombineId, gathers GetCombinedItem from each, and claims the group through the
 * list overload.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.Quests
{
    public abstract class QuestReward : ScriptableObject
    {
        public abstract void ClaimReward(Vector3 UILocation, System.Action onComplete = null);

        public abstract void ClaimReward(Vector3 UILocation, int amount, string key = "", System.Action onComplete = null);

        public virtual Sprite Icon { get { return null; } }

        public virtual string Name { get { return string.Empty; } }

        public virtual string Amount  { get { return string.Empty; } }

        public virtual string Key { get { return this.GetType().Name; } }

        public virtual float ImageScale { get { return 1.0f; } }

        public virtual Sprite GetIcon(string key, int amount = 0)
        {
            return Icon;
        }

        public virtual string GetName(string key, int amount = 0)
        {
            return Name;
        }

        public virtual bool CanCombine { get { return false; } }

        public virtual object GetCombinedItem()
        {
            return null;
        }

        public virtual string GetCombineId()
        {
            return this.GetType().Name;
        }

        public virtual void ClaimReward(List<object> combineItems, Vector3 UILocation, System.Action onComplete = null){}
    }
}
