using System;
using WelbeVel.Quests;
using WelbeVel.Utility;

namespace WelbeVel.Hub
{
    /// <summary>
    /// A settlement quest asset kept by its Resources path (Path), loaded on first use. The path is
    /// stored with the quest's save data so the asset can be found again.
    /// </summary>
    [Serializable]
    public class ResourceSettlementQuest : ResourceProperty<SettlementQuestData>
    {
        public SettlementQuestData Value
        {
            get
            {
                return this;
            }
        }
    }
}
