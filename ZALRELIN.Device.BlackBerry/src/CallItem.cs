/*
 * Wraps one BlackBerry call log record as a call item. The record keeps its time in UTC and its
 * duration as a count of seconds, and the properties convert these to local time and TimeSpan when
 * read, so the stored form and the shown form differ. Items built from separate values start as
 * read. Location, service provider and the extended call type return fixed values, and their
 * setters ignore what they are given.
 */
using System;

using BDCalllogRecord = ZALRELIN.Device.BlackBerry.Serialization.CalllogRecord;
using ZALRELIN.Device.Base.Utility;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    ///////////////////////////////////////////////////////////////////////////
    // CallItem Class //////////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////
    internal class CallItem : DeviceObject<BDCalllogRecord>, ICallItem
    {
        CalllogManager owner;
        
        ///////////////////////////////////////////////////////////////////////
        public CallItem(CalllogManager owner, BDCalllogRecord callLog)
        {
            // Used when loading: the record is wrapped as it is, with no conversion, so its time
            // is taken to be UTC already.
            this.owner = owner;
            this.Record = callLog;
        }
        
        ///////////////////////////////////////////////////////////////////////
        public CallItem(CalllogManager owner, string number, DateTime time, TimeSpan duration, CallType calltype)
        {
            this.owner = owner;
            this.Record.Number = number;
            // A call at a local time is stored as the matching UTC time, and Time converts it back
            // on each read.
            this.Record.Time = DateTimeUtility.LocalToUtc(time);
            // For example, a call of 1 minute 30 seconds is stored as 90.
            this.Record.Duration = duration.TotalSeconds;
            this.Record.CallType = calltype;
            this.Record.Read = true;
        }
        
        //######################################################################
        // ICallItem Members ////////////////////////////////////////////////////
        //######################################################################
        #region ICallItem Members
        public string Number
        {
            get { return Record.Number; }
        }
        
        public DateTime Time
        {
            // Converted on each read, so callers see local time while the record stays in UTC.
            get { return DateTimeUtility.UtcToLocal(Record.Time); }
        }
        
        public TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(Record.Duration); }
        }
        
        public CallType CallType
        {
            get { return Record.CallType; }
        }
        
        public ExtCallType ExtCallType
        {
            get { return ExtCallType.Android; }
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
        
        public int Id
        {
            // Id is writable so the list can give a new item a fresh number after construction.
            get { return Record.Id; }
            set { Record.Id = value; }
        }
        
        public string UID
        {
            get { return Record.UID; }
            set { Record.UID = value; }
        }
        
        public bool Read
        {
            get { return Record.Read; }
            set { Record.Read = value; }
        }
        #endregion
    }
}
