/*
 * Popup for a legendary enemy ship on the mission map. On opening, it reads the
 * LegendaryEnemyShipData from the target's MapShip and fills in the name, level, crew bar and one
 * row per reward. Loot row instances are pooled and reused between openings, and any rows not
 * needed are hidden. A bonus loot section offers a rewarded video. Once the video is watched, the
 * claimed flag is set both on the in-memory save data and in a freshly loaded saved list, and then
 * the button state refreshes. The battle button loads either the default legendary gameplay or the
 * ship's own scenes.
 */
using MissionMap;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.UI;
using WelbeVel.Quests;
using System.Collections.Generic;
using WelbeVel.Analytics;
using WelbeVel.Ads;

namespace MissionMap
{
    public class EngageCombatUILegendaryShip : MonoBehaviour, IWorldUITarget, IMenuOpen
    {
        protected Transform _target;
        protected MapShip _mapShip;
        public Transform Target { get { return _target; } set { _target = value; } }

        [Header("Text")]
        [SerializeField]protected Text _shipNameText;
        [SerializeField]protected Text _shipLevelText;
        [Header("Buttons")]
        [SerializeField]protected UIButton _battleButton;
        [Header("Unlocked Loot")]
        [SerializeField]protected Image _unlockedLootIcon;
        [SerializeField]protected UIButton _watchAdButtonActive;
        [SerializeField]protected GameObject _watchAdButtonInActive;
        [SerializeField]protected GameObject[] _watchAdGlow;
        [Header("Loot Content")]
        [SerializeField]protected RectTransform _lootContentContent;
        [SerializeField]protected GameObject _lootContentPrefab;
        protected List<EngageCombatLootUI> _lootItems = new List<EngageCombatLootUI>();
       
        [Header("Crew")]
        [SerializeField]protected Gradient _crewGradient;
        [SerializeField]protected Image _crewSlider;
        [SerializeField]protected Text _crewCountText;
        /// <summary>
        /// Reuses a pooled row when index is inside the list. Otherwise it instantiates a new row
        /// under the content container and appends it. Indices must therefore be requested in order
        /// starting at 0 for rows to match positions.
        /// </summary>
        protected EngageCombatLootUI GetLootItemUI(int index)
        {
            if (index < _lootItems.Count)
            {
                _lootItems[index].gameObject.SetActive(true);
                return _lootItems[index];
            }

            GameObject go = Instantiate(_lootContentPrefab, _lootContentContent);
            go.SetActive(true);
            EngageCombatLootUI ui = go.GetComponent<EngageCombatLootUI>();
            _lootItems.Add(ui);
            return ui;
        }
        /// <summary>
        /// Hides every pooled row. MenuOpen calls this first so rows left over from a ship with
        /// more rewards do not stay visible.
        /// </summary>
        protected void ResetAllCombatLootUI()
        {
            foreach(EngageCombatLootUI loot in _lootItems)
            {
                loot.gameObject.SetActive(false);
            }
        }

        protected virtual void Awake()
        {
            if (_battleButton != null)
            {
                _battleButton.onClick.AddListener(OnBattleClick);
            }
            if (_watchAdButtonActive != null)
            {
                _watchAdButtonActive.onClick.AddListener(OnWatchAdClick);
            }
        }

        public virtual void MenuOpen()
        {
            // Target must be set before this runs, and the MapShip's data must be a
            // LegendaryEnemyShipData, because the as-cast yields null for any other type.
            _mapShip = _target.GetComponent<MapShip>();
            LegendaryEnemyShipData mapLegendaryShip = _mapShip.ShipData as LegendaryEnemyShipData;
            LegendaryShipDataBase legendaryShip = mapLegendaryShip.ShipData;
            LegendaryShipSaveData legendarySaveShip = mapLegendaryShip.SaveData;
            ResetAllCombatLootUI();

            if(_shipNameText != null)
            {
                _shipNameText.text = mapLegendaryShip.Name+" ";
            }
            if (_shipLevelText != null)
            {
                // The level is stored zero-based, so a stored level of 4 shows as 5.
                _shipLevelText.text = (mapLegendaryShip.Level + 1).ToString();
            }
            if(_crewCountText != null)
            {
                _crewCountText.text = mapLegendaryShip.CrewAmount.ToString();
            }
            if(_crewSlider != null)
            {
                // Maps LevelBarAmount from 0..1 to a fill of 0.1..1, so 0 gives 0.1 and 0.5 gives
                // 0.55. The colour is taken from the gradient using the unmapped amount.
                _crewSlider.fillAmount = mapLegendaryShip.LevelBarAmount * 0.9f + 0.1f;
                _crewSlider.color = _crewGradient.Evaluate(mapLegendaryShip.LevelBarAmount);
            }
            
            if (legendaryShip.Rewards != null)
            {
                for (int i = 0; i < legendaryShip.Rewards.Count; i++)
                {
                    QuestReward reward = legendaryShip.Rewards[i];
                    EngageCombatLootUI ui = GetLootItemUI(i);
                    ui.SetTitle(reward.Name);
                    ui.SetIcon(reward.Icon);
                    ui.SetAmount(reward.Amount);
                }
            }
            UpdateVideoAdButton();
        }

