/*
 * Button handler that signals a mission abort, then loads the menu.
 */
using WelbeVel;

using UnityEngine;
using WelbeVel.UI;

public class AbortMission : MonoBehaviour
{

    public void OnAbortButton()
    {
        MissionEvents.AbortMission();
        EventManager.LoadMenu();
    }
}
