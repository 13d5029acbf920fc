using System.Collections.Generic;
using BattleShip.IAP;
using WelbeVel.IAP;

namespace WelbeVel.Tools
{
    /// <summary>
    /// Buys the gems a player lacks straight from the store instead of opening the gem shop.
    /// </summary>
    public static class IAPGemsShortageHelper
    {
        /// <summary>
        /// shortage is the balance minus the price (negative, e.g. 50 - 80 = -30). Asks IAPManager to
        /// buy the smallest gem pack that covers it; the gems arrive only once the store reports the
        /// purchase paid. Returns false when no pack covers the shortage.
        /// </summary>
        public static bool BuyGemsShortage(int shortage)
        {
            int needed = -shortage;
            if (needed <= 0)
                return false;

            List<IAPCurrencyProduct> packs = Singleton<IAPManager>.Instance.GetIAPProducts<IAPCurrencyProduct>();
            if (packs == null)
                return false;

            IAPCurrencyProduct best = null;
            foreach (IAPCurrencyProduct pack in packs)
            {
                if (pack == null || pack.Amount < needed)
                    continue;

                if (best == null || pack.Amount < best.Amount)
                    best = pack;
            }

            if (best == null)
                return false;

            Singleton<IAPManager>.Instance.BuyProduct(best);
            return true;
        }
    }
}
