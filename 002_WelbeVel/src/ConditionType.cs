/// <summary>
/// What a mission objective's condition asks of the player; MissionObjective builds the matching
/// ObjectiveCondition for each.
/// </summary>
public enum ConditionType
{
    DestroyTargets,
    ReachDestination,
    ProtectTargets,
    TimeLimit,
    EnableGameObjects,
    SubscribeToGlobal,
    WatchNarrative,
    CollectTargets,
    Rescue
}
