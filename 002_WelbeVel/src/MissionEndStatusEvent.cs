/*
 * Relays the three mission-ending events from MissionEvents to inspector-assigned UnityEvents for
 * completion, failure and abort, listening only while enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class MissionEndStatusEvent : MonoBehaviour
{
    public UnityEvent OnVictory;
    public UnityEvent OnDefeat;
    public UnityEvent OnAbort;

    void OnEnable()
    {
        MissionEvents.OnMissionComplete += Victory;
        MissionEvents.OnMissionFail += Fail;
        MissionEvents.OnAbort += Abort;
    }

    private void Abort()
    {
        // The null checks cover a UnityEvent field that was never serialized or assigned.
        if (OnAbort != null)
        {
            OnAbort.Invoke();
        }
    }

    private void Fail()
    {
        if (OnDefeat != null)
        {
            OnDefeat.Invoke();
        }
    }

    private void Victory()
    {
        if (OnVictory != null)
        {
            OnVictory.Invoke();
        }
    }

    void OnDisable()
    {
        MissionEvents.OnMissionComplete -= Victory;
        MissionEvents.OnMissionFail -= Fail;
        MissionEvents.OnAbort -= Abort;
    }
}
