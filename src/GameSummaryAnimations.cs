using System.Collections;
using GameCommon;
using UnityEngine;

/// <summary>
/// The summary's animations: the thank-you screen and the results fade in and out.
/// </summary>
public class GameSummaryAnimations : MonoBehaviour, IGameSummaryAnimations {
	public CanvasGroup thankYouScreen;
	public CanvasGroup results;
	public float fadeTime = 1f;

	public IEnumerator ThankYouIntroAnimation() {
		return ScreenFade.Fade(thankYouScreen, 0f, 1f, fadeTime);
	}

	public IEnumerator ThankYouOutroAnimation() {
		return ScreenFade.Fade(thankYouScreen, 1f, 0f, fadeTime);
	}

	public IEnumerator ResultsIntroAnimation() {
		return ScreenFade.Fade(results, 0f, 1f, fadeTime);
	}

	public IEnumerator ResultsOutroAnimation() {
		return ScreenFade.Fade(results, 1f, 0f, fadeTime);
	}
}
