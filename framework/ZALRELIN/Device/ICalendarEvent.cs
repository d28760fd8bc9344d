using System;

namespace ZALRELIN.Device
{
    public interface ICalendarEvent : IAccount, IDataItem, IRecoveryDataItem, IMobileItemSync
    {
        string Title { get; set; }
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        int CalendarId { get; set; }
        string CalendarName { get; set; }
        string SyncId { get; set; }
    }
}
