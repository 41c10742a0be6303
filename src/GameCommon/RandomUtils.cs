/*
 * Shuffles a list in place by swapping each position, from the last down to the second, with a
 * random position at or before it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameCommon {
	public static class RandomUtils {
		/// <summary>
		/// Fisher-Yates shuffle in place.
		/// </summary>
		public static void ShuffleList<T>(List<T> list) {
			for (int i = list.Count - 1; i > 0; i--) {
				int j = Random.Range(0, i + 1);
				T swap = list[i];
				list[i] = list[j];
				list[j] = swap;
			}
		}
	}
}
