/*
 * Offer validity: NotReady (0, the default), Ready, or Expired.
 */
namespace WelbeVel.IAP.SpecialOffers
{
    public enum ValidType
    {
        NotReady,
        Ready,
        Expired
    }
}
