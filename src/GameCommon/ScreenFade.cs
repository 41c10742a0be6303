using System.Collections;
using UnityEngine;

namespace GameCommon {
	/// <summary>
	/// Fades the CanvasGroup on this object from opaque to clear (FadeIn) and back (FadeOut).
	/// </summary>
	public class ScreenFade : MonoBehaviour {
		public float fadeTime = 1f;

		public IEnumerator FadeIn() {
			return Fade(GetComponent<CanvasGroup>(), 1f, 0f, fadeTime);
		}

		public IEnumerator FadeOut() {
			return Fade(GetComponent<CanvasGroup>(), 0f, 1f, fadeTime);
		}

		public static IEnumerator Fade(CanvasGroup group, float from, float to, float seconds) {
			foreach (var percent in LerpUtils.LerpOverTime(seconds)) {
				group.alpha = Mathf.Lerp(from, to, percent);
				yield return null;
			}
		}
	}
}
