// Stand-in for Xamarin.Mac's AppKit.NSWorkspace: opens files and folders with the desktop's opener (xdg-open).
using System.IO;
using ZALRELIN.Common;

namespace AppKit
{
	public class NSWorkspace : Foundation.NSObject
	{
		private static readonly NSWorkspace sharedWorkspace = new NSWorkspace();

		public static NSWorkspace SharedWorkspace
		{
			get { return sharedWorkspace; }
		}

		/// <summary>Shows the file in its folder; the opener shows the folder itself.</summary>
		public bool SelectFile(string fullPath, string rootFullPath)
		{
			return OpenFile(string.IsNullOrEmpty(rootFullPath) ? Path.GetDirectoryName(fullPath) : rootFullPath);
		}

		public bool OpenFile(string fullPath)
		{
			return (File.Exists(fullPath) || Directory.Exists(fullPath)) && FileUtils.OpenUrl(fullPath, false);
		}
	}
}
