/// <summary>
/// The movement controls picked in the settings. Wheel is 0, the value saved when nothing has been
/// picked yet.
/// </summary>
public enum ThrottleType
{
    Wheel,
    Arrows,
    Buttons
}
