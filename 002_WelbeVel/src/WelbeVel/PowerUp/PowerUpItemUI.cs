/*
 * Shows a power-up's icon and count with a fill bar, and forwards button clicks to whoever sets
 * OnClick.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using WelbeVel.UI;

namespace WelbeVel.PowerUp
{
    public class PowerUpItemUI : MonoBehaviour
    {
        [SerializeField]
        protected UIButton _button;
        [SerializeField]
        protected Image _iconImage;
        [SerializeField]
        protected Image _amountImage;
        [SerializeField]
        protected Text _amountText;

        /// <summary>
        /// Assigned from outside; the click does nothing while it is null.
        /// </summary>
        public System.Action OnClick;

        protected virtual void Awake()
        {
            // _button must be assigned in the inspector, as it has no null check.
            _button.onClick.AddListener(OnButtonClick);
        }

        protected virtual void OnButtonClick()
        {
            if (OnClick != null)
            {
                OnClick.Invoke();
            }
        }

        public virtual void SetAmount(int current, int max)
        {
            if (_amountText != null)
            {
                _amountText.text = current.ToString();
            }

            if (_amountImage != null)
            {
                // The float cast avoids integer division: current 2 and max 3 give about 0.667,
                // where int division would give 0.
                _amountImage.fillAmount = (float)current / max;
            }
        }

        public virtual void SetIcon(Sprite icon)
        {
            if (_iconImage != null)
            {
                _iconImage.sprite = icon;
            }
        }
    }
}
