/*
 * Drives one slot in the treasure list. It sets the slot's icon, switches the slot between its
 * normal and inactive objects, shows or hides its selection marker, and writes the status line
 * under the chest. The "ready" and "locked" strings are fetched again on enable and on every
 * language change, so the status line always uses the current language. For a save entry, the
 * status is one of three things: a locked label, an HH:MM:SS countdown with a gem price, or the
 * ready label.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.TimeTools;
using WelbeVel.UI;

namespace WelbeVel.MiniGames.Treasury
{

    public class TreasurySlotItem : MonoBehaviour
    {
        public UIButton Button;
        public Image IconImage;
        public Text TimerText;

        [Space]
        public GameObject NormalState;
        public GameObject InActiveState;

        public GameObject Selected;
        public UIButton OpenButton;

        public UIButton GemUnlockButton;
        public UIButton AdButton;

        [Space]
        public Color ReadyColor = Color.green;
        public Color TimerColor = Color.red;
        public Color LockedColor = Color.red;

        /// <summary>
        /// I2 Localization term keys; the text they resolve to is cached in the two fields below.
        /// </summary>
        [Header("Localization"), TermsPopup]
        public string ReadyLocalization = "TreasureChest/READY";
        [TermsPopup]
        public string LockedLocalization = "TreasureChest/Locked";

        protected string _readyLocalized;
        protected string _lockedLocalized;

        public void SetIcon(Sprite icon)
        {
            if (IconImage != null)
            {
                IconImage.sprite = icon;
            }
        }

        protected virtual void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent += SetLocalizationText;
            SetLocalizationText();
        }

        protected virtual void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= SetLocalizationText;
        }

        protected virtual void SetLocalizationText()
        {
            _readyLocalized = ScriptLocalization.Get(ReadyLocalization);
            _lockedLocalized = ScriptLocalization.Get(LockedLocalization);
        }

        public void SetBottomText(string value, Color color)
        {
            if (TimerText != null)
            {
                TimerText.text = value;
                TimerText.color = color;
            }
        }
        
        public void SetBottomText(TreasureInfoSaveData treasureInfo)
        {
            // RemainingTime is treated as a UTC tick deadline, so a negative span means the
            // deadline has passed.
            TimeSpan currentSpan = new TimeSpan(treasureInfo.RemainingTime - ProtectedTime.GetUTCTime().Ticks);
            // A slot chest that is not unlocking reads as locked, whatever its timer holds.
            if (!treasureInfo.Unlocking && treasureInfo.SlotOnly ) //locked chests in slots.
            {
                SetBottomText(_lockedLocalized, LockedColor);
            }
            else if (currentSpan.Ticks >= 0 && treasureInfo.SlotOnly)
            {
                // For example, 1 hour 5 minutes 9 seconds left is shown as "01:05:09".
                string s = $"{currentSpan.Hours:D2}:{currentSpan.Minutes:D2}:{currentSpan.Seconds:D2}";
                SetBottomText(s, TimerColor);

                if (GemUnlockButton != null)
                {
                    // The price is one gem per started two hours (7200 s): 1 s or 7200 s cost 1,
                    // and 7201 s costs 2.
                    GemUnlockButton.Text.text = Mathf.CeilToInt((float)(TimeSpan.FromTicks(currentSpan.Ticks).TotalSeconds / 7200d)).ToString();
                }
            }
            else
            {
                // This covers chests that are not slot-only and timers that have run out;
                // RemainingTime is set to -1 to mark them ready.
                SetBottomText(_readyLocalized, ReadyColor);
                treasureInfo.RemainingTime = -1;
            }
        }

        /// <summary>
        /// The normal and inactive objects are always set opposite to each other.
        /// </summary>
        public void SetState(bool active)
        {
            if (NormalState != null)
            {
                NormalState.SetActive(active);
            }
            if (InActiveState != null)
            {
                InActiveState.SetActive(!active);
            }
        }

        public void SetSelected(bool value)
        {
            if (Selected != null)
            {
                Selected.SetActive(value);
            }
        }
    }
}
