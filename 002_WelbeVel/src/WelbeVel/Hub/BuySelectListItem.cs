/*
 * Awake makes each of the three buttons pass this row to its matching callback, so one page can
 * serve many rows and still tell which was clicked. SetButtonState activates only the button
 * matching the state and hides the rest; a state other than Buy, Select or LevelRequired hides all
 * three. The Select property marks the row in use, and SetPrice and SetLevel fill in its text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;
using WelbeVel.Utility;

namespace WelbeVel.Hub
{
    /// <summary>
    /// One row of a BuySelectListPage. SetButtonState shows the buy, select or level-required
    /// button; clicking one reports to the page through the matching callback.
    /// </summary>
    public class BuySelectListItem : MonoBehaviour
    {
        [Header("Buttons")]
        public UIButton BuyButton;
        public UIButton SelectButton;
        public UIButton LevelRequiredButton;

        [Header("Info")]
        public Text PriceText;
        public Text LevelText;
        public GameObject SelectedMarker;

        public int price;

        public Action<BuySelectListItem> OnBuyClicked;
        public Action<BuySelectListItem> OnSelectClicked;
        public Action<BuySelectListItem> OnLevelRequiredClicked;

        /// <summary>
        /// Backing field for Select; assigning it directly skips the marker and button updates.
        /// </summary>
        protected bool _select;

        /// <summary>
        /// Whether this row is the one in use.
        /// </summary>
        public bool Select
        {
            get
            {
                return _select;
            }
            set
            {
                _select = value;
                if (SelectedMarker != null)
                    SelectedMarker.SetActive(value);
                // While the row is selected its select button is not interactable, so the row
                // already in use cannot be chosen again.
                if (SelectButton != null)
                    SelectButton.Interactable = !value;
            }
        }

        protected virtual void Awake()
        {
            // Each listener reads its callback at click time, so callbacks assigned after Awake
            // still receive clicks; a missing callback makes the click do nothing.
            if (BuyButton != null)
                BuyButton.onClick.AddListener(() => { if (OnBuyClicked != null) OnBuyClicked(this); });
            if (SelectButton != null)
                SelectButton.onClick.AddListener(() => { if (OnSelectClicked != null) OnSelectClicked(this); });
            if (LevelRequiredButton != null)
                LevelRequiredButton.onClick.AddListener(() => { if (OnLevelRequiredClicked != null) OnLevelRequiredClicked(this); });
        }

        public virtual void SetButtonState(ActiveType state)
        {
            if (BuyButton != null)
                BuyButton.gameObject.SetActive(state == ActiveType.Buy);
            if (SelectButton != null)
                SelectButton.gameObject.SetActive(state == ActiveType.Select);
            if (LevelRequiredButton != null)
                LevelRequiredButton.gameObject.SetActive(state == ActiveType.LevelRequired);
        }

        public virtual void SetPrice(int value)
        {
            // The raw value is kept in price even when PriceText is missing; only the shown text
            // is formatted as money.
            price = value;
            if (PriceText != null)
                PriceText.text = UtilityFunctions.ConvertToMoney(value);
        }

        /// <summary>
        /// The level is only shown, not stored on the row.
        /// </summary>
        public virtual void SetLevel(int value)
        {
            if (LevelText != null)
                LevelText.text = value.ToString();
        }
    }
}
