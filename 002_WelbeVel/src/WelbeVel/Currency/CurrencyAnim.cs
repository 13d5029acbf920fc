using DG.Tweening;
using UnityEngine;

namespace WelbeVel.Currency
{
    /// <summary>
    /// One pooled currency effect (a coin, gem or health blob) that flies from one point to another
    /// on a curve and hides itself when it lands.
    /// </summary>
    public partial class CurrencyAnim : MonoBehaviour
    {
        public float Duration = 1f;
        public Ease Ease = Ease.InOutQuad;

        [Tooltip("How far the curve bends away from the straight line, at its middle")]
        public Vector3 Offset = new Vector3(60f, 60f, 0f);

        protected Tween _tween;

        public bool IsPlaying()
        {
            return _tween != null && _tween.IsPlaying();
        }

        /// <summary>
        /// Starts the flight from startPos to endPos and returns its tween, so the caller can delay
        /// it. invertOffsets bends the curve to the other side (used when spending).
        /// </summary>
        public Tween Play(Vector3 startPos, Vector3 endPos, bool invertOffsets, TweenCallback onComplete = null)
        {
            if (_tween != null)
            {
                _tween.Kill();
            }

            gameObject.SetActive(true);
            transform.position = startPos;

            Vector3 bend = invertOffsets ? -Offset : Offset;
            Vector3 middle = (startPos + endPos) * 0.5f + bend;

            _tween = transform.DOPath(new Vector3[] { middle, endPos }, Duration, PathType.CatmullRom)
                .SetEase(Ease)
                .SetUpdate(true)
                .OnComplete(() =>
                {
                    gameObject.SetActive(false);
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });

            return _tween;
        }
    }
}
