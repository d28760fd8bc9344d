/*
 * Holds the Chrome history items of one manager and reloads them from disk. Load builds an async
 * task whose worker locks the list's sync root, clears the list, resets the id counter and runs
 * LoadChromeHistoryTask, which adds items straight into this list. The worker then sets SyncState
 * to Loaded or Failed from the result. Between loads, Add hands out ids from a running maximum, so
 * NextId stays one above the largest id recorded by OnAddItem or Add.
 */
using System;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.Base;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;

namespace ZALRELIN.Device.AppData.Data.Chrome
{
	public partial class ChromeHistoryList : DataItemList<ChromeHistory, IBrowserHistory>, IBrowserHistoryList, IMobileListSync, IMobileSync, IMobileReadSync, IMobileWriteSync
	{
		internal ChromeHistoryList(ChromeHistoryManager owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Returns one past the highest id tracked. The loader uses it as the fallback id when a
		/// row's id cannot be read, so with maxId 41 this returns 42.
		/// </summary>
		internal int NextId
		{
			get
			{
				return this.maxId + 1;
			}
		}

		/// <summary>
		/// Raises maxId whenever an added item carries a higher id, which keeps NextId ahead of it.
		/// </summary>
		protected override void OnAddItem(ChromeHistory item)
		{
			base.OnAddItem(item);
			if (item.Id > this.maxId)
			{
				this.maxId = item.Id;
			}
		}

		/// <summary>
		/// Creates an entry with visit count 1 and adds it. It then increments maxId and gives the
		/// item that value as its id, so maxId 7 becomes 8 and the item gets id 8.
		/// </summary>
		public IBrowserHistory Add(string title, string url, DateTime visitTime)
		{
			ChromeHistory chromeHistory = new ChromeHistory(this.owner, title, url, visitTime);
			base.Add(chromeHistory);
			ChromeHistory chromeHistory2 = chromeHistory;
			ChromeHistoryList chromeHistoryList = this;
			int num = (chromeHistoryList.maxId = this.maxId + 1);
			chromeHistory2.Id = num;
			return chromeHistory;
		}

		/// <summary>
		/// Linear scan over the list; returns null when no item has the id.
		/// </summary>
		public IBrowserHistory Find(int id)
		{
			foreach (IBrowserHistory item in this)
			{
				ChromeHistory chromeHistory = (ChromeHistory)item;
				if (chromeHistory.Id == id)
				{
					return chromeHistory;
				}
			}
			return null;
		}

		public IAsyncTask Load(SyncCompletedHandler completed, object userState)
		{
			return this.Load(MobileResLoadWay.LoadAll, completed, userState);
		}

		public IAsyncTask Load(MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
		{
			return this.GetLoadTask(SyncLoadKind.PreProcessingLoad, loadWay, completed, userState).Start(ExpectTaskState.worker);
		}

		public AsyncTask GetLoadTask(SyncLoadKind loadKind, MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
		{
			return AsyncTask.NewTask<SyncLoadKind, MobileResLoadWay>(string.Empty, new AsyncTaskFunc<SyncLoadKind, MobileResLoadWay>(this.OnLoadWorker), loadKind, loadWay, completed, userState);
		}

		/// <summary>
		/// The whole reload runs under SyncRoot, so other users of the lock cannot see the list
		/// half-cleared. maxId is zeroed before clearing so ids from the previous load do not carry
		/// over. AcceptChanges runs on both outcomes, so the refilled items are not left marked as
		/// pending changes, and only success increments the version.
		/// </summary>
		private bool OnLoadWorker(AsyncTask task, SyncLoadKind loadKind, MobileResLoadWay loadWay)
		{
			object syncRoot = base.SyncRoot;
			bool result;
			lock (syncRoot)
			{
				this.syncState = SyncState.Loading;
				this.maxId = 0;
				base.ListClear();
				bool flag = task.ExecuteTask(new LoadChromeHistoryTask(this.owner, null, null));
				base.AcceptChanges();
				if (flag)
				{
					base.IncVersion();
					this.syncState = SyncState.Loaded;
				}
				else
				{
					this.syncState = SyncState.Failed;
				}
				result = flag;
			}
			return result;
		}

		/// <summary>
		/// Delegates to the three-argument Save overload with null as its middle argument.
		/// </summary>
		public IAsyncTask Save(SyncCompletedHandler completed, object userState)
		{
			return this.Save(completed, null, userState);
		}

		public MobileSyncMethods SupportSyncMethods
		{
			get
			{
				return MobileSyncMethods.Load | MobileSyncMethods.Save | MobileSyncMethods.Delete;
			}
		}

		public SyncState SyncState
		{
			get
			{
				return this.syncState;
			}
			internal set
			{
				this.syncState = value;
			}
		}

		public MobileSyncSupports SyncSupports
		{
			get
			{
				return MobileSyncSupports.Load;
			}
		}

		private readonly ChromeHistoryManager owner;

		private SyncState syncState;

		private int maxId;
	}
}
