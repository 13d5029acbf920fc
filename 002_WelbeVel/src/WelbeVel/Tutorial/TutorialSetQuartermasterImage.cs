/*
 * Keeps this Image's sprite refreshed while enabled. It subscribes to the account's
 * QuartermasterGender changes in OnEnable, refreshes at once, and unsubscribes in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Tutorial
{
    [RequireComponent(typeof(Image))]
    public class TutorialSetQuartermasterImage : MonoBehaviour
    {
        protected Image _quartermasterImage;

        #region Mono
        protected void Awake()
        {
            _quartermasterImage = GetComponent<Image>();
        }

        protected void OnEnable()
        {
            Singleton<Account>.Instance.QuartermasterGender.OnChanged += SetQuartermasterImage;
            SetQuartermasterImage();
        }

        protected void OnDisable()
        {
            Singleton<Account>.Instance.QuartermasterGender.OnChanged -= SetQuartermasterImage;
        }
        #endregion

        protected void SetQuartermasterImage()
        {
            // The lookup uses a fixed character name rather than the gender value; when the
            // database has no entry, the current sprite is kept.
            var info = Singleton<Database>.Instance.GetDialogueCharacter("TutorialGuy");
            if (info != null)
            {
                _quartermasterImage.sprite = (Sprite)info.Sprite;
            }
        }
    }
}
