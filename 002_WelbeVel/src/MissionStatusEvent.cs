/*
 * Forwards the mission-begin event from MissionEvents to the OnStart UnityEvent while this
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class MissionStatusEvent : MonoBehaviour
{
    public UnityEvent OnStart;

    void Begin()
    {
        if (OnStart != null)
        {
            OnStart.Invoke();
        }
    }

    void OnEnable()
    {
        MissionEvents.OnMissionBegin += Begin;
    }

    void OnDisable()
    {
        MissionEvents.OnMissionBegin -= Begin;
    }
}
