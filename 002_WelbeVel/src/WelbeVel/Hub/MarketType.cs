/*
 * Market kinds: DefaultMarket (0) or LimitedStackSize.
 */
namespace WelbeVel.Hub
{
	public enum MarketType
	{
		DefaultMarket,
		LimitedStackSize
	}
}
