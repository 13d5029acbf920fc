/*
 * Runs a seasonal treasure hunt tied to one achievement. On enable it adds a sphere trigger and a
 * TriggerEvents component to each configured location. Entering a location moves the shared
 * TreasureTrigger object there, shows it and starts its distance fade. Touching that trigger opens
 * the found menu for HuntType. ClaimTreasure then records the find in the achievement's saveData
 * by location index and destroys that location. curTreasureIndex carries the location from the
 * enter event to ClaimTreasure, so a claim must follow an enter, and components added at runtime
 * are tracked and destroyed on disable so a later enable does not stack duplicates.
 */
using System;
using System.Collections.Generic;
using MissionMap;
using UnityEngine;
using WelbeVel;
using WelbeVel.Achievements;
using WelbeVel.UI;

public class ChristmasTreasureHunt : MonoBehaviour
{
    private Transform treasureLocation;
    [Header("The index is for saving, don't change the order")]
    public Transform[] TreasureLocations;
    
    public ChristmasTreasureLocation TreasureTrigger;
    public AchievementData achievemntData;

    private AchievementCondition data;

    private int TriggerRange = 150;
    public TreasureHuntType HuntType;
    private int curTreasureIndex = -1;
    private readonly List<Component> addedComponents = new List<Component>();

    void OnDisable()
    {
        foreach (Component c in addedComponents)
            if (c != null) Destroy(c);
        addedComponents.Clear();
    }

    void OnEnable()
    {
        treasureLocation = TreasureTrigger.transform;
        TreasureTrigger.OnTriggerEntered = OnChristmasTriggerEntered;

        data = AchievementManager.GetAchievementCondition(achievemntData.AchievementId);
        if (data == null)
            return;

        int levelCount = achievemntData.AchievementConditionData.Length;
        int complete = data.CurrentStar;

        // Stars still to earn. For example, 3 levels with 2 stars gives 1, so setup runs only
        // while data.IsComplete() returns false, and 0 skips setup entirely.
        int left = levelCount - complete;
        if (left > 1 || (left == 1 && !data.IsComplete()))
        {
            // Array.Resize keeps the existing flags and sizes saveData to one slot per location,
            // which is why the location order must stay fixed.
            Array.Resize(ref data.saveData, TreasureLocations.Length);
            for (int i = 0; i < TreasureLocations.Length; i++)
            {
                if (TreasureLocations[i] != null)
                    SetLocation(TreasureLocations[i], i);
            }
        }
    }
    
    void SetLocation(Transform location, int index)
    {
        SphereCollider collider = location.gameObject.AddComponent<SphereCollider>();
        collider.isTrigger = true;
        collider.gameObject.layer = LayerMask.NameToLayer("EnemyPersuit");
        collider.radius = TriggerRange;
        TriggerEvents tE = collider.gameObject.AddComponent<TriggerEvents>();
        addedComponents.Add(collider);
        addedComponents.Add(tE);
        tE.OnTriggerEnterEvent.AddListener(() => OnLocationEnter(location, index));
        tE.OnTriggerExitEvent.AddListener(() => OnLocationExit(location));
    }

    void OnLocationEnter(Transform location, int index)
    {
        // Remembered for ClaimTreasure, which indexes saveData and TreasureLocations with it; it
        // stays -1 until a location is entered.
        curTreasureIndex = index;
        treasureLocation.localPosition = location.localPosition;
        treasureLocation.gameObject.SetActive(true);
        TreasureTrigger.FadeStart();
    }

    void OnLocationExit(Transform location)
    {
        TreasureTrigger.FadeStop();
    }

    void OnChristmasTriggerEntered()
    {
        switch (HuntType)
        {
            // None (an unset field) and Christmas open the Christmas menu.
            case TreasureHuntType.None:
            case TreasureHuntType.Christmas:
                MenuManager.Instance.OpenMenu("ChristmasTreasureFound", true, true);
                break;
            case TreasureHuntType.Easter:
                MenuManager.Instance.OpenMenu("EasterTreasureFound", true, true);
                break;
            default:
                break;
        }
    }

    public void ClaimTreasure()
    {

        data.saveData[curTreasureIndex] = true;
        Destroy(TreasureLocations[curTreasureIndex].gameObject);
        treasureLocation.gameObject.SetActive(false);

        MissionMapEvents.ChristmasTreasureFound(HuntType);
    }

}
