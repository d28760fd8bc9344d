/*
 * Wraps one call log record as a call item and converts the caller's values on the way in. The
 * time is converted from UTC to local before storage, and the duration is stored as a count of
 * seconds that the Duration getter turns back into a TimeSpan. Id, UID and Read are the fields
 * that can be written after construction.
 */
using System;
using ZALRELIN.Device.FolderBackup.Data;
using ZALRELIN.Device.Base.Utility;

namespace ZALRELIN.Device.FolderBackup
{
    class CallItem : DeviceObject<CalllogRecord>, ICallItem
    {
        private CalllogManager owner;

        public CallItem(CalllogManager owner, string number, DateTime time, TimeSpan duration, CallType calltype)
        {
            this.owner = owner;
            Record.Number = number;
            // The time argument is treated as UTC and stored as local time, so Time returns the
            // local value, not the one passed in.
            Record.Time = DateTimeUtility.UtcToLocal(time);
            // The duration is stored as seconds: a 1 min 30 s call stores 90, and Duration
            // rebuilds 00:01:30 from it.
            Record.Duration = duration.TotalSeconds;
            Record.CallType = calltype;
        }

        #region ICallItem Members

        public string Number
        {
            get { return Record.Number; }
        }

        public DateTime Time
        {
            get { return Record.Time; }
        }

        public TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(Record.Duration); }
        }

        public CallType CallType
        {
            get { return this.Record.CallType; }
        }

        public ExtCallType ExtCallType
        {
            get { return ExtCallType.None; }
            set { }
        }

        public int ContactId
        {
            get { return Record.ContactId; }
        }

        public string ContactName
        {
            get { return Record.ContactName; }
        }

        #endregion

        #region IRWIntIdKeyDataItem Members

        public int Id
        {
            get
            {
                return Record.Id;
            }
            set
            {
                Record.Id = value;
            }
        }

        public string UID
        {
            get
            {
                return Record.UID;
            }
            set
            {
                Record.UID = value;
            }
        }

        #endregion

        #region ICallItem Members


        public string Location
        {
            get { return string.Empty; }
            set { }
        }

        public string ServiceProvider
        {
            get { return string.Empty; }
            set { }
        }

        /// <summary>
        /// Read is one of the few values here that is writable, and it goes straight to the record.
        /// </summary>
        public bool Read
        {
            get { return Record.Read; }
            set { Record.Read = value;}
        }

        #endregion
    }
}
