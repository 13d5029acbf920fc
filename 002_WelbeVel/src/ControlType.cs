/// <summary>
/// How the camera is turned in battle: by dragging on the screen, or by tilting the device.
/// ControlPicker steps through the values and wraps to the first.
/// </summary>
public enum ControlType
{
    Touch,
    Tilt
}
