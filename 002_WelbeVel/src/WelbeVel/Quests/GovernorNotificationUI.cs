/*
 * Shows a notification icon on a settlement menu entry. The icon appears when the current
 * settlement quest is owned by and located at that entry's settlement, and its QuestData reports
 * completion. It refreshes when MenuData is assigned, when the main quest updates or when nation
 * data changes. Clicking the button hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Hub;
using WelbeVel.UI;
using WelbeVel.Quests;
namespace WelbeVel.Quests
{
    public class GovernorNotificationUI : MonoBehaviour, IMenuData
    {
        public Image Icon;

        protected MenuBaseData _MenuBaseData;
        public MenuBaseData MenuData { get { return _MenuBaseData; } set { _MenuBaseData = value; OnUIUpdate(); } }
        public UIButton Button;
        protected virtual void OnEnable()
        {
            HubEvents.OnMainQuestUpdated += OnUIUpdate;
            NationsManager.OnDataChanged += OnUIUpdate;
            if(Button != null)
            {
                // The listener is added on each enable and removed on disable, so it is not
                // stacked across enable cycles.
                Button.onClick.AddListener(OnClick);
            }
        }

        protected virtual void OnDisable()
        {
            HubEvents.OnMainQuestUpdated -= OnUIUpdate;
            NationsManager.OnDataChanged -= OnUIUpdate;
            if (Button != null)
            {
                Button.onClick.RemoveListener(OnClick);
            }
        }


        protected virtual void OnUIUpdate()
        {
            if (Icon == null || MenuData == null)
            {
                return;
            }

            Quest quest = QuestManager.GetCurrentSettlementQuestData();
            SettlementQuestMissionData settlementQuest = quest != null ? quest.QuestData as SettlementQuestMissionData : null;

            SettlementAddon settlementAdon = MenuData.GetAddon<SettlementAddon>();
            // && binds tighter than ||, so the icon is hidden when the button is selected or when
            // the menu has no SettlementAddon. In either case the location checks below are
            // skipped.
            if (Button != null && Button.Selected || settlementAdon == null)
            {
                Icon.gameObject.SetActive(false);
                return;
            }

            if (settlementQuest != null && settlementQuest.QuestOwner == settlementAdon.Location && settlementQuest.LocationID == settlementAdon.Location)
            {
                Icon.gameObject.SetActive(quest.QuestData.IsQuestIsComplete(settlementAdon.Location));
            }
            else
            {
                Icon.gameObject.SetActive(false);
            }
        }

        protected virtual void OnClick()
        {
            if (Icon == null)
            {
                return;
            }
            Icon.gameObject.SetActive(false);
        }
       
    }
}
