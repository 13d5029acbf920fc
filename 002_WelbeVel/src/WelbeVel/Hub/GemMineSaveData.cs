using System;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;

namespace WelbeVel.Hub
{
    /// <summary>
    /// The gem mine's run, stored as XML under its own type name: whether a run is going, when
    /// it ends (Time, in ticks) and which gems (indices into the gem prefabs) the cart holds.
    /// </summary>
    [Serializable]
    public class GemMineSaveData
    {
        public bool Active;
        public long Time;
        public int[] Gems = new int[0];

        /// <summary>
        /// Rolls maxGems gems from gemTypes kinds. Without force, gems already rolled for this
        /// count are kept, so the cart shows the same gems until collected.
        /// </summary>
        public void GenerateGems(int gemTypes, int maxGems, bool force)
        {
            if (!force && Gems != null && Gems.Length == maxGems)
                return;

            Gems = new int[Math.Max(maxGems, 0)];
            for (int i = 0; i < Gems.Length; i++)
            {
                Gems[i] = UnityEngine.Random.Range(0, gemTypes);
            }
        }

        /// <summary>
        /// Starts a run that ends hours from now.
        /// </summary>
        public void SetActive(double hours)
        {
            Active = true;
            Time = ProtectedTime.GetUTCTime().AddHours(hours).Ticks;
            Save(this);
        }

        public static GemMineSaveData Load()
        {
            return SerializeToString.XmlDeserializeFromString<GemMineSaveData>(
                SecurePlayerPrefs.GetString(nameof(GemMineSaveData), string.Empty)) ?? new GemMineSaveData();
        }

        public static void Save(GemMineSaveData data)
        {
            SecurePlayerPrefs.SetString(nameof(GemMineSaveData), SerializeToString.XmlSerializeToString(data));
            SecurePlayerPrefs.Save();
        }
    }
}
