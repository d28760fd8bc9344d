namespace ZALRELIN.Device
{
	/// <summary>A running task that can run other tasks as its own steps.</summary>
	public interface IAsyncTaskExecution
	{
		bool IsCancelled { get; }

		/// <summary>Runs the task to its end as part of this one; true when it succeeded.</summary>
		bool ExecuteTask(IAsyncTask task);
	}
}
