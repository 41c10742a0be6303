using System.IO;
using UnityEngine;

namespace GameCommon {
	public static class DeviceUtils {
		/// <summary>
		/// The game's data folder, or a subfolder of it, created if missing.
		/// </summary>
		public static string GetDataDirectory(string subfolder = null) {
			var directory = subfolder == null ? Application.persistentDataPath : Path.Combine(Application.persistentDataPath, subfolder);
			Directory.CreateDirectory(directory);
			return directory;
		}

		public static bool IsDesktopOS() {
			return !Application.isMobilePlatform;
		}
	}
}
