/// <summary>
/// Groups of ship skins that unlock together (SkinReward, SkinsCustomize).
/// </summary>
public enum SkinType
{
    None
}
