// Stand-in for Xamarin.Mac's Foundation.NSBundle: the application bundle's Info.plist, looked for in the folder above the executable's.
using System;
using System.IO;

namespace Foundation
{
	public class NSBundle : NSObject
	{
		private static NSBundle mainBundle;
		private readonly NSDictionary infoDictionary;

		private NSBundle(string infoPlistPath)
		{
			infoDictionary = NSDictionary.FromFile(infoPlistPath);
		}

		public static NSBundle MainBundle
		{
			get
			{
				if (mainBundle == null)
				{
					string exeDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
					string contents = Path.GetDirectoryName(exeDir) ?? exeDir;
					mainBundle = new NSBundle(Path.Combine(contents, "Info.plist"));
				}
				return mainBundle;
			}
		}

		public NSObject ObjectForInfoDictionary(string key)
		{
			return infoDictionary == null ? null : infoDictionary.ObjectForKey(new NSString(key));
		}
	}
}
