/*
 * A map icon whose transparency lives in its Image colour: SetAlpha hands the value to the base
 * class and writes it into the Image's alpha channel, and GetAlpha reads it back from there.
 */
using UnityEngine;
using UnityEngine.UI;

public class DefaultMapIconUI : MapIconUI
{
    public Image Image;
    public Text NameText;
    public RectTransform NameRect;
    public Outline Outline;
    public float FontSizeMin;
    public float FontSizeMax;
    public bool DisplayName;

    public LocationID LocationID;

    public override void SetAlpha(float alpha)
    {
        base.SetAlpha(alpha);
        if (Image != null)
        {
            Color color = Image.color;
            color.a = alpha;
            Image.color = color;
        }
    }

    public override float GetAlpha()
    {
        if (Image != null)
            return Image.color.a;

        // Without an Image the icon always reports fully opaque, whatever was last passed to
        // SetAlpha.
        return 1f;
    }
}
