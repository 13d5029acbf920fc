/*
 * Opens the configured popup menu once, on start, when ads are on and the stored "AdsMessage" flag
 * is still zero, then sets that flag.
 */
using WelbeVel;
using UnityEngine;
using WelbeVel.UI;

public class AdsEnabledPopup : MonoBehaviour
{
    [MenuName]
    public string PopupName;

    void Start()
    {
        if(!Account.Instance.NoAds && SecurePlayerPrefs.GetInt("AdsMessage") == 0)
        {
            MenuManager.Instance.OpenMenu(PopupName, true, true);
            SecurePlayerPrefs.SetInt("AdsMessage", 1);
        }
    }
}
