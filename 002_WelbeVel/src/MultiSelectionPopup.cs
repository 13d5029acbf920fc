/*
 * Property attribute that carries settings for a multi-select field. It holds either a fixed
 * string list, or a method name (optionally on a given type) plus names for the flags and list
 * members. Each constructor leaves the properties it does not take null.
 */
using System;
using UnityEngine;

/// <summary>
/// Selection Attribute
/// </summary>
public class MultiSelectionPopup : PropertyAttribute
{
    /// <summary>
    /// Signature for a parameterless method that returns the option strings.
    /// </summary>
    public delegate string[] GetStringList();

    public string[] List { get; private set; }
    public Type Type { get; private set; }
    public string MethodName { get; private set; }
    public string FlagsName { get; private set; }
    public string ListName { get; private set; }

    public MultiSelectionPopup(string _listName, params string[] _list)
    {
        List = _list;
        ListName = _listName;
    }

    public MultiSelectionPopup(Type _type, string _methodName, string _flagsName, string _listName)
    {
        Type = _type;
        MethodName = _methodName;
        FlagsName = _flagsName;
        ListName = _listName;
    }

    public MultiSelectionPopup(string _methodName, string _flagsName, string _listName)
    {
        MethodName = _methodName;
        FlagsName = _flagsName;
        ListName = _listName;
    }
}
