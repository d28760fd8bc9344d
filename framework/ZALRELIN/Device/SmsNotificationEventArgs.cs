using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A message sent or received on the device, with the thread it belongs to.
    /// </summary>
    public class SmsNotificationEventArgs : EventArgs
    {
        public SmsNotificationEventArgs(ISmsThread thread, ISmsItem smsItem)
        {
            Thread = thread;
            SmsItem = smsItem;
        }

        public ISmsThread Thread { get; private set; }

        public ISmsItem SmsItem { get; private set; }
    }
}
