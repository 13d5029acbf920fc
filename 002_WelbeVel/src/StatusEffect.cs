/*
 * Shows a status-effect icon picked by indexing EffectImages with the effect type, plus a cooldown
 * fill that drains linearly from full to empty over amount seconds and then hides the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StatusEffect : MonoBehaviour
{
    public Image Cooldown;
    public Image Icon;
    public Sprite[] EffectImages;

    private Tween cd_tween = null;

    public void Init(StatusEffectType type, float amount)
    {
        Icon.sprite = EffectImages[(int) type];
        if (cd_tween != null)
        {
            cd_tween.Kill();
        }

        // An amount of -1 means no timer: the fill stays empty and the object remains shown until
        // Kill.
        if (amount != -1)
        {
            Cooldown.fillAmount = 1;

            cd_tween = Cooldown.DOFillAmount(0, amount).SetEase(Ease.Linear).OnComplete(() => gameObject.SetActive(false));
        }
        else
        {
            Cooldown.fillAmount = 0;
        }

        if (gameObject != null)
        {
            gameObject.SetActive(true);
        }
    }

    public void Kill()
    {
        if (cd_tween != null)
        {
            cd_tween.Kill();
        }
        gameObject.SetActive(false);
    }
}
