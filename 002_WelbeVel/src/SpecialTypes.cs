/*
 * Gives each special slot a 15-second cooldown. Clicking a slot whose cooldown has elapsed
 * restarts the cooldown, tweens the slot's image fill from full to empty over that time, and
 * announces the use through EventManager.SpecialUsed. Clicks during cooldown do nothing.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

public class SpecialTypes : MonoBehaviour
{
    const int SPECIAL_COOLDOWN = 15;

    [Serializable]
    public class Special
    {
        public SpecialType Type;
        public UIButton Button;
        public Image Cooldown;

        Tween cdFill;

        float cooldown = -1 * SPECIAL_COOLDOWN; //ensure the very first use is not on cooldown

        public void SetCooldown()
        {
            // Stops any running fill tween so two tweens never drive the same image.
            if (cdFill != null)
                cdFill.Kill(false);

            Cooldown.fillAmount = 1;

            cooldown = Time.time;

            cdFill = Cooldown.DOFillAmount(0, SPECIAL_COOLDOWN).SetEase(Ease.Linear);
        }

        public bool CanUse
        {
            // Example: used at time 100, usable again once Time.time reaches 115.
            get { return (cooldown + SPECIAL_COOLDOWN) <= Time.time; }
        }
    }

    public Special[] Specials;

    void Awake()
    {
        for (int i = 0, length = Specials.Length; i < length; i++)
        {
            // index is copied so each button's listener keeps its own slot number.
            int index = i;
            Specials[i].Button.onClick.AddListener(() => OnClick(index));
        }
    }

    void OnClick(int index)
    {
        var specialType = Specials[index];
        if (specialType == null)
        {
            Debug.LogError("Special slots gone wrong");
            return;
        }

        if (specialType.CanUse)
        {
            specialType.SetCooldown();

            EventManager.SpecialUsed(specialType.Type);
        }
    }
}
