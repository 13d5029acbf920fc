using UnityEngine;
using UnityEngine.EventSystems;
using WelbeVel.IAP.Products;

namespace WelbeVel.IAP.UI
{
    /// <summary>
    /// Base of the shop buttons: holds the product it shows (by ProductId, looked up through
    /// IAPManager), buys it through IAPManager when clicked, and reacts when IAPManager reports that
    /// product purchased.
    /// </summary>
    public abstract partial class IAPButton : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// What the button does once its product can no longer be bought.
        /// </summary>
        public enum ButtonState
        {
            None,
            DisableObject,
            DisableInteractable
        }

        [Header("Product")]
        [IAPProductsName]
        public string ProductId = string.Empty;
        public ButtonState ProductPurchaseState = ButtonState.None;

        public IAPProduct IAPProduct { get; set; }

        /// <summary>
        /// Binds the product named in the inspector.
        /// </summary>
        protected virtual void Awake()
        {
            if (!string.IsNullOrEmpty(ProductId))
            {
                SetProduct(ProductId);
            }
        }

        // Lifecycle hooks for the buttons built on this one; the product is bound in Awake.
        protected virtual void Start()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        /// <summary>
        /// Drops the purchase listener. Looks the manager up without creating one, since it may
        /// already be gone when the scene is torn down.
        /// </summary>
        public virtual void OnDestroy()
        {
            IAPManager manager = FindObjectOfType<IAPManager>();
            if (manager != null)
            {
                manager.OnPurchase.RemoveListener(OnProductPurchase);
            }
        }

        public virtual void SetProduct(string id)
        {
            ProductId = id;

            if (string.IsNullOrEmpty(id))
                return;

            IAPProduct = Singleton<IAPManager>.Instance.GetProduct(id);
        }

        public virtual void SetProduct(IAPProduct product)
        {
            IAPProduct = product;
            ProductId = product != null ? product.ID : string.Empty;
        }

        /// <summary>
        /// Asks IAPManager to buy the product; the outcome comes back through OnProductPurchase.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IAPProduct != null)
            {
                Singleton<IAPManager>.Instance.BuyProduct(IAPProduct);
            }
            else if (!string.IsNullOrEmpty(ProductId))
            {
                Singleton<IAPManager>.Instance.BuyProduct(ProductId);
            }
        }

        /// <summary>
        /// IAPManager's purchase listener: only a purchase of this button's product concerns it.
        /// </summary>
        protected virtual void OnProductPurchase(IAPProduct product)
        {
            if (product == null || IAPProduct == null)
                return;

            if (product == IAPProduct || product.ID == IAPProduct.ID)
            {
                ProductPurchase();
            }
        }

        /// <summary>
        /// Updates the button after its product was purchased.
        /// </summary>
        public abstract void ProductPurchase();

        /// <summary>
        /// true while the product can still be bought.
        /// </summary>
        public abstract void SetButtonState(bool value);
    }
}
