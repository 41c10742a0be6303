/*
 * Holds the personality and aptitude APIs as static fields, which Program.Setup replaces for each
 * game. LogBoth sends one event to both.
 */
using GameMetricsApi;

/// <summary>
/// The game's two metrics APIs.
/// </summary>
public static class SCAPI {
	public static IAPI personalityInstance = new API(GlobalConsts.METRICS_SERVER_URL + "personality/");
	public static IAPI aptitudeInstance = new API(GlobalConsts.METRICS_SERVER_URL + "aptitude/");

	public static void LogBoth(string eventName, string levelId, int? value = null) {
		personalityInstance.Log(eventName, levelId, value);
		aptitudeInstance.Log(eventName, levelId, value);
	}
}
