/*
 * Building kinds: Hub (0, the default) or Settlement.
 */
namespace WelbeVel.Hub
{
	public enum BuildingType
	{
		Hub,
		Settlement
	}
}
