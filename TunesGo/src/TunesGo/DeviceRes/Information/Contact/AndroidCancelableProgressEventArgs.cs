using System.ComponentModel;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Information.Contact
{
    /// <summary>Progress of a contacts import: the contact just saved, as the current of the total; Cancel stops it.</summary>
    public class AndroidCancelableProgressEventArgs : CancelEventArgs
    {
        public AndroidCancelableProgressEventArgs(int current, int total, IContact contact)
        {
            this.Current = current;
            this.Total = total;
            this.Contact = contact;
        }

        public int Current { get; private set; }

        public int Total { get; private set; }

        public IContact Contact { get; private set; }
    }
}
