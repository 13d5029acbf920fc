/*
 * Runs the tutorial as a chain of chapters whose progress is saved in PlayerPrefs under
 * TutorialIndex. Start reads the saved index, opens the menu with that index and sets
 * TutorialUI.HideAllTutorials until this object is destroyed. Each Complete method stores a
 * chapter number from 1 to 7, and several also load the next gameplay or mission-map scene. The
 * other public methods prepare a step's scene: they remove the daily rewards menu, hide or show
 * map locations, top up lumber and set ammo. The MapLocation array is cached and shared by
 * SetSettlements, SetHub and HideSettlements.
 */
using MissionMap;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel.Analytics;
using WelbeVel.Quests;
using WelbeVel.UI;

namespace WelbeVel.Tutorial
{
  public class TutorialManager : TutorialMenuManager
  {
    public static event EventManager.Event OnNextChapter;

		int curIndex;
		InputManager im;
		/// <summary>
		/// Looks the InputManager up on first use, and again if the cached one has been destroyed,
		/// since Unity's bool conversion treats a destroyed object as false.
		/// </summary>
		InputManager inputManager => im ? im : im = FindObjectOfType<InputManager>();
    MissionMap.MissionMap missionMap;
    MapLocation[] locations;
    protected override void Start()
    {
      base.Start();
      AnalyticsManager.IsTutorial = true;
      AnalyticsManager.CreateEvent("Tutorial", "Start");

			// A missing key yields 0, so a first run starts at the first chapter.
			curIndex = PlayerPrefs.GetInt("TutorialIndex", 0);

			OpenMenu(curIndex, false, true);

			TutorialUI.HideAllTutorials = true;
    }
		void SaveTutorialIndex()
		{
			PlayerPrefs.SetInt("TutorialIndex", curIndex);
		}
    public static void NextChapter()
    {
      // With no subscribers the event is null and the call does nothing.
      if(OnNextChapter != null) OnNextChapter();
    }

    public void SetSpeedToZero()
    {
      inputManager.ToggleForwardInput(false);
      inputManager.ToggleForwardInput(false);
    }

		public void AnalyticsStart(string ID)
		{
			AnalyticsManager.CreateEvent("Tutorial", "Start " + ID);
		}
		public void AnalyticsEnd(string ID)
		{
			AnalyticsManager.CreateEvent("Tutorial", "Complete " + ID);
		}

		public void SetMapScreen() 
    {
      missionMap = FindObjectOfType<MissionMap.MissionMap>();
      missionMap.gameObject.SetActive(false);

      MenuManager manager = MenuManager.Instance;
      if (manager == null)
        manager = FindObjectOfType<MenuManager>();
      var dailyRewards = manager.GetMenuInfo("DailyRewards");
      // These checks let the method run when the daily rewards menu is absent or already
      // destroyed.
      if (dailyRewards != null && dailyRewards.MenuRect != null)
      {
        Destroy(dailyRewards.MenuRect.gameObject);
      }
    }

    public void CompleteMapScreen()
    {
			Debug.Log("Load Gameplay!");
			curIndex = 1;
			SaveTutorialIndex();
			LoadInScenes.Instance.LoadGameplayTutorial(0);
    }

    public void GenerateEnemyData()
    {
      PlayerData.CurrentEnemy = new MissionMap.EnemyShipData(1);
      PlayerData.CurrentEnemy.SetTutorial();
    }
    public void CompleteGameplay()
    {
			Debug.Log("Load map!");
			curIndex = 2;
			SaveTutorialIndex();
			LoadInScenes.Instance.LoadMissionMapTutorial();
    }

