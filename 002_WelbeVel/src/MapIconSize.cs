/// <summary>
/// Size of a map icon; the value is the multiplier of the icon's size and of its trigger radius.
/// </summary>
public enum MapIconSize
{
    IconSmall = 1,
    IconMedium = 2,
    IconLarge = 3
}
