using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface ICalendarEventList : IMobileList<ICalendarEvent>, IDataItemList, IMobileListSync, IEnumerable<ICalendarEvent>
    {
        ICalendarEvent Add();
        ICalendarEvent Find(int id);
    }
}
