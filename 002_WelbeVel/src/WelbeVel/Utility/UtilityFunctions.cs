using System;
using System.Globalization;
using UnityEngine;

namespace WelbeVel.Utility
{
    /// <summary>
    /// Small helpers shared across the game: asset loading, layers, transforms and text formats.
    /// </summary>
    public static class UtilityFunctions
    {
        /// <summary>
        /// Loads the asset at a Resources path.
        /// </summary>
        public static T GetAsset<T>(string path) where T : UnityEngine.Object
        {
            return Resources.Load<T>(path);
        }

        /// <summary>
        /// Loads a nested asset (a sprite inside a texture, for example): the one at path whose
        /// name is the last part of name. Falls back to the asset at path itself.
        /// </summary>
        public static T GetAsset<T>(string path, string name) where T : UnityEngine.Object
        {
            string assetName = name.Substring(name.LastIndexOf('/') + 1);
            T[] assets = Resources.LoadAll<T>(path);
            for (int i = 0; i < assets.Length; i++)
            {
                if (assets[i] != null && assets[i].name == assetName)
                {
                    return assets[i];
                }
            }

            return Resources.Load<T>(path);
        }

        /// <summary>
        /// Puts go and everything under it on layer. Objects on ignoreLayer keep their layer
        /// (-1 ignores none); their children are still set.
        /// </summary>
        public static void SetLayerRecursively(this GameObject go, int layer, int ignoreLayer = -1)
        {
            if (go == null)
            {
                return;
            }

            if (ignoreLayer < 0 || go.layer != ignoreLayer)
            {
                go.layer = layer;
            }

            foreach (Transform child in go.transform)
            {
                SetLayerRecursively(child.gameObject, layer, ignoreLayer);
            }
        }

        public static void ResetLocalTransform(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        public static void ResetLocalRectTransform(this RectTransform rectTransform)
        {
            rectTransform.anchoredPosition = Vector2.zero;
            Vector3 localPosition = rectTransform.localPosition;
            localPosition.z = 0f;
            rectTransform.localPosition = localPosition;
            rectTransform.localRotation = Quaternion.identity;
            rectTransform.localScale = Vector3.one;
        }

        public static void ResetTransform(this Transform transform)
        {
            ResetLocalTransform(transform);
        }

        /// <summary>
        /// The first transform named name anywhere under parent, searching each level before the next.
        /// </summary>
        public static Transform FindDeepChild(this Transform parent, string name)
        {
            var queue = new System.Collections.Generic.Queue<Transform>();
            queue.Enqueue(parent);
            while (queue.Count > 0)
            {
                foreach (Transform child in queue.Dequeue())
                {
                    if (child.name == name)
                    {
                        return child;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>
        /// Counts powers from 1, as the game's callers do: TwoToThePowerOf(1) is 1 and
        /// TwoToThePowerOf(3) is 4, so GetEnemies' cheapest ship (index 0, TwoToThePowerOf(0 + 1))
        /// fits the budget of 1 a combat level of 0 gives.
        /// </summary>
        public static int TwoToThePowerOf(int power)
        {
            return 1 << (power - 1);
        }

        public static bool Contains<T>(T[] array, T item)
        {
            return Array.IndexOf(array, item) >= 0;
        }

        /// <summary>
        /// Whole amount with thousands separators: 1498 gives "1,498".
        /// </summary>
        public static string ConvertToMoney(int amount)
        {
            return amount.ToString("N0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Seconds as text in the given format; see TimeFormat. Formats with hours leave the hours
        /// out while they are 0 (1337 seconds in HHMMSS give "22:17").
        /// </summary>
        public static string FormatToTime(float seconds, TimeFormat format)
        {
            TimeSpan time = TimeSpan.FromSeconds(Mathf.Max(seconds, 0f));
            int totalHours = (int)time.TotalHours;
            int totalMinutes = (int)time.TotalMinutes;
            int totalSeconds = (int)time.TotalSeconds;
            int centiseconds = time.Milliseconds / 10;
            string hours = totalHours > 0 ? totalHours.ToString("00") + ":" : string.Empty;

            switch (format)
            {
                case TimeFormat.SSMsMs:
                    return totalSeconds.ToString("00") + "." + centiseconds.ToString("00");
                case TimeFormat.SSMsMsMs:
                    return totalSeconds.ToString("00") + "." + time.Milliseconds.ToString("000");
                case TimeFormat.MMSS:
                    return totalMinutes.ToString("00") + ":" + time.Seconds.ToString("00");
                case TimeFormat.MMSSMs:
                    return totalMinutes.ToString("00") + ":" + time.Seconds.ToString("00") + "." + centiseconds.ToString("00");
                case TimeFormat.MMSSMsMs:
                    return totalMinutes.ToString("00") + ":" + time.Seconds.ToString("00") + "." + time.Milliseconds.ToString("000");
                case TimeFormat.HHMM:
                    return totalHours.ToString("00") + ":" + time.Minutes;
                case TimeFormat.HHMMSS:
                    return hours + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
                case TimeFormat.HHMMSSMs:
                    return totalHours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
                case TimeFormat.HHMMSSMsMs:
                    return totalHours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00") + "." + centiseconds.ToString("00");
                default:
                    return totalSeconds.ToString();
            }
        }
    }
}
