using System;
using UnityEngine;
using WelbeVel.RemoteConfig;

// Object attached to all the different trap offers.
public class RemoteConfigTrapOffer : MonoBehaviour
{
    [RemoteConfigKey]
    public string RemoteConfigID; // Remote config key holding the index of the configuration to use.
    public GameObject[] Configurations; // Different configurations the trap can be assigned. For example permanent, daily or in an event.

    int curType = -1;

    // Setup configuration dependent on remote config.
    void Awake()
    {
        SetConfiguration(RemoteConfig.GetInt(RemoteConfigID, 0));
    }

    // Deactivate one config object, turn on another.
    void SetConfiguration(int index)
    {
        // Asking again for the index already shown changes nothing.
        if (curType != index)
        {
            // An index past the end falls back to the first configuration.
            if(index >= Configurations.Length)
            {
                index = 0;
            }
            // -1 means no configuration has been activated yet, so there is nothing to hide.
            if(curType != -1)
            {
                Configurations[curType].SetActive(false);
            }

            Configurations[index].SetActive(true);
            curType = index;
        }
    }
}
