/*
 * Turns gameplay events into stat increments. Handlers subscribe in OnEnable and unsubscribe in
 * OnDisable, and each one bumps a key on PlayerStatsManager and, for most events, a matching
 * collection on SocialStatsManager. Play time is saved by OnApplicationQuit, which is also wired
 * to scene loads, pausing and focus loss so elapsed seconds are recorded at each of those.
 */
using UnityEngine;
using WelbeVel.SocialPlatforms;

internal class PlayerStatsUpdater : MonoBehaviour
{
	/// <summary>
	/// These strings are the stat keys shared by both managers.
	/// </summary>
	public static readonly string Destroyed_Ship = "destroyed_ship";
	public static readonly string Leveled_Up = "leveled_up";
	public static readonly string Cannon_Normal = "cannon_normal";
	public static readonly string Cannon_Chain = "cannon_chain";
	public static readonly string Cannon_Scatter = "cannon_scatter";
	public static readonly string Cannon_Fire = "cannon_fire";
	public static readonly string Cannon_Used = "cannon_used";
	public static readonly string Mortar_Used = "mortar_used";
	public static readonly string Mission_Complete = "mission_complete";
	public static readonly string Mission_Failed = "mission_failed";
	public static readonly string Boarding_Success = "boarding_success";
	public static readonly string Boarding_Failed = "boarding_failed";
	public static readonly string Game_Time = "game_time_new";
	public static readonly string Quest_Completed = "quest_completed";

	/// <summary>
	/// Unscaled seconds at the last play-time save; starting at zero makes the first save count
	/// from game start.
	/// </summary>
	long lastSaveTime;
	/// <summary>
	/// Guards OnApplicationQuit against running again while a save is in progress.
	/// </summary>
	bool savingTime;

	void OnEnable ()
	{
		EventManager.OnEnemyKilled += OnEnemyKilled;
		EventManager.OnAmmoUsed += OnAmmoUsed;
		EventManager.OnMissionComplete += OnMissionComplete;
		EventManager.OnMissionFail += OnMissionFail;
		EventManager.OnBoardingComplete += OnBoardingComplete;
		HubEvents.OnQuestCompleted += OnQuestCompleted;
		EventManager.OnLoadScene += OnApplicationQuit;
		EventManager.OnApplicationQuit += OnApplicationQuit;
		EventManager.OnApplicationPaused += OnApplicationQuit;
		EventManager.OnApplicationLostFocus += OnApplicationQuit;
	}

	void OnDisable ()
	{
		EventManager.OnEnemyKilled -= OnEnemyKilled;
		EventManager.OnAmmoUsed -= OnAmmoUsed;
		EventManager.OnMissionComplete -= OnMissionComplete;
		EventManager.OnMissionFail -= OnMissionFail;
		EventManager.OnBoardingComplete -= OnBoardingComplete;
		HubEvents.OnQuestCompleted -= OnQuestCompleted;
		EventManager.OnLoadScene -= OnApplicationQuit;
		EventManager.OnApplicationQuit -= OnApplicationQuit;
		EventManager.OnApplicationPaused -= OnApplicationQuit;
		EventManager.OnApplicationLostFocus -= OnApplicationQuit;
	}

	/// <summary>
	/// Unity also calls this on quit as a MonoBehaviour message, so it can run twice; the second
	/// call adds only the seconds since the first.
	/// </summary>
	void OnApplicationQuit ()
	{
		if (savingTime) return;
		savingTime = true;

		// Truncated to whole seconds: at 125.9 with lastSaveTime 60, 65 seconds are added.
		long currentTime = (long) Time.unscaledTime;
		long elapsedTime = currentTime - lastSaveTime;

		PlayerStatsManager.Instance.IncrementStat (Game_Time, elapsedTime);
		lastSaveTime = currentTime;
		savingTime = false;
	}

	void OnBoardingComplete (bool success)
	{
		// The result picks which of the two keys is incremented in both managers.
		PlayerStatsManager.Instance.IncrementStat (success ? Boarding_Success : Boarding_Failed);
		SocialStatsManager.Instance.IncrementCollection (success ? Boarding_Success : Boarding_Failed);
	}

	void OnMissionFail ()
	{
		PlayerStatsManager.Instance.IncrementStat (Mission_Failed);
	}

	void OnMissionComplete ()
	{
		PlayerStatsManager.Instance.IncrementStat (Mission_Complete);
		SocialStatsManager.Instance.IncrementCollection (Mission_Complete);
	}

	void OnQuestCompleted ()
	{
		PlayerStatsManager.Instance.IncrementStat (Quest_Completed);
		SocialStatsManager.Instance.IncrementCollection (Quest_Completed);
	}

	void OnEnemyKilled (Transform t)
	{
		PlayerStatsManager.Instance.IncrementStat (Destroyed_Ship);
		SocialStatsManager.Instance.IncrementCollection (Destroyed_Ship);
	}

	void OnAmmoUsed (ProjectileType type, int count)
	{
		switch (type)
		{
			// None is counted as a normal cannonball, which is not sent to the social collection.
			case ProjectileType.None:
			case ProjectileType.Cannonball:
				PlayerStatsManager.Instance.IncrementStat (Cannon_Normal);
				break;
			case ProjectileType.Chain:
				PlayerStatsManager.Instance.IncrementStat (Cannon_Chain);
				SocialStatsManager.Instance.IncrementCollection (Cannon_Chain);
				break;
			case ProjectileType.Fireball:
				PlayerStatsManager.Instance.IncrementStat (Cannon_Fire);
				SocialStatsManager.Instance.IncrementCollection (Cannon_Fire);
				break;
			case ProjectileType.Scatter:
				PlayerStatsManager.Instance.IncrementStat (Cannon_Scatter);
				SocialStatsManager.Instance.IncrementCollection (Cannon_Scatter);
				break;
		}

		// Every ammo event, whatever its type, also adds one to the total cannon count and social
		// progress.
		PlayerStatsManager.Instance.IncrementStat (Cannon_Used);
		SocialStatsManager.Instance.IncrementProgress (Cannon_Used);
	}
}
