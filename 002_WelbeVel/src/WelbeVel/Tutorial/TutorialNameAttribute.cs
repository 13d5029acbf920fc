using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

#if UNITY_EDITOR
using UnityEditor;
#endif
namespace WelbeVel.Tutorial
{
    /// <summary>
    /// Note: Custom PropertyAttributes Cannot be applied to fields inside of a List or Array.
    /// </summary>
    public class TutorialNameAttribute : PropertyAttribute
    {
        public TutorialNameAttribute()
        {
        }
    }

}
