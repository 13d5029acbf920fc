/*
 * Shows a badge with the power-up count while the count is above zero and hides it otherwise,
 * refreshing on each update event while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeaderNotification : MonoBehaviour 
{
    public GameObject Notification;
    public Text Text;

    void OnEnable()
    {
        PowerUpsManager.OnPowerUpsUpdated += OnPowerUpsUpdated;
        // Called once on enable so the badge is correct before any event fires.
        OnPowerUpsUpdated();
    }

    void OnDisable()
    {
        PowerUpsManager.OnPowerUpsUpdated -= OnPowerUpsUpdated;
    }

    void OnPowerUpsUpdated()
    {
        int amount = PowerUpsManager.Instance.GetPowerUpsCount();

        if (amount > 0)
        {
            Notification.SetActive(true);

            Text.text = amount.ToString();
        }
        else
        {
            Notification.SetActive(false);
        }
    }	
}
