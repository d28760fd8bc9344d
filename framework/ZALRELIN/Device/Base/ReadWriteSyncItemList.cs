using System.Collections.Generic;

namespace ZALRELIN.Device.Base
{
	/// <summary>
	/// A data item list that also writes its changes to the device by OnSave; after a successful save
	/// the changes are accepted and each changed item is reported.
	/// </summary>
	public abstract class ReadWriteSyncItemList<T, TI> : ReadSyncDataItemList<T, TI>, IMobileListSync
		where T : class, TI, IDataItem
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

		public override IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
		{
			AsyncTask task = new AsyncTask((t, s) => this.DoSave(t, itemCompleted), null, allCompleted, userState);
			task.Start();
			return task;
		}

		private bool DoSave(AsyncTask task, SyncItemCompletedHandler itemCompleted)
		{
			List<TI> changed = new List<TI>();
			foreach (TI item in this)
			{
				if (((IDataItem)item).ItemState != DataItemState.Unchanged)
				{
					changed.Add(item);
				}
			}
			bool success = this.OnSave(task, task.UserState);
			if (success)
			{
				this.AcceptChanges();
			}
			this.IncVersion();
			if (itemCompleted != null)
			{
				SyncResult result = success ? SyncResult.Success : SyncResult.Failed;
				foreach (TI item in changed)
				{
					itemCompleted(this, new SyncItemCompletedEventArgs(task.UserState, item, result, 0, null, SyncItemAction.None));
				}
			}
			return success;
		}

		protected abstract bool OnSave(AsyncTask task, object userState);
	}
}
