/*
 * Serializable slot kinds with fixed numbers; None at zero marks unassigned slots.
 */
using System;

namespace WelbeVel.Prototyping
{
	[Serializable]
	public enum EquipmentSlot
	{
		None	= 0,
		Cannon	= 1,
		Hull	= 2,
		Sail	= 3
	}
}
