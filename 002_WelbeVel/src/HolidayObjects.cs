/*
 * Shows or hides a set of objects according to a remote config boolean, read again on each fetch
 * while the component is enabled.
 */
using WelbeVel.RemoteConfig;
using UnityEngine;

/// <summary>
/// Change visibility of objects based on Holiday settings.
/// </summary>
public class HolidayObjects : MonoBehaviour
{
    [RemoteConfigKey]
    public string RemoteConfigKey;
    public GameObject[] ToggleObjects;

    private void OnEnable()
    {
        RemoteConfig.AddFetch(Fetch);
    }
    private void OnDisable()
    {
        RemoteConfig.RemoveFetch(Fetch);
    }

    protected void Fetch()
    {
        // A missing key yields false, which hides every non-null object in the list.
        bool active = RemoteConfig.GetBool(RemoteConfigKey, false);

        foreach (GameObject toggle in ToggleObjects)
        {
            if (toggle != null)
            {
                toggle.SetActive(active);
            }
        }
    }
}
