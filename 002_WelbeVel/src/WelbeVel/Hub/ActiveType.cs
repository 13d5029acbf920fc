/*
 * Hub entry states: None (0), Buy, Select, LevelRequired.
 */
namespace WelbeVel.Hub
{
	public enum ActiveType
	{
		None,
		Buy,
		Select,
		LevelRequired
	}
}
