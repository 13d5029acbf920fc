using System;

/// <summary>
/// A DateTime that the inspector and the save code can hold as a field.
/// </summary>
[Serializable]
public class UDateTime
{
    public DateTime dateTime;

    /// <summary>
    /// True when the held date is an earlier calendar day than today (local time).
    /// </summary>
    public bool WasBeforeToday()
    {
        return dateTime.Date < DateTime.Today;
    }
}
