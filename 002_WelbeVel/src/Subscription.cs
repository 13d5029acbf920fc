/*
 * Shows whether an IAP subscription product has a receipt, refreshing the label on enable,
 * disable, application focus and each purchase of that product.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.IAP.UI;
using WelbeVel.IAP.Products;

public class Subscription : MonoBehaviour
{
    [IAPProductsName]
	public string IAP;

    public Text SubscriptionText;

    protected IAPProduct _product;
    /// <summary>
    /// Cached lookup that refetches from IAPManager whenever IAP no longer matches the cached
    /// product's GlobalPlatformId, so changing IAP at runtime takes effect.
    /// </summary>
    protected IAPProduct Product
    {
        get
        {
            if (_product == null || _product.GlobalPlatformId != IAP)
            {
                _product = IAPManager.Instance.GetProduct(IAP);
            }

            return _product;
        }
    }

    protected virtual void OnEnable()
    {
        CheckSubscription();
        Product.OnPurchase += CheckSubscription;
    }

    protected virtual void OnDisable()
    {
        CheckSubscription();
        Product.OnPurchase -= CheckSubscription;
    }

    protected virtual void OnApplicationFocus()
    {
        CheckSubscription();
    }

    protected virtual void CheckSubscription()
    {
        // A missing store product counts as inactive.
        if (Product.product != null && Product.product.hasReceipt)
        {
            SubscriptionText.text = "Subscription is " + "<color=green>" + "Active" + "</color>";
        } else {
            SubscriptionText.text = "Subscription is " + "<color=red>" + "Inactive" + "</color>";            
        }
    }
}
