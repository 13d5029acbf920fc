/// <summary>
/// Static events of a running battle mission: its start, objectives, end and failures raised from
/// outside the Mission. Raisers check for null first, as in EventManager.
/// </summary>
public static class MissionEvents
{
    public static event EventManager.Event OnMissionBegin;
    public static event EventManager.Event OnNewObjectiveBegin;
    public static event EventManager.Event OnObjectiveComplete;
    public static event EventManager.Event OnMissionComplete;
    public static event EventManager.Event OnMissionFail;
    public static event EventManager.Event OnAbort;

    /// <summary>
    /// Fails the running mission from outside (the Mission listens and fails its objective).
    /// </summary>
    public static event EventManager.Event OnExternalFailMission;

    /// <summary>
    /// Completes the running mission from outside (the Mission completes all its objectives).
    /// </summary>
    public static event EventManager.Event OnExternalCompleteMission;

    /// <summary>
    /// Replaces the objective text with the localised term, or the default text when the term has
    /// no translation.
    /// </summary>
    public static event EventManager.GenericDoubleDelegate<string, string> OnForceObjectiveText;

    /// <summary>
    /// Missions announce their title, description and rewards here as they start. Nothing in this
    /// version reads them back, so they are not kept.
    /// </summary>
    public static void RegisterMissionData(Mission.MissionData missionData)
    {
    }

    public static void MissionBegin()
    {
        if (OnMissionBegin != null)
            OnMissionBegin();
    }

    public static void NewObjectiveBegin()
    {
        if (OnNewObjectiveBegin != null)
            OnNewObjectiveBegin();
    }

    public static void ObjectiveComplete()
    {
        if (OnObjectiveComplete != null)
            OnObjectiveComplete();
    }

    public static void MissionComplete()
    {
        if (OnMissionComplete != null)
            OnMissionComplete();
    }

    public static void AbortMission()
    {
        if (OnAbort != null)
            OnAbort();
    }

    /// <summary>
    /// The mission is told to fail first, then listeners of the mission's end hear of the failure.
    /// </summary>
    public static void ExternalFailMission()
    {
        if (OnExternalFailMission != null)
            OnExternalFailMission();
        if (OnMissionFail != null)
            OnMissionFail();
    }
}
