/*
 * Serializable factions with fixed numbers; an unset field reads as None (zero).
 */
namespace WelbeVel.Pirates.Enums
{
    [System.Serializable]
    public enum Factions
	{
		None		= 0,
		Pirate		= 1,
		Spanish		= 2,
		Portuguese	= 3,
		Dutch		= 4,
		British		= 5,
		French		= 6
	}
}
