namespace ZALRELIN.Device
{
	/// <summary>A child task of a composite task finished.</summary>
	public class IAsyncTaskCompletedEventArgs : IAsyncTaskStepEventArgs
	{
		public IAsyncTaskCompletedEventArgs(IAsyncTask task, SyncCompletedEventArgs result)
			: base(task is AsyncTask ? ((AsyncTask)task).Name : null, task, result.Status)
		{
			this.Task = task;
			this.Result = result.Result;
			this.ErrorText = result.ErrorText;
		}

		public IAsyncTask Task { get; private set; }

		public SyncResult? Result { get; private set; }
	}
}
