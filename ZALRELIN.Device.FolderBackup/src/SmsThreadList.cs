/*
 * Builds the list of SMS threads from the manager's parsed SmsDataSet. OnLoad clears the list,
 * then creates an SmsThread from each thread row's number string and time. It converts each child
 * message row into an SmsItem and accepts each item, then the thread. ToSendState maps the rows'
 * status codes to send states. Every thread-creating interface method throws except the typed Add,
 * and saving is not supported.
 */
using System;

using ZALRELIN.Device.Base;
using ZALRELIN.Device.Base.Utility;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Device.FolderBackup
{
    internal class SmsThreadList : BaseSmsThreadList<SmsThread, ISmsThread>, ISmsThreadList
    {
        const string SMSListName = "Messages.list";

        SMSManager owner;
        int maxId = 0;

        internal SmsThreadList(SMSManager owner)
        {
            this.owner = owner;
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            ListClear();
            // DataContext is null when Message.sms does not exist; the list then stays empty and
            // the load still reports success.
            SmsDataSet dataContext = owner.DataContext;
            if (dataContext != null)
            {
                foreach (SmsDataSet.SmsThreadRow row in dataContext.SmsThread)
                {
                    string numbers = row.Numbers;
                    string[] numberList;
                    // Numbers may be separated by semicolons or commas, so "111;222,333" yields
                    // three entries. A null string gives an empty array, so Numbers is never null
                    // for loaded threads.
                    if (numbers != null)
                        numberList = numbers.Split(';', ',');
                    else
                        numberList = new string[0];
                    SmsThread thread = new SmsThread(owner, row.Id,
                        numberList, row.Time);
                    ListAdd(thread);
                    foreach (SmsDataSet.SmsRow smsRow in row.GetSmsRows())
                    {
                        SmsItem msgItem = new SmsItem(thread, smsRow.Numbers, smsRow.Body, (SmsType)smsRow.SmsType);
                        // The send state is mapped first because the read flag below depends on
                        // it.
                        msgItem.SendState = ToSendState(smsRow.Status);
                        msgItem.Time = smsRow.Time;
                        // Only sent messages take a read flag from the status: status 2 marks them
                        // read and status 1 unread. Items in any other state keep whatever Read
                        // value the new record already has.
                        if (msgItem.SendState == SmsSendState.Send)
                            msgItem.Read = smsRow.Status == 2;
                        thread.Items.ListAdd(msgItem);
                        // Each item is accepted right after it is added. The thread is accepted
                        // after all its rows, and its AcceptChanges accepts the item list as well.
                        msgItem.AcceptChanges();
                    }
                    thread.AcceptChanges();
                }
            }
            return true;
        }

        SmsSendState ToSendState(int status)
        {
            // Example: status 4 gives Outbox, and 1 and 2 both give Send. Any code not listed,
            // such as 7 or a negative value, falls back to Inbox like 0.
            switch (status)
            {
            case 0:
                return SmsSendState.Inbox;
            case 3:
                return SmsSendState.Draft;
            case 4:
                return SmsSendState.Outbox;
            case 5:
                return SmsSendState.Failure;
            case 6:
                return SmsSendState.Queued;
            case 1:
            case 2:
                return SmsSendState.Send;
            default:
                return SmsSendState.Inbox;
            }
        }

        ISmsThread ISmsThreadList.Add(int id, string[] numbers, DateTime lastTime)
        {
            throw new InvalidOperationException("Old BackupDevice is read Only");
        }

        public IMsgThread Add(string[] numbers, DateTime lastTime)
        {
            throw new InvalidOperationException("Old BackupDevice is read Only");
        }

        ISmsThread ISmsThreadList.Add(int id)
        {
            throw new InvalidOperationException("Old BackupDevice is read Only");
        }

        /// <summary>
        /// The id argument reaches the constructor, but the stored Id is then replaced from this
        /// list's own counter. The first call therefore returns a thread with Id 1, whatever id was
        /// passed.
        /// </summary>
        public SmsThread Add(int id, string number, int contactId, string name, string content, DateTime time)
        {
            SmsThread item = new SmsThread(owner, id, number, contactId, name, content, time);
            item.Id = ++maxId;
            Add(item);
            return item;
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            throw new NotSupportedException();
        }

        public override MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.CanLoad; }
        }

        ISmsThread ISmsThreadList.Find(int id)
        {
            return this.Find(id);
        }

        ISmsThread ISmsThreadList.Find(string[] numbers)
        {
            return this.Find(numbers);
        }

        IMsgThread IMsgThreadList.Find(string[] numbers)
        {
            return this.Find(numbers);
        }

        bool IMobileList<IMsgThread>.Remove(IMsgThread item)
        {
            return this.Remove(item);
        }

        IMsgThread IMobileList<IMsgThread>.this[int index]
        {
            get { return this[index]; }
        }
    }
}
