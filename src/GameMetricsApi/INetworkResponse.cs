namespace GameMetricsApi {
	public interface INetworkResponse {
		bool isFinished { get; }
		bool ok { get; }
		// The HTTP status, 0 when the server was not reached.
		int status { get; }
		LitJson.JsonData serverResponse { get; }
	}
}
