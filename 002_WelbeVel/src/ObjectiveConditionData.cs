/*
 * Holds the inspector settings for one objective condition. ConditionType picks the kind, and only
 * the fields under that kind's header apply.
 */
using System;
using UnityEngine;

/// <summary>
/// The settings of one condition of a mission objective, as set in the inspector. Which fields
/// count depends on ConditionType.
/// </summary>
[Serializable]
public class ObjectiveConditionData
{
    public ConditionType ConditionType;

    [Tooltip("Tag of the spawners this condition uses")]
    public string SpawnerTag;

    [Header("Destroy / Protect targets")]
    public MissionDestructibles[] Destructibles;
    public uint RequiredTargets;
    [Tooltip("Count each destructible group on its own, against GroupRequiredTargets")]
    public bool UseSeperateRequiredTargets;
    /// <summary>
    /// One entry per Destructibles group, matched by index. Used only when
    /// UseSeperateRequiredTargets is set.
    /// </summary>
    public uint[] GroupRequiredTargets;

    [Header("Reach destination")]
    public Transform Destination;

    [Header("Time limit")]
    public float TimeLimit;
    [Tooltip("Running out of time completes the condition rather than failing it")]
    public bool SuccessOnZero;

    [Header("Enable game objects")]
    public GameObject[] EnableGameObjects;
    [I2.Loc.TermsPopup]
    public string ObjectiveDescriptionKey;
    [Tooltip("Message sent to the enabled objects")]
    public string SendMessageString;

    /// <summary>
    /// Defaults to -1, which is below any valid index into the mission's global conditions.
    /// </summary>
    [Header("Subscribe to global")]
    [Tooltip("Index into the mission's global conditions")]
    public int GlobalIndex = -1;

    [Header("Watch narrative")]
    public DialogueData Narrative;
}
