/// <summary>
/// Result of a key meeting a slot; ShipSlot returns Attach or Reset.
/// </summary>
public enum KeyInteraction
{
    Attach,
    Reset,
    Switch,
    Refresh,
    Drop,
    Destroy,
    Undefined
}
