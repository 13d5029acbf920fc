using UnityEngine;
using WelbeVel.UI;
using WelbeVel.Serialize;
using UnityEngine.Purchasing;

namespace WelbeVel.IAP.UI
{
    /// <summary>
    /// Class responsible for enabling/disabling objects if the Product is already purchased
    /// </summary>
    public class IAPButtonShowOnPurchased : MonoBehaviour
    {
        // should contain a reference to the product ID set in the editor
        [IAPProductsNameAttribute]
        public string ProductID;

        /// <summary>
        /// Looked up once in Awake; a ProductID with no product leaves the objects as they are.
        /// </summary>
        private Products.IAPProduct _product;

        public GameObject[] Objects;
        int objectCount;

        /// <summary>
        /// Objects must be assigned in the editor, since its length is read here.
        /// </summary>
        protected void Awake()
        {
            _product = Singleton<IAPManager>.Instance.GetProduct(ProductID);

            objectCount = Objects.Length;
        }

        private void OnEnable()
        {
            if (_product != null)
            {
                SetButtonState(_product.IsPurchased);
            }
        }

        /// <summary>
        /// Event to enable/disable the objects
        /// </summary>
        public void SetButtonState(bool value)
        {
            // Uses the count taken in Awake, so changing the array later is not reflected.
            for(int i = 0; i < objectCount; i++)
            {
                Objects[i].SetActive(value);
            }
        }
    }

}
