/*
 * Keeps the attendees of one event, creating items for new name and email pairs and finding them
 * by id with a linear scan.
 */
namespace ZALRELIN.Device.BlackBerry
{
    class CalendarAtteneesList : DataItemList<CalendarAttendeeItem, ICalendarAttendeeItem>, ICalendarAttendeeList
    {
        #region ICalendarAttendeeList Members

        public ICalendarAttendeeItem Add(string name, string email)
        {
            CalendarAttendeeItem item = new CalendarAttendeeItem(name, email);
            this.Add(item);
            return item;
        }

        /// <summary>
        /// The interface call forwards to the typed Find below, which hides the base list's Find.
        /// </summary>
        ICalendarAttendeeItem ICalendarAttendeeList.Find(int id)
        {
            return this.Find(id);
        }

        public new CalendarAttendeeItem Find(int id)
        {
            foreach (CalendarAttendeeItem item in this)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }
            // No attendee with that id, or an empty list, gives null.
            return null;
        }
        #endregion
    }//class CalendarAtteneesList
}//namespace ZALRELIN.Device.BlackBerry
