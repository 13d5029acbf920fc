/*
 * Hides the quit button each time this component is enabled and shows it when EventManager reports
 * a treasure mission start. QuitMission loads the mission map through LoadInScenes.
 */
using UnityEngine;

using WelbeVel;

public class TreasureMissionQuitButton : MonoBehaviour
{
    public GameObject QuitButton;

    private void OnEnable()
    {
        if (QuitButton != null)
            QuitButton.SetActive(false);

        EventManager.OnStartTreasureMission += EventManager_OnStartTreasureMission;
    }

    private void OnDisable()
    {
        EventManager.OnStartTreasureMission -= EventManager_OnStartTreasureMission;
    }



    public void QuitMission()
    {
        LoadInScenes.Instance.LoadMissionMap();
    }

    private void EventManager_OnStartTreasureMission()
    {
        if (QuitButton != null)
            QuitButton.SetActive(true);
    }
}
