using WelbeVel.UI.SK;

namespace WelbeVel.UI
{
    /// <summary>
    /// Key carrying a ship equipment item; ShipSlot checks its item's type against the slot.
    /// </summary>
    public class ShipKey : KeyDrag<ShipEquipment>
    {
    }
}
