/// <summary>
/// Six power-up kinds numbered 0 to 5; NumberOfTypes is 6, and an unset value reads as
/// DoubleExperience.
/// </summary>
[System.Serializable]
public enum PowerUpType
{
    DoubleExperience,
    DoubleResources,
    DoubleDamage,
    BetterQuests,
    DoubleDefence,
    FasterReload,
    NumberOfTypes
}
