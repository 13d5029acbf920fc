/*
 * A special offer exposes its Discount as a read-only float.
 */
namespace WelbeVel.IAP.SpecialOffers
{
	public interface ISpecialOffer
	{
		float Discount { get; }
	}
}
