/*
 * Holds the messages of one LineThread; LoadAndroidLineThreadListTask fills it through Add and
 * then marks it Loaded. Alongside the list it keeps msgCount, which Add, Remove, RemoveAt and
 * Clear update. Count reads that field until SyncState is Loaded and reads the list itself after
 * that. Lookup is by message id or by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device;

namespace ZALRELIN.Device.AppData.Data.Line {
	public class LineMsgItemList : ILineMsgItemList {
		private readonly LineThread owner;
		private readonly List<LineMsgItem> list = new List<LineMsgItem>();

		internal LineMsgItemList(LineThread owner) {
			this.owner = owner;
		}

		#region ISyncablePropertyCollection 成员

		public SyncState SyncState {
			get;
			internal set;
		}

		public int SyncVersion {
			get;
			internal set;
		}

		#endregion

		#region IMobileCollection 成员

		/// <summary>
		/// Only creates and starts a DummyAsyncTask with the callback and state; the thread-list
		/// loader adds the messages themselves.
		/// </summary>
		public IAsyncTask Load(SyncCompletedHandler completed, object userState) {
			DummyAsyncTask task = new DummyAsyncTask(true, completed, userState);
			task.Start();
			return task;
		}

		/// <summary>
		/// Linear scan by Id that returns the first match, or null.
		/// </summary>
		public ILineMsgItem Find(int id) {
			for (int i = 0; i < list.Count; i++) {
				if (list[i].Id == id) {
					return list[i];
				}
			}
			return null;
		}

		#endregion

		#region ILineMsgItemCollection 成员

		/// <summary>
		/// List.Contains blocks a repeat of an item already held, and msgCount is updated only when
		/// the item is actually added.
		/// </summary>
		public void Add(LineMsgItem item) {
			if (!list.Contains(item)) {
				list.Add(item);
				msgCount = list.Count;
			}
		}

		public IMsgItem Add(string number, string body) {
			return null;
		}

		#endregion

		#region ICollection 成员

		public void Clear() {
			list.Clear();
			msgCount = 0;
		}

		/// <summary>
		/// msgCount follows the list only when something was removed.
		/// </summary>
		public bool Remove(IMsgItem item) {
			bool ok = list.Remove(item as LineMsgItem);
			if (ok) {
				msgCount = list.Count;
			}
			return ok;
		}

		public void RemoveAt(int index) {
			list.RemoveAt(index);
			msgCount = list.Count;
		}

		/// <summary>
		/// An index outside 0..Count-1 gives null instead of an exception; for example, index 3 on
		/// a list of three items returns null.
		/// </summary>
		public IMsgItem this[int index] {
			get {
				if (index < 0 || index >= list.Count) {
					return null;
				}
				return list[index];
			}
		}

		public void CopyTo(Array array, int index) {
			((ICollection)list).CopyTo(array, index);
		}

		private int msgCount = 0;
		/// <summary>
		/// Before Loaded this reports msgCount; for example, after two Adds and one Remove it is 1,
		/// which matches list.Count.
		/// </summary>
		public int Count {
			get {
				if (SyncState != ZALRELIN.Device.SyncState.Loaded) {
					return msgCount;
				}
				return list.Count;
			}
		}

		/// <summary>
		/// Reads msgCount whatever the SyncState is.
		/// </summary>
		public int MessageCount {
			get {
				return msgCount;
			}
		}

		public bool IsSynchronized {
			get { return true; }
		}

		public object SyncRoot {
			get { return list; }
		}

		#endregion

		#region IEnumerable 成员

		public IEnumerator GetEnumerator() {
			return list.GetEnumerator();
		}

		#endregion

		#region IMobileListSync 成员

		public MobileSyncSupports SyncSupports {
			get { return MobileSyncSupports.All; }
		}

		public MobileSyncMethods SupportSyncMethods {
			get { return MobileSyncMethods.None; }
		}

		public IAsyncTask Save(SyncCompletedHandler completed, object userState) {
			throw new NotImplementedException();
		}

		public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState) {
			throw new NotImplementedException();
		}

		#endregion

		#region IDataItemList 成员

		public event DataItemChangeEventHandler ItemChanged;
		public event DataItemChangeEventHandler ItemChanging;
		public event DataItemCommitEventHandler ItemCommited;
		public event DataItemCommitEventHandler ItemCommiting;

		public bool Modified {
			get { throw new NotImplementedException(); }
		}

		public void RejectChanges() {
			throw new NotImplementedException();
		}

		#endregion

		#region IDisposable 成员

		public void Dispose() {
			list.Clear();
		}

		#endregion
	}
}
