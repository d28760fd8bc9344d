using System;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>The contact a thread's sender turned out to be, or was saved as.</summary>
    public class ContacterChangedEventArgs : EventArgs
    {
        public ContacterChangedEventArgs(IContact contact)
        {
            this.Contact = contact;
        }

        public IContact Contact { get; private set; }
    }
}
