using System;

namespace ZALRELIN.Device
{
	/// <summary>The part of a data list that does not depend on its item type: events and version.</summary>
	public abstract class DataItemListInternal : IDataItemList, IDataItemListInternal
	{
		private int syncVersion;
		protected SyncState syncState;

		public event DataItemChangeEventHandler ItemChanging;

		public event DataItemChangeEventHandler ItemChanged;

		public event DataItemCommitEventHandler ItemCommiting;

		public event DataItemCommitEventHandler ItemCommited;

		/// <summary>Grows with every change of the list's content.</summary>
		public int SyncVersion
		{
			get { return this.syncVersion; }
		}

		public void IncVersion()
		{
			this.syncVersion++;
		}

		public abstract bool Modified { get; }

		public abstract void RejectChanges();

		/// <summary>Adds a loaded item: it joins the list unchanged.</summary>
		public abstract void ListAdd(IDataItem item);

		void IDataItemListInternal.OnItemChanged(IDataItem item, DataItemAction action)
		{
			this.ItemChangedByItem(item, action);
		}

		void IDataItemListInternal.OnItemCommited(IDataItem item, bool commit)
		{
			DataItemCommitEventArgs e = new DataItemCommitEventArgs(item, commit);
			DataItemCommitEventHandler handler = this.ItemCommiting;
			if (handler != null)
			{
				handler(this, e);
			}
			this.ItemCommitedByItem(item, commit);
			this.OnItemCommited(e);
		}

		internal abstract void ItemChangedByItem(IDataItem item, DataItemAction action);

		internal abstract void ItemCommitedByItem(IDataItem item, bool commit);

		protected void OnItemChanging(DataItemChangeEventArgs e)
		{
			DataItemChangeEventHandler handler = this.ItemChanging;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected virtual void OnItemChanged(DataItemChangeEventArgs e)
		{
			this.IncVersion();
			DataItemChangeEventHandler handler = this.ItemChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected virtual void OnItemCommited(DataItemCommitEventArgs e)
		{
			DataItemCommitEventHandler handler = this.ItemCommited;
			if (handler != null)
			{
				handler(this, e);
			}
		}
	}
}
