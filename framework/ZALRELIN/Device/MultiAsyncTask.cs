using System.Collections.Generic;

namespace ZALRELIN.Device
{
	/// <summary>
	/// Runs its child tasks one after another, each worth an equal share of the progress; it
	/// succeeds when all of them do.
	/// </summary>
	public class MultiAsyncTask : AsyncTask
	{
		private readonly List<IAsyncTask> tasks = new List<IAsyncTask>();
		private readonly IAsyncTaskCompletedEventHandler itemCompleted;

		public MultiAsyncTask(SyncCompletedHandler completed)
			: this(null, completed, null, null)
		{
		}

		public MultiAsyncTask(SyncCompletedHandler completed, object userState)
			: this(null, completed, null, userState)
		{
		}

		public MultiAsyncTask(SyncCompletedHandler completed, IAsyncTaskCompletedEventHandler itemCompleted, object userState)
			: this(null, completed, itemCompleted, userState)
		{
		}

		/// <param name="ownerCompleted">Runs before completed, for the owner to record the outcome.</param>
		public MultiAsyncTask(SyncCompletedHandler ownerCompleted, SyncCompletedHandler completed, IAsyncTaskCompletedEventHandler itemCompleted, object userState)
			: base(ownerCompleted, userState)
		{
			if (completed != null)
			{
				this.Completed += completed;
			}
			this.itemCompleted = itemCompleted;
		}

		public void Add(IAsyncTask task)
		{
			if (task != null)
			{
				this.tasks.Add(task);
			}
		}

		protected override bool OnWork(object workUserState)
		{
			bool success = true;
			double weight = this.tasks.Count == 0 ? 0.0 : 1.0 / this.tasks.Count;
			foreach (IAsyncTask task in this.tasks)
			{
				if (this.IsCancelled)
				{
					return false;
				}
				success &= this.ExecuteTask(task, weight);
				if (this.itemCompleted != null)
				{
					BaseAsyncTask child = task as BaseAsyncTask;
					SyncCompletedEventArgs result = child != null && child.CompletedArgs != null
						? child.CompletedArgs
						: new SyncCompletedEventArgs(task.UserState, task.IsCancelled ? SyncResult.Cancelled : SyncResult.Success, 0, null);
					this.itemCompleted(task, new IAsyncTaskCompletedEventArgs(task, result));
				}
			}
			return success;
		}
	}
}
