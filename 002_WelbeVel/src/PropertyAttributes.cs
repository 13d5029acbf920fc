using System;
using UnityEngine;

/// <summary>
///     Enum Label
///     Description: Create Enum Label for Enumerator Popup Boxes
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum)]
public class EnumLabelAttribute : PropertyAttribute
{
    // Variables
    public string label;

    // Constructor
    public EnumLabelAttribute(string label)
    {
        this.label = label;
    }
}

/// <summary>
///     Reads only field from the inspector.  Cannot be changed, but still serialized for script reference
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}


/// <summary>
///     An alternative to a textfield for a scene name, with a dropdown populated
///     with the names of the scenes in the project.
/// </summary>
public class SceneNameAttribute : PropertyAttribute
{
    public bool activeScenesOnly = true;

    // Used to populate the scene dropdown
    public int selectedValue;

    /// <summary>
    /// The default of true matches the field initializer, so omitting the argument limits the
    /// dropdown to active scenes.
    /// </summary>
    public SceneNameAttribute(bool activeScenesOnly = true)
    {
        this.activeScenesOnly = activeScenesOnly;
    }
}


/// <summary>
///     Make a Range value slider with non-editable range values.
/// </summary>
[System.Serializable]
public class RangedFloatAttribute : PropertyAttribute
{
    // Variables
    public float max;
    public float min;
    public RangeDisplayType rangeDisplayType;

    /// <summary>
    /// min and max are stored as given. Nothing here orders or checks them.
    /// </summary>
    public RangedFloatAttribute(float min, float max, RangeDisplayType rangeDisplayType = RangeDisplayType.LockedRanges)
    {
        this.min = min;
        this.max = max;
        this.rangeDisplayType = rangeDisplayType;
    }

    // Define the types of range displays
    public enum RangeDisplayType
    {
        /// <summary>
        /// Each attribute declares its own RangeDisplayType. The float and int enums are therefore
        /// distinct types despite identical members.
        /// </summary>
        LockedRanges,
        EditableRanges,
        HideRanges
    }
}


/// <summary>
///     Make a Range value slider with non-editable range values.
/// </summary>
[System.Serializable]
public class RangedIntAttribute : PropertyAttribute
{
    // Variables
    public int max;
    public int min;
    public RangeDisplayType rangeDisplayType;

    /// <summary>
    /// Same shape as RangedFloatAttribute but with int bounds. LockedRanges is the default display.
    /// </summary>
    public RangedIntAttribute(int min, int max, RangeDisplayType rangeDisplayType = RangeDisplayType.LockedRanges)
    {
        this.min = min;
        this.max = max;
        this.rangeDisplayType = rangeDisplayType;
    }

    // Define the types of range displays
    public enum RangeDisplayType
    {
        LockedRanges,
        EditableRanges,
        HideRanges
    }
}
