/*
 * Runs the modal that opens when a shop card is clicked: a centred copy of that card over a
 * background, plus either a subscription dialogue or a buy dialogue. The Show methods store the
 * caller's callback in OnCancel or OnBuy. The next cancel or buy click runs that callback once and
 * clears both. After a buy click the card copy stays visible until the caller plays
 * PlayBuyItemEffect or calls HideCard.
 */
using DG.Tweening;
using MissionMap.TravelingMerchant;
using System;
using UnityEngine;
using WelbeVel.Analytics;
using WelbeVel.Tools;
using WelbeVel.UI;

namespace MissionMap.TravelingMerchant
{
    public class TravellingMerchantDialogues : MonoBehaviour
    {
        [Header("Dialogues")]
        public DisplayDialogueText WelcomeDialogue;
        public DisplayDialogueText SubscriptionDialogue;
        public DisplayDialogueText BuyDialogue;
        public Transform DialogueCardParent;
        public UIButton[] CancelButtons;
        public UIButton[] BuyButtons;

        public GameObject BackGround;

        protected Action OnCancel;
        protected Action OnBuy;

        protected TravellingMerchantCardUI _currentCard;
        public TravellingMerchantCardUI CurrentCard { get { return _currentCard; } }

        protected void Awake()
        {
            OnBuy = null;
        }

        protected virtual void OnEnable()
        {
            foreach (UIButton item in CancelButtons)
            {
                if (item != null) item.onClick.AddListener(OnClickCancel);
            }

            foreach (UIButton item in BuyButtons)
            {
                if (item != null) item.onClick.AddListener(OnClickBuy);
            }
        }

        protected virtual void OnDisable()
        {
            foreach (UIButton item in CancelButtons)
            {
                if (item != null) item.onClick.RemoveListener(OnClickCancel);
            }

            foreach (UIButton item in BuyButtons)
            {
                if (item != null) item.onClick.RemoveListener(OnClickBuy);
            }
        }

        protected void DisableDialogues()
        {
            WelcomeDialogue.gameObject.SetActive(false);
            SubscriptionDialogue.gameObject.SetActive(false);
            BuyDialogue.gameObject.SetActive(false);
        }

        public void ShowCard(TravellingMerchantCardUI card, bool premium, PaymentInfo paymentInfo)
        {
            // Copies are matched by Id, which the shop sets to the slot index, so reopening the
            // same slot reuses the existing copy instead of destroying it and instantiating a new
            // one.
            if (_currentCard != null && _currentCard.Id == card.Id)
            {
                _currentCard.gameObject.SetActive(true);
            }
            else
            {
                if (_currentCard != null) Destroy(_currentCard.gameObject);
                GameObject copy = Instantiate<GameObject>(card.gameObject, DialogueCardParent);
                _currentCard = copy.GetComponent<TravellingMerchantCardUI>();
                RectTransform rectTransform = _currentCard.transform as RectTransform;
                // Anchors and pivot are centred so the highlight animation moves the copy relative
                // to the middle of DialogueCardParent.
                rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
                rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
                rectTransform.pivot = new Vector2(0.5f, 0.5f);
                _currentCard.SetId(card.Id);
            }
            // Passing premium for both flags keeps the banner hidden and the amount allowed; the
            // scale effect is skipped and PlayHighlightEffect sets the scale instead.
            _currentCard.SetPremium(premium, premium, false);
            _currentCard.PlayHighlightEffect();
            paymentInfo.GetPriceString((price) => { _currentCard.SetPrice(price, paymentInfo.Currency); });
            // Locking the copy makes its own purchase button inert; the dialogue's buttons drive
            // the purchase.
            _currentCard.SetState(CardState.Locked);
            BackGround.SetActive(true);
        }

        public void HideCard()
        {
            if (_currentCard != null) _currentCard.gameObject.SetActive(false);
            BackGround.SetActive(false);
        }

        public void PlayBuyItemEffect()
        {
            if (_currentCard != null)
            {
                var sequence = _currentCard.PlayRemoveEffect();
                if (BackGround != null) sequence.OnStepComplete(()=> { BackGround.SetActive(false); });
            }
        }

        public void ShowSubscriptionDialogue(TravellingMerchantCardUI card, bool premium, PaymentInfo paymentInfo, Action onComplete)
        {
            ShowCard(card, premium, paymentInfo);
            SubscriptionDialogue.gameObject.SetActive(true);
            // onComplete runs only on cancel, which the subscription dialogue uses as its close
            // action.
            OnCancel += onComplete;
        }

        public void ShowBuyDialogue(TravellingMerchantCardUI card, bool premium, PaymentInfo paymentInfo, Action onBuy)
        {
            ShowCard(card, premium, paymentInfo);
            BuyDialogue.gameObject.SetActive(true);
            // Buy buttons are turned back on here because OnClickBuy disables them to stop a
            // second purchase click.
            foreach(UIButton item in BuyButtons)
            {
                if (item != null) item.Interactable = true;
            }
            OnBuy += onBuy;
        }
    
        public virtual void OnClickBuy()
        {
            // The buy callback runs before the callbacks are cleared; the card copy is left
            // visible so the caller can animate it away or hide it.
            if (OnBuy != null) OnBuy();
            foreach (UIButton item in BuyButtons)
            {
                if (item != null) item.Interactable = false;
            }
            OnBuy = null;
            OnCancel = null;
            DisableDialogues();
        }

        public virtual void OnClickCancel()
        {
            if (OnCancel != null) OnCancel();
            OnCancel = null;
            OnBuy = null;
            DisableDialogues();
            HideCard();
        }
    }
}
