using System;

namespace ZALRELIN.Device
{
	/// <summary>
	/// An item holding a record. Edits are tracked: the record as it was before the first change is
	/// kept until AcceptChanges drops it or RejectChanges puts it back. The list holding the item
	/// hears of each change.
	/// </summary>
	public abstract class DataItem<T> : IDataItem, IDataItemState
		where T : class, ICloneable, new()
	{
		private T record;
		private T originalRecord;
		private T editRecord;
		private DataItemState itemState;
		private IDataItemListInternal owner;

		protected DataItem()
			: this(new T())
		{
		}

		protected DataItem(T record)
		{
			this.record = record;
		}

		public virtual T Record
		{
			get { return this.record; }
			set { this.record = value; }
		}

		/// <summary>The record with the changes not yet accepted.</summary>
		public T CurrentRecord
		{
			get { return this.Record; }
		}

		/// <summary>The record as it was before the changes not yet accepted.</summary>
		public T OriginalRecord
		{
			get { return this.originalRecord ?? this.Record; }
		}

		object IDataItem.Record
		{
			get { return this.Record; }
		}

		object IDataItem.OriginalRecord
		{
			get { return this.OriginalRecord; }
		}

		public DataItemState ItemState
		{
			get { return this.itemState; }
		}

		public bool Modified
		{
			get { return this.itemState != DataItemState.Unchanged; }
		}

		/// <summary>
		/// Items that cannot be written on their own report failure; the writable ones have their own Save.
		/// </summary>
		public virtual IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
		{
			return new DummyAsyncTask(false, completed, userState);
		}

		/// <summary>Whether the item was read back from deleted data.</summary>
		public RecoveryDataItemState RecoveryState { get; set; }

		/// <summary>Counts a recovered item as ordinary data again.</summary>
		public virtual void Recover()
		{
			this.RecoveryState = RecoveryDataItemState.Normal;
		}

		/// <summary>Keeps a copy of the record so CancelEdit can go back to it.</summary>
		public virtual void BeginEdit()
		{
			if (this.editRecord == null)
			{
				this.editRecord = (T)this.Record.Clone();
			}
		}

		/// <summary>Ends the edit and marks the item modified.</summary>
		public virtual void EndEdit()
		{
			T before = this.editRecord;
			if (before != null)
			{
				this.editRecord = null;
				this.KeepOriginal(before);
				this.SetModified();
			}
		}

		public virtual void CancelEdit()
		{
			if (this.editRecord != null)
			{
				this.Record = this.editRecord;
				this.editRecord = null;
			}
		}

		/// <summary>
		/// Marks an unchanged item modified and tells its list. The stored record is kept as it is:
		/// an item whose Record getter rebuilds the record from its own lists (a contact) may be
		/// filling those lists from that record.
		/// </summary>
		public virtual void SetModified()
		{
			if (this.itemState == DataItemState.Unchanged)
			{
				// The stored record, not the Record getter: items that rebuild their record on read
				// (contacts) are marked modified by the lists they fill while being built.
				this.KeepOriginal((T)this.record.Clone());
				this.itemState = DataItemState.Modified;
			}
			this.NotifyOwner(DataItemAction.Modify);
		}

		/// <summary>Marks the item deleted; a new item simply leaves its list.</summary>
		public virtual void Delete()
		{
			if (this.itemState == DataItemState.Deleted)
			{
				return;
			}
			this.itemState = this.itemState == DataItemState.New ? DataItemState.Unchanged : DataItemState.Deleted;
			this.NotifyOwner(DataItemAction.Remove);
		}

		public virtual void AcceptChanges()
		{
			this.editRecord = null;
			this.originalRecord = null;
			if (this.itemState != DataItemState.Unchanged)
			{
				this.itemState = this.itemState == DataItemState.Deleted ? DataItemState.Deleted : DataItemState.Unchanged;
				this.NotifyCommit(true);
			}
		}

		/// <summary>Puts back the record as it was and leaves the item unchanged.</summary>
		public virtual void RejectChanges()
		{
			this.editRecord = null;
			if (this.originalRecord != null)
			{
				this.Record = this.originalRecord;
				this.originalRecord = null;
			}
			if (this.itemState != DataItemState.Unchanged)
			{
				this.NotifyCommit(false);
				if (this.itemState != DataItemState.New)
				{
					this.itemState = DataItemState.Unchanged;
				}
			}
		}

		public void Attach(IDataItemListInternal owner)
		{
			this.owner = owner;
		}

		public void Detach()
		{
			this.owner = null;
		}

		void IDataItemState.SetState(DataItemState state)
		{
			this.itemState = state;
		}

		private void KeepOriginal(T before)
		{
			if (this.originalRecord == null && this.itemState == DataItemState.Unchanged)
			{
				this.originalRecord = before;
			}
		}

		private void NotifyOwner(DataItemAction action)
		{
			IDataItemListInternal list = this.owner;
			if (list != null)
			{
				list.OnItemChanged(this, action);
			}
		}

		private void NotifyCommit(bool commit)
		{
			IDataItemListInternal list = this.owner;
			if (list != null)
			{
				list.OnItemCommited(this, commit);
			}
		}
	}
}
