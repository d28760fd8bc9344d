/*
 * Holds SMS and MMS items, either for one conversation thread or, in load-all mode, for the whole
 * manager. Items added locally take their ids from the manager's shared counter. Loading goes
 * through LoadSMSItemAsyncTask, which for Kies1 backups queries the thread's rows in the decrypted
 * message database and turns them into SmsItem objects, with MMS parts as attachments. The
 * explicit interface members forward to the base list, so the same items are visible as ISmsItem
 * or IMsgItem.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Quavilor.Serialization;
using ZALRELIN.Device.Quavilor.Utility;

namespace ZALRELIN.Device.Quavilor
{
    class SmsItemList : BaseSmsItemList<SmsItem, ISmsItem>, ISmsItemList, IMsgItemList, IMobileList<IMsgItem>
    {
        private SMSManager smsManager;

        /// <summary>
        /// Sms Owner's thread.
        /// </summary>
        private SmsThread owner;

        /// <summary>
        /// Counts only the items added through Add on this list; Id comes from the manager instead.
        /// </summary>
        private int autoId;

        private bool isLoadAll;
        /// <summary>
        /// Used by SmsThread
        /// </summary>
        /// <param name="thread"></param>
        internal SmsItemList(SmsThread thread)
        {
            // The manager is taken from the thread, so items in this list share the manager's id
            // counter with every other list.
            owner = thread;
            smsManager = thread.Owner;
            isLoadAll = false;
        }

        /// <summary>
        /// Used by SMSManager
        /// </summary>
        internal SmsItemList(SMSManager manager)
        {
            // No owner thread is set here, so items created by Add on this list carry a null
            // thread.
            smsManager = manager;
            isLoadAll = true;
        }

        /* Override */
        public override AsyncTask GetLoadTask(MobileResLoadWay loadWay, SyncCompletedHandler callback, object userState)
        {
            // Returns the task without calling Start; SmsThreadList.GetLoadTask, by contrast,
            // starts its task before returning it.
            return new LoadSMSItemAsyncTask(this, callback, userState);
        }

        #region Add

        public SmsItem Add(SmsType smsType, String number, string body)
        {
            SmsItem item = new SmsItem(owner, number, body, smsType);
            // autoid is this list's own sequence, while Id comes from smsManager.maxMsgId; e.g.
            // with maxMsgId at 5, the new item gets Id 6 and the counter stays at 6.
            item.autoid = ++autoId;
            item.Id = ++smsManager.maxMsgId;

            this.Add(item);
            return item;
        }

        ISmsItem ISmsItemList.Add(SmsType smsType, String number, string body)
        {
            return Add(smsType, number, body);
        }

        #endregion

        #region Overrides

        #region Properties
        public SmsThread Owner
        {
            get { return owner; }
        }

        public bool LoadAllMsg
        {
            get { return isLoadAll; }
        }
        #endregion

        #region Find
        /// <summary>
        /// Get SmsItem by id. If the specified id doesn't exist, return null.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        ISmsItem ISmsItemList.Find(int id)
        {
            return base.Find(id);
        }

        #endregion

        #region IMobileList<ISmsItem> Members

        ISmsItem ISmsItemList.this[int index]
        {
            get { return base[index]; }
        }

        #endregion

        #region IMsgItemList Members

        IMsgItem IMsgItemList.Add(string number, string body)
        {
            return base.Add(number, body);
        }

        bool IMobileList<IMsgItem>.Remove(IMsgItem item)
        {
            return base.Remove(item);
        }

        IMsgItem IMobileList<IMsgItem>.this[int index]
        {
            get { return base[index]; }
        }
        #endregion

        #endregion
        #region LoadSMSItemAsyncTask

        internal class LoadSMSItemAsyncTask : AsyncTask
        {
            private SmsItemList owner;

            private SyncCompletedHandler complete;

            private QuavilorBackupDevice device;

            private SmsThread thread;

            /// <summary>
            /// The device is taken from the list's manager and the thread from its owning thread, so
            /// reading a database backup only works for a thread's own list.
            /// </summary>
            public LoadSMSItemAsyncTask(SmsItemList smsList, SyncCompletedHandler callback, object userState)
                : base(callback, userState)
            {
                owner = smsList;
                complete = callback;
                device = smsList.smsManager.Device;
                thread = smsList.Owner;
            }

            protected override bool OnWork(object workUserState)
            {
                bool ret = false;
                // The list is marked Syncing before it is cleared and refilled, and marked
                // SyncCompleted at the end whether or not loading succeeded; only the return value
                // reports success.
                owner.syncState = SyncState.Syncing;

                try
                {
                    // Existing items are dropped first, so for any version other than Kies1 the
                    // list ends up empty and the task still returns true.
                    owner.ListClear();
                    if (device.KiesVersion == KiesVersion.Kies1)
                    {
                        // Plain messages come from the sms table, filtered by this thread's
                        // numeric id.
                        DBSMS[] messages = device.FileManager.ParseDBContent<DBSMS>(ParseDecryptType.Message, "sms","where thread_id=" + thread.Id);
                        foreach (DBSMS dbSms in messages)
                        {
                            SmsItem.SmsRecord record = new SmsItem.SmsRecord(dbSms);
                            owner.Add(new SmsItem(thread, record));
                        }
                        // MMS headers come from the pdu table. Each header's parts are then looked
                        // up in the part table by the pdu row's _id, and every part becomes an
                        // attachment whose media type is inferred from its cl file name.
                        DBPDU[] mmsMessages = device.FileManager.ParseDBContent<DBPDU>(ParseDecryptType.Message, "pdu", "where thread_id=" + thread.Id);
                        foreach (DBPDU dbSms in mmsMessages)
                        {
                            DBPart[] parts = device.FileManager.ParseDBContent<DBPart>(ParseDecryptType.Message, "part", "where mid=" + dbSms._id);
                            SmsItem smsItem = new SmsItem(owner.Owner);
                            smsItem.Record = new SmsItem.SmsRecord(dbSms);
                            foreach (DBPart part in parts)
                            {
                                smsItem.Attachments.Add(part.text, part._data, part.ct, MediaTypeHelper.MediaTypeByFileName(part.cl), KiesVersion.Kies1);
                            }
                            owner.Add(smsItem);
                        }
                    }

                    ret = true;
                }
                catch (System.Exception ex)
                {
                    // Errors are traced and turned into a false result instead of propagating;
                    // items added before the failure stay in the list.
                    Trace.WriteLine(ex);
                    ret = false;
                }

                owner.syncState = SyncState.SyncCompleted;
                return ret;
            }
        }               
        #endregion
    }
}
