/*
 * Places, scales, shows and tints a stroke sprite between two reference transforms.
 */
using UnityEngine;

public class ConeStroke : MonoBehaviour
{
    public Transform MinPos;
    public Transform MaxPos;

    public SpriteRenderer StrokeSprite;

    public void SetPose(float value)
    {
        // Vector3.Lerp clamps value to 0..1; 0.5 puts the sprite halfway between MinPos and MaxPos
        // in both position and scale.
        StrokeSprite.transform.localPosition = Vector3.Lerp(MinPos.localPosition, MaxPos.localPosition, value);
        StrokeSprite.transform.localScale = Vector3.Lerp(MinPos.localScale, MaxPos.localScale, value);
    }

    public void SetActive(bool value)
    {
        StrokeSprite.gameObject.SetActive(value);
    }

    public void SetColor(Color color)
    {
        StrokeSprite.color = color;
    }
}
