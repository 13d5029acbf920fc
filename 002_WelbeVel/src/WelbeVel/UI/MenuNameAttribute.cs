using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// Marks a string field that holds the name of a menu; the inspector offers the menu names.
    /// </summary>
    public class MenuNameAttribute : PropertyAttribute
    {
        public MenuNameAttribute()
        {
        }
    }
}
