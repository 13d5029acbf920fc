/*
 * Property attribute describing how to find a target and which method to use on it. The
 * constructor chosen sets SearchType: ByType takes a type, ByTag adds a tag, and ByName adds a
 * name and a tag.
 */
using System;
using UnityEngine;

namespace WelbeVel.UI
{
    public class RegistrationIDAttribute : PropertyAttribute
    {
        /// <summary>
        /// Unlike the other properties, this one has a public setter, so it can be changed after
        /// construction. The parameterless constructor leaves it unset.
        /// </summary>
        public SearchType SearchType { get; set; }
        public Type Type { get; private set; }
        public string Tag { get; private set; }
        public string Name { get; private set; }
        public string MethodName { get; private set; }

        public RegistrationIDAttribute() { }

        public RegistrationIDAttribute(Type p_type, string p_methodName)
        {
            this.SearchType = SearchType.ByType;
            Type = p_type;
            MethodName = p_methodName;
        }

        public RegistrationIDAttribute(string p_tag, Type p_type, string p_methodName)
        {
            this.SearchType = SearchType.ByTag;
            Tag = p_tag;
            Type = p_type;
            MethodName = p_methodName;
        }

        public RegistrationIDAttribute(string p_name, string p_tag, Type p_type, string p_methodName)
        {
            this.SearchType = SearchType.ByName;
            Name = p_name;
            Tag = p_tag;
            Type = p_type;
            MethodName = p_methodName;
        }
    }
}
