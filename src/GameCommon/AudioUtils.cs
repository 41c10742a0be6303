using System.Collections;
using UnityEngine;

namespace GameCommon {
	public static class AudioUtils {
		public static IEnumerator FadeAudioIn(float seconds) {
			return FadeListener(0f, 1f, seconds);
		}

		public static IEnumerator FadeAudioOut(float seconds) {
			return FadeListener(1f, 0f, seconds);
		}

		private static IEnumerator FadeListener(float from, float to, float seconds) {
			foreach (var percent in LerpUtils.LerpOverTime(seconds)) {
				AudioListener.volume = Mathf.Lerp(from, to, percent);
				yield return null;
			}
		}

		/// <summary>
		/// Starts clip looping, fades the old loop out and the new one in to volume, stops the old one
		/// and hands the new handle to onDone.
		/// </summary>
		public static IEnumerator CrossFadeLoops(SimpleAudioManager.Handle oldHandle, AudioClip clip, SimpleAudioManager manager,
			float seconds, float volume, System.Action<SimpleAudioManager.Handle> onDone) {
			var newHandle = manager.PlayFancy(clip, 0f, true);
			var oldVolume = oldHandle.source.volume;
			foreach (var percent in LerpUtils.LerpOverTime(seconds)) {
				oldHandle.source.volume = Mathf.Lerp(oldVolume, 0f, percent);
				newHandle.source.volume = Mathf.Lerp(0f, volume, percent);
				yield return null;
			}
			oldHandle.source.Stop();
			onDone(newHandle);
		}
	}
}
