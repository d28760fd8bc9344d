/*
 * Presents one call log entry from a backup as an ICallItem. Most properties read or write the
 * CalllogRecord it wraps, converting the stored time to local time and the duration from seconds.
 * The setters for extended type, location and service provider accept values and discard them.
 */
using System;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Base.Utility;
using ZALRELIN.Device.Quavilor.Serialization;

namespace ZALRELIN.Device.Quavilor
{
    internal class CallItem : DeviceObject<CalllogRecord>, ICallItem
    {
        private CalllogManager owner;

        public CallItem(CalllogManager owner, CalllogRecord callLog)
        {
            this.owner = owner;
            this.Record = callLog;
        }

        public CallItem(CalllogManager owner, string number, DateTime time, TimeSpan duration, CallType calltype)
        {
            this.owner = owner;
        }

        #region ICallItem Members

        public string Number
        {
            get { return this.Record.Number; }
        }

        public DateTime Time
        {
            // The record time is treated as UTC and converted to local time on every read.
            get { return this.Record.Time.UtcToLocal(); }
        }

        public TimeSpan Duration
        {
            // The record holds seconds, so 90 gives a span of 1 minute 30 seconds.
            get { return TimeSpan.FromSeconds(this.Record.Duration); }
        }

        public CallType CallType
        {
            get { return this.Record.CallType; }
        }

        public ExtCallType ExtCallType
        {
            // Always Normal; assigned values are dropped.
            get { return ExtCallType.Normal; }
            set { }
        }

        public int ContactId
        {
            get { return this.Record.ContactId; }
        }

        public string ContactName
        {
            get { return this.Record.ContactName; }
        }

        public string Location
        {
            get { return this.Record.Location; }
            // Location comes from the record but cannot be changed through this item.
            set { }
        }

        public string ServiceProvider
        {
            // Always empty, and the setter keeps nothing.
            get { return string.Empty; }
            set { }
        }

        public int Id
        {
            get
            {
                return this.Record.Id;
            }
            set
            {
                this.Record.Id = value;
            }
        }

        public string UID
        {
            get
            {
                return this.Record.UID;
            }
            set
            {
                this.Record.UID = value;
            }
        }

        public bool Read
        {
            get
            {
                return this.Record.Read;
            }
            set
            {
                this.Record.Read = value;
            }
        }

        #endregion
    }
}
