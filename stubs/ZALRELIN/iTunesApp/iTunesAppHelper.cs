// Stand-in for the iTunes host's install information: the application folder /Applications/iTunes.app and the version in its Info.plist.
using System.IO;
using Foundation;

namespace ZALRELIN.iTunesApp
{
	public static class iTunesAppHelper
	{
		private const string AppPath = "/Applications/iTunes.app";

		/// <summary>The application folder, or empty when iTunes is not installed.</summary>
		public static string GetiTunesAPPPathDir()
		{
			return Directory.Exists(AppPath) ? AppPath : string.Empty;
		}

		/// <summary>The installed version, or empty when iTunes is not installed.</summary>
		public static string GetItunesVersion()
		{
			NSDictionary info = NSDictionary.FromFile(Path.Combine(Path.Combine(AppPath, "Contents"), "Info.plist"));
			NSObject version = info == null ? null : info.ObjectForKey(new NSString("CFBundleShortVersionString"));
			return version == null ? string.Empty : version.ToString();
		}
	}
}
