namespace ZALRELIN.Device
{
	/// <summary>A child task of a composite task finished.</summary>
	public class IAsyncTaskCompletedEventArgs : IAsyncTaskStepEventArgs
	{
		public IAsyncTaskCompletedEventArgs(IAsyncTask task, SyncCompletedEventArgs result)
			: base(task is AsyncTask ? ((AsyncTask)task).Name : null, task, result.Status)
		{
			this.Task = task;
			BaseAsyncTask done = task as BaseAsyncTask;
			this.Result = done != null && done.Result != null ? done.Result : result.Result;
			this.ErrorText = result.ErrorText;
		}

		public IAsyncTask Task { get; private set; }

		/// <summary>What the task produced, or else its outcome.</summary>
		public object Result { get; private set; }
	}
}
