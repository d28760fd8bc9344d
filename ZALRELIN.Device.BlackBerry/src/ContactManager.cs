/*
 * Holds a device's contact data as four in-memory lists (contacts, groups, accounts and property
 * labels) together with a sync state and a version counter. Load starts one combined task that
 * fills accounts, labels and contacts and sets the sync state when it completes. ClearAll empties
 * the lists locally and reports completion at once.
 */
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
	internal class ContactManager : IContactManager
	{
		private BlackBerryDevice device;
		private ContactList contactList;		
		private ContactGroupList groupList;
		private ContactAccountList accountList;
		private ContactPropertyLabelList labelList;

		/// <summary>
		/// Empty until a load finishes or ClearAll runs; Loaded after a successful load or a clear.
		/// </summary>
		private SyncState syncState;
		/// <summary>
		/// Starts at 0 and goes up by one on each ClearAll.
		/// </summary>
		private int syncVersion;

		public ContactManager(BlackBerryDevice device)
		{
			this.device = device;

			contactList = new ContactList(this);
			groupList = new ContactGroupList(this);
			accountList = new ContactAccountList(this);
			labelList = new ContactPropertyLabelList(this);
		}

		#region IContactManager Member

		public IContactList Contacts
		{
			get { return this.contactList; }
		}

		public IContactGroupList Groups
		{
			get { return this.groupList; }
		}

		public IContactAccountList Accounts
		{
			get { return this.accountList; }
		}

		public IContactPropertyLabelList Labels
		{
			get { return this.labelList; }
		}

		public ContactCapacitabilities Capacitabibities
		{
			get { return ContactCapacitabilities.Default; }
		}

		/// <summary>
		/// The three load tasks are added to one MultiAsyncTask whose completion handler, OnLoaded,
		/// updates the sync state. The caller's callback and userState are passed through, and the
		/// started task is returned.
		/// </summary>
		public IAsyncTask Load(SyncCompletedHandler callback, object userState)
		{
			MultiAsyncTask task = new MultiAsyncTask(OnLoaded, callback, null, userState);

			task.Add(this.accountList.GetLoadTask(null, null));
			task.Add(this.labelList.GetLoadTask(null, null));
			task.Add(this.contactList.GetLoadTask(null, null));
			task.Start();

			return task;
		}

		private void OnLoaded(object sender, SyncCompletedEventArgs e)
		{
			if (e.Result == SyncResult.Success)
				this.syncState = SyncState.Loaded;
			else
				this.syncState = SyncState.Empty;
		}

		/// <summary>
		/// Runs synchronously: the lists are emptied, the state counts as loaded, and an already
		/// finished task is returned.
		/// </summary>
		public IAsyncTask ClearAll(SyncCompletedHandler callback, object userState)
		{
			this.accountList.Clear();
			this.contactList.ListClear();
			this.groupList.ListClear();
			this.labelList.Clear();

			this.syncState = SyncState.Loaded;
			this.syncVersion++;

			return new DummyAsyncTask(true, callback, userState);
		}

		public BlackBerryDevice Device { get { return this.device; } }

		public SyncState SyncState { get { return this.syncState; } }

		public int SyncVersion { get { return this.syncVersion; } }

		public MobileSyncSupports SyncSupports
		{
			get { return MobileSyncSupports.GetSupport; }
		}
		#endregion
	}
}
