using System;

namespace ZALRELIN.Device.Base
{
	/// <summary>The load step shared by the readable bases.</summary>
	internal static class SyncLoad
	{
		/// <summary>
		/// Runs the load with the state Loading; unless the load set a state of its own, the state
		/// then tells how it ended.
		/// </summary>
		public static bool Run(ref SyncState state, AsyncTask task, object userState, Func<AsyncTask, object, bool> onLoad)
		{
			state = SyncState.Loading;
			bool success = false;
			try
			{
				success = onLoad(task, userState);
				return success;
			}
			finally
			{
				if (state == SyncState.Loading)
				{
					state = success ? SyncState.Loaded : (task.IsCancelled ? SyncState.Cancelled : SyncState.Failed);
				}
			}
		}
	}
}
