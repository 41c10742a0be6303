/*
 * Helpers for levels. The level id is the active scene's name, and returning to the title screen
 * waits on that scene's load. Each session uploader pairs one API with its own save folder.
 */
using System.Collections;
using UnityEngine.SceneManagement;

public static class LevelUtils {
	public static string GetCurrentLevelId() {
		return SceneManager.GetActiveScene().name;
	}

	public static IEnumerator ReturnToTitleScreen() {
		yield return SceneManager.LoadSceneAsync("TitleScreen");
	}

	public static SessionUploader PersonalitySessionUploader() {
		return new SessionUploader(SCAPI.personalityInstance, "personality_sessions");
	}

	public static SessionUploader AptitudeSessionUploader() {
		return new SessionUploader(SCAPI.aptitudeInstance, "aptitude_sessions");
	}
}
