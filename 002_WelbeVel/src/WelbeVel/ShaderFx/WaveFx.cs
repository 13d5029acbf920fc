/*
 * Drives a wave shader material. The setters write its wave color, background color, scale and
 * speed properties directly, and the tween methods animate those setters with DOTween. Each kind
 * of animation keeps its own tween field and kills the previous one before starting, so two tweens
 * of the same kind never write one property at once. Wave color and alpha are stored locally and
 * combined on every write, and Reset kills all tweens and applies the default values.
 */
using UnityEngine;
using DG.Tweening;

namespace WelbeVel.ShaderFx {
	public class WaveFx : MonoBehaviour {
		public Material WaveMaterial;
		public Vector3 DefaultWaveColor = Vector3.one;
        public Color DefaultBackground = Color.black;
		public float DefaultScale;
		public float DefaultSpeed = 15;
		public float DefaultAlpha;


        protected Tween fadeTween;
        protected Tween backgroundTween;
        protected Tween colorTween;
        protected Tween scaleTween;
        protected Tween speedTween;
        protected Tween alphaTween;

        /// <summary>
        /// Wave color and alpha are kept here because the shader receives only their product.
        /// </summary>
        protected Vector3 waveColor;
        protected float waveAlpha;

		/// <summary>
		/// Calling Reset here pushes the defaults into the material as soon as the object loads.
		/// </summary>
		public void Awake() {
			Reset();
		}

        public void SetAlpha(float value)
        {
			// Without a material the alpha is not stored, unlike SetColor, which stores the color
			// either way.
			if (WaveMaterial == null) {
				return;
			}
			this.waveAlpha = value;
			// For example, color (1, 0.5, 0) at alpha 0.5 is sent as (0.5, 0.25, 0).
			WaveMaterial.SetVector("_wave_Settings", waveColor * value);
        }

        public void SetColor(Vector3 color)
        {
			this.waveColor = color;
			if (WaveMaterial != null) {
				WaveMaterial.SetVector("_wave_Settings", waveColor * waveAlpha);
			}
        }

		public void SetBackgroundColor(Color color) {
			if (WaveMaterial != null) {
				WaveMaterial.SetColor("_Color", color);
			}
		}

		public void SetScale(float value) {
			if (WaveMaterial != null) {
				WaveMaterial.SetFloat("_scale", value);
			}
		}

		public void SetSpeed(float value) {
			if (WaveMaterial != null) {
				WaveMaterial.SetFloat("_timeSpeed", value);
			}
		}


        public Tween TweenBackground(Color from, Color to, float duration)
        {
            if (backgroundTween != null)
            {
                backgroundTween.Kill();
            }

            // This tweens a 0 to 1 factor and lerps the two colors with it, since both endpoints
            // are fixed at call time.
            backgroundTween = DOVirtual.Float(0, 1, duration, (fade) =>
            {
                Color curColor = Color.Lerp(from, to, fade);
                SetBackgroundColor(curColor);
            });

            return backgroundTween;
        }
        
        public Tween Fade(float to, float duration)
        {
            if (fadeTween != null)
            {
                fadeTween.Kill();
            }

            // Each update lerps from the material's current color toward the same color with its
            // alpha set to the target. Only alpha changes, and at factor 1 it reaches the target
            // exactly.
            fadeTween = DOVirtual.Float(0, 1, duration, (fade) =>
            {
				if (WaveMaterial != null) {
                    Color color = WaveMaterial.GetColor("_Color");
                    Color to2 = color;
                    to2.a = to;
                    WaveMaterial.SetColor("_Color", Color.Lerp(color, to2, fade));
				}
            }).OnComplete(() =>
            {
                fadeTween.Kill();
            });

            return fadeTween;
        }


        public Tween TweenColor(Vector3 from, Vector3 to, float duration)
        {
            if (colorTween != null)
            {
                colorTween.Kill();
            }

            colorTween = DOVirtual.Float(0, 1, duration, (fade) =>
			{
				Vector3 curColor = Vector3.Lerp(from, to, fade);
				SetColor(curColor);
            });

            return colorTween;
        }

        public Tween TweenScale(float to, float duration)
        {
            if (scaleTween != null)
            {
                scaleTween.Kill();
            }

			// The tween starts from the material's current scale, or from 0 when there is no
			// material.
			float from = 0;
			if (WaveMaterial != null) {
				from = WaveMaterial.GetFloat("_scale");
			}

            scaleTween = DOVirtual.Float(from, to, duration, (fade) =>
            {
				SetScale(fade);
            });

            return scaleTween;
        }

        public Tween TweenScale(float from, float to, float duration)
        {
            if (scaleTween != null)
            {
                scaleTween.Kill();
            }

            scaleTween = DOVirtual.Float(from, to, duration, (fade) =>
            {
				SetScale(fade);
            });

            return scaleTween;
        }

        public Tween TweenSpeed(float from, float to, float duration)
        {
            if (speedTween != null)
            {
                speedTween.Kill();
            }

            speedTween = DOVirtual.Float(from, to, duration, (fade) =>
            {
				SetSpeed(fade);
            });

            return speedTween;
        }

        public Tween FadeAlpha(float to, float duration)
        {
            if (alphaTween != null)
            {
                alphaTween.Kill();
            }

            // The tween starts from the last alpha written through SetAlpha, so it continues from
            // wherever a previous alpha tween stopped.
            alphaTween = DOVirtual.Float(waveAlpha, to, duration, (fade) =>
            {
                SetAlpha(fade);
            });

            return alphaTween;
        }

		public Tween TweenAlpha(float from, float to, float duration)
        {
            if (alphaTween != null)
            {
                alphaTween.Kill();
            }

            alphaTween = DOVirtual.Float(from, to, duration, (fade) =>
            {
                SetAlpha(fade);
            });

            return alphaTween;
        }


        /// <summary>
        /// Unity also calls a method named Reset in the editor when the component is reset or first
        /// added.
        /// </summary>
        public void Reset()
        {
            if (fadeTween != null)
            {
                fadeTween.Kill();
            }

            if (backgroundTween != null)
            {
                backgroundTween.Kill();
            }

            if (colorTween != null)
            {
                colorTween.Kill();
            }

            if (scaleTween != null)
            {
                scaleTween.Kill();
            }

            if (speedTween != null)
            {
                speedTween.Kill();
            }

            if (alphaTween != null)
            {
                alphaTween.Kill();
            }

			// The color is set before the alpha, so SetAlpha writes the product of the two
			// defaults.
			SetColor(DefaultWaveColor);
			SetBackgroundColor(DefaultBackground);
			SetScale(DefaultScale);
			SetSpeed(DefaultSpeed);
			SetAlpha(DefaultAlpha);
        }
	}
}
