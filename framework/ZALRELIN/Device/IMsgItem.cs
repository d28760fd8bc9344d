using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A message: an SMS/MMS or a chat app's message.
    /// </summary>
    public interface IMsgItem : IDataItem, IRecoveryDataItem, IMobileItemSync
    {
        string Number { get; set; }
        string Body { get; set; }
        DateTime Time { get; set; }
        SmsSendState SendState { get; set; }
        bool Read { get; set; }
        IAttachmentList Attachments { get; }
    }
}
