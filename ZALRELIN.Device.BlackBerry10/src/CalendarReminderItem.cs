/*
 * Wraps one event reminder, built from a loaded BB10ReminderItem tied to its event, or from a
 * minutes value with a random id.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    class CalendarReminderItem : BaseReminderItem<BaseReminderItemRecord>, IMobileAssignable
    {
        public CalendarReminderItem(int ownerId, BB10ReminderItem reminderItem) {
            Record.id = reminderItem.Id;
            Record.minutes = reminderItem.Minutes;
            Record.eventId = ownerId;
        }

        public CalendarReminderItem(long minutes)
        {
            Record.id = new Random(Guid.NewGuid().GetHashCode()).Next();
            // This constructor leaves eventId unset.
            Record.minutes = minutes;
        }

        #region IMobileAssignable Members

        /// <summary>
        /// Copies only Minutes, and only from an ICalendarReminderItem; other sources, including
        /// null, are ignored.
        /// </summary>
        public void Assign(object src)
        {
            ICalendarReminderItem source = src as ICalendarReminderItem;
            if (source != null)
            {
                this.Minutes = source.Minutes;
            }
        }
        #endregion
    }//class CalendarReminderItem
}//namespace ZALRELIN.Device.BlackBerry
