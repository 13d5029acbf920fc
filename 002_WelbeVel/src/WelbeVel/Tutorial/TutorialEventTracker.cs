/*
 * Runs the scripted tutorial through public step methods. Some steps change the scene once: they
 * hide locations, ships, offers and menus, grant currency or ammo, or send analytics events. Other
 * steps arm a listener for a player action. When the action happens, that listener usually removes
 * its own subscription, clears beganTracking and calls TutorialManager.NextChapter. Most Track
 * methods arm only when the toggling canTrack getter returns true, and some handlers ignore events
 * once beganTracking is false. Scene objects are found lazily and cached in fields, and some pairs
 * must run in order, such as GiveChainShotAmmo before ResetChainShotAmmo.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Analytics;
using WelbeVel.DailyReward;
using WelbeVel.Garage;
using WelbeVel.Hub;
using WelbeVel.Quests;
using WelbeVel.UI;
using TravelingMerchant = MissionMap.TravelingMerchant.MissionMapTravelingMerchant;

namespace WelbeVel.Tutorial
{
    /// <summary>
    /// Holds no chapter index of its own: progress moves forward only through the static
    /// TutorialManager.NextChapter, plus TutorialManager.CompleteHub in SetSail.
    /// </summary>
    public class TutorialEventTracker : MonoBehaviour
    {
        /// <summary>
        /// Backing field for player; it stays null until the property is first read.
        /// </summary>
        Player p;
        Player player
        {
            get
            {
                // Unity's bool conversion treats a destroyed component as false, so the lookup
                // runs again after the cached Player is destroyed. If no object has the Player
                // tag, FindGameObjectWithTag returns null and GetComponent throws.
                if (!p) p = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
                return p;
            }
        }

        MissionMap.PlayerMapShip pm;
        MissionMap.PlayerMapShip playerMap
        {
            get
            {
                // Same lazy cache as player: the first active PlayerMapShip is found once and
                // reused until it is destroyed.
                if (!pm) pm = FindObjectOfType<MissionMap.PlayerMapShip>();
                return pm;
            }
        }

        EnemyHealth eh;
        EnemyHealth enemyHealth
        {
            get
            {
                // Finds the first active EnemyHealth. With several enemies present,
                // TrackCrippledEnemy and TrackCrippledSails watch only the one Unity returns here.
                if (!eh) eh = FindObjectOfType<EnemyHealth>();
                return eh;
            }
        }

        /// <summary>
        /// These buttons are captured when their Track method arms, so the matching handler can
        /// remove the same listener later.
        /// </summary>
        UIButton takeAllButton;
        UIButton leaveBoardingButton;

        MissionMap.MissionMapUI mmui;
        MissionMap.MissionMapUI missionMapUI
        {
            get
            {
                if (!mmui) mmui = FindObjectOfType<MissionMap.MissionMapUI>();
                return mmui;
            }
        }

        /// <summary>
        /// Fully qualified here; SetShipIndex declares a local gm that shadows this field.
        /// </summary>
        WelbeVel.Garage.GarageMenu gm;
        WelbeVel.Garage.GarageMenu garageMenu
        {
            get
            {
                if (!gm) gm = FindObjectOfType<WelbeVel.Garage.GarageMenu>();
                return gm;
            }
        }

        /// <summary>
        /// One arm flag shared by every step. canTrack sets it and each completing handler clears
        /// it, so two steps cannot both be armed through canTrack at the same time.
        /// </summary>
        bool beganTracking;

        /// <summary>
        /// Reading this toggles beganTracking. From false it becomes true and returns true, so the
        /// step arms. From true it becomes false and returns false, so a Track call made while an
        /// earlier step is still armed subscribes nothing and disarms instead; the next call then
        /// arms normally.
        /// </summary>
        bool canTrack
        {
            get
            {
                if (!beganTracking)
                {
                    beganTracking = true;
                }
                else
                {
                    beganTracking = false;
                }
                return beganTracking;
            }
        }

        /// <summary>
        /// Record whether each tutorial part was skipped, so skip events fire once and completion
        /// events are not sent for skipped parts.
        /// </summary>
        bool _tutorialSkip1;
        bool _tutorialSkip2;

        /// <summary>
        /// Advances after a delay in scaled seconds, because WaitForSeconds counts scaled time;
        /// while Time.timeScale is 0 the chapter does not advance.
        /// </summary>
        public void NextChapterAfterWait(float seconds)
        {
            // The string overload finds Wait by name and passes seconds as its single argument; a
            // wrong name fails only at run time.
            StartCoroutine("Wait", seconds);
        }

        IEnumerator Wait(float seconds)
        {
            WaitForSeconds wfs = new WaitForSeconds(seconds);
            yield return wfs;
            TutorialManager.NextChapter();
        }

        public void TrackDragInput()
        {
            // Arms only if canTrack flips beganTracking to true; setting a target on the map ship
            // then finishes this step.
            if (canTrack)
            {
                playerMap.OnTargetSet += PlayerMap_OnTargetSet;
            }
        }

        void PlayerMap_OnTargetSet()
        {
            // Events arriving after the step was disarmed are ignored.
            if (!beganTracking) return;
            playerMap.OnTargetSet -= PlayerMap_OnTargetSet;
            beganTracking = false;
            TutorialManager.NextChapter();
            // Unpauses the map and restores normal game speed once the target is chosen, leaving
            // play running for the next chapter.
            MissionMap.MissionMapEvents.MapPaused(false);
            Time.timeScale = 1;
        }

        /// <summary>
        /// Cached on first use because FindObjectsOfType skips inactive objects. Once locations are
        /// switched off, a fresh search would no longer return them; the cache keeps them reachable
        /// for later calls.
        /// </summary>
        MissionMap.MapLocation[] locations;

        public void SetStoryLocation()
        {
            if (locations == null)
            {
                locations = FindObjectsOfType<MissionMap.MapLocation>();
            }
            for (int i = 0; i < locations.Length; i++)
            {
                MissionMap.MapLocation loc = locations[i];
                // Story_Quest locations are switched on; every other location is switched off.
                if (loc.LocationID == LocationID.Story_Quest)
                {
                    loc.gameObject.SetActive(true);
                    continue;
                }
                loc.gameObject.SetActive(false);
            }
        }

        MissionMap.MissionMap missionMap;

        public void SetSettlements()
        {
            DestroyDailyRewards();
            // StopSpawning runs only on the call that first finds the MissionMap; later calls
            // reuse the cached map without calling it again.
            if (!missionMap)
            {
                missionMap = FindObjectOfType<MissionMap.MissionMap>();
                missionMap.StopSpawning();
            }
            // Hides every map ship that is active at call time.
            MissionMap.MapShip[] ships = FindObjectsOfType<MissionMap.MapShip>();
            for (int i = 0, j = ships.Length; i < j; i++)
            {
                ships[i].gameObject.SetActive(false);
            }
            if (locations == null)
            {
                locations = FindObjectsOfType<MissionMap.MapLocation>();
            }
            // Unlike SetStoryLocation, this loop only hides non-story locations and leaves story
            // locations in their current active state.
            for (int i = 0; i < locations.Length; i++)
            {
                MissionMap.MapLocation loc = locations[i];
                if (loc.LocationID != LocationID.Story_Quest)
                {
                    loc.gameObject.SetActive(false);
                    continue;
                }
            }
        }

        public void DestroyDailyRewards()
        {
            // Falls back to a scene search when the MenuManager singleton is unset; if neither is
            // found, nothing happens.
            MenuManager menu = MenuManager.Instance;
            if (menu == null)
            {
                menu = FindObjectOfType<MenuManager>();
            }
            if (menu != null)
            {
                menu.CloseMenu("DailyRewards");
                MenuInfo info = menu.GetMenuInfo("DailyRewards");
                if (info != null && info.MenuRect != null)
                {
                    // Destroys the menu's root object and renames the entry's Id to "-", so the
                    // entry no longer carries the "DailyRewards" id.
                    Destroy(info.MenuRect.gameObject);
                    info.Id = "-";
                }
            }
        }

        public void HideSpecialOffers()
        {
            // Marks analytics as being in the tutorial and switches offers off; ShowSpecialOffers
            // reverses only the analytics flag.
            AnalyticsManager.IsTutorial = true;
            EventManager.TurnOffSpecialOffers();
        }

        public void ShowSpecialOffers()
        {
            AnalyticsManager.IsTutorial = false;
        }

        public void CompleteStoryQuest()
        {
            // Moves to the next story quest index and lets QuestManager re-check it; unlike
            // SetTutorialId, the account is not saved here.
            Singleton<Account>.Instance.CurrentStoryQuestIndex += 1;
            QuestManager.CheckStoryQuest();
        }

        public void TrackCombat()
        {
            if (canTrack)
            {
                MissionMap.MissionMapEvents.OnUpdateCombatTimer += MissionMapEvents_OnUpdateCombatTimer;
            }
        }

        /// <summary>
        /// Advances once the timer value reaches 0.1: 0.05 is ignored and 0.1 advances. There is no
        /// beganTracking check, so the subscription alone decides.
        /// </summary>
        void MissionMapEvents_OnUpdateCombatTimer(float item, MissionMap.IconType iconType)
        {
            if (item >= .1f)
            {
                beganTracking = false;
                TutorialManager.NextChapter();
                MissionMap.MissionMapEvents.OnUpdateCombatTimer -= MissionMapEvents_OnUpdateCombatTimer;
            }
        }

        public void TrackTouchInput()
        {
            if (canTrack)
            {
                EventManager.OnXAccelerationChanged += EventManager_OnCameraYawChanged;
            }
        }

        float touchAmount;
        void EventManager_OnCameraYawChanged(float item)
        {
            if (!beganTracking) return;
            // Sums absolute deltas so movement in both directions counts: 10, -12 and 9 add up to
            // 31, which passes 30 and advances.
            touchAmount += Mathf.Abs(item);
            if (touchAmount >= 30f)
            {
                beganTracking = false;
                TutorialManager.NextChapter();
                EventManager.OnXAccelerationChanged -= EventManager_OnCameraYawChanged;
            }
        }

        public void DisableShipInfo()
        {
            MissionMap.MissionMapEvents.TutorialDisableShipInfo();
        }

        /// <summary>
        /// Arms without canTrack, so it subscribes whatever beganTracking holds, and its handler
        /// does not check the flag.
        /// </summary>
        public void TrackThrottleInput()
        {
            EventManager.OnThrottleInputChanged += EventManager_OnThrottleInputChanged;
        }

        void EventManager_OnThrottleInputChanged(float item)
        {
            // Only an exact value of 1 completes the step; 0.99 keeps listening.
            if (item == 1)
            {
                EventManager.OnThrottleInputChanged -= EventManager_OnThrottleInputChanged;
                beganTracking = false;
                TutorialManager.NextChapter();
            }
        }

        public void DisableMapEnemyShips()
        {
            var map = FindObjectOfType<MissionMap.MissionMap>();
            if (map != null)
            {
                map.StopAndDisableAllShips();
            }
            var mmls = FindObjectOfType<MissionMap.MissionMapLegendaryShips>();
            if (mmls != null)
            {
                mmls.DisableAllLegendaryShips();
            }
        }

        public void ShowOnlyHubIcon()
        {
            var icons = FindObjectOfType<MissionMap.MissionMapIcons>();
            if (icons != null)
            {
                // The argument is a one-element array holding the default LocationType value.
                icons.DisableAllIcons(new LocationType[1]);
            }
        }

        public void TrackSteeringInput()
        {
            // Like TrackThrottleInput, this subscribes without going through canTrack.
            EventManager.OnSteeringInputChanged += EventManager_OnSteeringInputChanged;
        }

        float steerAmount;

        void EventManager_OnSteeringInputChanged(float item)
        {
            // The test is strictly greater than 20: absolute inputs 8, -7 and 5 total exactly 20
            // and keep listening, and any further nonzero input completes the step.
            steerAmount += Mathf.Abs(item);
            if (steerAmount > 20f)
            {
                EventManager.OnSteeringInputChanged -= EventManager_OnSteeringInputChanged;
                beganTracking = false;
                TutorialManager.NextChapter();
            }
        }

        public void TrackTargetChanged()
        {
            if (canTrack)
            {
                EventManager.OnTargetChanged += EventManager_OnTargetChanged;
                // The same handler is also given to RequestTarget, so if that call reports an
                // existing non-null target, the step can finish without waiting for a new change.
                EventManager.RequestTarget(EventManager_OnTargetChanged);
            }
        }

        void EventManager_OnTargetChanged(Transform item)
        {
            Debug.Log("Item is: " + item);
            if (!beganTracking) return;
            // A null target does not count; only acquiring a target advances.
            if (item != null)
            {
                beganTracking = false;
                TutorialManager.NextChapter();
                EventManager.OnTargetChanged -= EventManager_OnTargetChanged;
            }
        }

        public void TrackEnemyEnteredCone()
        {
            if (canTrack)
            {
                EventManager.OnShipInFiringRange += PlayerTriggerEvents_OnTriggerEnterEvent;
                // If the player already has a target when arming, the handler runs at once with
                // null and 0, which it does not read. The step then completes immediately and
                // unsubscribes.
                if (player.HasTarget)
                {
                    PlayerTriggerEvents_OnTriggerEnterEvent(null, 0);
                }
            }
        }

        void PlayerTriggerEvents_OnTriggerEnterEvent(Transform item1, float item2)
        {
            if (!beganTracking) return;
            EventManager.OnShipInFiringRange -= PlayerTriggerEvents_OnTriggerEnterEvent;
            beganTracking = false;
            TutorialManager.NextChapter();
        }

        public void TrackFireEvent()
        {
            if (canTrack)
            {
                EventManager.OnFireInput += EventManager_OnFireInput;
            }
        }

        void EventManager_OnFireInput()
        {
            if (!beganTracking) return;
            beganTracking = false;
            EventManager.OnFireInput -= EventManager_OnFireInput;
            TutorialManager.NextChapter();
        }

        public void MissionComplete(float delay)
        {
            // Waits delay seconds through a DOTween delayed call, plays the victory animation, and
            // opens MissionComplete only from the callback handed to ShowVictoryAnimation.
            DOVirtual.DelayedCall(delay, () => EventManager.ShowVictoryAnimation(() =>
            {
                MenuManager.Instance.OpenMenu("MissionComplete");
            }));
        }

        public void TrackCrippledEnemy()
        {
            if (canTrack)
            {
                // Attaches to the cached EnemyHealth, so only that enemy's OnDeath finishes the
                // step.
                enemyHealth.OnDeath += OnCrippledEnemy;
            }
        }

        void OnCrippledEnemy()
        {
            if (!beganTracking) return;
            enemyHealth.OnDeath -= OnCrippledEnemy;
            beganTracking = false;
            TutorialManager.NextChapter();
        }

        public void TrackBoardingEvent()
        {
            if (canTrack)
            {
                EventManager.OnShowLoot += EventManager_OnShowLoot;
            }
        }

        void EventManager_OnShowLoot()
        {
            if (!beganTracking) return;
            beganTracking = false;
            EventManager.OnShowLoot -= EventManager_OnShowLoot;
            TutorialManager.NextChapter();
        }

        public void TrackTakeAll()
        {
            if (canTrack)
            {
                // The button is kept in a field so OnTakenAll can remove exactly this listener.
                takeAllButton = GUIInputController.Instance.FindByName("Loot/Background/Window/ButtonYes").GetComponent<UIButton>();
                takeAllButton.onClick.AddListener(OnTakenAll);
            }
        }

        void OnTakenAll()
        {
            if (!beganTracking) return;
            takeAllButton.onClick.RemoveListener(OnTakenAll);
            beganTracking = false;
            TutorialManager.NextChapter();
        }

        public void TrackLeaveShip()
        {
            if (canTrack)
            {
                leaveBoardingButton = GUIInputController.Instance.FindByName("Loot/Background/Window/ButtonNo").GetComponent<UIButton>();
                leaveBoardingButton.onClick.AddListener(OnShipLeft);
            }
        }

        void OnShipLeft()
        {
            if (!beganTracking) return;
            leaveBoardingButton.onClick.RemoveListener(OnShipLeft);
            beganTracking = false;
            TutorialManager.NextChapter();
        }

        UIButton questLogButton;

        public void TrackQuestLogOpen()
        {
            if (canTrack)
            {
                Debug.Log(GUIInputController.Instance.FindByName("Header/QuestLog/BTN"));
                // Header is switched on before the lookups and switched off again once QuestLog
                // has been moved out of it.
                GUIInputController.Instance.TurnOnByName("Header");
                questLogButton = GUIInputController.Instance.FindByName("Header/QuestLog/BTN").GetComponent<UIButton>();
                var ql = GUIInputController.Instance.FindByName("Header/QuestLog/");
                var pos = ql.position;
                // Reparenting under GUIInputController with the saved world position keeps the
                // quest log in place on screen. Because it is no longer a child of Header, turning
                // Header off next does not deactivate it.
                ql.transform.parent = GUIInputController.Instance.transform;
                ql.transform.position = pos;
                GUIInputController.Instance.TurnOffByName("Header");
                questLogButton.onClick.AddListener(QuestLogButton_OnClick);
                // OnQuestAbandoned stays subscribed after this step completes, until
                // QuestSlot_OnClaim removes it.
                HubEvents.OnQuestListUpdated += OnQuestAbandoned;
            }
        }

        void OnQuestAbandoned()
        {
            // Runs on every quest list update. A null or empty result for the location creates a
            // fresh Deliver quest; any existing quest leaves things unchanged.
            var quests = QuestManager.GetQuestsByLocationID(LocationID.Settlement_ClarenceTown);
            if (quests == null || quests.Length == 0)
            {
                QuestManager.CreateQuest(QuestType.Deliver, ItemType.Lumber, LocationID.Settlement_ClarenceTown, 5, 160, ItemType.GoldCoins, 0, InventoryType.ShipInventory);
            }
        }

        void QuestLogButton_OnClick()
        {
            Debug.Log("QuestLogButton_OnClick");
            var quests = FindObjectsOfType<QuestObjectiveUI>();
            for (int i = 0, j = quests.Length; i < j; i++)
            {
                // Hides the abandon panel on every quest entry that is active when the log opens;
                // entries created later are not touched.
                quests[i].abandonQuestPanel.SetActive(false);
            }
            beganTracking = false;
            TutorialManager.NextChapter();
            questLogButton.onClick.RemoveListener(QuestLogButton_OnClick);
        }

        public void DisableAbandonQuest()
        {
            MissionMap.MissionMapEvents.TutorialDisableAbandonQuest();
        }

        public void TrackSettlementOpen()
        {
            if (canTrack)
            {
                // Unpauses the map and restores time scale 1 when arming rather than on
                // completion.
                MissionMap.MissionMapEvents.OnEnterSettlement += MissionMapEvents_OnEnterSettlement;
                Time.timeScale = 1;
                MissionMap.MissionMapEvents.MapPaused(false);
            }
        }

        void MissionMapEvents_OnEnterSettlement(LocationID item, ShopData shopData)
        {
            // No beganTracking check: entering any settlement completes the step.
            beganTracking = false;
            TutorialManager.NextChapter();
            MissionMap.MissionMapEvents.OnEnterSettlement -= MissionMapEvents_OnEnterSettlement;
        }

        UIButton activeQuest;

        public void TrackActiveQuestOpen()
        {
            if (canTrack)
            {
                // Found by the TutorialActiveQuests tag rather than by hierarchy path.
                activeQuest = GameObject.FindGameObjectWithTag("TutorialActiveQuests").GetComponent<UIButton>();
                activeQuest.onClick.AddListener(ActiveQuestOpen);
            }
        }

        void ActiveQuestOpen()
        {
            activeQuest.onClick.RemoveListener(ActiveQuestOpen);
            beganTracking = false;
            TutorialManager.NextChapter();
        }

        public void TrackClaimQuest()
        {
            if (canTrack)
            {
                HubEvents.OnQuestListUpdated += QuestSlot_OnClaim;
            }
        }

        void QuestSlot_OnClaim()
        {
            beganTracking = false;
            TutorialManager.NextChapter();
            // Removes the quest-recreating handler added by TrackQuestLogOpen as well as itself;
            // any quest list update completes this step.
            HubEvents.OnQuestListUpdated -= OnQuestAbandoned;
            HubEvents.OnQuestListUpdated -= QuestSlot_OnClaim;
        }

        public void TrackCloseSettlement()
        {
            if (canTrack)
            {
                // Listens on the close button exposed by the cached MissionMapUI.
                missionMapUI.CloseMenuButton.onClick.AddListener(CloseMenuButton_OnClick);
            }
        }

        void CloseMenuButton_OnClick()
        {
            beganTracking = false;
            TutorialManager.NextChapter();
            missionMapUI.CloseMenuButton.onClick.RemoveListener(CloseMenuButton_OnClick);
        }

        public void TrackOpenHub()
        {
            if (canTrack)
            {
                MissionMap.MissionMapEvents.OnEnterHub += MissionMapEvents_OnEnterHub;
            }
        }

        void MissionMapEvents_OnEnterHub()
        {
            beganTracking = false;
            TutorialManager.NextChapter();
            MissionMap.MissionMapEvents.OnEnterHub -= MissionMapEvents_OnEnterHub;
        }

        public void LoadHubScene()
        {
            Singleton<LoadInScenes>.Instance.LoadMenu();
        }

        public void TrackShipyardOpen()
        {
            if (canTrack)
            {
                // Listens for any hub menu opening and reacts only to the id "Shipyard"; the
                // handler stays subscribed after it advances.
                HubEvents.OnMenuOpened += ShipyardOpened;
            }
        }

        /// <summary>
        /// Overloaded with ShipyardOpened(GaragePlayer); the string overload is the one that
        /// matches OnMenuOpened here.
        /// </summary>
        void ShipyardOpened(string ID)
        {
            if (ID == "Shipyard")
            {
                beganTracking = false;
                TutorialManager.NextChapter();
            }
        }

        public void SetShipIndex()
        {
            // Reaches the GarageMenu through the "ShipYard" menu entry's rect rather than through
            // the cached garageMenu.
            MenuInfo info = MenuManager.Instance.GetMenuInfo("ShipYard");
            GarageMenu gm = info.MenuRect.GetComponent<GarageMenu>();
            // Tops hard currency up to 160: a balance of 100 becomes 160, while 200 stays 200.
            if (Singleton<Account>.Instance.HardCurrency < 160)
            {
                Singleton<Account>.Instance.HardCurrency = 160;
            }
            gm.IsTutorial = true;
            // Selects item index 1 in tutorial mode; the FULLY_UPGRADED purchase buttons are then
            // destroyed rather than hidden.
            gm.SelectItem(1);

            Transform purchaseButtons = GUIInputController.Instance.FindByName("ShipYard/PurchaseButtons/FULLY_UPGRADED");
            Destroy(purchaseButtons.gameObject);
        }

        public void TrackBuyShip()
        {
            if (canTrack)
            {
                // The GaragePlayer overload of ShipyardOpened matches OnItemPurchased, so any
                // purchase completes this step.
                garageMenu.OnItemPurchased += ShipyardOpened;
            }
        }

        void ShipyardOpened(GaragePlayer player)
        {
            beganTracking = false;
            TutorialManager.NextChapter();
            // After the purchase, the current item's Hull upgrade level is set back to 0.
            garageMenu.CurrentItem.ShipSaveStats.GetUpgrade(UpgradeSlotType.Hull).Level = 0;
        }

        public void TrackOpenUpgrades()
        {
            if (canTrack)
            {
                // Both Upgrades_BTN and every active ShipStatsUI button complete the step; the
                // first click on any of them removes all these listeners together.
                upgradeButton = garageMenu.transform.Find("Upgrades_BTN").GetComponent<UIButton>();
                upgradeButton.onClick.AddListener(UpgradesOpened);

                statsButtons = FindObjectsOfType<ShipStatsUI>();
                for (int i = 0, j = statsButtons.Length; i < j; i++)
                {
                    statsButtons[i].GetComponent<UIButton>().onClick.AddListener(UpgradesOpened);
                }
            }
        }

        UIButton upgradeButton;
        ShipStatsUI[] statsButtons;
        UpgradeItemUI[] upgradeButtons;

        void UpgradesOpened()
        {
            upgradeButton.onClick.RemoveListener(UpgradesOpened);
            for (int i = 0, j = statsButtons.Length; i < j; i++)
            {
                statsButtons[i].GetComponent<UIButton>().onClick.RemoveListener(UpgradesOpened);
            }
            beganTracking = false;
            TutorialManager.NextChapter();
        }

        public void TrackBuyUpgrade()
        {
            if (canTrack)
            {
                MenuInfo info = MenuManager.Instance.GetMenuInfo("Upgrades");
                // Only active UpgradeItemUI children are collected, because
                // GetComponentsInChildren skips inactive ones by default.
                upgradeButtons = info.MenuRect.GetComponentsInChildren<UpgradeItemUI>();
                for (int i = 0, j = upgradeButtons.Length; i < j; i++)
                {
                    upgradeButtons[i].UpradeButton.onClick.AddListener(UpgradeBought);
                }
            }
        }

        void UpgradeBought()
        {
            // Removes the listener from every collected button, so a purchase through any one of
            // them ends the step once.
            for (int i = 0, j = upgradeButtons.Length; i < j; i++)
            {
                upgradeButtons[i].UpradeButton.onClick.RemoveListener(UpgradeBought);
            }
            beganTracking = false;
            TutorialManager.NextChapter();
        }


        public void TrackShipyardClosed()
        {
            if (canTrack)
            {
                HubEvents.OnMenuClosed += ShipYardClosed;
            }
        }

        void ShipYardClosed(string ID)
        {
            if (ID == "Shipyard")
            {
                beganTracking = false;
                TutorialManager.NextChapter();
            }
        }

        public void TrackSetSail()
        {
            if (canTrack)
            {
                var setSail = FindObjectOfType<LoadMissionMap>().GetComponent<UIButton>();
                // Clears the listeners already on the set-sail button's onClick before adding
                // SetSail.
                setSail.onClick.RemoveAllListeners();
                setSail.onClick.AddListener(SetSail);
            }
        }

        void SetSail()
        {
            beganTracking = false;
            // Ends the hub part through CompleteHub on the first active TutorialManager instead of
            // calling NextChapter.
            FindObjectOfType<TutorialManager>().CompleteHub();
        }

        public void TrackCombatStart()
        {
            // Neither this method nor TrackFakeTutorialCombat goes through canTrack.
            MissionMap.MissionMapEvents.OnStartCombat += MissionMapEvents_OnStartCombat;
        }

        public void TrackFakeTutorialCombat()
        {
            MissionMap.MissionMapEvents.OnCombatTutorialShip += MissionMapEvents_OnStartCombat;
        }

        void MissionMapEvents_OnStartCombat()
        {
            // Removes itself from both combat events, so whichever event fires first completes the
            // step and the other subscription is dropped too.
            MissionMap.MissionMapEvents.OnCombatTutorialShip -= MissionMapEvents_OnStartCombat;
            MissionMap.MissionMapEvents.OnStartCombat -= MissionMapEvents_OnStartCombat;
            beganTracking = false;
            TutorialManager.NextChapter();
        }

        /// <summary>
        /// Lets an event that passes a Transform reach the same completion logic; the Transform is
        /// not used.
        /// </summary>
        void MissionMapEvents_OnStartCombat(Transform transform)
        {
            MissionMapEvents_OnStartCombat();
        }

        int prevChain;
        int prevFire;

        public void GiveChainShotAmmo()
        {
            // Saves the current chain and fireball counts before both are overwritten with -1;
            // calling this twice in a row would save -1 as the previous value.
            prevChain = Singleton<Account>.Instance.AmmoAmounts.Property[ProjectileType.Chain];
            prevFire = Singleton<Account>.Instance.AmmoAmounts.Property[ProjectileType.Fireball];
            Singleton<Account>.Instance.AmmoAmounts.Property[ProjectileType.Chain] = -1;
            Singleton<Account>.Instance.AmmoAmounts.Property[ProjectileType.Fireball] = -1;
            // The first AmmoTypes found is asked to request the amounts again after the change.
            FindObjectOfType<AmmoTypes>().RequestAmmoAmounts();
        }

        public void ResetChainShotAmmo()
        {
            // Restores the counts saved by GiveChainShotAmmo; if that was never called, both are
            // set to 0, the fields' default.
            Singleton<Account>.Instance.AmmoAmounts.Property[ProjectileType.Chain] = prevChain;
            Singleton<Account>.Instance.AmmoAmounts.Property[ProjectileType.Fireball] = prevFire;
        }

        public void ResetCamera()
        {
            MissionMap.MissionMapEvents.SetCameraTarget(MissionMap.CameraTarget.Player);
            // Restores normal time scale as well as pointing the map camera at the player.
            Time.timeScale = 1;
        }

        public void TrackChainShotEquip()
        {
            // Any ammo type change completes the step, not only a switch to chain shot.
            EventManager.OnAmmoTypeChanged += EventManager_OnAmmoTypeChanged;
        }

        void EventManager_OnAmmoTypeChanged(ProjectileType item)
        {
            EventManager.OnAmmoTypeChanged -= EventManager_OnAmmoTypeChanged;
            beganTracking = false;
            TutorialManager.NextChapter();
        }

        public void TrackCrippledSails()
        {
            if (canTrack)
            {
                enemyHealth.OnSailsIntegrityChangedEvent += OnCrippledSails;
            }
        }

        void OnCrippledSails()
        {
            if (!beganTracking) return;
            // Advances only when sail integrity is exactly 0; partial damage keeps listening.
            if (enemyHealth.CurrentSailIntegrity == 0)
            {
                enemyHealth.OnSailsIntegrityChangedEvent -= OnCrippledSails;
                beganTracking = false;
                TutorialManager.NextChapter();
            }
        }

        public void TrackEnemyKilled()
        {
            if (canTrack)
            {
                // Any enemy kill completes the step; the killed transform is not checked.
                EventManager.OnEnemyKilled += OnEnemyKilled;
            }
        }

        void OnEnemyKilled(Transform enemy)
        {
            if (!beganTracking) return;
            EventManager.OnEnemyKilled -= OnEnemyKilled;
            beganTracking = false;
            TutorialManager.NextChapter();
        }

        public void TrackWarehouseOpen()
        {
            if (canTrack)
            {
                HubEvents.OnMenuOpened += WarehouseOpened;
            }
        }

        void WarehouseOpened(string ID)
        {
            if (ID == "Warehouse")
            {
                HubEvents.OnMenuOpened -= WarehouseOpened;
                beganTracking = false;
                TutorialManager.NextChapter();
            }
        }

        public void TrackTransfer()
        {
            if (canTrack)
            {
                // The first amount change for any inventory type or item completes the step.
                HubEvents.OnItemAmountChanged += TransferComplete;
            }
        }

        void TransferComplete(InventoryType type, ItemType item)
        {
            HubEvents.OnItemAmountChanged -= TransferComplete;
            beganTracking = false;
            TutorialManager.NextChapter();
        }

        public void TrackTavernOpen()
        {
            if (canTrack)
            {
                // The handler reacts only to "Tavern" and stays subscribed after advancing.
                HubEvents.OnMenuOpened += TavernOpen;
            }
        }

        void TavernOpen(string ID)
        {
            if (ID == "Tavern")
            {
                beganTracking = false;
                TutorialManager.NextChapter();
            }
        }

        UIButton shopUpgradeButton;
        public void TrackUpgradeClicked()
        {
            if (canTrack)
            {
                // Takes the button from the first active HubMenuBase, so a menu of that type must
                // be active when this step arms.
                shopUpgradeButton = FindObjectOfType<HubMenuBase>().UpgradeBtn;
                shopUpgradeButton.onClick.AddListener(UpgradeClicked);
            }
        }

        void UpgradeClicked()
        {
            shopUpgradeButton.onClick.RemoveListener(UpgradeClicked);
            beganTracking = false;
            TutorialManager.NextChapter();
        }

        public void TrackHQOpen()
        {
            if (canTrack)
            {
                HubEvents.OnMenuOpened += HQOpened;
            }
        }

        void HQOpened(string ID)
        {
            if (ID == "Headquarters")
            {
                HubEvents.OnMenuOpened -= HQOpened;
                beganTracking = false;
                TutorialManager.NextChapter();
            }
        }

        public void TrackHQClose()
        {
            if (canTrack)
            {
                HubEvents.OnMenuClosed += HQClosed;
            }
        }

        void HQClosed(string ID)
        {
            if (ID == "Headquarters")
            {
                HubEvents.OnMenuClosed -= HQClosed;
                beganTracking = false;
                TutorialManager.NextChapter();
            }
        }

        public void LoadMissionMap(int delay)
        {
            // The int delay is converted to the float seconds DelayedCall expects, and the
            // scene-load method is passed as the callback.
            DOVirtual.DelayedCall(delay, Singleton<LoadInScenes>.Instance.LoadMissionMap);
        }

        public void TutorialBegin()
        {
            AnalyticsManager.CreateEvent(AnalyticsEventType.TutorialBegin);
            AnalyticsManager.IsTutorial = true;
        }

        public void DisableAllMusic()
        {
            var music = GameObject.FindObjectOfType<PlayMusic>();
            if (music != null)
            {
                Destroy(music.gameObject);
            }
        }

        public void SetTutorialId(int storyQuestID)
        {
            // Sets the story quest index directly, re-checks story quests and then saves the
            // account.
            Singleton<Account>.Instance.CurrentStoryQuestIndex = storyQuestID;
            QuestManager.CheckStoryQuest();
            Singleton<Account>.Instance.Save();
        }

        public void TutorialComplete()
        {
            AnalyticsManager.CreateEvent(AnalyticsEventType.TutorialComplete);
        }

        public void TutorialCompletePart1()
        {
            // Part 1 completion is reported only if part 1 was not skipped earlier on this
            // component.
            if (!_tutorialSkip1)
                AnalyticsManager.CreateEvent("tutorial_complete_1", string.Empty);
        }

        public void TutorialCompletePart2()
        {
            if (!_tutorialSkip2)
                AnalyticsManager.CreateEvent("tutorial_complete_2", string.Empty);
            // Completing part 2 clears the analytics tutorial flag whether or not part 2 was
            // skipped.
            AnalyticsManager.IsTutorial = false;
        }

        public void TutorialSkipPart1()
        {
            // The skip event is sent at most once per component, because the flag is set after the
            // first call; it also suppresses the part 1 completion event.
            if (!_tutorialSkip1)
                Analytics.AnalyticsManager.CreateEvent("tutorial_skip_1", string.Empty);
            _tutorialSkip1 = true;
        }

        public void TutorialSkipPart2()
        {
            // Same once-only rule as part 1; this also clears the analytics tutorial flag.
            if (!_tutorialSkip2)
                Analytics.AnalyticsManager.CreateEvent("tutorial_skip_2", string.Empty);
            _tutorialSkip2 = true;
            AnalyticsManager.IsTutorial = false;
        }

        public void AddDefaultCurrency()
        {
            // Adds 150 rather than setting it: a balance of 100 becomes 250, while 150 or more is
            // left unchanged.
            if (Singleton<Account>.Instance.HardCurrencyProperty.Property < 150)
                Singleton<Account>.Instance.HardCurrencyProperty.AddCurrency(150);
        }

        public void DisableDailyRewards()
        {
            var daily = GameObject.FindObjectOfType<DailyRewardInitialize>();
            if (daily != null)
            {
                // Resets the daily reward component and then disables it.
                daily.Reset();
                daily.enabled = false;
            }
        }

        public void DisableRateScreen()
        {
            var rate = GameObject.FindObjectOfType<RateScreen>();
            if (rate != null)
            {
                rate.Close();
                rate.enabled = false;
            }
        }

        public void RemoveTravelingMerchant()
        {
            var trader = FindObjectOfType<TravelingMerchant>();
            if (trader != null)
            {
                // Destroys only the merchant component; its GameObject remains in the scene.
                Destroy(trader);
            }
        }

        public void DisableAllTowers()
        {
            // Deactivates every GroundEnemy object that is active at call time.
            var towers = GameObject.FindObjectsOfType<GroundEnemy>();
            foreach (var tower in towers)
                tower.gameObject.SetActive(false);
        }

        public void SetAIActive(bool value)
        {
            // Applies the value to every active Enemy found at call time; enemies that appear
            // later are unaffected.
            var enemies = GameObject.FindObjectsOfType<Enemy>();
            foreach (var enemy in enemies)
                enemy.SetAIActive(value);
        }

        public void CurrentEnemyIgnoreDeath()
        {
            // Sets IgnoreDeath on the static current enemy; if no current enemy is set, this
            // throws.
            PlayerData.CurrentEnemy.IgnoreDeath = true;
        }
    }
}
