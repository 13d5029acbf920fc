/*
 * Stack actions; Pop is 0 and so the default, and Push is 1.
 */
namespace WelbeVel.Audio
{
	public enum StackOperation
	{
		Pop,
		Push
	}
}
