/*
 * Abstract ScriptableObject base for push-notification rewards. The key-and-value Get methods by
 * default forward to the parameterless properties. A subclass can therefore override either the
 * fixed properties or the per-key methods. Only ClaimReward must be implemented.
 */
using I2.Loc;
using UnityEngine;

namespace WelbeVel.PushNotificationRewards
{
    public abstract class PushReward : ScriptableObject
    {

        public virtual Sprite Icon
        {
            get
            {
                return null;
            }
        }

        public virtual string Name
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string Key
        {
            get
            {
                // By default the key is the runtime class name, so a subclass named Foo yields
                // "Foo".
                return this.GetType().Name;
            }
        }

        public virtual float ImageScale
        {
            get
            {
                return 1f;
            }
        }

        public virtual Sprite GetIcon(string key, string value)
        {
            return Icon;
        }

        public virtual string GetName(string key, string value)
        {
            return Name;
        }

        /// <summary>
        /// Applies one uniform factor to all axes, e.g. 0.6 gives (0.6, 0.6, 0.6).
        /// </summary>
        public virtual Vector3 GetImageScale(string key, string value)
        {
            return new Vector3(ImageScale, ImageScale, ImageScale);
        }

        public virtual string GetValue(string key, string value)
        {
            int amount = 0;
            // "3" gives "X3"; "" or "abc" gives an empty string.
            if(int.TryParse(value, out amount))
            {
                return "X" + amount;
            }

            return string.Empty;
        }

        public abstract void ClaimReward(Vector3 UILocation, string value, string key = "", System.Action onComplete = null);
    }
}
