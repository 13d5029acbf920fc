// Stand-in for Unity's UnityEngine.Serialization.FormerlySerializedAsAttribute: names a field's former serialized name; nothing reads it at run time.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public partial class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
