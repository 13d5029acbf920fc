/*
 * Adapts a SettlementQuestData to CustomQuestUIInfo. Its objective description and title are read
 * from the wrapped data on every access rather than copied at construction.
 */
namespace WelbeVel.Quests
{
    public class CustomSettlementQuestUIInfo : CustomQuestUIInfo
    {
        protected readonly SettlementQuestData _settlementQuestData;
        public CustomSettlementQuestUIInfo(SettlementQuestData settlementQuestData)
        {
            _settlementQuestData = settlementQuestData;
        }

        public override string Description { get { return _settlementQuestData.ObjectiveDescription; } }
        public override string Title { get { return _settlementQuestData.Title; } }
    }

}
