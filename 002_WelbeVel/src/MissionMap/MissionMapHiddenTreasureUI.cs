/*
 * Shows the panel for a hidden treasure the player has reached, with the treasure's location
 * picture looked up by PlayerData.CurrentTreasureID. Either button closes the panel and then
 * raises OnAcceptMission or OnDeclineMission. Showing the panel enters it into MenuManager's
 * history as "EngageCombatUI", and Hide closes that same menu name, so the two names must match.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

namespace MissionMap
{
    /// <summary>
    /// The panel shown when the player reaches a hidden treasure on the sea map: the treasure map's
    /// picture and buttons to start the treasure mission or sail on.
    /// </summary>
    public class MissionMapHiddenTreasureUI : MonoBehaviour
    {
        [SerializeField]
        protected UIButton _acceptButton;
        [SerializeField]
        protected UIButton _declineButton;
        [SerializeField]
        protected Image _treasureMapImage;
        [SerializeField]
        protected GameObject _panel;

        public EventManager.Event OnAcceptMission;
        public EventManager.Event OnDeclineMission;

        /// <summary>
        /// Listeners are attached once here. A missing button is skipped, so its event is simply
        /// never raised.
        /// </summary>
        protected virtual void Awake()
        {
            if (_acceptButton != null)
            {
                _acceptButton.onClick.AddListener(OnAcceptClick);
            }
            if (_declineButton != null)
            {
                _declineButton.onClick.AddListener(OnDeclineClick);
            }
        }

        /// <summary>
        /// Shows the map of the treasure the player found (PlayerData.CurrentTreasureID).
        /// </summary>
        public void ShowMainMission()
        {
            if (_panel != null)
            {
                _panel.SetActive(true);
                MenuManager.Instance.AddMenusToHistory(_panel.transform, "EngageCombatUI");
            }
            Database.TreasureQuest treasureQuest = Database.Instance.GetTreasureQuest(PlayerData.CurrentTreasureID);
            // The sprite keeps its previous value when the id has no quest or the quest has no
            // treasure data.
            if (_treasureMapImage != null && treasureQuest != null && treasureQuest.TreasureData != null)
            {
                _treasureMapImage.sprite = treasureQuest.TreasureData.TreasureLocationSprite;
            }
        }

        protected void Hide()
        {
            MenuManager.Instance.CloseMenu("EngageCombatUI");
            if (_panel != null)
            {
                _panel.SetActive(false);
            }
        }

        /// <summary>
        /// Hide runs before the event, so handlers already see the panel closed and the menu gone
        /// from the history.
        /// </summary>
        protected virtual void OnAcceptClick()
        {
            Hide();
            if (OnAcceptMission != null)
            {
                OnAcceptMission();
            }
        }

        protected virtual void OnDeclineClick()
        {
            Hide();
            if (OnDeclineMission != null)
            {
                OnDeclineMission();
            }
        }
    }
}
