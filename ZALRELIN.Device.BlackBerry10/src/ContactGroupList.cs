/*
 * Keeps the contact groups of one ContactManager. New groups are created bound to that manager and
 * appended, and lookups by name or id scan the list, with FindByDict using a dictionary only when
 * one is set. Load returns no task and both Save overloads throw NotImplementedException, so the
 * list is filled only through Add. The sync state is driven from outside through the internal
 * setter, as ContactManager.Reset does.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    internal class ContactGroupList : DataItemList<ContactGroup, IContactGroup>, IContactGroupList
    {
        private ContactManager owner;
        private BlackBerry10Device device;
        private SyncState syncState = SyncState.None;

        private Dictionary<int, ContactGroup> groupsDict;

        internal ContactGroupList(ContactManager owner)
        {
            this.owner = owner;
            // Reads owner.Device, so the manager must have its device assigned before it builds
            // this list.
            this.device = owner.Device;
        }

        #region IMobileReadSync Members

        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            return null;
        }
        #endregion

        /// <summary>
        /// groupsDict is never assigned in this class, so this lookup falls back to a linear
        /// search when it is unset.
        /// </summary>
        public ContactGroup FindByDict(int groupId)
        {
            ContactGroup contactGroup = null;
            if (groupsDict == null)
            {
                return Find(groupId);
            }
            // With a dictionary present, a missing id leaves contactGroup null through
            // TryGetValue, and null is returned.
            groupsDict.TryGetValue(groupId, out contactGroup);

            return contactGroup;
        }

        #region IContactGroupList Members

        public IContactGroup Add()
        {
            // Each Add creates a fresh group even if one with the same name exists; Find(string)
            // would then return the earlier one.
            ContactGroup item = new ContactGroup(owner);
            this.Add(item);
            return item;
        }

        public IContactGroup Add(string name)
        {
            ContactGroup item = new ContactGroup(owner, name);
            this.Add(item);
            return item;
        }

        /// <summary>
        /// The interface Find overloads forward to the public ones, which return the concrete
        /// ContactGroup type.
        /// </summary>
        IContactGroup IContactGroupList.Find(string name)
        {
            return Find(name);
        }

        public ContactGroup Find(string name)
        {
            foreach (ContactGroup item in this)
            {
                // Case-insensitive name comparison; the first group in list order wins, and null
                // comes back when none matches.
                if (string.Compare(item.Name, name, true) == 0)
                {
                    return item;
                }
            }

            return null;
        }

        IContactGroup IContactGroupList.Find(int id)
        {
            return Find(id);
        }

        public ContactGroup Find(int id)
        {
            // Linear scan by Id, returning the first match or null.
            foreach (ContactGroup item in this)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }

            return null;
        }

        #endregion

        #region IMobileSync Members

        public IAsyncTask Save(SyncCompletedHandler allCompleted, object userState)
        {
            throw new NotImplementedException();
        }

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            throw new NotImplementedException();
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
        #endregion

        #region IMobileReadSync Members

        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Synchronous | MobileSyncSupports.Asynchronous; }
        }

        #endregion
    }
}
