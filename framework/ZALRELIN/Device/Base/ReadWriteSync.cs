namespace ZALRELIN.Device.Base
{
	/// <summary>A manager that also writes its changes to the device by OnSave, and can clear its content.</summary>
	public abstract class ReadWriteSync : ReadSync, IMobileListSync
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

		/// <summary>Saves by OnSave; single items are not reported.</summary>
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

		public IAsyncTask ClearAll(SyncCompletedHandler completed, object userState)
		{
			AsyncTask task = new AsyncTask(this.DoClear, null, completed, userState);
			task.Start();
			return task;
		}

		private bool DoClear(AsyncTask task, object userState)
		{
			bool success = this.OnClear(task, task.UserState);
			this.syncVersion++;
			return success;
		}

		protected abstract bool OnSave(AsyncTask task, object userState);

		/// <summary>Clears the content; not supported unless overridden.</summary>
		protected virtual bool OnClear(AsyncTask task, object userState)
		{
			return false;
		}
	}
}
