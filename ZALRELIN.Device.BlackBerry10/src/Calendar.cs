/*
 * Wraps one calendar from the device's BB10 calendar database as a BaseCalendar entry tied to its
 * CalendarManager. The entry is filled once from a BB10CalendarItem and can copy Id and Title from
 * another calendar. Saving a single calendar is not supported.
 */
using System;

using ZALRELIN.Device;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    class Calendar : BaseCalendar<BaseCalendarRecord>
    {        
        CalendarManager owner;
        
        public Calendar(CalendarManager owner)
            : base()
        {
            this.owner = owner;
        }
        
        /// <summary>
        /// CalendarManager.OnLoad uses this overload. It copies the account name, account type, id
        /// and title into Record.
        /// </summary>
        internal Calendar(CalendarManager owner, BB10CalendarItem record) : this(owner)
        {
            ParseCalendar(record);
        }

        #region ICalendar Members

        public bool IsLocal { get; set; }

        public bool IsReminder { get; set; }

        #endregion

        #region IDataItem Members
        
        private void ParseCalendar(BB10CalendarItem bbRecord)  
        {    
            Record.accountName = bbRecord.AccountName;
            Record.accountType = bbRecord.AccountType;
            Record.id = bbRecord.Id;
            Record.title = bbRecord.Title;
        }  

        #endregion
        
        #region IMobileItemSync Members

        /// <summary>
        /// Saving an individual calendar always throws NotSupportedException.
        /// </summary>
        public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IMobileAssignable Members

        /// <summary>
        /// Copies only Id and Title. A source that isn't an ICalendar is ignored.
        /// </summary>
        public void Assign(object src)
        {
            ICalendar val = src as ICalendar;
            if (val != null)
            {
                this.Id = val.Id;
                this.Title = val.Title;
            }
        }
        #endregion
    }
}
