/*
 * Shows the stored count for one special power while the object is enabled, refreshing on the
 * account's OnChanged event. Zero, or no entry at all, is drawn in EmptyColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialPowerNotification : MonoBehaviour
{
    public Text NotificationText;
    public SpecialType SpecialType;

    public Color NormalColor = Color.white;
    public Color EmptyColor = Color.red;

    void OnEnable()
    {
        Account.Instance.OnChanged += OnChanged;

        // Refreshes at once so the text is current without waiting for the next change.
        OnChanged();
    }

    void OnDisable()
    {
        Account.Instance.OnChanged -= OnChanged;
    }

    void OnChanged()
    {
        if (NotificationText != null)
        {
            if (Account.Instance.SpecialPowerAmounts.Property.ContainsKey(SpecialType))
            {
                var amount = Account.Instance.SpecialPowerAmounts.Property[SpecialType];
                NotificationText.text = amount.ToString();
                NotificationText.color = amount > 0 ? NormalColor : EmptyColor;
            }
            else
            {
                NotificationText.text = "0";
                NotificationText.color = EmptyColor;
            }
        }
    }
}
