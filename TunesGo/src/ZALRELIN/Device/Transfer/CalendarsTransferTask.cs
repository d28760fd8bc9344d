using System;
using System.Collections;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>Copies the calendar events, each into the calendar of the same name on the destination.</summary>
    public class CalendarsTransferTask : ContentTransferTask
    {
        public CalendarsTransferTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferOptions options, SyncCompletedHandler completed, object userState)
            : base(sourceDevice, destDevice, options, completed, userState)
        {
        }

        protected override IMobileReadSync SourceData
        {
            get { return this.SourceDevice.CalendarManager; }
        }

        protected override IMobileReadSync DestData
        {
            get { return this.DestDevice.CalendarManager; }
        }

        protected override IEnumerable GetSourceItems()
        {
            return this.SourceDevice.CalendarManager.Events;
        }

        protected override bool TransferItem(object item)
        {
            ICalendarEvent source = (ICalendarEvent)item;
            ICalendarEvent dest = this.DestDevice.CalendarManager.Events.Add();
            dest.Title = source.Title;
            dest.StartTime = source.StartTime;
            dest.EndTime = source.EndTime;
            dest.CalendarName = source.CalendarName;
            dest.AccountName = source.AccountName;
            dest.AccountType = source.AccountType;
            ICalendar calendar = null;
            foreach (ICalendar c in this.DestDevice.CalendarManager.Calendars)
            {
                if (string.Equals(c.Title, source.CalendarName, StringComparison.OrdinalIgnoreCase))
                {
                    calendar = c;
                }
            }
            if (calendar == null && !string.IsNullOrEmpty(source.CalendarName))
            {
                calendar = this.DestDevice.CalendarManager.Calendars.Add();
                calendar.Title = source.CalendarName;
            }
            if (calendar != null)
            {
                dest.CalendarId = calendar.Id;
            }
            return true;
        }
    }
}
