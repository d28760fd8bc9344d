using System;

namespace TunesGo.DeviceRes.Information.Contact
{
    //Contact Event Type
    public enum DateType
    {
        /// <summary>
        /// Event
        /// </summary>
        Contact,
        /// <summary>
        /// REMINDER RECORDINGEVENT
        /// </summary>
        Calender
    }
}
