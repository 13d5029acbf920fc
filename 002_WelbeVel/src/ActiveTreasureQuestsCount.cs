/*
 * Shows the count of the account's active treasure maps once, at Awake, and hides the notification
 * object when there are none.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;

public class ActiveTreasureQuestsCount : MonoBehaviour
{
    [SerializeField] private Text TreasureQuestsText;
    [SerializeField] private GameObject NotificationObject;

    private void Awake()
    {
        int activeCount = Singleton<Account>.Instance.ActiveTreasureMaps.Property.Count;
        // With a count of zero, the text keeps its old value.
        if (activeCount == 0)
        {
            NotificationObject.SetActive(false);
        }
        else
        {
            TreasureQuestsText.text = activeCount.ToString();
        }
    }
}
