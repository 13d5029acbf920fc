/*
 * Product order: InOrder (0, the default) or Random.
 */
using System;

namespace WelbeVel.IAP.SpecialOffers
{
    public enum ProductOrder
    {
        InOrder,
        Random
    }
}
