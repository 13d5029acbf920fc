/*
 * Adds paging to the shop list: only the first ProductsPerPage buttons are created, and turning a
 * page reassigns products to those same buttons instead of spawning new ones. The buttons are
 * joined into a UIToggleGroup, and selecting one shows that product in Preview, subscribes to its
 * OnPurchase and toggles BuyButton. Page state is held in zero-based currentPage and maxPages. The
 * page index combined with a button slot gives the position in the full sorted products list.
 * Start must run first, because base.Start calls CreateButtons, which stores the list and builds
 * the toggle group that the page handlers use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using WelbeVel.IAP.Products;
using WelbeVel.UI;

namespace WelbeVel.IAP.UI {

    public class IAPPagedPrefabs : IAPLoadUIPrefabs {
        public Text PageNumText;
        public int ProductsPerPage;
        public UIButton NextButton, PrevButton;

        /// <summary>
        /// maxPages is the index of the last page, not the page count.
        /// </summary>
        private int maxPages, currentPage;

        UIToggleGroup toggleGroup;
        public IAPButtonDefault Preview;
        public GameObject BuyButton;
        List<DefaultProduct> products;

        protected override void Start() {
            base.Start();

            if (NextButton != null) {
                NextButton.onClick.AddListener(NextPage);
            }
            if (PrevButton != null) {
                PrevButton.onClick.AddListener(PrevPage);
            }
        }

        protected virtual void OnDestroy() {
            // Detaches from the previewed product's event so it no longer calls into this
            // destroyed component.
            if (Preview != null && Preview.IAPProduct != null) {
                Preview.IAPProduct.OnPurchase -= OnProductPurchase;
            }
        }

        protected override void CreateButtons(List<DefaultProduct> products) {
            // Keeps the full sorted list, because the buttons only show one page-sized window of
            // it.
            this.products = products;
            try {
            for (int i = 0; i < ProductsPerPage; i++) {
                if (i == products.Count) {
                    //if we are over the limit exit
                    break;
                }
                if (!System.Object.Equals(products[i], null)) {
                    //Create  a button only for existing types
                    CreateIAPButton(products[i]);
                }
            }
            } catch (Exception ex) {
                // A failure while creating buttons is only logged, and the toggle group is still
                // set up with whatever buttons exist.
                Debug.Log("CreateButtons: " + ex);
            }
            //Adding toggle group to the buttons
            toggleGroup = GetComponent<UIToggleGroup>();
            if (toggleGroup == null) {
                toggleGroup = gameObject.AddComponent<UIToggleGroup>();
            }
            // One toggle slot per created button, capped at ProductsPerPage; a null button leaves
            // its slot null.
            int count = Mathf.Min(currentProducts.Count, ProductsPerPage);
            toggleGroup.UIButtons = new UIButton[count];
            for (int j = 0; j < count; j++) {
                if (currentProducts[j] != null) {
                    toggleGroup.UIButtons[j] = currentProducts[j].GetComponent<UIButton>();
                }
            }
            toggleGroup.OnSelected += OnSelected;
            toggleGroup.RegisterButtons();
            // Fills Preview with the first product before any button is marked selected.
            OnSelected(0);

            if (toggleGroup.UIButtons.Length > 0 && toggleGroup.UIButtons[0] != null) {
                toggleGroup.UIButtons[0].Selected = true;
            }

            //Reset count
            maxPages = Mathf.FloorToInt((products.Count - 1f) / ProductsPerPage);
            // maxPages above is the last page index: 7 products at 3 per page give floor(6/3) = 2,
            // shown as 1/3, while 6 products give floor(5/3) = 1, shown as 1/2.
            currentPage = 0;
            if (PageNumText != null) {
                PageNumText.text = (currentPage + 1) + "/" + (maxPages + 1);
            }
        }

        /// <summary>
        /// Makes Next Page's items be ajusted.
        /// </summary>
        protected void NextPage() {
            currentPage++;
            //if its the last page return to zero
            if (currentPage > maxPages) {
                currentPage = 0;
            }
            //Loads the Items
            SetProducts();
        }

        /// <summary>
        /// Makes Previous Page's items be ajusted.
        /// </summary>
        protected void PrevPage() {
            currentPage--;
            //if its before the first page go to the last one
            if (currentPage < 0) {
                currentPage = maxPages;
            }
            //Loads the Items
            SetProducts();
        }


        /// <summary>
        /// Reuses the created buttons as slots for the current page: slot i shows
        /// products[currentPage * ProductsPerPage + i], and slots past the end are hidden. For
        /// example, 7 products at 3 per page on page index 2 show only slot 0 (index 6). The loop
        /// stops at the first null button.
        /// </summary>
        protected void SetProducts() {
            //Set current page Products from the current index.
            for (int i = 0; i < ProductsPerPage && i < currentProducts.Count; i++) {
                IAPButtonDefault product = currentProducts[i];
                if (product == null) {
                    return;
                }
                int currentIndex = currentPage * ProductsPerPage + i;
                if (currentIndex < products.Count) {
                    product.SetProduct(products[currentIndex]);
                    product.gameObject.SetActive(true);
                } else {
                    product.gameObject.SetActive(false);
                }
            }

            // The selected slot is kept across pages when it still has a product there; otherwise
            // the selection resets to slot 0.
            int ind = toggleGroup.SelectedIndex;
            if (currentPage * ProductsPerPage + ind < products.Count) {
                OnSelected(ind);
            } else {
                toggleGroup.SelectedIndex = 0;
                OnSelected(0);
            }

            //Set Page Num to UI
            if (PageNumText != null) {
                PageNumText.text = (currentPage + 1) + "/" + (maxPages + 1);
            }
        }

        protected void OnSelected(int value) {
            // Removes the handler from the product Preview currently holds before switching, so
            // repeated selections do not stack subscriptions.
            if (Preview.IAPProduct != null) {
                Preview.IAPProduct.OnPurchase -= OnProductPurchase;
            }
            // Maps the toggle slot to a position in the full list using the current page.
            int index = currentPage * ProductsPerPage + value;
            if (products != null && products.Count > 0 && index < products.Count) {
                DefaultProduct product = products[index];
                Preview.SetProduct(product);
                product.OnPurchase += OnProductPurchase;

                // Buy stays visible for consumables, which can be bought again, and for other
                // products not yet purchased.
                BuyButton.gameObject.SetActive(product.productType == ProductType.Consumable ||
                                               !product.IsPurchased);
            } else {
                Debug.LogError("Index is not valid!");
            }
        }

        /// <summary>
        /// Captures the preview product first, then refreshes the preview and Buy visibility, and
        /// finally calls ProductPurchase on the list button with the matching ProductId.
        /// </summary>
        protected virtual void OnProductPurchase() {
            var product = Preview.IAPProduct;
            OnSelected(toggleGroup.SelectedIndex);
            var iapProduct = currentProducts.Find(x => x.ProductId == product.ID);
            if (iapProduct != null) {
                iapProduct.ProductPurchase();
            }
        }

    }
}
