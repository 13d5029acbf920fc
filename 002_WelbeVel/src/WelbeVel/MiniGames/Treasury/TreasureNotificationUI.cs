/*
 * Keeps a badge on a button showing how many treasures the save data holds, refreshed whenever
 * TreasuryItemsData raises OnChanged. When some treasure has Unlocking false, it plays a bling
 * effect on a copy of the button's icon: the copy scales to twice its size and fades out over
 * three seconds, with a sound. A static timestamp shared by every instance holds the effect back
 * for two hours after it plays or after the button is clicked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.UI;
using WelbeVel.Utility;
using WelbeVel.Audio;
using WelbeVel.TimeTools;
using Firebase.Analytics;
using WelbeVel.Analytics;


namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// This script has to be put in a "Open Treasures room" Button 
    /// </summary>
    public class TreasureNotificationUI : MonoBehaviour
    {
        public TreasuryItemsData TreasuryItemsData;
        public Text NotificationText;
        public GameObject NotificationObject;
        public Image Icon;
        public AudioClip BlingSound;

        public UIButton Button;

        /// <summary>
        /// Copy of Icon made in Awake and parented to it; it stays hidden except while the fade
        /// tween runs.
        /// </summary>
        protected Image _blingIcon;

        /// <summary>
        /// Slot 0 holds the scale tween and slot 1 the fade tween, so KillBlingTween can stop both.
        /// </summary>
        protected Tween[] _blingTween = new Tween[2];

        /// <summary>
        /// UTC ticks before which no bling may start; static, so every instance shares one hold.
        /// </summary>
        protected static long _lastBling;

        protected virtual void Awake()
        {
            if (Icon != null)
            {
                GameObject fx = Instantiate(Icon.gameObject, Icon.transform);
                UtilityFunctions.ResetLocalTransform(fx.transform);

                _blingIcon = fx.GetComponent<Image>();
                _blingIcon.gameObject.SetActive(false);
            }
        }

        protected virtual void OnEnable()
        {
            if (TreasuryItemsData.TreasureSaveData == null)
            {
                TreasuryItemsData.Load();
            }

            if (NotificationText == null)
            {
                NotificationText = GetComponentInChildren<Text>();
            }

            if (TreasuryItemsData != null)
            {
                TreasuryItemsData.OnChanged += OnTreasureAdded;
            }
            // Called once here so the badge shows the current count before any change event
            // arrives.
            OnTreasureAdded();

            // Any treasure not yet unlocking starts the effect after a 10 second delay, subject to
            // the two-hour hold.
            if (TreasuryItemsData.TreasureSaveData.Find(a => a.Unlocking == false) != null)
            {
                PlayBlingFx(10);
            }

            if (Button != null)
            {
                Button.onClick.AddListener(SetBlingTime);
            }
        }

        protected virtual void OnDisable()
        {
            if (TreasuryItemsData != null)
            {
                TreasuryItemsData.OnChanged -= OnTreasureAdded;
            }

            if (Button != null)
            {
                Button.onClick.RemoveListener(SetBlingTime);
            }
        }

        protected virtual void OnTreasureAdded()
        {
            int count = TreasuryItemsData.TreasureSaveData.Count;

            if (NotificationObject != null)
            {
                NotificationObject.SetActive(count != 0);
            }

            if (NotificationText != null)
            {
                NotificationText.text = count.ToString();
            }
        }

        protected void SetBlingTime()
        {
            // Clicking at 12:00 UTC holds the effect back until 14:00 and stops one already
            // running.
            _lastBling = ProtectedTime.GetUTCTime().AddHours(2).Ticks;
            KillBlingTween();
        }

        protected void PlayBlingFx(float delay)
        {
            if (_blingIcon == null)
            {
                return;
            }
            if (_lastBling > ProtectedTime.GetUTCTime().Ticks)
            {
                return;
            }
            // Stamped before the tweens start, so another instance enabled soon after finds the
            // hold and skips.
            _lastBling = ProtectedTime.GetUTCTime().AddHours(2).Ticks;

            KillBlingTween();

            // Reset here because a killed tween can leave the copy half scaled and half faded.
            _blingIcon.transform.localScale = Vector3.one;
            _blingIcon.color = Color.white;

            // SetUpdate(true) makes both tweens ignore Time.timeScale, so the effect still plays
            // while the game is paused.
            _blingTween[0] = _blingIcon.transform.DOScale(2, 3).SetDelay(delay).SetEase(Ease.Linear).SetUpdate(true);
            // OnStart fires after the delay, so the sound and the visible copy begin with the
            // animation; OnComplete hides the copy again.
            _blingTween[1] = _blingIcon.DOFade(0, 3).SetDelay(delay).SetEase(Ease.InCubic).SetUpdate(true).OnStart(() =>
                                                   {
                                                       Singleton<AudioManager>.Instance.PlayOneShot(BlingSound, 1, SoundType.UI, 1);
                                                       _blingIcon.gameObject.SetActive(true);
                                                   }).OnComplete(()=>{_blingIcon.gameObject.SetActive(false);});
        }

        protected void KillBlingTween()
        {
            foreach (Tween t in _blingTween)
            {
                if (t != null)
                {
                    t.Kill();
                }
            }
        }
    }

}
