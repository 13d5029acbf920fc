using System;
using UnityEngine;

namespace WelbeVel.Tools
{
    /// <summary>
    /// Marks a field whose value is picked from the types that derive from BaseType.
    /// </summary>
    public class TypePopupAttribute : PropertyAttribute
    {
        public readonly Type BaseType;

        public TypePopupAttribute(Type baseType)
        {
            BaseType = baseType;
        }
    }
}
