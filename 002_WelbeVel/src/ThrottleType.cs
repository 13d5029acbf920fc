/// <summary>
/// The movement controls picked in the settings. The number is the index of the layout in
/// InputManagerBase.ThrottleControls and the saved value: the battle's toggle
/// (InputManager.OnToggle) switches Buttons to setup 1 (Arrows) and Arrows to setup 0 (Buttons).
/// Buttons is 0, the value loaded when nothing has been saved yet.
/// </summary>
public enum ThrottleType
{
    Buttons,
    Arrows,
    Wheel
}
