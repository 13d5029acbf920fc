using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.UI;
using UnityEngine;
using UnityEngine.Events;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;
using WelbeVel.Serialize;
using UnityEngine.Purchasing;

/// <summary>
/// Class responsible for disabling the gameObject if the Product is already purchased
/// </summary>
public class IAPDisableOnPurchased : MonoBehaviour
{
    /// <summary>
    /// Hides or disables this element once either product, or anything in their groups, has been
    /// bought.
    /// </summary>
    private GameObject _gameObject;

    // should contain a reference to the product ID set in the editor
    [IAPProductsNameAttribute]
    public string ProductId;

    // should contain a reference to the same group product ID set in the editor
    [IAPProductsNameAttribute]
    public string OtherProductId;

    private IAPProduct product;
    private IAPProduct otherProduct;

    private bool hasProduct;
    private bool hasOtherProduct;



    private void Awake()
    {
        product = Singleton<IAPManager>.Instance.GetProduct(ProductId);
        otherProduct = Singleton<IAPManager>.Instance.GetProduct(OtherProductId);
        _gameObject = gameObject;
        hasProduct = product != null;
        hasOtherProduct = otherProduct != null;

        // if the product is not already purchased, then attach the Event listener from the IAP manger
        if (hasProduct && !product.IsPurchased && hasOtherProduct && !otherProduct.IsPurchased)
        {
            Singleton<IAPManager>.Instance.OnPurchase.AddListener(OnPurchased);
        }
        else
        {
            SetInactive();
        }
    }

    private void OnDestroy()
    {
        // Repeats the Awake test, so the listener is removed only if it is still attached; a
        // purchase since then has already removed it.
        if (hasProduct && !product.IsPurchased && hasOtherProduct && !otherProduct.IsPurchased)
        {
            Singleton<IAPManager>.Instance.OnPurchase.RemoveListener(OnPurchased);
        }
    }

    /// <summary>
    /// Event to disable the gameObject after purchase
    /// </summary>
    private void OnPurchased(IAPProduct _product)
    {
        // Matches on ProductGroup, so buying any product in either group disables the element.
        if (hasProduct && product.ProductGroup == _product.ProductGroup ||
            hasOtherProduct && otherProduct.ProductGroup == _product.ProductGroup)
        {
            SetInactive();
            Singleton<IAPManager>.Instance.OnPurchase.RemoveListener(OnPurchased);
        }
    }

    public enum DisableState { Inactive, UIButtonDisabled }
    public DisableState DisabledState;

    private void SetInactive()
    {
        switch (DisabledState)
        {
            case DisableState.Inactive:
                _gameObject.SetActive(false);
                break;
            case DisableState.UIButtonDisabled:
                // Needs a UIButton on the same object; without one, nothing changes.
                var button = GetComponent<UIButton>();
                if (button != null)
                {
                    button.Interactable = false;
                }
                break;
            default:
                break;
        }
    }
}