    public void SetSettlements()
    {
      MenuManager manager = MenuManager.Instance;
      if (manager == null)
        manager = FindObjectOfType<MenuManager>();
      var dailyRewards = manager.GetMenuInfo("DailyRewards");
      Destroy(dailyRewards.MenuRect.gameObject);

			// Reuses the map found by SetMapScreen while it is still alive; otherwise searches the
			// scene.
			if (!missionMap)
				missionMap = FindObjectOfType<MissionMap.MissionMap>();

			missionMap.StopSpawning();
			MapShip[] ships = FindObjectsOfType<MapShip>();
			for (int i = 0, iMax = ships.Length; i < iMax; i++)
			{
				ships[i].gameObject.SetActive(false);
			}

			// Rebuilds the cache when it was never filled or its first entry was destroyed, as
			// after a scene reload; an empty array is kept as it is.
			if(locations == null || (locations.Length > 0 && !locations[0]))
				locations = FindObjectsOfType<MapLocation>();
			for (int i = 0; i < locations.Length; i++)
			{
				MapLocation l = locations[i];
				// Only Clarence Town stays active; every other location is hidden.
				if(l.LocationID != LocationID.Settlement_ClarenceTown)
				{
					l.gameObject.SetActive(false);
					continue;
				}
			}

      // Tops the ship's lumber up to exactly the quest amount: holding 2 adds 3, and holding 5 or
      // more adds nothing.
      float lumberCount = InventoryBehaviour.GetInventoryAmount(Account.Instance.ShipInventory.Property, ItemType.Lumber);
      float lumberAmount = 5;
      if (lumberCount < lumberAmount)
      {
        Account.Instance.AddInventoryItem(InventoryType.ShipInventory, new InventoryItem(ItemType.Lumber, lumberAmount - lumberCount));
      }

			// The deliver quest is created only if Clarence Town has no quest yet, so calling this
			// twice does not add a second one.
			Quest[] quests = QuestManager.GetQuestsByLocationID(LocationID.Settlement_ClarenceTown);
			if(quests == null || quests.Length == 0)
				QuestManager.CreateQuest(QuestType.Deliver, ItemType.Lumber, LocationID.Settlement_ClarenceTown, (uint)Mathf.FloorToInt(lumberAmount), 160, ItemType.GoldCoins, 0, InventoryType.ShipInventory);
		}

		public void SetHub()
		{
			// Reads the cached locations without refreshing them, so SetSettlements or
			// HideSettlements must have filled the cache first.
			for (int i = 0; i < locations.Length; i++)
			{
				MapLocation l = locations[i];
				if (l.LocationID == LocationID.Hub)
				{
					l.gameObject.SetActive(true);
					continue;
				}

				l.gameObject.SetActive(false);
			}
		}

    public void CompleteAndLoadHub()
		{
			curIndex = 3;
			SaveTutorialIndex();
		}
    public void InitializeHub()
    {
      MenuManager manager = MenuManager.Instance;
      if (manager == null)
        manager = FindObjectOfType<MenuManager>();
      var dailyRewards = manager.GetMenuInfo("DailyRewards");
      if (dailyRewards != null && dailyRewards.MenuRect != null)
      {
        Destroy(dailyRewards.MenuRect.gameObject);
      }
    }
    public void CompleteHub()
    {
			curIndex = 4;
			SaveTutorialIndex();
			LoadInScenes.Instance.LoadMissionMapTutorial();
		}

		public void HideSettlements()
		{
			if (locations == null || (locations.Length > 0 && !locations[0]))
				locations = FindObjectsOfType<MapLocation>();
			for (int i = 0; i < locations.Length; i++)
			{
				MapLocation l = locations[i];
				l.gameObject.SetActive(false);
			}
		}
    public void CompleteEngage()
    {
      curIndex = 5;
			SaveTutorialIndex();
			LoadInScenes.Instance.LoadGameplayTutorial(1);
		}

    public void GiveChainShotAmmo()
    {
      Account.Instance.AmmoAmounts.Property[ProjectileType.Chain] = -1;
			Account.Instance.AmmoAmounts.Property[ProjectileType.Fireball] = -1;
			FindObjectOfType<AmmoTypes>().RequestAmmoAmounts();
    }

    public void ResetChainShotAmmo()
    {
			Account.Instance.AmmoAmounts.Property[ProjectileType.Chain] = 0;
			Account.Instance.AmmoAmounts.Property[ProjectileType.Fireball] = 0;
		}

		public void CompleteSpecialAmmoAndLoadHub()
		{
			curIndex = 6;
			SaveTutorialIndex();
		}

    public void GiveCargo()
    {
      float lumberCount = InventoryBehaviour.GetInventoryAmount(Account.Instance.ShipInventory.Property, ItemType.Lumber);
      // Same top-up as in SetSettlements but to 9: holding 4 adds 5.
      float lumberAmount = 9;
      if (lumberCount < lumberAmount)
      {
        Account.Instance.AddInventoryItem(InventoryType.ShipInventory, new InventoryItem(ItemType.Lumber, lumberAmount - lumberCount));
      }
    }

    public void OpenFirstMates()
    {
      var menu = FindObjectOfType<WelbeVel.UI.UISwitchMenu>();
      menu.SelectedIndex = 1;
    }

    public void CompleteTutorial()
    {
      curIndex = 7;
			SaveTutorialIndex();

      // Re-enables the Set Sail button, found by its hierarchy path, and unloads the scene named
      // Tutorial.
      GUIInputController.Instance.TurnOnByName("Hub/Buttons/Set Sail");
      SceneManager.UnloadSceneAsync("Tutorial");
      AnalyticsManager.CreateEvent("Tutorial", "Complete");
      AnalyticsManager.IsTutorial = false;
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();

      // Undoes the flag set in Start, so regular tutorial UI is no longer suppressed.
      TutorialUI.HideAllTutorials = false;
    }
  }
}
