// Stand-in for the Sparkle updater framework: no update feed is reachable, so a check finds no update.
using System.Diagnostics;
using Foundation;

namespace Product.Sparkle
{
	public class SUUpdater : NSObject
	{
		private static readonly SUUpdater sharedUpdater = new SUUpdater();

		public static SUUpdater SharedUpdater
		{
			get { return sharedUpdater; }
		}

		public bool AutomaticallyChecksForUpdates { get; set; }

		public void CheckForUpdates(NSObject sender)
		{
			Trace.WriteLine("SUUpdater.CheckForUpdates: no update available");
		}
	}
}
