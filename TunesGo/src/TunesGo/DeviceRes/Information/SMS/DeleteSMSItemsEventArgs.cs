using System;
using System.Collections.Generic;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>The messages deleted from the thread shown in the detail pane.</summary>
    public class DeleteSMSItemsEventArgs : EventArgs
    {
        public DeleteSMSItemsEventArgs(List<ISmsItem> smsItems)
        {
            this.SMSItems = smsItems;
        }

        public List<ISmsItem> SMSItems { get; private set; }
    }
}
