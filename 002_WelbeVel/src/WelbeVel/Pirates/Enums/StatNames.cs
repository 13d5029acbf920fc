/*
 * Stat identifiers start at one, so default zero matches no named stat.
 */
namespace WelbeVel.Pirates.Enums
{
	[System.Serializable]
	public enum StatNames
	{
		Damage = 1,
		Health = 2,
		Sails = 3,
		Speed = 4,
		Reload = 5
	}
}
