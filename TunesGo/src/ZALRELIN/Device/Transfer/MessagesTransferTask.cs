using System.Collections;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>Copies the conversations with their messages.</summary>
    public class MessagesTransferTask : ContentTransferTask, IMessageTransferTask
    {
        public MessagesTransferTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferOptions options, SyncCompletedHandler completed, object userState)
            : base(sourceDevice, destDevice, options, completed, userState)
        {
        }

        public ISmsThreadList TransferThreads
        {
            get { return this.TransferItems as ISmsThreadList; }
            set { this.TransferItems = value; }
        }

        protected override IMobileReadSync SourceData
        {
            get { return this.SourceDevice.SmsManager.Threads; }
        }

        protected override IMobileReadSync DestData
        {
            get { return this.DestDevice.SmsManager.Threads; }
        }

        protected override IEnumerable GetSourceItems()
        {
            return this.SourceDevice.SmsManager.Threads;
        }

        protected override bool TransferItem(object item)
        {
            ISmsThread source = (ISmsThread)item;
            if (source.Items.SyncState != SyncState.Loaded && !source.Items.Load(null, null).WaitDone())
            {
                return false;
            }
            ISmsThread dest = this.DestDevice.SmsManager.Threads.Add(0, source.Numbers, source.Time);
            foreach (ISmsItem sms in source.Items)
            {
                ISmsItem copy = dest.Items.Add(sms.SmsType, sms.Number, sms.Body);
                copy.Time = sms.Time;
                copy.Read = sms.Read;
                copy.SendState = sms.SendState;
                copy.Subject = sms.Subject;
            }
            return true;
        }
    }
}
