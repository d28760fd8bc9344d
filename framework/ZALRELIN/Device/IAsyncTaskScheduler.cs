namespace ZALRELIN.Device
{
	/// <summary>Decides when started tasks run.</summary>
	public interface IAsyncTaskScheduler
	{
		/// <summary>Makes the task run through this scheduler once it is started.</summary>
		void Add(AsyncTask task);

		/// <summary>Queues the task to run.</summary>
		void Start(AsyncTask task);

		/// <summary>Cancels the queued and the running tasks.</summary>
		void Clear();
	}
}
