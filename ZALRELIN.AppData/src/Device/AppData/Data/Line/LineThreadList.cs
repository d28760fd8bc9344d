/*
 * Holds all Line chats of a LineManager. Load starts a LoadAndroidLineThreadListTask, which
 * empties this list, sets SyncState, SyncVersion and MsgCount, adds each thread and finally calls
 * SortByTime. Lookup is by thread id or by index, and the index returns null when out of range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device;

namespace ZALRELIN.Device.AppData.Data.Line {
	public class LineThreadList : ILineThreadList {
		private readonly LineManager owner;
		private readonly List<LineThread> list = new List<LineThread>();

		internal LineThreadList(LineManager owner) {
			this.owner = owner;
		}

		/// <summary>
		/// Total number of messages across all threads, summed by the loader as each thread is
		/// added. It is reset to zero at the start of each load and is not changed by Add, Remove
		/// or Clear here.
		/// </summary>
		internal int MsgCount {
			get;
			set;
		}

		#region ISyncablePropertyCollection 成员

		public ZALRELIN.Device.SyncState SyncState {
			get;
			internal set;
		}

		public int SyncVersion {
			get;
			internal set;
		}

		#endregion

		#region ILineThreadCollection 成员

		/// <summary>
		/// List.Contains keeps a thread that is already held from being added twice.
		/// </summary>
		public void Add(LineThread thread) {
			if (!list.Contains(thread)) {
				list.Add(thread);
			}
		}

		/// <summary>
		/// Compares b to a, so the order is descending by Time, newest first: times 1, 3, 2 become
		/// 3, 2, 1.
		/// </summary>
		internal void SortByTime() {
			list.Sort(delegate(LineThread a, LineThread b) {
				return b.Time.CompareTo(a.Time);
			});
		}

		#endregion

		#region IMobileCollection 成员

		/// <summary>
		/// Passes MobileResLoadWay.None to the overload below.
		/// </summary>
		public IAsyncTask Load(SyncCompletedHandler completed, object userState) {
			return Load(MobileResLoadWay.None, completed, userState);
		}

		/// <summary>
		/// Each call starts a new loader task over the owner's database, and that task rebuilds
		/// this list rather than adding to it.
		/// </summary>
		public IAsyncTask Load(MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState) {
			LoadAndroidLineThreadListTask task = new LoadAndroidLineThreadListTask(owner, completed, userState);
			task.Start();
			return task;
		}

		/// <summary>
		/// Linear scan by Id that returns the first match, or null.
		/// </summary>
		public ILineThread Find(int id) {
			for (int i=0;i<list.Count;i++) {
				if (list[i].Id == id) {
					return list[i];
				}
			}
			return null;
		}

		public IMsgThread Find(string[] numbers) {
			return null;
		}

		public IMsgThread Add(string[] numbers, DateTime lastTime) {
			return null;
		}

		#endregion

		#region ICollection 成员

		public void Clear() {
			list.Clear();
		}

		public bool Remove(IMsgThread item) {
			return list.Remove(item as LineThread);
		}

		public void RemoveAt(int index) {
			list.RemoveAt(index);
		}

		/// <summary>
		/// An index outside 0..Count-1 gives null instead of an exception.
		/// </summary>
		public IMsgThread this[int index] {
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

		public int Count {
			get { return list.Count; }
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

		public MobileSyncMethods SupportSyncMethods {
			get { return MobileSyncMethods.None; }
		}

		public MobileSyncSupports SyncSupports {
			get { return MobileSyncSupports.All; }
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
