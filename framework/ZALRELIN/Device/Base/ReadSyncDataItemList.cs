namespace ZALRELIN.Device.Base
{
	/// <summary>A data item list whose items are read from the device by OnLoad, run as a task.</summary>
	public abstract class ReadSyncDataItemList<T, TI> : DataItemList<T, TI>, IMobileReadSync
		where T : class, TI, IDataItem
	{
		public SyncState SyncState
		{
			get { return this.syncState; }
			set { this.syncState = value; }
		}

		public virtual MobileSyncSupports SyncSupports
		{
			get { return MobileSyncSupports.Read; }
		}

		public IAsyncTask Load(SyncCompletedHandler completed, object userState)
		{
			AsyncTask task = this.GetLoadTask(completed, userState);
			task.Start();
			return task;
		}

		/// <summary>A not started task that loads the items.</summary>
		public virtual AsyncTask GetLoadTask(SyncCompletedHandler completed, object userState)
		{
			return new AsyncTask(this.DoLoad, null, completed, userState);
		}

		private bool DoLoad(AsyncTask task, object userState)
		{
			try
			{
				return SyncLoad.Run(ref this.syncState, task, task.UserState, this.OnLoad);
			}
			finally
			{
				this.IncVersion();
			}
		}

		protected abstract bool OnLoad(AsyncTask task, object userState);
	}
}
