/*
 * Delivery quest in which each DeliverLocation pairs an item type and amount with a destination
 * and a dialogue. The objective text is built from one entry chosen by DescriptionIndex, while
 * LoadMission copies only the first entry into the save data.
 */
using I2.Loc;
using System;
using UnityEngine;

namespace WelbeVel.Quests
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "Settlement Deliver Quest Data", menuName = "Pirates/Quests/Settlement/Deliver Quest Data", order = 1)]
    public class SettlementDeliverQuest : SettlementQuestData
    {
        [System.Serializable]
        public class DeliverLocation
        {
            public ItemType ItemType;
            public uint Amount;
            [Space]
            public LocationID DeleverLocation;
            public DialogueData DeleverDialogue;
        }

        [Header("Deliver")]
        public int DescriptionIndex;
        [Space]
        public DeliverLocation[] DeliverLocations;

        public override string ObjectiveDescription
        {
            get
            {
                // A negative DescriptionIndex selects the inspector's own description term instead
                // of the generated sentence.
                if (DescriptionIndex < 0)
                {
                    return ScriptLocalization.Get(this._objectiveDescription);
                }

                // Out-of-range indexes are clamped, so index 5 with three entries uses entry 2.
                var i = Mathf.Clamp(DescriptionIndex, 0, DeliverLocations.Length - 1);

                // Fills the template's three placeholders. An amount above 1 picks the item's
                // _plural term, while Amount 1 picks the _singular term.
                return ScriptLocalization.Get("Quests/Deliver Description Structure").
                Replace("%{ITEM_AMOUNT}", DeliverLocations[i].Amount.ToString()).
                Replace("%{ITEM_TYPE_SINGULAR_PLURAL}", ScriptLocalization.Get("Resources/Item_" + DeliverLocations[i].ItemType + (DeliverLocations[i].Amount > 1 ? "_plural" : "_singular"))).
                 Replace("%{LOCATION_NAME}", GetGameplayNames.GetLocationName(DeliverLocations[i].DeleverLocation));
            }

        }

        public override SettlementQuestMissionData CreateNewMissionSaveData()
        {
            return new SettlementDeliverQuestData();
        }

        public override void LoadMission(SettlementQuestMissionData data)
        {
            base.LoadMission(data);

            var deliverData = (SettlementDeliverQuestData)data;
            // With no entries, the save data keeps its defaults.
            if (DeliverLocations.Length > 0)
            {
                deliverData.LocationID = DeliverLocations[0].DeleverLocation;
                deliverData.ItemType = DeliverLocations[0].ItemType;
                deliverData.Amount = DeliverLocations[0].Amount;
            }          
        }
    }
}
