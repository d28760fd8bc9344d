namespace ZALRELIN.Device.Base
{
	/// <summary>A manager that also writes its changes to the device by OnSave, and can clear its content.</summary>
	public abstract class ReadWriteSync : ReadSync, IMobileWriteSync
	{
		public override MobileSyncSupports SyncSupports
		{
			get { return MobileSyncSupports.Read | MobileSyncSupports.Write; }
		}

		public IAsyncTask Save(SyncCompletedHandler completed, object userState)
		{
			AsyncTask task = new AsyncTask((t, s) => this.OnSave(t, t.UserState), null, completed, userState);
			task.Start();
			return task;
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
