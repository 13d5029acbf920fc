using UnityEngine;

namespace WelbeVel.Tools
{
    /// <summary>
    /// Marks a string field that holds an asset's unique save id; the inspector fills it in.
    /// </summary>
    public class UniqueIdentifierAttribute : PropertyAttribute
    {
        public UniqueIdentifierAttribute()
        {
        }
    }
}
