/*
 * Holds one objective's authored condition data and, on Begin, builds a live condition for each
 * entry, wires its success and fail callbacks, and starts it. The first condition to succeed or
 * fail ends the whole objective. All conditions are then unsubscribed and stopped, and the
 * matching ObjectiveSuccess or ObjectiveFail action is raised to the owning Mission.
 * UpdateObjective ticks the live conditions each frame once at least one has been created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MissionObjective
{
    public string ObjectiveDescription;
    /// <summary>
    /// Authored inputs; Begin builds one slot per entry in the same order, so indices in
    /// objectiveConditions match the indices here.
    /// </summary>
    [SerializeField] public List<ObjectiveConditionData> ObjectiveConditionData;

    public Action ObjectiveSuccess;
    public Action ObjectiveFail;

    /// <summary>
    /// Filled by Begin; a slot stays null when the entry's ConditionType has no case in the switch.
    /// </summary>
    public ObjectiveCondition[] objectiveConditions { get; protected set; }
    /// <summary>
    /// Set only in Begin, and only when at least one condition was created.
    /// </summary>
    protected bool active;

    /// <summary>
    /// Returns the number of complete conditions in objectiveConditions; null slots don't count.
    /// It throws before Begin has filled the array.
    /// </summary>
    public int ObjectiveConditionCompleteCount()
    {
        int amount = 0;

        foreach (var condition in objectiveConditions)
        {
            if (condition != null && condition.Complete)
                amount++;
        }
        return amount;
    }

    /// <summary>
    /// The caller must already have begun the global objective so that its condition array exists
    /// for SubscribeToGlobal entries.
    /// </summary>
    public void Begin(ref GlobalMissionObjective globalObjective)
    {
        objectiveConditions = new ObjectiveCondition[ObjectiveConditionData.Count];

        //change amount of targets based on difficulty
        float maxObjectiveConditionAmount = 1;
        // Example: difficulty 2 gives a factor of 1.5, so 5 required destroy targets become 7.5,
        // and the uint cast truncates that to 7. Difficulty 0 or a missing LoadInScenes keeps the
        // factor at 1.
        if (WelbeVel.Singleton<LoadInScenes>.Instance != null && WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty > 0)
            maxObjectiveConditionAmount += 0.25f * WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty; //aditional 25% per difficulty


        for (int i = 0; i < ObjectiveConditionData.Count; i++)
        {
            bool completeOnBegin = false;
            switch (ObjectiveConditionData[i].ConditionType)
            {
                case ConditionType.DestroyTargets:
                    objectiveConditions[i] = new DestroyTargetsCondition(ObjectiveConditionData[i].Destructibles, (uint)(ObjectiveConditionData[i].RequiredTargets * maxObjectiveConditionAmount), ObjectiveConditionData[i].UseSeperateRequiredTargets, ObjectiveConditionData[i].GroupRequiredTargets);
                    break;

                case ConditionType.ReachDestination:
                    objectiveConditions[i] = new ReachDestinationCondition(ObjectiveConditionData[i].Destination);
                    break;

                case ConditionType.ProtectTargets:
                    // Required targets here are not scaled by difficulty, unlike DestroyTargets.
                    objectiveConditions[i] = new ProtectTargetsCondition(ObjectiveConditionData[i].Destructibles, ObjectiveConditionData[i].RequiredTargets);
                    break;

                case ConditionType.TimeLimit:
                    objectiveConditions[i] = new TimeLimitCondition(ObjectiveConditionData[i].TimeLimit, ObjectiveConditionData[i].SuccessOnZero);
                    break;

                case ConditionType.EnableGameObjects:
                    objectiveConditions[i] = new EnableGameObjectsCondition(ObjectiveConditionData[i].EnableGameObjects, ObjectiveConditionData[i].ObjectiveDescriptionKey, ObjectiveConditionData[i].SendMessageString);
                    break;

                case ConditionType.SubscribeToGlobal:
                    // A negative index means no global condition was picked, and it throws.
                    // Otherwise the global condition is started if it is not yet running and is
                    // wrapped so this objective sees its outcome.
                    int index = ObjectiveConditionData[i].GlobalIndex;
                    if (index >= 0)
                    {
                        // Read before wrapping, so a global condition that is already met can
                        // complete this objective right after Begin.
                        completeOnBegin = globalObjective.objectiveConditions[index].Complete;
                        if (!globalObjective.objectiveConditions[index].Active)
                            globalObjective.objectiveConditions[index].Begin();
                        objectiveConditions[i] = new GlobalCondition(globalObjective.objectiveConditions[index]);
                    }
                    else
                    {
                        throw new Exception("No Global Objective Condition selected!");
                    }
                    break;

                case ConditionType.WatchNarrative:
                    objectiveConditions[i] = new WatchNarrativeCondition(ObjectiveConditionData[i].Narrative);
                    break;

                case ConditionType.CollectTargets:
                    objectiveConditions[i] = new CollectTargetsCondition();
                    break;
                case ConditionType.Rescue:
                    objectiveConditions[i] = new RescueCondition();
                    break;
            }

            // Unknown condition types leave a null slot, which is skipped here and in every loop
            // below.
            if (objectiveConditions[i] != null)
            {
                objectiveConditions[i].ConditionSuccess += OnConditionSuccess;
                objectiveConditions[i].ConditionFail += OnConditionFail;
                objectiveConditions[i].Begin();
                active = true;
                // Invokes the success delegate directly; since OnConditionSuccess was just
                // subscribed, the objective ends synchronously inside Begin.
                if (completeOnBegin)
                    objectiveConditions[i].ConditionSuccess();
            }
        }

        // Raised after all slots are built; if a condition completed during Begin, the success
        // chain has already run before this event fires.
        MissionEvents.NewObjectiveBegin();
    }

    public void UpdateObjective()
    {
        if (active)
        {
            for (int i = 0; i < objectiveConditions.Length; i++)
            {
                if (objectiveConditions[i] != null)
                    objectiveConditions[i].UpdateCondition();
            }
        }
    }

    /// <summary>
    /// One succeeding condition is enough to succeed the objective. All slots are unsubscribed and
    /// stopped first, so no other condition can raise success or fail afterwards, and then the
    /// owner is told.
    /// </summary>
    protected void OnConditionSuccess()
    {
        for (int i = 0; i < ObjectiveConditionData.Count; i++)
        {
            if (objectiveConditions[i] != null)
            {
                objectiveConditions[i].ConditionSuccess -= OnConditionSuccess;
                objectiveConditions[i].ConditionFail -= OnConditionFail;
                objectiveConditions[i].Stop();
            }
        }

        if (ObjectiveSuccess != null)
            ObjectiveSuccess.Invoke();
    }

    /// <summary>
    /// Mirrors OnConditionSuccess: a single failing condition fails the objective after all
    /// conditions are detached and stopped.
    /// </summary>
    protected void OnConditionFail()
    {
        for (int i = 0; i < ObjectiveConditionData.Count; i++)
        {
            if (objectiveConditions[i] != null)
            {
                objectiveConditions[i].ConditionSuccess -= OnConditionSuccess;
                objectiveConditions[i].ConditionFail -= OnConditionFail;
                objectiveConditions[i].Stop();
            }
        }

        if (ObjectiveFail != null)
            ObjectiveFail.Invoke();
    }


}
