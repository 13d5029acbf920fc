/*
 * One stat row: a main value, an optional container shown whenever the value is set, and a signed,
 * coloured preview text. Previews hide at zero, and Show restores one only while a non-zero amount
 * is stored. flip swaps green and red for the preview.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Equipment
{
    [System.Serializable]
    public class Stat
    {
        public GameObject Container;
        public Text MainText;
        public Text Preview;

        private float _curAmount;
        private float _previewAmount;

        private GameObject prevgo = null;

        /// <summary>
        /// Caches Preview's GameObject on first use.
        /// </summary>
        private GameObject PreviewGO
        {
            get
            {
                if (prevgo == null)
                {
                    prevgo = Preview.gameObject;
                }
                return prevgo;
            }
        }

        public void SetMainText(float amount)
        {
            SetMainText(amount.ToString());
            _curAmount = amount;
        }

        public void SetMainText(string text)
        {
            MainText.text = text;
            if (Container != null)
            {
                Container.SetActive(true);
            }
        }

        /// <summary>
        /// Example: 5 shows " +5" in green, or red with flip; -3 shows " -3" in red, or green with
        /// flip. 0 hides the text and leaves the stored amount unchanged.
        /// </summary>
        public void SetPreviewText(float amount, bool flip = false)
        {
            PreviewGO.SetActive(amount != 0);

            if (amount == 0)
            {
                return;
            }

            _previewAmount = amount;

            string str;
            if (amount > 0)
            {
                str = " +" + amount;
                Preview.color = flip ? Color.red : Color.green;
            }
            else
            {
                // To get the "-", and so str = it
                str = " " + amount;
                Preview.color = flip ? Color.green : Color.red;
            }

            Preview.text = str;
        }

        public void ResetPreview()
        {
            PreviewGO.SetActive(false);
            _previewAmount = 0;
        }

        public void Show()
        {
            if (_previewAmount != 0)
            {
                PreviewGO.SetActive(true);
            }
        }

        public void Hide()
        {
            PreviewGO.SetActive(false);
        }

        public void SetColorValue(int curValue, int otherValue)
        {
            MainText.color = GetColor(curValue, otherValue);
        }

        public void ResetColor()
        {
            MainText.color = GetColor(0, 0);
        }

        /// <summary>
        /// A higher first value gives green, equal values give white, and a lower one gives red;
        /// ResetColor passes 0 and 0 to get white.
        /// </summary>
        private Color GetColor(int value1, int value2)
        {
            if (value1 > value2)
            {
                return new Color(0.13f, 0.85f, 0.13f);
            }
            else if (value1 == value2)
            {
                return new Color(1f, 1f, 1f);
            }
            else
            {
                return new Color(0.85f, 0.13f, 0.13f);
            }
        }
    }
}
