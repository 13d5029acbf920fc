using UnityEngine;

namespace WelbeVel.Tools
{
    /// <summary>
    /// Marks a string or string[] field that holds scene names; the inspector offers the scenes.
    /// </summary>
    public class ScenePickerAttribute : PropertyAttribute
    {
        public ScenePickerAttribute()
        {
        }
    }
}
