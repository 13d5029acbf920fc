/*
 * Treasure states None (0), CanOpen, CanUnlock, UnlockInProgress and Unlocking.
 */
namespace WelbeVel.MiniGames.Treasury
{
	public enum TreasureState
	{
		None,
		CanOpen,
		CanUnlock,
		UnlockInProgress,
		Unlocking
	}
}
