using System;
using UnityEngine;

namespace WelbeVel.Utility
{
    /// <summary>
    /// An asset kept by its Resources path instead of a direct reference, so it is only loaded
    /// when first used. Reads as the asset itself.
    /// </summary>
    [Serializable]
    public class ResourceProperty<T> where T : UnityEngine.Object
    {
        public string Path = string.Empty;

        [NonSerialized]
        private T _value;

        private T Load()
        {
            if (_value == null && !string.IsNullOrEmpty(Path))
            {
                _value = UtilityFunctions.GetAsset<T>(Path, Path);
            }

            return _value;
        }

        public static implicit operator T(ResourceProperty<T> property)
        {
            return property == null ? null : property.Load();
        }
    }
}
