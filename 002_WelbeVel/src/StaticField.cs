/*
 * Property attribute naming a static member, with an optional owning type. The single-name
 * constructor leaves Type null.
 */
using System;
using UnityEngine;

public class StaticField : PropertyAttribute
{
    public string[] List { get; private set; }
    public Type Type { get; private set; }
    public string StaticName { get; private set; }

    public StaticField(Type _type, string _staticName)
    {
        Type = _type;
        StaticName = _staticName;
    }

    public StaticField(string _staticName)
    {
        Type = null;
        StaticName = _staticName;
    }
}
