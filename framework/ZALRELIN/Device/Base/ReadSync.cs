namespace ZALRELIN.Device.Base
{
	/// <summary>A manager whose content is read from the device by OnLoad, run as a task.</summary>
	public abstract class ReadSync : IMobileReadSync
	{
		protected SyncState syncState;
		protected int syncVersion;

		public SyncState SyncState
		{
			get { return this.syncState; }
			set { this.syncState = value; }
		}

		public virtual int SyncVersion
		{
			get { return this.syncVersion; }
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

		/// <summary>A not started task that loads the content.</summary>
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
				this.syncVersion++;
			}
		}

		protected abstract bool OnLoad(AsyncTask task, object userState);
	}
}
