/*
 * Map icon whose alpha lives in its Image colour. Its size, name label and quest badge are resized
 * from the camera zoom value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MissionMap
{
	public class DefaultMapIconUI: MapIconUI
	{
		public Image Image;
		public Text NameText;
		public RectTransform NameRect;
		public Outline Outline;
		public float FontSizeMin;
		public float FontSizeMax;
		public bool DisplayName;
		public LocationID LocationID;

		public override void SetAlpha (float alpha)
		{
			base.SetAlpha (alpha);

			if (Image != null) {
				Color imgColor = Image.color;
				imgColor.a = alpha;
				Image.color = imgColor;
			}
		}

		public override void CameraZoom (float value)
		{
			if(ZoomScale == null) {
				return;
			}

			// The font size runs inversely to value: 1 gives FontSizeMin and 0 gives FontSizeMax.
			// With IconSize's integer value at 100 and value 0.5, the icon becomes 50 by 50 and
			// the name sits 25 above centre.
			float anitmationValue = 1 - value;

			transform.localScale = Vector3.one * ZoomScale.Lerp (value);

			((RectTransform)transform).sizeDelta = new Vector2 (((int)IconSize) * value, ((int)IconSize) * value);

			if (NameText != null) {

				NameRect.anchoredPosition = new Vector2 (0,  value * ((int)IconSize / 2f));

				NameText.fontSize = Mathf.RoundToInt (FontSizeMin + (FontSizeMax - FontSizeMin) * anitmationValue);

			}

			if (QuestRect != null) {
				QuestRect.sizeDelta = new Vector2 (60 * value, 60 * value);
				QuestRect.anchoredPosition = new Vector2 (value * 0, value * 6f);
			}
		}

		public override float GetAlpha ()
		{
			if(Image != null)
				return Image.color.a;

			// Without an Image the icon reports full opacity.
			return 1;
		}
	}

}
