using WelbeVel.Pirates.Enums;

namespace WelbeVel.Quests
{
    /// <summary>
    /// How a nation stands towards another faction (one entry of NationsInfoV2.Relations).
    /// </summary>
    [System.Serializable]
    public class RelationInfo
    {
        public Factions Faction;

        public RelationType RelationType;
    }
}