        protected virtual void UpdateVideoAdButton()
        {
            LegendaryEnemyShipData mapLegendaryShip = _mapShip.ShipData as LegendaryEnemyShipData;
            LegendaryShipDataBase legendaryShip = mapLegendaryShip.ShipData;
            LegendaryShipSaveData legendarySaveShip = mapLegendaryShip.SaveData;
            
            if (legendaryShip.VideoAdRewards != null && legendaryShip.VideoAdRewards.Count > 0)
            {
                // The icon previews only the first video-ad reward.
                _unlockedLootIcon.sprite = legendaryShip.VideoAdRewards[0].Icon;
            }

            // The active button and glows show while ad rewards exist and are unclaimed. Otherwise
            // the icon is drawn at full opacity and the inactive button replaces the active one.
            if (legendaryShip.VideoAdRewards != null && !legendarySaveShip.IsVideoAdRewardsAdded)
            {
                _unlockedLootIcon.color = new Color(1, 1, 1, 0.5f);
                _watchAdButtonActive.gameObject.SetActive(true);
                _watchAdButtonInActive.SetActive(false);
                SetActive(_watchAdGlow, true);
            }
            else
            {
                _unlockedLootIcon.color = Color.white;
                _watchAdButtonActive.gameObject.SetActive(false);
                _watchAdButtonInActive.SetActive(true);
                SetActive(_watchAdGlow, false);
            }

        }

        protected virtual void OnBattleClick()
        {
            // Resets timeScale to 1 before loading, so gameplay does not start with whatever scale
            // was set while the popup was up.
            Time.timeScale = 1;
            _mapShip = _target.GetComponent<MapShip>();
            LegendaryEnemyShipData mapLegendaryShip = _mapShip.ShipData as LegendaryEnemyShipData;
            LegendaryShipDataBase legendaryShip = mapLegendaryShip.ShipData;
            // An empty Scenes array selects the default legendary ship gameplay; otherwise the
            // listed scenes are loaded.
            if (legendaryShip.Scenes.Length == 0)
            {
                LoadInScenes.Instance.LoadLegendaryShipGameplay();
            }
            else
            {
                LoadInScenes.Instance.LoadCustomScenes(legendaryShip.Scenes);
            }
        }

        protected void SetActive(GameObject[] gameObjects, bool value)
        {
            foreach (GameObject go in gameObjects)
            {
                if (go != null)
                {
                    go.SetActive(value);
                }
            }
        }

        protected virtual void OnWatchAdClick()
        {
            AnalyticsManager.CreateEvent("VideoReward LegendaryShip", "Watch Bonus Loot");
            // OnWatchAdComplete runs only through this callback handed to ShowRewardVideo.
            VideoAdHandler.ShowRewardVideo(() => { OnWatchAdComplete(); });
        }

        protected virtual void OnWatchAdComplete()
        {
            LegendaryEnemyShipData mapLegendaryShip = _mapShip.ShipData as LegendaryEnemyShipData;
            LegendaryShipDataBase legendaryShip = mapLegendaryShip.ShipData;
            LegendaryShipSaveData legendarySaveShip = mapLegendaryShip.SaveData;
            if (legendaryShip != null && legendaryShip.VideoAdRewards != null)
            {
                legendarySaveShip.IsVideoAdRewardsAdded = true;
                //the stored save data is loaded again and updated as well,
                //so the flag is saved correctly
                List<LegendaryShipSaveData> list = LegendaryShipSaveDataHelper.LoadList();
                // Finds the entry by Id in the freshly loaded list and sets the flag on that entry
                // before Save writes the whole list back.
                LegendaryShipSaveData saveDate = LegendaryShipSaveDataHelper.GetShipSaveData(list, legendarySaveShip.Id);
                saveDate.IsVideoAdRewardsAdded = true;
                LegendaryShipSaveDataHelper.Save(list);
                // Refreshes the icon and buttons so the bonus shows as claimed.
                UpdateVideoAdButton();
            }
        }
    }
}
