using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.MiniGames
{
    /// <summary>
    /// Weighted random picks from lists of IRarity entries (treasure chests and their rewards).
    /// An entry's chance is its Weight; entries that are not IRarity count with weight 1 and
    /// rarity 0.
    /// </summary>
    public static class RarityListHelper
    {
        /// <summary>
        /// The index of one entry, picked by Weight × multiplier^Rarity, so a multiplier above 1
        /// favours the rarer entries. -1 for an empty list.
        /// </summary>
        public static int GetMultipliedRandomTreasuryItemsIndex<T>(List<T> items, float multiplier = 1f) where T : class
        {
            if (items == null || items.Count == 0)
                return -1;

            float[] weights = new float[items.Count];
            for (int i = 0; i < items.Count; i++)
            {
                weights[i] = GetWeight(items[i]) * Mathf.Pow(Mathf.Max(multiplier, 0f), GetRarity(items[i]));
            }

            return PickIndex(weights);
        }

        /// <summary>
        /// total entries picked by weight (an entry can come more than once) among those whose type
        /// is one of supportedTypes (all when none are given) and whose rarity lies in
        /// [rarityMin, rarityMax]. Cloneable entries are handed out as copies, so the list's own
        /// entries are not changed by the caller.
        /// </summary>
        public static List<T> GetRandomTreasuryItems<T>(List<T> items, Type[] supportedTypes, int rarityMin, int rarityMax, int total) where T : class
        {
            List<T> result = new List<T>();
            if (items == null || total <= 0)
                return result;

            List<T> candidates = items.FindAll(x =>
                x != null &&
                IsSupported(x.GetType(), supportedTypes) &&
                GetRarity(x) >= rarityMin && GetRarity(x) <= rarityMax);

            if (candidates.Count == 0)
                return result;

            float[] weights = new float[candidates.Count];
            for (int i = 0; i < candidates.Count; i++)
            {
                weights[i] = GetWeight(candidates[i]);
            }

            for (int n = 0; n < total; n++)
            {
                int index = PickIndex(weights);
                if (index < 0)
                    break;

                T item = candidates[index];
                ICloneable cloneable = item as ICloneable;
                result.Add(cloneable != null ? (T)cloneable.Clone() : item);
            }

            return result;
        }

        private static bool IsSupported(Type type, Type[] supportedTypes)
        {
            if (supportedTypes == null || supportedTypes.Length == 0)
                return true;

            foreach (Type supported in supportedTypes)
            {
                if (supported != null && supported.IsAssignableFrom(type))
                    return true;
            }

            return false;
        }

        private static float GetWeight(object item)
        {
            IRarity rarity = item as IRarity;
            return rarity != null ? Mathf.Max(0, rarity.Weight) : 1f;
        }

        private static int GetRarity(object item)
        {
            IRarity rarity = item as IRarity;
            return rarity != null ? rarity.Rarity : 0;
        }

        private static int PickIndex(float[] weights)
        {
            float sum = 0f;
            foreach (float w in weights)
                sum += w;

            if (weights.Length == 0)
                return -1;

            if (sum <= 0f)
                return UnityEngine.Random.Range(0, weights.Length);

            float roll = UnityEngine.Random.Range(0f, sum);
            for (int i = 0; i < weights.Length; i++)
            {
                roll -= weights[i];
                if (roll < 0f)
                    return i;
            }

            return weights.Length - 1;
        }
    }
}
