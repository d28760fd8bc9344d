/*
 * Holds one attendee row of an event, copied into CalendarAttendeeItem when an event is built.
 */
namespace ZALRELIN.Device.BlackBerry
{
    public class BB10EventAttendeeItem : DataRecord
    {
        public int Id;
        public string Name;
        public string Email;

        public override string ToString()
        {
            return string.Format("Id: {0}, Name: {1}, Email: {2}", Id, Name, Email);
        }
    }
}
