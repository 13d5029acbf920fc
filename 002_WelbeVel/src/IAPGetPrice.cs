using UnityEngine;
using WelbeVel.IAP.UI;

/// <summary>
/// Class responsible for calling the method to get the product price and apply to the text
/// </summary>
public class IAPGetPrice : MonoBehaviour
{
    // should contain a reference to the product ID set in the editor
    [IAPProductsNameAttribute]
    public string IAPProduct;					

	public UnityEngine.UI.Text PriceText;

    /// <summary>
    /// The product must exist for this ID, or the GetProductMetadata call fails.
    /// </summary>
    private void Start()
    {
        var product = WelbeVel.Singleton<WelbeVel.IAP.IAPManager>.Instance.GetProduct(IAPProduct);
        product.GetProductMetadata(ProductMetadata);
    }

    private void ProductMetadata(UnityEngine.Purchasing.ProductMetadata productMetadata)
    {
        // Shows the store's localized price string as it is, with its currency symbol and format.
        PriceText.text = productMetadata.localizedPriceString;
    }
}
