/*
 * Holds the conversation threads of a backup's SMS manager and builds them in LoadThreasAsyncTask.
 * For Kies3 backups the task reads the decrypted message XML, groups SMS and MMS entries by their
 * Receivers or Sender string, and builds each thread with its messages already filled in. For
 * other versions it reads the threads and canonical_addresses tables and records each thread's
 * numbers in ThreadAddressDic, without reading messages. The whole load runs under the manager's
 * SyncObj lock, and threads added locally take their ids from the manager's maxThreadId counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Threading;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Quavilor.Serialization;
using ZALRELIN.Device.Quavilor.Utility;

namespace ZALRELIN.Device.Quavilor
{
    class SmsThreadList : BaseSmsThreadList<SmsThread, ISmsThread>, ISmsThreadList, IMsgThreadList, IMobileList<IMsgThread>
    {
        private SMSManager owner;

        /// <summary>
        /// Per-list sequence for autoid, separate from the manager-wide counter that sets Id.
        /// </summary>
        private int autoid;

        /// <summary>
        /// Thread id-Numbers Dictionary
        /// </summary>
        private Dictionary<int, String[]> threadAddressDic = new Dictionary<int, String[]>();

        internal SmsThreadList(SMSManager owner)
            : base()
        {
            this.owner = owner;
        }

        public override AsyncTask GetLoadTask(MobileResLoadWay loadWay, SyncCompletedHandler callback, object userState)
        {
            // The task is started here, so the load is already running when the caller receives
            // it.
            LoadThreasAsyncTask task = new LoadThreasAsyncTask(this, callback, userState);
            task.Start();
            return task;
        }

        public ISmsThread Add(int id)
        {
            // Creates a thread with no numbers, stamped with the current local time.
            return Add(id, new String[0], DateTime.Now);
        }

        public IMsgThread Add(String[] numbers, DateTime lastTime)
        {
            return Add(0, numbers, lastTime);
        }

        public ISmsThread Add(int id, String[] numbers, DateTime lastTime)
        {
            SmsThread thread = new SmsThread(owner);
            thread.autoid = ++autoid;
            // Id comes from ++owner.maxThreadId, e.g. with the counter at 3 the thread gets Id 4.
            thread.Id = ++owner.maxThreadId;
            if (numbers != null)
            {
                // Cloned so later changes to the caller's array don't reach the record; a null
                // array leaves the numbers the SmsThread constructor set.
                thread.Record.numbers = (String[])numbers.Clone();
            }
            thread.Time = lastTime;
            this.ListAdd(thread);

            return thread;
        }

        #region Properties
        public Dictionary<int, string[]> ThreadAddressDic
        {
            get { return threadAddressDic; }
        }

        public SMSManager Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Get thread numbers by thread id. If the thread id doesn't exist, return null.
        /// </summary>
        /// <param name="threadID"></param>
        /// <returns></returns>
        public String[] GetThreadNumbers(int threadID)
        {
            // Only the non-Kies3 load fills this dictionary, so after a Kies3 load every lookup
            // returns null.
            if (threadAddressDic.ContainsKey(threadID))
            {
                return threadAddressDic[threadID];
            }

            return null;
        }
        #endregion

        #region ISmsThreadList Members

        ISmsThread ISmsThreadList.Find(int id)
        {
            return base.Find(id);
        }

        ISmsThread ISmsThreadList.Find(string[] numbers)
        {
            return base.Find(numbers);
        }

        #endregion

        #region IMsgThreadList Members

        IMsgThread IMsgThreadList.Find(string[] numbers)
        {
            return base.Find(numbers);
        }         
        #endregion

        #region IMobileList<IMsgThread> Members

        bool IMobileList<IMsgThread>.Remove(IMsgThread item)
        {
            return base.Remove(item);
        }

        IMsgThread IMobileList<IMsgThread>.this[int index]
        {
            get { return base[index]; }
        }

        #endregion

        #region LoadThreasAsyncTask
        internal class LoadThreasAsyncTask : AsyncTask
        {
            private SmsThreadList threadList;

            private QuavilorBackupDevice device;

            public LoadThreasAsyncTask(SmsThreadList thread, SyncCompletedHandler callback, Object userState)
                : base(callback, userState)
            {
                threadList = thread;
                this.UserState = userState;                
                device = threadList.Owner.Device;
            }

            /// <summary>
            /// This is an instance field, so draft keys keep counting up across repeated OnWork
            /// runs of the same task object.
            /// </summary>
            private int draftIndex = 1;

            protected override bool OnWork(object workUserState)
            {
                // The lock is held until the finally block, so nothing else that locks the
                // manager's SyncObj runs while the list is cleared and rebuilt.
                Monitor.Enter(threadList.owner.SyncObj);
                try
                {
                    bool ret = false;
                    // The list and the address dictionary are emptied before loading, so after a
                    // failed load they hold only what was added before the failure.
                    threadList.ListClear();
                    threadList.ThreadAddressDic.Clear();
                    threadList.syncState = SyncState.Syncing;
                    try
                    {
                        if (threadList.owner.Device.KiesVersion == KiesVersion.Kies3)
                        {
                            // Kies3 backups keep messages as XML; a null result skips straight to
                            // completion with an empty list.
                            MessageData messages = device.FileManager.ParseXMLContent<MessageData>(ParseDecryptType.Message);
                            if (messages != null)
                            {
                                Dictionary<string, List<SMSStoreItem>> smsDic = new Dictionary<string, List<SMSStoreItem>>();
                                int curThreadId = 0;
                                int msgId = 0;
                                if (messages.SMSList != null)
                                {
                                    if (messages.SMSList.Datas != null && messages.SMSList.Datas.Length > 0)
                                    {
                                        // MMS ids start just after the SUID of the last SMS entry
                                        // in the array, e.g. a final SUID of 120 gives the first
                                        // MMS Id 121. SMS records keep their own SUID.
                                        msgId = messages.SMSList.Datas[messages.SMSList.Datas.Length - 1].SUID;
                                    }
                                    ConstructMessageDic(messages.SMSList.Datas, smsDic);
                                }
                                if (messages.MMSList != null)
                                {
                                    ConstructMessageDic(messages.MMSList.Datas, smsDic);
                                }
                                // The dictionary's enumeration order decides the thread ids, which
                                // run 1, 2, 3 from curThreadId.
                                foreach (KeyValuePair<string, List<SMSStoreItem>> pair in smsDic)
                                {
                                    // Sorted oldest first by RealTime, so the last entry gives the
                                    // thread's time.
                                    pair.Value.Sort(new DateCompare());
                                    SmsThread.ThreadRecord threadRecord = new SmsThread.ThreadRecord();
                                    SmsThread thread = new SmsThread(threadList.owner, threadRecord);
                                    threadRecord.msgcount = pair.Value.Count;
                                    threadRecord.id = ++curThreadId;
                                    if (pair.Value.Count > 0)
                                    {
                                        threadRecord.time = pair.Value[pair.Value.Count - 1].RealTime;
                                        int readMessageNum = 0;
                                        foreach (SMSStoreItem smsStoreItem in pair.Value)
                                        {
                                            // MsgState is lowercased before comparison, so any
                                            // casing of "read" counts.
                                            if (!String.IsNullOrEmpty(smsStoreItem.MsgState) && smsStoreItem.MsgState.ToLower() == "read")
                                            {
                                                readMessageNum++;
                                            }

                                            // MMS entries become SmsItem objects directly. Their
                                            // Read flag comes from ReadStatus, while the thread's
                                            // read count above uses MsgState.
                                            if (smsStoreItem.TYPE == "MMS")
                                            {
                                                MMSStoreItem mmsStoreItem = smsStoreItem as MMSStoreItem;
                                                SmsItem smsItem = new SmsItem(thread);
                                                smsItem.SmsType = SmsType.SMS_MMS;
                                                smsItem.Time = smsStoreItem.RealTime;
                                                smsItem.Subject = mmsStoreItem.Subject;
                                                // The number prefers Receivers and falls back to
                                                // Sender; plain SMS below follow the same rule.
                                                smsItem.Number = String.IsNullOrEmpty(smsStoreItem.Receivers) ? smsStoreItem.Sender : smsStoreItem.Receivers;
                                                smsItem.Read = mmsStoreItem.ReadStatus > 0;
                                                smsItem.Locked = smsStoreItem.Locked != 0;
                                                smsItem.Id = ++msgId;
                                                // SendState is derived from the entry's folder by
                                                // Utility.GetSentSate.
                                                smsItem.SendState = Utility.Utility.GetSentSate(smsStoreItem.Folder);
                                                AttachData attachData = (smsStoreItem as MMSStoreItem).AttachData;
                                                if (attachData != null && attachData.Datas != null)
                                                {
                                                    int textIndex = 0;
                                                    for (int i = 0; i < attachData.Datas.Length; i++)
                                                    {
                                                        MMSAttachData mmsAttachData = attachData.Datas[i];
                                                        // A part with a local file becomes a file
                                                        // attachment, with its media type inferred from the
                                                        // content location name.
                                                        if (!String.IsNullOrEmpty(mmsAttachData.LocalFilePath))
                                                        {
                                                            smsItem.Attachments.Add(null, mmsAttachData.LocalFilePath, mmsAttachData.AttachFileType,
                                                                MediaTypeHelper.MediaTypeByFileName(mmsAttachData.AttachFileContentLocation), KiesVersion.Kies3);
                                                        }
                                                        else if (mmsAttachData.AttachFileType == "text/plain" && mmsStoreItem.AllContents.Count > 0)
                                                        {
                                                            // Consecutive text/plain parts without files are
                                                            // merged into one text attachment, each part using
                                                            // the next AllContents entry. E.g. for Datas [text,
                                                            // text, image] with i = 0: AllContents[0] and [1]
                                                            // are appended, the while loop stops at i = 2,
                                                            // textIndex becomes 2, and i-- makes the for loop
                                                            // resume at the image. Any exception here, such as
                                                            // too few AllContents entries, is swallowed and that
                                                            // run adds no text attachment.
                                                            try
                                                            {
                                                                StringBuilder content = new StringBuilder();
                                                                content.Append(mmsStoreItem.AllContents[textIndex].Trim());
                                                                //Gives the largest index that equal to the text content
                                                                while (++i < attachData.Datas.Length && (mmsAttachData = attachData.Datas[i]).AttachFileType == "text/plain")
                                                                {
                                                                    //append the text to content, and find next attachment
                                                                    content.Append(mmsStoreItem.AllContents[++textIndex].Trim());
                                                                }
                                                                smsItem.Attachments.Add(content.ToString(), mmsAttachData.AttachFileName, "text/plain",
                                                                MediaType.sms, KiesVersion.Kies3);
                                                                // Moves past the last content used, so the next text
                                                                // run starts on a fresh entry.
                                                                textIndex++;
                                                                i--;//return to the next text alignment point
                                                            }
                                                             catch
                                                            {

                                                            }
                                                            
                                                        }                                                       
                                                    }
                                                }

                                                // Added straight to the thread's item list; that
                                                // list's own load task is not involved.
                                                thread.Items.Add(smsItem);
                                            }
                                            else
                                            {
                                                // A plain SMS keeps its SUID as id and is tied to
                                                // its thread through threadRecord.id.
                                                SmsItem.SmsRecord smsRecord = new SmsItem.SmsRecord();
                                                smsRecord.content = smsStoreItem.EncodedContent;
                                                smsRecord.id = smsStoreItem.SUID;
                                                smsRecord.locked = smsStoreItem.Locked != 0;
                                                smsRecord.number = String.IsNullOrEmpty(smsStoreItem.Receivers) ? smsStoreItem.Sender : smsStoreItem.Receivers;
                                                smsRecord.read = !String.IsNullOrEmpty(smsStoreItem.MsgState) && smsStoreItem.MsgState.ToLower() == "read";
                                                smsRecord.smstype = SmsType.SMS;
                                                smsRecord.threadid = threadRecord.id;
                                                smsRecord.time = smsStoreItem.RealTime;
                                                smsRecord.sendstate = Utility.Utility.GetSentSate(smsStoreItem.Folder);
                                                thread.Items.Add(new SmsItem(thread, smsRecord));
                                            }
                                        }
                                        // E.g. 5 messages with 3 read give read = false and
                                        // unreadcount = 2; a thread is read only when every
                                        // message is.
                                        threadRecord.read = readMessageNum == threadRecord.msgcount;
                                        threadRecord.unreadcount = threadRecord.msgcount - readMessageNum;
                                    }
                                    // The grouping key becomes the number list, so a Receivers
                                    // value of "a,b" yields two numbers, and a draft key yields
                                    // its single synthetic entry.
                                    threadRecord.numbers = pair.Key.Split(',');
                                    // The items were filled above, so the thread's item list
                                    // already reports SyncCompleted.
                                    thread.Items.SyncState = SyncState.SyncCompleted;
                                    threadList.Add(thread);
                                }
                            }
                        }
                        else
                        {
                            // Any other version reads database tables: threads for the thread rows
                            // and canonical_addresses for the number behind each recipient id.
                            DBThread[] messages = device.FileManager.ParseDBContent<DBThread>(ParseDecryptType.Message, "threads");
                            DBAddress[] addresses = device.FileManager.ParseDBContent<DBAddress>(ParseDecryptType.Message, "canonical_addresses");
                            foreach (DBThread dbThread in messages)
                            {
                                List<String> numberList = new List<String>();
                                // recipient_ids is a space-separated list of address ids. Numbers
                                // are collected in the address table's order, not in the order
                                // listed here.
                                List<String> addressIds = new List<String>(dbThread.recipient_ids.Split(' '));
                                foreach (DBAddress address in addresses)
                                {
                                    if (addressIds.Contains(address._id.ToString()))
                                    {
                                        numberList.Add(address.address);
                                    }
                                }
                                // Dictionary.Add throws on a repeated thread _id, which the catch
                                // below turns into a false result.
                                threadList.ThreadAddressDic.Add(dbThread._id, numberList.ToArray());
                                SmsThread.ThreadRecord record = new SmsThread.ThreadRecord(dbThread);
                                record.numbers = numberList.ToArray();
                                SmsThread thread = new SmsThread(threadList.owner, record);
                                // These threads get no message items here.
                                threadList.Add(thread);
                            }
                        }
                        ret = true;
                    }
                    catch (System.Exception ex2)
                    {
                        Trace.WriteLine(ex2);
                        ret = false;
                    }
                    // This runs after success or failure, and SyncCompleted is set either way.
                    // base.OnWork is called only when loading succeeded, because &&
                    // short-circuits.
                    threadList.AcceptChanges();
                    threadList.syncState = SyncState.SyncCompleted;
                    return ret && base.OnWork(workUserState);
                }

                finally
                {
                    Monitor.Exit(threadList.owner.SyncObj);
                }
            }

            /// <summary>
            /// Groups entries by the full Receivers string and by the full Sender string, so an
            /// entry with both is added under both keys and ends up in two threads. An entry with
            /// neither gets its own QuavilorDraft key, e.g. QuavilorDraft1 then QuavilorDraft2. A
            /// null array is ignored.
            /// </summary>
            private void ConstructMessageDic(SMSStoreItem[] datas, Dictionary<string, List<SMSStoreItem>> smsDic)
            {
                if (datas == null)
                {
                    return;
                }
                foreach (SMSStoreItem smsStoreItem in datas)
                {
                    if (!String.IsNullOrEmpty(smsStoreItem.Receivers))
                    {
                        if (smsDic.ContainsKey(smsStoreItem.Receivers))
                        {
                            smsDic[smsStoreItem.Receivers].Add(smsStoreItem);
                        }
                        else
                        {
                            smsDic.Add(smsStoreItem.Receivers, new List<SMSStoreItem>() { smsStoreItem });
                        }
                    }
                    if (!String.IsNullOrEmpty(smsStoreItem.Sender))
                    {
                        if (smsDic.ContainsKey(smsStoreItem.Sender))
                        {
                            smsDic[smsStoreItem.Sender].Add(smsStoreItem);
                        }
                        else
                        {
                            smsDic.Add(smsStoreItem.Sender, new List<SMSStoreItem>() { smsStoreItem });
                        }
                    }
                    if (String.IsNullOrEmpty(smsStoreItem.Receivers) && String.IsNullOrEmpty(smsStoreItem.Sender))
                    {
                        smsDic.Add("QuavilorDraft" + (draftIndex++), new List<SMSStoreItem>() { smsStoreItem });
                    }
                }
            }
            
            class DateCompare : IComparer<SMSStoreItem>
            {
                public int Compare(SMSStoreItem x, SMSStoreItem y)
                {
                    // Orders entries ascending by RealTime, earliest first.
                    return x.RealTime.CompareTo(y.RealTime);
                }
            }
        }
        #endregion
    }

}
