/*
 * Runs a mission as an ordered list of objectives plus a set of global conditions that stay live
 * across all of them. Start registers placeholder mission data, begins the global objective and
 * then objective 0. Update ticks only the current objective and the global one while the mission
 * is active. Each objective's success or fail callback either advances the index or ends the
 * mission, and external events feed into the same two paths. GetSpawnerTags gathers the spawner
 * tag of every condition for callers to query.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Mission : MonoBehaviour
{
    /// <summary>
    /// Plain serializable pair of currency amounts; the parameterless constructor leaves both at
    /// zero, which serves as the empty reward in GetDifficultyReward and Start.
    /// </summary>
    [Serializable] public class MissionReward
    {
        [SerializeField] public int SoftCurrencyReward;
        [SerializeField] public int HardCurrencyReward;

        public MissionReward() { }

        public MissionReward(int soft, int hard)
        {
            SoftCurrencyReward = soft;
            HardCurrencyReward = hard;
        }
    }

    /// <summary>
    /// Read-only bundle passed to MissionEvents.RegisterMissionData; the three rewards are picked
    /// by difficulty through GetDifficultyReward.
    /// </summary>
    public class MissionData
    {
        public readonly string MissionTitle;
        public readonly string MissionDescription;
        public readonly uint MissionNumber;
        public readonly MissionReward EasyReward;
        public readonly MissionReward NormalReward;
        public readonly MissionReward HardReward;

        public MissionData(string missionTitle, string missionDescription, uint missionNumber, MissionReward easyReward, MissionReward normalReward, MissionReward hardReward)
        {
            MissionTitle = missionTitle;
            MissionDescription = missionDescription;
            MissionNumber = missionNumber;
            EasyReward = easyReward;
            NormalReward = normalReward;
            HardReward = hardReward;
        }

        /// <summary>
        /// Maps difficulty 0, 1 and 2 to the easy, normal and hard reward; any other value, such as
        /// -1 or 3, falls through to a fresh zero reward rather than null.
        /// </summary>
        public MissionReward GetDifficultyReward(int difficulty)
        {
            switch (difficulty)
            {
                case 0: return EasyReward;
                case 1: return NormalReward;
                case 2: return HardReward;
            }
            
            return new MissionReward();
        }
    }

    /// <summary>
    /// Must hold at least one entry, because Start and Update index it at CurrentObjectiveIndex
    /// without a bounds check.
    /// </summary>
    [SerializeField] protected List<MissionObjective> Objectives = new List<MissionObjective>();
    /// <summary>
    /// Conditions that live for the whole mission; objective conditions of type SubscribeToGlobal
    /// reach them by GlobalIndex.
    /// </summary>
    [SerializeField] protected List<ObjectiveConditionData> GlobalConditions = new List<ObjectiveConditionData>();
    [SerializeField] protected uint MissionNumber = 1;

    /// <summary>
    /// Raised after every objective success, including the last one, once the mission has already
    /// advanced or completed.
    /// </summary>
    public Action ObjectiveSuccess;
    protected GlobalMissionObjective globalObjective;

    /// <summary>
    /// True from the end of Start until MissionComplete or OnObjectiveFail; gates Update and the
    /// fail handler.
    /// </summary>
    protected bool active;

    public int CurrentObjectiveIndex { get; protected set; }
    /// <summary>
    /// Returns null once the index has moved past the last objective, which OnObjectiveSuccess does
    /// on the final success.
    /// </summary>
    public MissionObjective CurrentMissionObjective { get { if (CurrentObjectiveIndex < Objectives.Count) return Objectives[CurrentObjectiveIndex]; return null; } }
    public int TotalObjectives { get { if (Objectives == null) return 0; return Objectives.Count; } }
    public bool IsActive { get { return active; } }
    public int GetMissionNumber { get { return (int)MissionNumber; } }

    /// <summary>
    /// Paired with OnDisable so a disabled mission stops reacting; a player death takes the same
    /// path as an external fail.
    /// </summary>
    protected virtual void OnEnable()
    {
        EventManager.OnPlayerKilled += MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalFailMission += MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalCompleteMission += MissionEvents_OnCompleteMission;
    }

    protected virtual void OnDisable()
    {
        EventManager.OnPlayerKilled -= MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalFailMission -= MissionEvents_OnExternalFailMission;
        MissionEvents.OnExternalCompleteMission -= MissionEvents_OnCompleteMission;
    }

    private void MissionEvents_OnExternalFailMission()
    {
        OnObjectiveFail();
    }

    /// <summary>
    /// Forces completion by succeeding the current objective over and over; each call advances the
    /// index, and the loop ends when MissionComplete clears active after the last one. With 3
    /// objectives and the index at 1, it runs twice.
    /// </summary>
    private void MissionEvents_OnCompleteMission()
    {
        while(active)
        OnObjectiveSuccess();
    }

    protected virtual void Start()
    {
        string title = string.Empty;
        string description = string.Empty;

        MissionReward defaultReward = new MissionReward();
        // Title and description are empty, and all three difficulties share one zero reward
        // instance.
        MissionEvents.RegisterMissionData(new MissionData(title, description, MissionNumber, defaultReward, defaultReward, defaultReward));

        CurrentObjectiveIndex = 0;
        // The global objective must begin before the first objective, because an objective's Begin
        // may read and start its global conditions.
        globalObjective = new GlobalMissionObjective(GlobalConditions);
        globalObjective.Begin();
        StartCurrentObjective();
        // Set only after the first objective has started, so Update never ticks a mission that is
        // still being set up.
        active = true;
        MissionEvents.MissionBegin();
    }

    private void Update()
    {
        if (active)
        {
            // After the last success the index equals Objectives.Count, but active is already
            // false by then, so this is never reached with that index.
            Objectives[CurrentObjectiveIndex].UpdateObjective();
            globalObjective.UpdateObjective();
        }
    }

    protected void StartCurrentObjective()
    {
        // Subscribed before Begin, because Begin can raise success right away when a subscribed
        // global condition is already complete.
        Objectives[CurrentObjectiveIndex].ObjectiveSuccess += OnObjectiveSuccess;
        Objectives[CurrentObjectiveIndex].ObjectiveFail += OnObjectiveFail;
        Objectives[CurrentObjectiveIndex].Begin(ref globalObjective);
    }

    /// <summary>
    /// Detaches the finished objective first so a late callback from it cannot advance the mission
    /// again; the logged number is the new index, which equals how many objectives are done.
    /// </summary>
    public void OnObjectiveSuccess()
    {
        Objectives[CurrentObjectiveIndex].ObjectiveSuccess -= OnObjectiveSuccess;
        Objectives[CurrentObjectiveIndex].ObjectiveFail -= OnObjectiveFail;
        CurrentObjectiveIndex++;

        if (CurrentObjectiveIndex < Objectives.Count)
        {
            Debug.Log("OBJECTIVE " + CurrentObjectiveIndex + " COMPLETE");
            MissionEvents.ObjectiveComplete();
            StartCurrentObjective();
        }
        else
        {
            MissionComplete();
        }

        if (ObjectiveSuccess != null)
            ObjectiveSuccess.Invoke();
    }

    protected virtual void MissionComplete()
    {
        Debug.Log("MISSION COMPLETE");
        active = false;
        EventManager.PreMissionComplete();
    }

    /// <summary>
    /// Returns early when the mission is no longer active, so a player death after completion or a
    /// second fail does nothing.
    /// </summary>
    public void OnObjectiveFail()
    {
        if (!active)
            return;

        Objectives[CurrentObjectiveIndex].ObjectiveSuccess -= OnObjectiveSuccess;
        Objectives[CurrentObjectiveIndex].ObjectiveFail -= OnObjectiveFail;

        Debug.Log("MISSION FAIL");

        // The fail menu is opened from the callback passed to ShowDefeatAnimation, not directly
        // here.
        EventManager.ShowDefeatAnimation(() =>
        {
            WelbeVel.UI.MenuManager.Instance.OpenMenu(PlayerData.MissionFail, true, true);
        });

        active = false;
    }

    /// <summary>
    /// Global condition tags come first, then each objective's condition tags in order, with
    /// duplicates kept. Example: 1 global condition plus objectives with 2 and 1 conditions gives 4
    /// entries.
    /// </summary>
    public string[] GetSpawnerTags()
    {
        List<string> tags = new List<string>();
        for(int i = 0; i < GlobalConditions.Count; i++)
        {
            tags.Add(GlobalConditions[i].SpawnerTag);
        }
        for (int i = 0; i < Objectives.Count; i++)
        {
            for (int j = 0; j < Objectives[i].ObjectiveConditionData.Count; j++)
            {
                tags.Add(Objectives[i].ObjectiveConditionData[j].SpawnerTag);
            }
        }

        return tags.ToArray();
    }
}
