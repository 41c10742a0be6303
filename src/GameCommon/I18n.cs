/*
 * Looks up translated strings by context in an NGettext catalog kept for one locale. The catalog
 * is rebuilt on the first lookup after currentLocale changes. FormatString fills in arguments with
 * plain string.Format.
 */
using System.Globalization;
using System.IO;
using NGettext;

namespace GameCommon {
	/// <summary>
	/// Translations through an NGettext catalog for the current locale (locale/&lt;locale&gt;/LC_MESSAGES/game.mo).
	/// </summary>
	public static class I18n {
		public static string currentLocale = "en";

		private static Catalog catalog;
		private static string catalogLocale;

		public static string _(string context, string text) {
			// catalogLocale starts null, so the first call always loads a catalog.
			if (catalogLocale != currentLocale) {
				catalog = new Catalog("game", Path.Combine(System.AppContext.BaseDirectory, "locale"), new CultureInfo(currentLocale));
				catalogLocale = currentLocale;
			}
			return catalog.GetParticularString(context, text);
		}

		public static string FormatString(string format, params object[] args) {
			return string.Format(format, args);
		}
	}
}
