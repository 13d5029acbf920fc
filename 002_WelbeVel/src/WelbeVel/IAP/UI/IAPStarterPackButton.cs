/*
 * Shows the contents of a starter pack offer: currencies, ammo, treasure chests and ships.
 * SetProduct binds a StarterPackProduct. SetButtonInfo runs the base first, then fills each UI
 * group from the product and hides the entries the pack does not contain. Chest icons and names
 * come from Database's treasury items, and ship pictures and titles come from IAPManager's
 * products, each looked up by the names the pack stores. The nested AmmoUIItem and TreasureUIInfo
 * classes are the serialized UI slots that SetButtonInfo fills.
 */
using System;
using BattleShip.IAP;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.IAP.Products;
using WelbeVel.MiniGames.Treasury;

namespace WelbeVel.IAP.UI
{
    [IAPProductMenu(typeof(StarterPackProduct))]
    public class IAPStarterPackButton : IAPButtonDefault
    {
        [Header("StarterPack")]
        public GameObject IAPCurrencyObject;
        public Text IAPCurrencyText;
        public GameObject HardCurrencyObject;
        public Text HardCurrencyText;

        [Space]
        public AmmoUIItem[] AmmoUIItems;

        /// <summary>
        /// These slots are filled by index from product.Treasures. ShipUI uses the same slot type
        /// for product.Ships and leaves AmountText unused.
        /// </summary>
        public TreasureUIInfo[] TreasuresUI;
        public TreasureUIInfo[] ShipUI;

        public GameObject BestOffer;
        public Image SelectedIcon;

        public GameObject DiscountGameObject;
        public Text DiscountText;

        public Transform AddFxPosition;
        public Transform SubtractFxPosition;

        protected StarterPackProduct product;

        public override void SetProduct(IAPProduct product)
        {
            this.product = (StarterPackProduct)product;
            base.SetProduct(product);
        }

        public override void SetProduct(string id)
        {
            IAPProduct = IAPManager.Instance.GetProduct(id);
            product = (StarterPackProduct)IAPProduct;

            base.SetProduct(id);
        }

        protected override void SetButtonInfo()
        {
            // The base runs first, so the fields below overwrite anything it set.
            base.SetButtonInfo();

            if (product == null)
            { return; }

            foreach (AmmoUIItem item in AmmoUIItems)
            {
                // Array.Find returns null when the pack has no ammo of this type; the text then
                // keeps its old value and the object is hidden. An Amount of 0 also hides the
                // object.
                var ammoProduct = Array.Find(product.Ammo, a=> a.Type == item.Type);

                if (item.AmountText != null && ammoProduct != null)
                { item.AmountText.text = ammoProduct.Amount.ToString(); }

                if (item.Object != null)
                { item.Object.SetActive(ammoProduct != null && ammoProduct.Amount > 0); }
            }



            if (HardCurrencyText != null)
            {
                string scoreText = product.HardCurrency.ToString();
                // Uses the same space grouping as elsewhere. 25000 has length 5, giving floor(4/3)
                // = 1 separator, inserted at 5 - 3 = 2 to give "25 000". Values of three digits or
                // fewer get no separator.
                int amountOfSeparators = Mathf.FloorToInt((float)(scoreText.Length - 1) / 3);

                int textLength = scoreText.Length;
                int removedSeparators = 0;

                for (int i = 0; i < amountOfSeparators; i++)
                {
                    scoreText = scoreText.Insert(textLength - (3 * removedSeparators + 3), " ");
                    removedSeparators++;
                }

                HardCurrencyText.text = scoreText;
            }

            // Each currency block is shown only for a positive amount.
            if(HardCurrencyObject != null)
            { HardCurrencyObject.SetActive(product.HardCurrency > 0); }



            if (IAPCurrencyText != null)
            { IAPCurrencyText.text = product.IAPCurrency.ToString(); }

            if (IAPCurrencyObject != null)
            { IAPCurrencyObject.SetActive(product.IAPCurrency > 0); }

            if (TitleText != null && !String.IsNullOrEmpty(product.LocalizedTitle))
            {
                TitleText.text = ScriptLocalization.Get(product.LocalizedTitle);
            }

            if (SelectedIcon != null)
            {
                SelectedIcon.sprite = product.SelectedSprite;
            }

            if (Image != null)
            {
                Image.sprite = product.Sprite;
            }

            if (DiscountGameObject != null)
            { DiscountGameObject.SetActive(!String.IsNullOrEmpty(product.DiscountUIText)); }

            if (DiscountText != null)
            { DiscountText.text = product.DiscountUIText; }

            // The best-offer marker follows the product's BestOffer flag.
            if(BestOffer != null)
            { BestOffer.SetActive(product.BestOffer); }


            for (int i = 0; i < TreasuresUI.Length; i++)
            {
                TreasureUIInfo info = TreasuresUI[i];

                // Slot i shows product.Treasures[i], and slots past the end of the pack's
                // treasures are hidden. A slot without a TreasureObject is skipped entirely. For
                // example, with 2 treasures and 3 slots, slots 0 and 1 are shown and slot 2 is
                // hidden.
                if (i < product.Treasures.Length && info.TreasureObject != null)
                {
                    TreasureInfo treasure = product.Treasures[i];
                    // When this lookup gives null, the icon and name keep their old content, but
                    // the amount is set and the slot is still shown.
                    TreasureChest chest = Database.Instance.GlobalTreasuryItems.GetTreasureChest(treasure.Name);

                    if (info.AmountText != null)
                    { info.AmountText.text = treasure.Amount.ToString(); }

                    if (info.TreasureImage != null && chest != null)
                    { info.TreasureImage.sprite = chest.Icon; }

                    if(info.NameText != null && chest != null)
                    { info.NameText.text = chest.ItemName; }

                    info.TreasureObject.SetActive(true);
                }
                else if (info.TreasureObject != null)
                {
                    info.TreasureObject.SetActive(false);
                }
            }

            for (int i = 0; i < ShipUI.Length; i++)
            {
                TreasureUIInfo info = ShipUI[i];

                if (i < product.Ships.Length && info.TreasureObject != null)
                {
                    string ship = product.Ships[i];

                    // Each ship entry is resolved as a product ID through IAPManager. Only a
                    // DefaultProduct result is displayed; any other result hides the slot.
                    IAPProduct iapProduct = IAPManager.Instance.GetProduct(ship);

                    var shipProduct = iapProduct as DefaultProduct;
                    if (shipProduct != null)
                    {
                        if(info.TreasureImage != null)
                        { info.TreasureImage.sprite = shipProduct.Sprite; }

                        if(info.NameText != null)
                        { info.NameText.text = shipProduct.Titel; }

                        if(info.TreasureObject != null)
                        { info.TreasureObject.SetActive(true); }
                    }
                    else if(info.TreasureObject != null)
                    {
                        info.TreasureObject.SetActive(false); 
                    }
                }
                else if (info.TreasureObject != null)
                {
                    info.TreasureObject.SetActive(false);
                }
            }
        }

        [Serializable]
        public class AmmoUIItem
        {
            public ProjectileType Type;
            public Text AmountText;
            public GameObject Object;
        }

        [Serializable]
        public class TreasureUIInfo
        {
            public GameObject TreasureObject;
            public Image TreasureImage;
            public Text NameText;
            public Text AmountText;
        }
    }
}
