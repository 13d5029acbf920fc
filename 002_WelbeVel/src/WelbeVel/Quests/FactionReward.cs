using WelbeVel.Pirates.Enums;

namespace WelbeVel.Quests
{
    /// <summary>
    /// A change of affinity towards one faction, granted with a quest. NationsManager.AddAffinity
    /// adds value to the faction's affinity and clamps it into 0..1.
    /// </summary>
    [System.Serializable]
    public class FactionReward
    {
        public Factions FactionType;

        public float value;
    }
}
