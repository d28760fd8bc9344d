namespace ZALRELIN.Device.Base
{
	/// <summary>A plain list that also writes its content to the device by OnSave.</summary>
	public abstract class ReadWriteSyncList<T> : ReadSyncList<T>, IMobileListSync
	{
		public override MobileSyncSupports SyncSupports
		{
			get { return MobileSyncSupports.Read | MobileSyncSupports.Write; }
		}

		public virtual MobileSyncMethods SupportSyncMethods
		{
			get { return MobileSyncMethods.List; }
		}

		public IAsyncTask Save(SyncCompletedHandler completed, object userState)
		{
			return this.Save(completed, null, userState);
		}

		public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
		{
			AsyncTask task = new AsyncTask(this.DoSave, null, allCompleted, userState);
			task.Start();
			return task;
		}

		private bool DoSave(AsyncTask task, object userState)
		{
			bool success = this.OnSave(task, task.UserState);
			this.syncVersion++;
			return success;
		}

		protected abstract bool OnSave(AsyncTask task, object userState);
	}
}
