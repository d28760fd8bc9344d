/*
 * Holds the Google history items of one manager and reloads them. Load creates an async task whose
 * worker locks the sync root, empties the list, zeroes the id counter and runs
 * LoadGoogleHistoryTask to refill it. The worker then sets SyncState to Loaded or Failed from the
 * result. Between loads, Add gives each new item the next value of a running maximum id.
 */
using System;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.Base;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;

namespace ZALRELIN.Device.AppData.Data.Google
{
	public partial class GoogleHistoryList : DataItemList<GoogleHistory, IBrowserHistory>, IBrowserHistoryList, IMobileListSync, IMobileSync, IMobileReadSync, IMobileWriteSync
	{
		internal GoogleHistoryList(GoogleHistoryManager owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Returns one past the highest id tracked so far; after items 3 and 9 pass through
		/// OnAddItem it returns 10.
		/// </summary>
		internal int NextId
		{
			get
			{
				return this.maxId + 1;
			}
		}

		/// <summary>
		/// Keeps maxId at the largest id added, so NextId stays above it.
		/// </summary>
		protected override void OnAddItem(GoogleHistory item)
		{
			base.OnAddItem(item);
			if (item.Id > this.maxId)
			{
				this.maxId = item.Id;
			}
		}

		/// <summary>
		/// New entries start at visit count 1. After adding, maxId is incremented and assigned as
		/// the id, so maxId 4 gives the item id 5.
		/// </summary>
		public IBrowserHistory Add(string title, string url, DateTime visitTime)
		{
			GoogleHistory googleHistory = new GoogleHistory(this.owner, title, url, visitTime);
			base.Add(googleHistory);
			GoogleHistory googleHistory2 = googleHistory;
			GoogleHistoryList googleHistoryList = this;
			int num = (googleHistoryList.maxId = this.maxId + 1);
			googleHistory2.Id = num;
			return googleHistory;
		}

		/// <summary>
		/// Linear scan by id; returns null when nothing matches.
		/// </summary>
		public IBrowserHistory Find(int id)
		{
			foreach (IBrowserHistory item in this)
			{
				GoogleHistory googleHistory = (GoogleHistory)item;
				if (googleHistory.Id == id)
				{
					return googleHistory;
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
		/// The whole reload happens under SyncRoot. maxId is reset before clearing so old ids do
		/// not carry over. AcceptChanges runs on both outcomes, and only success increments the
		/// version.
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
				bool flag = task.ExecuteTask(new LoadGoogleHistoryTask(this.owner, null, null));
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
		/// Forwards to the three-argument Save overload, passing null in the middle.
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

		private readonly GoogleHistoryManager owner;

		private SyncState syncState;

		private int maxId;
	}
}
