/*
 * Shows the application version once at startup as "Version: " plus Application.version, but only
 * if a Text label is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Cloud;

public class BuildVersionUI : MonoBehaviour
{
    public Text VersionText;
    // Use this for initialization
    void Start()
    {
        if (VersionText != null)
        {
            VersionText.text = "Version: " + Application.version;
        }
    }
}
