namespace WelbeVel.Quests
{
    /// <summary>
    /// The share of a quest's affinity step passed on to factions in the given relation to the
    /// quest's faction (see SettlementGlobalData.GetRelationRewards).
    /// </summary>
    [System.Serializable]
    public class RelationReward
    {
        public RelationType RelationType;

        public float value;
    }
}
