/*
 * Displays one merchant offer as a card with a name, icon, amount, price, currency sprite and
 * premium look, and plays DOTween effects on it. The shop fills a card by calling Reset, then
 * SetId, SetPremium, SetName, SetIcon, SetAmount and SetPrice. SetPremium must come before
 * SetAmount because it sets the _showAmount flag that SetAmount reads. Clicking the purchase
 * button raises OnPurchase for the owner. Every tween uses SetUpdate(true), so it runs
 * independently of Time.timeScale.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Tools;
using WelbeVel.UI;

namespace MissionMap.TravelingMerchant
{
    public class TravellingMerchantCardUI : MonoBehaviour
    {
        /// <summary>
        /// Raised by OnPurchaseClick; the shop subscribes a closure that passes this card's slot
        /// index.
        /// </summary>
        public Action OnPurchase;

        [SerializeField]
        protected Text _nameText;
        [SerializeField]
        protected Text _amountText;
        [SerializeField]
        protected Text _priceText;
        [SerializeField]
        protected Image _iconImage;
        [SerializeField]
        protected Image _glowImage;
        [SerializeField]
        protected Image _currencyImage;
        [SerializeField]
        protected UIButton _purchaseButton;

        [Header("Premium")]
        [SerializeField]
        protected Color _premiumColor;
        [SerializeField]
        protected float _premiumScale = 1.1f;
        [SerializeField]
        protected Image _premiumBanner;
        [SerializeField]
        protected GameObject[] _premiumActive;
        [SerializeField]
        protected GameObject[] _normalActive;
       
        protected Tween _glowTween;
        protected bool _showAmount;

        /// <summary>
        /// Lookup table from currency to sprite used by SetPrice; a currency with no entry leaves
        /// the currency image hidden.
        /// </summary>
        [SerializeField]
        protected CurrencyIcon [] CurrencyIcons;

        [Serializable]
        public class CurrencyIcon
        {
            public Currency Currency;
            public Sprite Sprite;
        }

        public int Id { get; protected set; }
        /// <summary>
        /// Used as the start point of the item delivery after a purchase; falls back to the card's
        /// own position when no currency image is assigned.
        /// </summary>
        public Vector3 CurrencyPosition { get { return _currencyImage != null ? _currencyImage.transform.position : transform.position; } }

        protected virtual void OnEnable() { _purchaseButton.onClick.AddListener(OnPurchaseClick); }
        protected virtual void OnDisable() { _purchaseButton.onClick.RemoveListener(OnPurchaseClick); }

        /// <summary>
        /// Hides amount, glow and price until the next Set calls turn them back on; called whenever
        /// a pooled card is reused.
        /// </summary>
        public virtual void Reset()
        {
            _showAmount = false;
            if (_amountText != null) _amountText.gameObject.SetActive(false);
            if (_glowImage != null) _glowImage.gameObject.SetActive(false);
            if (_priceText != null) _priceText.gameObject.SetActive(false);
        }

        public void SetId(int id)
        {
            Id = id;
        }

        public virtual void SetName(string value)
        {
            if (_nameText != null) _nameText.text = value;
        }

        public virtual void SetPrice(string value, Currency currency)
        {
            if (_priceText != null)
            {
                _priceText.gameObject.SetActive(currency != Currency.None);
                _priceText.text = value;
            }
            if(_currencyImage != null)
            {
                // Array.Find returns null when no entry matches, so the image is shown only for a
                // listed currency other than None.
                CurrencyIcon currencyIcon = Array.Find(CurrencyIcons, a => a.Currency == currency);
                _currencyImage.gameObject.SetActive( currency != Currency.None && currencyIcon != null);
                if (currencyIcon != null)
                {
                    _currencyImage.sprite = currencyIcon.Sprite;
                }
            }
        }

        public virtual void SetIcon(Sprite sprite)
        {
            if (_iconImage != null)
            {
                _iconImage.gameObject.SetActive(true);
                _iconImage.sprite = sprite;
            }
        }

        public virtual void SetAmount(int value)
        {
            if (_amountText != null)
            {
                // Example: SetAmount(5) writes "X5", shown only while _showAmount is true; zero or
                // negative values stay hidden.
                _amountText.gameObject.SetActive(value > 0 && _showAmount);
                _amountText.text = "X" + value;
            }
        }

        public virtual void SetPremium(bool active, bool premiumOnly, bool playEffect)
        {
            // active is the shop's premium mode, and premiumOnly marks an item with no normal
            // price. Example: with active false and premiumOnly true, the banner shows, the amount
            // is hidden and, with playEffect, the card scales to _premiumScale (1.1 by default);
            // any other combination scales to 1 and allows the amount.
            if (_premiumBanner != null) _premiumBanner.gameObject.SetActive(active == false && premiumOnly == true);
            if (_priceText != null) _priceText.color = active == true ? _premiumColor : Color.white;
            _showAmount = active || !premiumOnly;
            _premiumActive.SetActive(premiumOnly);
            _normalActive.SetActive(!premiumOnly);
            if (playEffect)
            {
                transform.DOScale(active || !premiumOnly ? 1.0f : _premiumScale, 1.0f).SetEase(Ease.OutBounce).SetUpdate(true);
            }
        }

        public Sequence PlayGlowEffect()
        {
            if (_glowImage == null) return null;
            if (_glowTween != null) _glowTween.Kill();
            _glowImage.gameObject.SetActive(true);
            _glowImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            Sequence sequence = DOTween.Sequence().SetUpdate(true);
            // Alpha starts at 0, rises to 0.7 in 0.1 s, then fades to 0 over 0.75 s, after which
            // the glow object is hidden.
            sequence.Append(_glowImage.DOFade(0.70f, 0.1f));
            sequence.Append(_glowImage.DOFade(0.0f, 0.75f));
            sequence.OnStepComplete(() => { _glowImage.gameObject.SetActive(false); });
            return sequence;
        }

        public Tween PlayScaleDownEffect()
        {
            return transform.DOScale(0.0f, 1.0f).SetUpdate(true).OnComplete(() => { gameObject.SetActive(false); });
        }

        public Tween PlayHighlightEffect()
        {
            // Snaps the card 100 units below its anchor at scale 1, then bounces it up to the
            // anchor while growing to 1.4 over 0.6 s; only the scale tween is returned.
            RectTransform rect = (RectTransform)transform;
            rect.anchoredPosition3D = new Vector3(0, -100, 0);
            rect.localScale = Vector3.one; 
            rect.DOAnchorPos3D(Vector3.zero, 0.6f).SetEase(Ease.OutBounce).SetUpdate(true);
            return transform.DOScale(1.4f, 0.6f).SetEase(Ease.OutBounce).SetUpdate(true);
        }

        public void SetState(CardState state)
        { _purchaseButton.Interactable = (state == CardState.UnLocked); }

        public Sequence PlayRemoveEffect()
        {
            RectTransform rect = (RectTransform)transform;
            // Starts from the glow sequence, or an empty one without a glow image, and appends a
            // 0.6 s InQuint shrink to zero.
            Sequence sequence = PlayGlowEffect() ?? DOTween.Sequence().SetUpdate(true);
            sequence.OnStepComplete(() =>
            {
                rect.DOAnchorPos3D(new Vector3(0, -100, 0), 0.6f).SetUpdate(true);
            });
            sequence.Append(transform.DOScale(0.0f, 0.6f).SetEase(Ease.InQuint));
            sequence.OnStepComplete(()=> { gameObject.SetActive(false); });
            return sequence;
        }

        protected virtual void OnPurchaseClick()
        {
            if (OnPurchase != null) OnPurchase();
        }
    }
}
