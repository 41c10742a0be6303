using System.IO;

/// <summary>
/// The login kept on the device between games.
/// </summary>
public static class SavedLogin {
	public const string FILE_NAME = "saved_login.json";

	public static void Delete(string directory) {
		File.Delete(Path.Combine(directory, FILE_NAME));
	}
}
