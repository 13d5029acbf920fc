using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.GemMine
{
    /// <summary>
    /// One gem in the mine: it pops in after a delay, and jumps into the cart once the cart
    /// reaches it, hiding its image on landing.
    /// </summary>
    public class GemItemUI : MonoBehaviour
    {
        /// <summary>
        /// Gems this gem is worth when collected.
        /// </summary>
        public int Value = 1;

        public Image GemImage;

        protected Tween _tween;

        /// <summary>
        /// Shows (scales in from zero after delay) or hides the gem.
        /// </summary>
        public void SetActive(bool value, float delay)
        {
            Kill();
            if (GemImage != null)
                GemImage.enabled = true;

            if (value)
            {
                gameObject.SetActive(true);
                transform.localScale = Vector3.zero;
                _tween = transform.DOScale(Vector3.one, 0.3f).SetDelay(delay).SetUpdate(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public bool IsPlaying()
        {
            return _tween != null && _tween.IsPlaying();
        }

        /// <summary>
        /// Moves the gem onto target over duration seconds, then hides its image.
        /// </summary>
        public void DoJumpFx(Transform target, float duration)
        {
            Kill();
            _tween = transform.DOMove(target.position, duration).SetUpdate(true).OnComplete(() =>
            {
                if (GemImage != null)
                    GemImage.enabled = false;
            });
        }

        protected void Kill()
        {
            if (_tween != null)
                _tween.Kill();
            _tween = null;
        }

        protected virtual void OnDestroy()
        {
            Kill();
        }
    }
}
