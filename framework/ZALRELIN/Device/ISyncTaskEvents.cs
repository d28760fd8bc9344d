using System.ComponentModel;

namespace ZALRELIN.Device
{
	/// <summary>The events of a task, for holders that only listen.</summary>
	public interface ISyncTaskEvents
	{
		event SyncCompletedHandler Completed;

		event ProgressChangedEventHandler ProgressChanged;
	}
}
