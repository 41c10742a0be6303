namespace GameMetricsApi {
	/// <summary>
	/// A metrics session: validated and created once a game, events logged to it, then uploaded.
	/// </summary>
	public interface IAPI {
		bool gameStarted { get; }
		INetworkResponse ValidateSession(string client, string user, string token);
		void CreateSession(string client, string sessionKey, string user);
		void Log(string eventName, string levelId = null, int? value = null);
		// The current session as JSON, or null when none was created.
		string SerializeSession();
		INetworkResponse UploadSession(string sessionJson);
	}
}
