/*
 * Subclass of ShipEquipment that adds no members of its own.
 */
using UnityEngine;

public class ShipEquipmentWeapon : ShipEquipment
{
}
