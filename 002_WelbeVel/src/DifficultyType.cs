/// <summary>
/// Difficulty levels to choose from: Normal, Hard and Veteran.
/// </summary>
public enum DifficultyType
{
    Normal,
    Hard,
    Veteran
}
