/*
 * Displays one EquipmentItem: its rarity colour as a background, its stat as text, its icon, and a
 * row of stars filled in proportion to its tier within its rarity. The stars can optionally play a
 * staggered punch animation.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Prototyping;

namespace WelbeVel.Prototyping
{
public class EquipmentItemUI : MonoBehaviour
{
    public EquipmentItem CurrentItem;

    public List<GameObject> Stars;

    public Image RarityBackground;

    public Text StatText;

    public Image ItemIcon;

    /// <summary>
    /// -1 marks the star count as not yet read, so UpdateUI still works if it runs before Awake.
    /// </summary>
    private float StarCount = -1;

    private void Awake() {
        StarCount = Stars.Count;
    }

    public void SetEquipmentItem(EquipmentItem item) {
        CurrentItem = item;
        UpdateUI(instant: true);
    }

    [ContextMenu("Update UI")]
    public void UpdateUI(bool instant = false, bool ignoreAnimation = true) {

        if (StarCount < 0) {
            StarCount = Stars.Count;
        }

        int ItemTier = CurrentItem.ItemTier;
        float TierInPercentage = CurrentItem.ItemTier / 10f;
        // Fill budget spread across the stars: 5 stars at ItemTier 7 gives 3.5, so three full
        // stars, one half star and one hidden star.
        float TargetFilledStars = StarCount * TierInPercentage;

        RarityBackground.color = CurrentItem.RarityColor;
        StatText.text = CurrentItem.Stat.ToString();
        ItemIcon.sprite = EquipmentItem.GetItemSprite(CurrentItem) ?? ItemIcon.sprite;

        for (int i = 0; i < StarCount; i++)
        {
            Stars[i].SetActive(TargetFilledStars > 0);

            if (TargetFilledStars >= 0)
            {

                // Animates only when both flags are false. Each star starts 0.25 s after the one
                // before it and runs on unscaled time.
                if (!instant && !ignoreAnimation) {
                    Stars[i].transform.DOKill();
                    Stars[i].transform.DOPunchScale(Vector3.one * 1.2f, .5f, 1, 1).SetUpdate(true).SetDelay(.25f * i)
                    .ChangeStartValue(Vector3.one);
                }

                Stars[i].GetComponent<Image>().fillAmount = TargetFilledStars;
            }

            TargetFilledStars--;

        }
    }
}
}
