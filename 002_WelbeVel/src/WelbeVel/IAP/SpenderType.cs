/*
 * Spender tiers Low (0), Mid and High, in rising order.
 */
namespace WelbeVel.IAP
{
	public enum SpenderType
	{
		Low,
		Mid,
		High
	}
}
