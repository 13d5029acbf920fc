/*
 * DataContract-serializable data for an upgrade slot's level, type and power-up amounts, plus a
 * callback that UpdateSlot fires.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[Serializable]
[DataContract]
public class PowerUpSlot
{
	[DataMember]
	public int Amount;
}

[Serializable]
[DataContract]
public class UpgradeSlotInfo
{
	[DataMember]
	public int Level;
	[DataMember]
	public UpgradeSlotType SlotType;
	[DataMember]
	public List<PowerUpSlot> PowerUpSlot = new List<PowerUpSlot>();
	/// <summary>
	/// Kept out of serialization; it is also no DataMember.
	/// </summary>
	[NonSerialized, XmlIgnore]
	public Action OnUpdate;

	/// <summary>
	/// Level scaled by 4: level 2 gives 0.5, and levels above 4 exceed 1.
	/// </summary>
	public float Level01 => Level / 4f;

	public void UpdateSlot()
	{
		OnUpdate?.Invoke();
	}
}
