/*
 * Coroutines that fade the summary's thank-you screen and its results in and out.
 */
using System.Collections;

public interface IGameSummaryAnimations {
	IEnumerator ThankYouIntroAnimation();
	IEnumerator ThankYouOutroAnimation();
	IEnumerator ResultsIntroAnimation();
	IEnumerator ResultsOutroAnimation();
}
