/*
 * One static instance, which Program.Setup replaces for each game, holds the contact details, the
 * level kinds played, the score items and the last upload outcome. It also keeps the completed
 * level ids, appended in order with repeats kept.
 */
using System.Collections.Generic;

/// <summary>
/// What the game knows across its scenes.
/// </summary>
public class SessionInfo {
	public static SessionInfo instance = new SessionInfo();

	public class LevelScoreItem {
		public string name;
		public int? quantityHundredths;
		public int score;
	}

	public string supportEmail;
	public string surveyUrl;
	public bool hasPersonalityLevels;
	public bool hasAptitudeLevels;
	public int gameScore;
	public List<LevelScoreItem> currentLevelScoreItems;
	public bool lastSessionUploadSuccessful;
	public List<string> completedLevels = new List<string>();

	public void RecordLevelCompleted(string levelId) {
		completedLevels.Add(levelId);
	}
}
