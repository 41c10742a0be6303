using System.Collections.Generic;
using UnityEngine;

namespace GameCommon {
	public static class LerpUtils {
		/// <summary>
		/// Fractions from 0 to 1 by game time, read once a frame by the caller; always ends on 1.
		/// </summary>
		public static IEnumerable<float> LerpOverTime(float seconds) {
			float start = Time.time;
			while (Time.time - start < seconds) {
				yield return (Time.time - start) / seconds;
			}
			yield return 1f;
		}
	}
}
