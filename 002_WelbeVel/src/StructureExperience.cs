using System;
using UnityEngine;

/// <summary>
/// Structure information that we use for calculations
/// </summary>
[Serializable]
public class StructureExperience
{
	/// <summary>
	/// Read by GlobalStats.GetStructureExperience after the level is clamped.
	/// </summary>
	public float UpgradeLevel;
}
