// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (and its UI/sprite module parts): the DO... tweens on Unity components and materials.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        /// <summary>
        /// Shake directions come from this System.Random, so UnityEngine.Random.InitState does not
        /// make them repeatable here; DOTween draws its shake randomness from UnityEngine.Random.
        /// </summary>
        private static readonly System.Random ShakeRandom = new System.Random();

        internal static T Run<T>(T tween, object target) where T : Tween
        {
            tween.target = target;
            return TweenManager.Add(tween);
        }

        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Run(Values.Vector3(() => target.position, v => target.position = v, endValue, duration), target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Run(Values.Vector3(() => target.localPosition, v => target.localPosition = v, endValue, duration), target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Run(Values.Vector3(() => target.localScale, v => target.localScale = v, endValue, duration), target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Turns to the given euler angles: the short way (Fast) or through every degree between (FastBeyond360).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            ValueTweener<Vector3> tweener = Values.Vector3(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
            // Only Fast is handled specially here: any other mode goes straight from the current
            // euler angles to endValue as FastBeyond360 does, whereas in DOTween the WorldAxisAdd
            // and LocalAxisAdd modes add endValue to the current rotation instead.
            if (mode == RotateMode.Fast)
            {
                tweener.endFromStart = s => s + new Vector3(Turn(s.x, endValue.x), Turn(s.y, endValue.y), Turn(s.z, endValue.z));
            }
            return Run(tweener, target);
        }

        /// <summary>Pushes the scale by punch and springs it back, vibrato times, swinging back elasticity (0..1) as far.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            int halves = Math.Max(vibrato, 1);
            ValueTweener<Vector3> tweener = Values.Vector3(() => target.localScale, v => target.localScale = v, target.localScale, duration);
            tweener.shape = (s, f) =>
            {
                float k = Mathf.Floor(Mathf.Clamp01(f) * halves);
                float wave = Mathf.Sin(Mathf.PI * halves * f) * (1f - Mathf.Min(k, halves - 1) / halves);
                return s + punch * (wave < 0f ? wave * elasticity : wave);
            };
            return Run(tweener, target);
        }

        /// <summary>Shakes the position by up to strength in random directions, vibrato times, fading out, back to the start.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10)
        {
            int steps = Math.Max(vibrato, 1);
            Vector3[] offsets = new Vector3[steps + 1];
            for (int i = 1; i < steps; i++)
            {
                Vector3 direction = new Vector3((float)ShakeRandom.NextDouble() * 2f - 1f, (float)ShakeRandom.NextDouble() * 2f - 1f, (float)ShakeRandom.NextDouble() * 2f - 1f);
                offsets[i] = direction.normalized * strength * (1f - (float)i / steps);
            }
            ValueTweener<Vector3> tweener = Values.Vector3(() => target.position, v => target.position = v, target.position, duration);
            tweener.easeType = Ease.Linear;
            tweener.shape = (s, f) =>
            {
                float x = Mathf.Clamp01(f) * steps;
                int i = Math.Min((int)x, steps - 1);
                return s + offsets[i] + (offsets[i + 1] - offsets[i]) * (x - i);
            };
            return Run(tweener, target);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Run(Values.Vector2(() => target.sizeDelta, v => target.sizeDelta = snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v, endValue, duration), target);
        }

        /// <summary>Tweens the anchored position, with the local z as third value.</summary>
        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Run(Values.Vector3(() =>
            {
                Vector2 anchored = target.anchoredPosition;
                return new Vector3(anchored.x, anchored.y, target.localPosition.z);
            }, v =>
            {
                if (snapping)
                {
                    v = Round(v);
                }
                Vector3 local = target.localPosition;
                local.z = v.z;
                target.localPosition = local;
                target.anchoredPosition = new Vector2(v.x, v.y);
            }, endValue, duration), target);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return Run(Values.Float(() => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration), target);
        }

        /// <summary>Tweens the alpha of the material's colour property.</summary>
        public static Tweener DOFade(this Material target, float endValue, string property, float duration)
        {
            return Run(Values.Float(() => target.GetColor(property).a, v =>
            {
                Color c = target.GetColor(property);
                c.a = v;
                target.SetColor(property, c);
            }, endValue, duration), target);
        }

        /// <summary>Runs the sprite's colour through the gradient.</summary>
        public static Tweener DOGradientColor(this SpriteRenderer target, Gradient gradient, float duration)
        {
            // The gradient is sampled directly at each eased fraction from 0 to 1, and a Tweener
            // is returned; DOTween's DOGradientColor instead builds and returns a Sequence of
            // colour tweens between the gradient's colour keys.
            ValueTweener<float> tweener = Values.Float(() => 0f, v => target.color = gradient.Evaluate(v), 1f, duration);
            tweener.ChangeStartValue(0f);
            return Run(tweener, target);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Run(Values.Float(() => target.alpha, v => target.alpha = v, endValue, duration), target);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Run(Values.Float(() => target.color.a, v =>
            {
                Color c = target.color;
                c.a = v;
                target.color = c;
            }, endValue, duration), target);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Run(Values.Color(() => target.color, v => target.color = v, endValue, duration), target);
        }

        /// <summary>Tweens fillAmount to endValue (kept within 0..1).</summary>
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Run(Values.Float(() => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration), target);
        }

        /// <summary>The shortest turn from angle a to angle b, in -180..180 degrees.</summary>
        private static float Turn(float a, float b)
        {
            float d = (b - a) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        private static Vector3 Round(Vector3 v)
        {
            return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
        }
    }
}
