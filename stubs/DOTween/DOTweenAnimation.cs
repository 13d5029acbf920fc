// Stand-in for DOTween Pro's DG.Tweening.DOTweenAnimation: a component holding one tween set up in its fields, with play/pause/rewind controls.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public partial class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public Vector3 endValueV3;
        public float endValueFloat;
        public Color endValueColor = Color.white;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public bool isIndependentUpdate;
        public bool autoPlay = true;

        private Tween _tween;

        private void Start()
        {
            if (autoPlay)
            {
                CreateTween();
            }
        }

        /// <summary>Builds the tween from the fields, once; it stays alive so it can be played again or backwards.</summary>
        private Tween CreateTween()
        {
            if (_tween != null && _tween.active)
            {
                return _tween;
            }
            Tweener tweener = null;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    tweener = transform.DOMove(endValueV3, duration);
                    break;
                case DOTweenAnimationType.LocalMove:
                    tweener = ShortcutExtensions.Run(Values.Vector3(() => transform.localPosition, v => transform.localPosition = v, endValueV3, duration), transform);
                    break;
                case DOTweenAnimationType.Rotate:
                    tweener = transform.DORotate(endValueV3, duration);
                    break;
                case DOTweenAnimationType.LocalRotate:
                    tweener = ShortcutExtensions.Run(Values.Vector3(() => transform.localEulerAngles, v => transform.localEulerAngles = v, endValueV3, duration), transform);
                    break;
                case DOTweenAnimationType.Scale:
                    tweener = transform.DOScale(endValueV3, duration);
                    break;
                case DOTweenAnimationType.Color:
                    // Only an Image gets a color tween here, unlike DOTween Pro, which also tweens
                    // sprite renderers, text and others.
                    Image colorImage = GetComponent<Image>();
                    tweener = colorImage != null ? colorImage.DOColor(endValueColor, duration) : null;
                    break;
                case DOTweenAnimationType.Fade:
                    // Only a CanvasGroup or an Image fades here, the CanvasGroup first; DOTween
                    // Pro also fades sprite renderers, text and others.
                    CanvasGroup group = GetComponent<CanvasGroup>();
                    Image fadeImage = GetComponent<Image>();
                    tweener = group != null ? group.DOFade(endValueFloat, duration) : fadeImage != null ? fadeImage.DOFade(endValueFloat, duration) : null;
                    break;
            }
            if (tweener == null)
            {
                return null;
            }
            tweener.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetUpdate(isIndependentUpdate);
            // Kept alive in every case here, unlike DOTween Pro, whose autoKill setting, on by
            // default, kills the tween once it completes.
            tweener.autoKill = false;
            tweener.isPlaying = autoPlay;
            _tween = tweener;
            return _tween;
        }

        public void DOPlay()
        {
            Tween tween = CreateTween();
            if (tween != null && !tween.isComplete)
            {
                tween.isPlaying = true;
            }
        }

        public void DOPause()
        {
            if (_tween != null)
            {
                _tween.isPlaying = false;
            }
        }

        public void DOPlayForward()
        {
            Tween tween = CreateTween();
            if (tween != null)
            {
                tween.isBackwards = false;
                tween.isPlaying = !tween.isComplete;
            }
        }

        public void DOPlayBackwards()
        {
            Tween tween = CreateTween();
            if (tween != null)
            {
                tween.isBackwards = true;
                tween.isPlaying = tween.startupDone && tween.position > 0f;
            }
        }

        public void DORewind()
        {
            Tween tween = CreateTween();
            if (tween != null)
            {
                tween.DoRewind();
            }
        }

        public void DOComplete()
        {
            Tween tween = CreateTween();
            if (tween != null)
            {
                tween.DoComplete();
            }
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>What a DOTweenAnimation tweens (DOTween Pro's first kinds, in its order).</summary>
    public enum DOTweenAnimationType
    {
        None,
        Move,
        LocalMove,
        Rotate,
        LocalRotate,
        Scale,
        Color,
        Fade
    }
}
