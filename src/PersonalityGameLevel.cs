/*
 * Sends a level's metrics to the personality API. Start marks the game as having personality
 * levels before the base Start runs. The start, end and average-FPS events are logged with the
 * level's id, with the FPS passed as an integer value.
 */
using GameMetricsApi;

/// <summary>
/// A level whose events go to the personality session.
/// </summary>
public abstract class PersonalityGameLevel : GameLevel {
	public override void Start() {
		SessionInfo.instance.hasPersonalityLevels = true;
		base.Start();
	}

	protected override IAPI GetApi() {
		return SCAPI.personalityInstance;
	}

	protected override SessionUploader GetSessionUploader() {
		return LevelUtils.PersonalitySessionUploader();
	}

	protected override void LogLevelStart() {
		GetApi().Log("level_start", levelId);
	}

	protected override void LogLevelEnd() {
		GetApi().Log("level_end", levelId);
	}

	protected override void LogLevelFPS() {
		GetApi().Log("level_fps", levelId, (int?) averageLevelFps);
	}
}
