/*
 * Purchase popup for one power-up. Callers set the title, icon, amount and both prices, and the
 * player then pays with either currency or cancels. Awake wires the buy and cancel buttons. When
 * PurchaseItem succeeds, OnPurchasedClick raises OnPurchased at once and closes the menu named
 * MenuName one second later. Cancel closes the menu immediately and then raises OnCancel. The
 * prices are cached by their setters, so they must be set before a buy button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

namespace WelbeVel.PowerUp
{
    public class BuyPowerUpPopupUI : MonoBehaviour
    {
        [SerializeField, MenuName]
        protected string MenuName;
        [SerializeField]
        protected I2.Loc.Localize TitleText;

        [Space]
        [SerializeField]
        protected Text HardCurrencyText;
        [Space]
        [SerializeField]
        protected Text SoftCurrencyText;

        [SerializeField]
        protected UIButton HardCurrencyButton;
        [SerializeField]
        protected UIButton SoftCurrencyButton;
        [SerializeField]
        protected UIButton[] CancelButtons;
        [SerializeField]
        protected Image _iconImage;
        [SerializeField]
        protected Text _amountText;

        /// <summary>
        /// Hard price cached by SetHardCurrencyCost and charged in OnClickHardCurrency.
        /// </summary>
        protected int _hardCurrency;
        /// <summary>
        /// Soft price cached by SetSoftCurrencyCost and charged in OnClickSoftCurrency.
        /// </summary>
        protected int _softCurrency;

        public System.Action OnPurchased;
        public System.Action OnCancel;
        
        protected virtual void Awake()
        {
            if (SoftCurrencyButton != null)
            {
                SoftCurrencyButton.onClick.AddListener(OnClickSoftCurrency);
            }

            if (HardCurrencyButton != null)
            {
                HardCurrencyButton.onClick.AddListener(OnClickHardCurrency);
            }

            // Null entries are skipped, so empty slots in the serialized array are ignored.
            foreach (var button in CancelButtons)
            {
                if (button != null)
                {
                    button.onClick.AddListener(OnCancelClick);
                }
            }
        }

        protected virtual void OnPurchasedClick()
        {
            // The last argument makes the delay ignore Time.timeScale, so the close still happens
            // while time is paused. Listeners of OnPurchased run while the popup is still open.
            DG.Tweening.DOVirtual.DelayedCall(1f, () => MenuManager.Instance.CloseMenu(MenuName), true);

            OnPurchased?.Invoke();
        }

        protected virtual void OnCancelClick()
        {
            MenuManager.Instance.CloseMenu(MenuName);
            
            OnCancel?.Invoke();
        }

        /// <summary>
        /// Only current is displayed. max is accepted so overrides can use it.
        /// </summary>
        public virtual void SetAmount(int current, int max)
        {
            if (_amountText != null)
            {
                _amountText.text = current.ToString();
            }
        }

        public virtual void SetIcon(Sprite icon)
        {
            if (_iconImage != null)
            {
                _iconImage.sprite = icon;
            }
        }

        public void SetHardCurrencyCost(int value)
        {
            _hardCurrency = value;
            if (HardCurrencyText != null)
            {
                HardCurrencyText.text = value.ToString();
            }
        }

        public void SetTitle(string localizeId)
        {
            if (TitleText != null)
            {
                TitleText.SetTerm(localizeId);
            }
        }

        public void SetSoftCurrencyCost(int value)
        {
            _softCurrency = value;
            if (SoftCurrencyText != null)
            {
                SoftCurrencyText.text = value.ToString();
            }
        }

        /// <summary>
        /// Lets the owner turn off both buy buttons, for example when nothing more can be bought.
        /// </summary>
        public void SetBuyButtonsInteractable(bool value)
        {
            if (SoftCurrencyButton != null)
            {
                SoftCurrencyButton.Interactable = value;
            }

            if (HardCurrencyButton != null)
            {
                HardCurrencyButton.Interactable = value;
            }
        }

        protected virtual void OnClickSoftCurrency()
        {
            // The soft price goes through the account's HardCurrencyProperty, along with the
            // button's world position and the "EquipPowerUp" tag. A false result leaves the popup
            // open and raises nothing.
            if (Singleton<Account>.Instance.HardCurrencyProperty.PurchaseItem(_softCurrency, SoftCurrencyButton.transform.position, "EquipPowerUp", false))
            {
                OnPurchasedClick();
            }
        }

        protected virtual void OnClickHardCurrency()
        {
            // The hard price goes through IapCurrencyProperty. Only a true result continues to
            // OnPurchasedClick.
            if (Singleton<Account>.Instance.IapCurrencyProperty.PurchaseItem(_hardCurrency, HardCurrencyButton.transform.position, "EquipPowerUp", false))
            {
                OnPurchasedClick();
            }
        }
    }
}
