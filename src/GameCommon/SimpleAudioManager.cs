/*
 * Plays clips by adding a new AudioSource to this object on every call, then starting it from a
 * coroutine after the optional delay. PlayFancy returns a handle to that source, so callers can
 * later change its volume or stop it.
 */
using System.Collections;
using UnityEngine;

namespace GameCommon {
	/// <summary>
	/// Plays each clip on an AudioSource of its own on this object.
	/// </summary>
	public class SimpleAudioManager : MonoBehaviour {
		public class Handle {
			public AudioSource source;
		}

		public void Play(AudioClip clip, float volume = 1f) {
			PlayFancy(clip, volume, false);
		}

		public Handle PlayFancy(AudioClip clip, float volume, bool loop, float pitch = 1f, float delay = 0f) {
			var source = gameObject.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.loop = loop;
			source.pitch = pitch;
			StartCoroutine(PlayAfter(source, delay));
			return new Handle() { source = source };
		}

		private IEnumerator PlayAfter(AudioSource source, float delay) {
			yield return new WaitForSeconds(delay);
			source.Play();
		}
	}
}
