using GameMetricsApi;

public static class MetricsApiUtils {
	/// <summary>
	/// A short code for a failed request: N000 when the server was not reached, else H and the HTTP status.
	/// </summary>
	public static string FormatErrorCode(INetworkResponse response) {
		return response.status == 0 ? "N000" : "H" + response.status;
	}
}
