using System;
using System.Collections;
using System.Collections.Generic;

namespace ZALRELIN.Device
{
	/// <summary>
	/// A list of data items seen as TI. Items added with Add are new, with ListAdd (loading) unchanged.
	/// A removed item that was not new is kept aside as deleted until the changes are accepted;
	/// RejectChanges drops new items, puts deleted ones back and restores modified ones.
	/// </summary>
	public class DataItemList<T, TI> : DataItemListInternal, IMobileList<TI>, IEnumerable<TI>
		where T : class, TI, IDataItem
	{
		private readonly List<T> items = new List<T>();
		private readonly List<KeyValuePair<int, T>> deleted = new List<KeyValuePair<int, T>>();
		private T removing;

		public int Count
		{
			get { return this.items.Count; }
		}

		public TI this[int index]
		{
			get { return this.items[index]; }
			set
			{
				this.items[index].Detach();
				((T)value).Attach(this);
				this.items[index] = (T)value;
			}
		}

		public object SyncRoot
		{
			get { return ((ICollection)this.items).SyncRoot; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public override bool Modified
		{
			get
			{
				if (this.deleted.Count > 0)
				{
					return true;
				}
				foreach (T item in this.items)
				{
					if (item.ItemState != DataItemState.Unchanged)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>Adds a new item.</summary>
		public virtual void Add(T item)
		{
			this.Insert(item, this.items.Count);
			SetState(item, DataItemState.New);
			this.OnItemChanged(new DataItemChangeEventArgs(DataItemAction.Add, item));
		}

		/// <summary>Adds a new item at the index.</summary>
		public void Insert(int index, T item)
		{
			this.Insert(item, index);
			SetState(item, DataItemState.New);
			this.OnItemChanged(new DataItemChangeEventArgs(DataItemAction.Add, item));
		}

		/// <summary>Adds a new item given as TI, which must be a T.</summary>
		public void Add(TI item)
		{
			this.Add((T)item);
		}

		/// <summary>Adds a loaded item, left unchanged.</summary>
		public void ListAdd(T item)
		{
			this.Insert(item, this.items.Count);
			this.OnItemChanged(new DataItemChangeEventArgs(DataItemAction.Add, item));
		}

		public override void ListAdd(IDataItem item)
		{
			this.ListAdd((T)item);
		}

		public bool Remove(TI item)
		{
			T t = item as T;
			if (t == null || !this.items.Contains(t))
			{
				return false;
			}
			bool wasNew = t.ItemState == DataItemState.New;
			this.removing = t;
			try
			{
				t.Delete();
			}
			finally
			{
				this.removing = null;
			}
			this.Drop(t, !wasNew);
			return true;
		}

		public void RemoveAt(int index)
		{
			this.Remove(this.items[index]);
		}

		/// <summary>Takes the item out of the list without tracking it as deleted.</summary>
		public bool ListRemove(T item)
		{
			if (!this.items.Contains(item))
			{
				return false;
			}
			this.Drop(item, false);
			return true;
		}

		public void ListRemoveAt(int index)
		{
			this.Drop(this.items[index], false);
		}

		/// <summary>
		/// Saves each changed item through its own Save, reporting each; when all succeeded the
		/// changes are accepted.
		/// </summary>
		public virtual IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
		{
			AsyncTask task = new AsyncTask((t, s) => this.SaveItems(t, itemCompleted), null, allCompleted, userState);
			task.Start();
			return task;
		}

		/// <summary>Removes every item, tracking the removal as Remove does.</summary>
		public virtual void Clear()
		{
			foreach (T item in this.items.ToArray())
			{
				this.Remove(item);
			}
			this.OnItemChanged(new DataItemChangeEventArgs(DataItemAction.Clear, null));
		}

		/// <summary>Empties the list without tracking anything, e.g. before loading it again.</summary>
		public void ListClear()
		{
			foreach (T item in this.items)
			{
				item.Detach();
			}
			foreach (KeyValuePair<int, T> pair in this.deleted)
			{
				pair.Value.Detach();
			}
			this.items.Clear();
			this.deleted.Clear();
			this.OnItemChanged(new DataItemChangeEventArgs(DataItemAction.Clear, null));
		}

		public virtual void AcceptChanges()
		{
			foreach (T item in this.items.ToArray())
			{
				item.AcceptChanges();
			}
			foreach (KeyValuePair<int, T> pair in this.deleted.ToArray())
			{
				pair.Value.AcceptChanges();
				pair.Value.Detach();
			}
			this.deleted.Clear();
		}

		public override void RejectChanges()
		{
			for (int i = this.deleted.Count - 1; i >= 0; i--)
			{
				if (i >= this.deleted.Count)
				{
					continue;
				}
				KeyValuePair<int, T> pair = this.deleted[i];
				pair.Value.RejectChanges();
				if (this.deleted.Remove(pair))
				{
					// The item did not report the reject itself.
					this.Restore(pair);
				}
			}
			foreach (T item in this.items.ToArray())
			{
				item.RejectChanges();
			}
		}

		/// <summary>The records of the items, as TRecord.</summary>
		public TRecord[] GetRecords<TRecord>()
		{
			TRecord[] records = new TRecord[this.items.Count];
			for (int i = 0; i < records.Length; i++)
			{
				records[i] = (TRecord)this.items[i].Record;
			}
			return records;
		}

		/// <summary>Enumerates a snapshot, so items may be removed while enumerating.</summary>
		public IEnumerator<TI> GetEnumerator()
		{
			foreach (T item in this.items.ToArray())
			{
				yield return item;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public void CopyTo(Array array, int index)
		{
			((ICollection)this.items).CopyTo(array, index);
		}

		private bool SaveItems(AsyncTask task, SyncItemCompletedHandler itemCompleted)
		{
			List<T> changed = new List<T>();
			foreach (KeyValuePair<int, T> pair in this.deleted.ToArray())
			{
				changed.Add(pair.Value);
			}
			foreach (T item in this.items.ToArray())
			{
				if (item.ItemState != DataItemState.Unchanged)
				{
					changed.Add(item);
				}
			}
			bool success = true;
			foreach (T item in changed)
			{
				if (task.IsCancelled)
				{
					return false;
				}
				IMobileItemSync sync = item as IMobileItemSync;
				if (sync != null)
				{
					success &= task.ExecuteTask(sync.Save(itemCompleted, task.UserState), 1.0 / changed.Count);
				}
			}
			if (success)
			{
				this.AcceptChanges();
			}
			return success;
		}

		/// <summary>Called for each item that joins the list.</summary>
		protected virtual void OnAddItem(T item)
		{
		}

		internal override void ItemChangedByItem(IDataItem item, DataItemAction action)
		{
			T t = item as T;
			if (t == null)
			{
				return;
			}
			if (action == DataItemAction.Remove)
			{
				if (t != this.removing && this.items.Contains(t))
				{
					this.Drop(t, t.ItemState == DataItemState.Deleted);
				}
			}
			else
			{
				this.OnItemChanged(new DataItemChangeEventArgs(action, t));
			}
		}

		internal override void ItemCommitedByItem(IDataItem item, bool commit)
		{
			T t = item as T;
			if (t == null)
			{
				return;
			}
			int d = this.deleted.FindIndex(p => p.Value == t);
			if (commit)
			{
				if (d >= 0)
				{
					this.deleted.RemoveAt(d);
					t.Detach();
				}
			}
			else if (d >= 0)
			{
				KeyValuePair<int, T> pair = this.deleted[d];
				this.deleted.RemoveAt(d);
				this.Restore(pair);
			}
			else if (t.ItemState == DataItemState.New && this.items.Remove(t))
			{
				t.Detach();
				this.OnItemChanged(new DataItemChangeEventArgs(DataItemAction.Remove, t));
			}
		}

		private void Insert(T item, int index)
		{
			this.OnItemChanging(new DataItemChangeEventArgs(DataItemAction.Add, item));
			item.Attach(this);
			this.items.Insert(index, item);
			this.OnAddItem(item);
		}

		/// <summary>Takes the item out of the list, keeping it aside when it is to be deleted on the device.</summary>
		private void Drop(T item, bool keep)
		{
			this.OnItemChanging(new DataItemChangeEventArgs(DataItemAction.Remove, item));
			int index = this.items.IndexOf(item);
			this.items.RemoveAt(index);
			if (keep)
			{
				SetState(item, DataItemState.Deleted);
				this.deleted.Add(new KeyValuePair<int, T>(index, item));
			}
			else
			{
				item.Detach();
			}
			this.OnItemChanged(new DataItemChangeEventArgs(DataItemAction.Remove, item));
		}

		/// <summary>Puts a deleted item back where it was.</summary>
		private void Restore(KeyValuePair<int, T> pair)
		{
			this.items.Insert(Math.Min(pair.Key, this.items.Count), pair.Value);
			pair.Value.Attach(this);
			this.OnItemChanged(new DataItemChangeEventArgs(DataItemAction.Add, pair.Value));
		}

		private static void SetState(T item, DataItemState state)
		{
			IDataItemState stateful = item as IDataItemState;
			if (stateful != null)
			{
				stateful.SetState(state);
			}
		}
	}
}
