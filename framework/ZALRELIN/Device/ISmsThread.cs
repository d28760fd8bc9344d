using System;

namespace ZALRELIN.Device
{
    public interface ISmsThread : IMsgThread, IMobileItemSync
    {
        int Id { get; }
        int MessageCount { get; }
        int UnReadCount { get; }
        string[] Numbers { get; }
        string Snippet { get; }
        DateTime Time { get; }
        SmsContactName[] Names { get; }
        new ISmsItemList Items { get; }
    }
}
