/*
 * One reminder: an id plus the minutes value read from the event.
 */
namespace ZALRELIN.Device.BlackBerry
{
    public class BB10ReminderItem
    {
        public int Id;
        public int Minutes;
    }
}
