/*
 * Adds extension methods for picking a random array element, resolving type-name strings to Types,
 * and toggling many GameObjects or component owners at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WelbeVel.Tools
{
	public static class ArrayHelper
	{
		public static T GetRandom<T>(this T[] array)
		{
			// Null or empty arrays return default(T) rather than throwing.
			if (array == null || array.Length == 0) return default(T);
			// The integer Random.Range excludes its upper bound, so a length-3 array yields index
			// 0, 1 or 2.
			return array[Random.Range(0, array.Length)];
		}

		public static System.Type[] GetSupportedTypes(this string[] array)
		{
			var types = new System.Type[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				// Names that cannot be resolved leave a null entry.
				types[i] = System.Type.GetType(array[i]);
			}
			return types;
		}

		public static bool ContainsType(this string[] array, System.Type type)
		{
			for (int i = 0; i < array.Length; i++)
			{
				if (System.Type.GetType(array[i]) == type) return true;
			}
			return false;
		}

		public static void SetActive(this IEnumerable<GameObject> array, bool active)
		{
			foreach (var item in array)
			{
				// Null entries are skipped, so destroyed or unset objects cause no error.
				if (item != null) item.SetActive(active);
			}
		}

        /// <summary>
        /// Components are toggled through their owning GameObject.
        /// </summary>
        public static void SetActive<T>(this IEnumerable<T> array, bool active) where T : MonoBehaviour {
            foreach (var item in array) {
                if (item != null) item.gameObject.SetActive(active);
            }
        }
	}
}
