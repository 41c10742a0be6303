using System;
using System.Collections;
using UnityEngine;

namespace GameCommon {
	public static class CoroutineUtils {
		/// <summary>
		/// Runs routine on owner; if it throws, hands the exception to onException and ends.
		/// </summary>
		public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, Action<Exception> onException) {
			return owner.StartCoroutine(Catching(routine, onException));
		}

		private static IEnumerator Catching(IEnumerator routine, Action<Exception> onException) {
			while (true) {
				object current;
				try {
					if (!routine.MoveNext()) {
						yield break;
					}
					current = routine.Current;
				} catch (Exception exception) {
					onException(exception);
					yield break;
				}
				yield return current;
			}
		}
	}
}
