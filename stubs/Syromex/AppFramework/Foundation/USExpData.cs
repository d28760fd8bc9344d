// Stand-in for the app framework's usage-experience data collection: records nothing, only notes start and stop in the log.
using System.Diagnostics;

namespace Syromex.AppFramework.Foundation
{
	public static class USExpData
	{
		public static void Start(string appId, object productId, string version)
		{
			Trace.WriteLine(string.Format("USExpData.Start {0} {1} {2}: nothing is collected", appId, productId, version));
		}

		public static void Stop()
		{
		}
	}
}
