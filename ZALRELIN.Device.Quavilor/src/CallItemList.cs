/*
 * Loads the backup's call log into CallItem objects and hands out ids for new entries. OnLoad
 * picks the parser from the connection's KiesVersion and wraps each parsed CallLog in a
 * CalllogRecord. It then scans the list for the highest id, and Add continues numbering from
 * there. Saving does nothing, and Find searches by id.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Quavilor.Serialization;

namespace ZALRELIN.Device.Quavilor
{
    internal class CallItemList : ReadWriteSyncItemList<CallItem, ICallItem>, ICallItemList
    {
        private CalllogManager owner;

        /// <summary>
        /// Only ever raised, never reset, so ids keep climbing across reloads and clears. After
        /// loading ids 3 and 7 it holds 7, and the next Add gets 8.
        /// </summary>
        private int maxId;

        public CallItemList(CalllogManager owner)
        {
            this.owner = owner;
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            return true;
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            // Clearing first keeps a reload from stacking onto earlier entries.
            this.ListClear();

            if (this.owner.Device.Connection.KiesVersion == KiesVersion.Kies3)
            {
                // Kies3 backups are read as XML, and a null result leaves the list empty.
                CallLogs logs = this.owner.Device.FileManager.ParseXMLContent<CallLogs>(ParseDecryptType.CallLog);
                if (logs != null)
                {
                    foreach (CallLog callLog in logs.Datas)
                    {
                        CalllogRecord record = new CalllogRecord(callLog);
                        this.ListAdd(new CallItem(this.owner, record));
                    }
                }
            }
            else
            {
                // Other versions read the "calllog" table of the backup database.
                CallLog[] datas = this.owner.Device.FileManager.ParseDBContent<CallLog>(ParseDecryptType.CallLog, "calllog", string.Empty);
                foreach (Serialization.CallLog callLog in datas)
                {
                    CalllogRecord record = new CalllogRecord(callLog);
                    this.ListAdd(new CallItem(this.owner, record));
                }
            }

            // Runs after both branches, so maxId reflects whichever source was used.
            foreach (ICallItem call in this)
            {
                if (call.Id > this.maxId)
                {
                    this.maxId = call.Id;
                }
            }
            
            return true;
        }

        #region ICallItemList Members

        /// <summary>
        /// New ids continue from maxId. Loading raises maxId to the highest loaded id.
        /// </summary>
        public ICallItem Add(string number, DateTime time, TimeSpan duration, CallType calltype)
        {
            CallItem call = new CallItem(this.owner, number, time, duration, calltype);
            call.Id = ++this.maxId;
            this.Add(call);
            return call;
        }

        /// <summary>
        /// Returns the first item with the given id, or null if there is none.
        /// </summary>
        public ICallItem Find(int id)
        {
            ICallItem callItem = null;
            foreach (ICallItem call in this)
            {
                if (call.Id == id)
                {
                    callItem = call;
                    break;
                }
            }

            return callItem;
        }

        #endregion
    }
}
