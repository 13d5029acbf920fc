using UnityEngine;

namespace WelbeVel.UI
{
    //Inherit from PropertyAttribute instead of Attribute
    public class DialogueIdAttribute : PropertyAttribute
    {
        //This constructor is the standard way of defining a PropertyAttribute.
        //It will only be fed the parameters and have it's properties initialized AFTER it's constructor has been called.
        //This is exactly the same way Attributes have always worked in Unity.
        public DialogueIdAttribute()
        {
            
        }
    }
}
