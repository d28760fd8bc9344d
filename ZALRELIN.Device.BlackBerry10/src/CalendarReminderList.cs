/*
 * Keeps the reminders of one event, adding new ones from a minutes value and finding them by id
 * with a linear scan.
 */
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    class CalendarReminderList : DataItemList<CalendarReminderItem, ICalendarReminderItem>, ICalendarReminderList
    {
        #region ICalendarReminderList Members

        public ICalendarReminderItem Add(long minutes)
        {
            CalendarReminderItem item = new CalendarReminderItem(minutes);
            base.Add(item);
            return item;
        }

        ICalendarReminderItem ICalendarReminderList.Find(int id)
        {
            return this.Find(id);
        }

        /// <summary>
        /// Hides the base Find with a typed linear search returning the first id match or null; the
        /// interface Find above forwards here.
        /// </summary>
        public new CalendarReminderItem Find(int id)
        {
            foreach (CalendarReminderItem item in this)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }
            return null;
        }
        #endregion
    }//class CalendarReminderList
}//namespace ZALRELIN.Device.BlackBerry
