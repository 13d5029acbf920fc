// Stand-in for Unity's UnityEngine.PropertyAttribute: the base of inspector attributes; it does nothing at run time.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract partial class PropertyAttribute : Attribute
    {
    }
}
