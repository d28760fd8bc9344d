// Stand-in for the Google Analytics tracker: events are written to the log, nothing is sent.
using System.Diagnostics;

namespace TunesGo
{
	public class GATracker
	{
		private static readonly GATracker instance = new GATracker();

		public static GATracker Instance
		{
			get { return instance; }
		}

		public static void Init(string trackingId, string version)
		{
			Init(trackingId, string.Empty, string.Empty, version);
		}

		public static void Init(string trackingId, string clientId, string appName, string version)
		{
			Trace.WriteLine(string.Format("GATracker.Init {0} {1}: events are only logged", appName, version));
		}

		public void TrackEvent(string category, string action, string label, object value)
		{
			Trace.WriteLine(string.Format("GA event {0}/{1}/{2}", category, action, label));
		}

		/// <summary>Nothing is queued, so there is nothing to wait for.</summary>
		public bool WaitDone(int millisecondsTimeout)
		{
			return true;
		}
	}
}
