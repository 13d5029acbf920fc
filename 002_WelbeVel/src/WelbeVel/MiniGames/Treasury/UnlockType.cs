/*
 * Treasure unlock means: None (0), Ad, or Gems.
 */
namespace WelbeVel.MiniGames.Treasury
{
	public enum UnlockType
	{
		None,
		Ad,
		Gems
	}
}
