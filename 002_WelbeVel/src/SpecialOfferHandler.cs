/*
 * On each enable, it activates every RemoteConfigOffers object if the special offer for
 * RemoteConfigID is active and its product exists and is unpurchased. Otherwise it activates each
 * non-null DailyOffers object.
 */
using UnityEngine;
using WelbeVel.IAP;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;
using WelbeVel.IAP.UI;

public class SpecialOfferHandler : MonoBehaviour
{
    public GameObject[] DailyOffers;
    public GameObject[] RemoteConfigOffers;

    [IAPSpecialOfferMenu]
    public string RemoteConfigID;

    private void OnEnable()
    {
        SpecialOfferBase specialOffer = IAPManager.Instance.GetSpecialOffer(RemoteConfigID);
        if (specialOffer.IsSpecialOffer)
        {
            IAPProduct productInfo = specialOffer.GetProduct();
            // A missing or already purchased product falls through to the daily offers.
            if (productInfo != null && !productInfo.IsPurchased)
            {
                int i = RemoteConfigOffers.Length;
                for (int j = 0; j < i; j++)
                {
                    RemoteConfigOffers[j].SetActive(true);
                }
                return;
            }
        }

        int i2 = DailyOffers.Length;
        for (int j = 0; j < i2; j++)
        {
            if (DailyOffers[j] != null)
            {
                DailyOffers[j].SetActive(true);
            }
        }
    }
}
