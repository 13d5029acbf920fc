/*
 * Exposes an int Rarity, an int Weight, and whether the item is random.
 */
namespace WelbeVel.MiniGames
{
	public interface IRarity
	{
		int Rarity { get; }

		int Weight { get; }

		bool IsRandomItem { get; }
	}
}
