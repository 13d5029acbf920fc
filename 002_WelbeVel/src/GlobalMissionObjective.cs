using System.Collections.Generic;

/// <summary>
/// The conditions that hold for the whole mission (a time limit, targets to protect, ...). They run
/// beside the current objective; objectives follow one through a SubscribeToGlobal condition.
/// Only the conditions the global objective builds itself are listed; a SubscribeToGlobal entry
/// here has nothing to follow and leaves its slot empty.
/// </summary>
public class GlobalMissionObjective
{
    public ObjectiveCondition[] objectiveConditions { get; protected set; }

    protected readonly List<ObjectiveConditionData> _conditionData;

    public GlobalMissionObjective(List<ObjectiveConditionData> conditionData)
    {
        _conditionData = conditionData ?? new List<ObjectiveConditionData>();
        objectiveConditions = new ObjectiveCondition[_conditionData.Count];
        for (int i = 0; i < _conditionData.Count; i++)
        {
            objectiveConditions[i] = Create(_conditionData[i]);
        }
    }

    protected static ObjectiveCondition Create(ObjectiveConditionData data)
    {
        switch (data.ConditionType)
        {
            case ConditionType.DestroyTargets:
                return new DestroyTargetsCondition(data.Destructibles, data.RequiredTargets, data.UseSeperateRequiredTargets, data.GroupRequiredTargets);
            case ConditionType.ReachDestination:
                return new ReachDestinationCondition(data.Destination);
            case ConditionType.ProtectTargets:
                return new ProtectTargetsCondition(data.Destructibles, data.RequiredTargets);
            case ConditionType.TimeLimit:
                return new TimeLimitCondition(data.TimeLimit, data.SuccessOnZero);
            case ConditionType.EnableGameObjects:
                return new EnableGameObjectsCondition(data.EnableGameObjects, data.ObjectiveDescriptionKey, data.SendMessageString);
            case ConditionType.WatchNarrative:
                return new WatchNarrativeCondition(data.Narrative);
            case ConditionType.CollectTargets:
                return new CollectTargetsCondition();
            case ConditionType.Rescue:
                return new RescueCondition();
        }
        return null;
    }

    /// <summary>
    /// Starts the conditions not started yet (an objective may have begun one already).
    /// </summary>
    public void Begin()
    {
        foreach (ObjectiveCondition condition in objectiveConditions)
        {
            if (condition != null && !condition.Active && !condition.Complete)
            {
                condition.Begin();
            }
        }
    }

    public void UpdateObjective()
    {
        foreach (ObjectiveCondition condition in objectiveConditions)
        {
            if (condition != null)
            {
                condition.UpdateCondition();
            }
        }
    }
}
