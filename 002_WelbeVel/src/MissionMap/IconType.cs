/*
 * Map icon kinds; None is 0, the value of an unset field.
 */
namespace MissionMap
{
	public enum IconType
	{
		None,
		Combat,
		TravellingMerchant
	}
}
