/*
 * Time units in increasing size, Seconds (0) through Days.
 */
namespace WelbeVel.Hub
{
	public enum TimeType
	{
		Seconds,
		Minutes,
		Hours,
		Days
	}
}
