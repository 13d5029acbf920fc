/// <summary>
/// Serializable list of factions, with None as the first value.
/// </summary>
[System.Serializable]
public enum FactionType
{
    None,
    Pirate,
    Spanish,
    Portuguese,
    Dutch,
    British,
    French
}
