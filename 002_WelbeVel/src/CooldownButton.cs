using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

/// <summary>
/// A button that cannot be used while its cooldown runs. CooldownImage (a filled image over the
/// button) empties as the cooldown passes.
/// </summary>
public class CooldownButton : UIButton
{
    public Image CooldownImage;

    protected float _cooldown;
    protected float _remaining;

    /// <summary>
    /// Starts a cooldown of remaining seconds. Cooldowns shorter than minimum are not shown, so
    /// a cooldown that is almost over does not flash the overlay.
    /// </summary>
    public virtual void SetCooldown(float remaining, float minimum)
    {
        if (remaining < minimum)
            return;

        _cooldown = remaining;
        _remaining = remaining;
        Interactable = false;
        UpdateImage();
    }

    public virtual void ResetCooldown()
    {
        _remaining = 0;
        Interactable = true;
        UpdateImage();
    }

    protected virtual void Update()
    {
        if (_remaining <= 0)
            return;

        _remaining -= Time.deltaTime;
        if (_remaining <= 0)
        {
            ResetCooldown();
        }
        else
        {
            UpdateImage();
        }
    }

    protected void UpdateImage()
    {
        if (CooldownImage != null)
        {
            CooldownImage.fillAmount = _cooldown > 0 ? Mathf.Clamp01(_remaining / _cooldown) : 0f;
        }
    }
}
