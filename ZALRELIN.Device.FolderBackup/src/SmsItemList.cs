/*
 * Holds the messages of one SmsThread. The list reads nothing itself: OnLoad succeeds at once, and
 * SmsThreadList.OnLoad fills the list through ListAdd. New items get ids from a private counter.
 * Saving is not supported, so SyncSupports reports loading only.
 */
using System;

using ZALRELIN.Device.FolderBackup.Data;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Base.Utility;

namespace ZALRELIN.Device.FolderBackup
{
    internal class SmsItemList : BaseSmsItemList<SmsItem, ISmsItem>, ISmsItemList
    {
        SmsThread thread;
        /// <summary>
        /// Last id handed out by Add. It starts at 0, so the first added item gets id 1 and the
        /// second gets 2.
        /// </summary>
        int maxId = 0;

        internal SmsItemList(SmsThread thread)
        {
            this.thread = thread;
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return true;
        }

        /// <summary>
        /// The new item is tied to this list's thread and numbered before it is added, so the base
        /// list sees its final id.
        /// </summary>
        public SmsItem Add()
        {
            SmsItem item = new SmsItem(thread);
            item.Id = ++maxId;
            Add(item);
            return item;
        }

        public SmsItem Add(SmsType smsType, string number, string body)
        {
            SmsItem item = Add();
            item.SmsType = smsType;
            item.Number = number;
            item.Body = body;
            item.Time = DateTimeUtility.LocalToUtc(DateTime.Now);
            item.SendState = SmsSendState.Send;
            return item;
        }

        ISmsItem ISmsItemList.Add(SmsType smsType, string number, string body)
        {
            return this.Add(smsType, number, body);
        }

        /// <summary>
        /// get unread count of sms
        /// </summary>
        public int UnreadCount
        {
            // Counts the items whose Read flag is false. Example: three items with Read false,
            // true, false give 2.
            get
            {
                int i = 0;
                foreach (ISmsItem smsMsg in this)
                {
                    if (!smsMsg.Read)
                        i++;
                }
                return i;
            }
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            throw new NotSupportedException();
        }

        public override MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.CanLoad; }
        }

        /// <summary>
        /// The explicit interface members below forward to the base list's typed methods. Callers
        /// going through ISmsItemList or IMsgItemList therefore reach the same items.
        /// </summary>
        ISmsItem ISmsItemList.Find(int id)
        {
            return this.Find(id);
        }

        ISmsItem ISmsItemList.this[int index]
        {
            get { return this[index]; }
        }

        IMsgItem IMsgItemList.Add(string number, string body)
        {
            return this.Add(number, body);
        }

        bool IMobileList<IMsgItem>.Remove(IMsgItem item)
        {
            return this.Remove(item);
        }

        IMsgItem IMobileList<IMsgItem>.this[int index]
        {
            get { return this[index]; }
        }
    }
}
