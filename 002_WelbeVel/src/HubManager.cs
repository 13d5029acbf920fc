/*
 * Prepares the hub scene. On Awake it clears the saved map position and rotation, stores the
 * LoadHub flag and lets every non-null quest run EnterHubMap. OnEnable tags purchases with the hub
 * location for analytics, and Start opens a session if none is running before raising the
 * return-to-hub event.
 */
using UnityEngine;
using AccountData = WelbeVel.Singleton<Account>;
using GameData = WelbeVel.Singleton<LoadInScenes>;

public class HubManager : MonoBehaviour
{
	#region Variables
	// First MenuTab
	public GameObject MainQuestAcceptButton;
	public AnimationCurve TestCurve;
    #endregion 

    protected virtual void Awake() 
	{
        PlayerData.MapLocation = new Vector3(0, 0, 0);
        PlayerData.MapRotation = new Vector3(0, 0, 0);
		PlayerData.LocationSet.Property = false;
        SecurePlayerPrefs.SetInt("LoadHub", 1);

        InitQuests();
	}
    
	protected virtual void InitQuests () 
	{
        foreach (var quest in WelbeVel.Quests.QuestManager.Quests)
        {
            var q = quest;
            q?.QuestData.EnterHubMap();
        }
    }

    protected virtual void OnEnable()
	{
		AnalyticsFacilitator.IAPLocation = "Hub";
    }

	protected virtual void Start () 
	{
        if (!AccountData.Instance.SessionStarted)
            EventManager.SessionStart ();
            
        EventManager.ReturnToHub ();
	}
	
	//DEBUGSTUFFFFF
	public virtual void TESTLoadTutorial()
	{
		// Resets the tutorial progress to its start before loading the mission map tutorial.
		PlayerPrefs.SetInt("TutorialIndex",0);
		GameData.Instance.LoadMissionMapTutorial();
	}
}
