// Stand-in for the Gracenote SDK status callbacks.
using System;

namespace GracenoteSDK
{
	public abstract class GnStatusEventsDelegate : IDisposable
	{
		public abstract void StatusEvent(GnStatus status, uint percentComplete, uint bytesTotalSent, uint bytesTotalReceived, IGnCancellable canceller);

		public void Dispose()
		{
		}
	}
}
