/*
 * Wraps one calendar of a read-only folder backup around a CalendarRecord held by the DeviceObject
 * base, with each property reading and writing the record directly. CalendarList creates these and
 * gives them ids from its own counter.
 */
namespace ZALRELIN.Device.FolderBackup
{
    class Calendar : DeviceObject<CalendarRecord>, ICalendar
    {
        CalendarManager owner;

        public Calendar(CalendarManager owner)
        {
            this.owner = owner;
        }

        #region ICalendarData Members

        public string AccountName
        {
            get
            {
                return Record.AccountName;
            }
            set
            {
                Record.AccountName = value;
            }
        }

        public string AccountType
        {
            get
            {
                return Record.AccountType;
            }
            set
            {
                Record.AccountType = value;
            }
        }
        #endregion

        #region IRenamableTitledObject Members

        /// <summary>
        /// Title maps to the record's Name field.
        /// </summary>
        public string Title
        {
            get
            {
                return Record.Name;
            }
            set
            {
                Record.Name = value;
            }
        }
        #endregion

        #region IIntIdKeyDataItem Members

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

        #endregion
    }
}
