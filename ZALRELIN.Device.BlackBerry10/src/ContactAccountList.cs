/*
 * A plain List of contact accounts exposed through IContactAccountList. Accounts can be searched
 * by name, but adding throws NotSupportedException and Load returns no task. The sync state is
 * only changed from outside through the internal setter, as ContactManager.Reset does.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    internal class ContactAccountList : List<IContactAccount>, IContactAccountList
    {
        private BlackBerry10Device device;
        private SyncState syncState = SyncState.None;
        /// <summary>
        /// Starts at 0 and nothing in this class changes it; ContactManager adds it to the group
        /// and contact versions.
        /// </summary>
        private int syncVersion;

        internal ContactAccountList(BlackBerry10Device device)
        {
            this.device = device;
        }

        #region IMobileReadSync Members

        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            return null;
        }
        #endregion

        #region IContactAccountList Members

        public IContactAccount Add()
        {
            throw new NotSupportedException();
        }

        public IContactAccount Add(string name)
        {
            throw new NotSupportedException();
        }

        public IContactAccount Find(string accountName)
        {
            foreach (IContactAccount item in this)
            {
                // Names compare ignoring case, so "Work" matches "work"; the first match in list
                // order is returned, or null when none matches.
                if (string.Compare(item.Name, accountName, true) == 0)
                {
                    return item;
                }
            }

            return null;
        }
        #endregion

        #region IMobileListSync Members

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.AsyncCallbackAndPooling; }
        }
        #endregion

        #region IMobileSync Members

        public SyncState SyncState
        {
            get
            {
                return syncState;
            }
            internal set
            {
                syncState = value;
            }
        }

        public int SyncVersion
        {
            get
            {
                return syncVersion;
            }
        }
        #endregion

        #region IMobileReadSync Members

        public MobileSyncSupports SyncSupports
        {
            // Only Synchronous is reported, unlike the group and contact lists, which also report
            // Asynchronous.
            get { return MobileSyncSupports.Synchronous; }
        }

        #endregion

    }
}
