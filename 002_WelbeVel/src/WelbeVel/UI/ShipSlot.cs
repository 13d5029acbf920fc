/*
 * Equipment slot that accepts a ShipKey only when the key's item type shares a flag with
 * AllowedEquips, answering Attach or Reset with a logged message.
 */
using UnityEngine;
using WelbeVel.UI.SK;

namespace WelbeVel.UI
{
    public class ShipSlot : SlotSwitch<ShipEquipment>
    {

        public ShipEquipment itemToSet;

        [EnumFlag]
        public EquipmentType AllowedEquips;

        public GameObject SwitchPopup;

        public override KeyInteraction CheckItemSlotProperties(KeyDrag<ShipEquipment> p_enteringKey, KeyDrag<ShipEquipment> p_occupyingKey = null)
        {
            ShipKey shipKey = p_enteringKey as ShipKey;
            if (shipKey != null && (this.AllowedEquips & shipKey.item.Type) != 0)
            {
                // If the slot is occupied by a ShipKey whose item also fits the ShipSlot it
                // currently sits in, the entry is refused with Reset. An occupant that does not
                // fit its own slot lets the entering key attach.
                ShipKey otherShipKey = p_occupyingKey as ShipKey;
                if (otherShipKey != null)
                {
                    ShipSlot otherSlot = otherShipKey.CurSlot as ShipSlot;
                    if(otherSlot != null && (otherSlot.AllowedEquips & otherShipKey.item.Type) != 0)
                    {
                        Debug.Log("<color=red>Failure!</color>");
                        return KeyInteraction.Reset;
                    }
                }

                Debug.Log("<color=green>Success!</color>");
                return KeyInteraction.Attach;
            }
            else
            {
                Debug.Log("<color=red>Failure!</color>");
                return KeyInteraction.Reset;
            }
        }
    }
}
