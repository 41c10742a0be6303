public static class GlobalConsts {
	public struct LineHeight {
		public string key;
		public float value;
	}

	public const float DEFAULT_LINEHEIGHT = 1f;

	// Locales whose scripts need more room between lines.
	public static readonly LineHeight[] LINEHEIGHT = {
		new LineHeight() { key = "ja", value = 1.3f },
		new LineHeight() { key = "zh", value = 1.25f },
	};

	public const string ENDING_GAME_TEXT = "Thank you for playing! Your results have been sent to {0}.";

	// The metrics server; the sessions of each API go to a path of their own below it.
	public static string METRICS_SERVER_URL = "http://localhost:5080/";
}
