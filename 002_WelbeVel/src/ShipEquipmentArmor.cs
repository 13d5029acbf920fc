/*
 * Subclass of ShipEquipment with no members of its own, marked ExecuteInEditMode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShipEquipmentArmor : ShipEquipment
{
}
