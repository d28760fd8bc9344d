using System.Collections;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>Copies the call log.</summary>
    public class CalllogsTransferTask : ContentTransferTask
    {
        public CalllogsTransferTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferOptions options, SyncCompletedHandler completed, object userState)
            : base(sourceDevice, destDevice, options, completed, userState)
        {
        }

        protected override IMobileReadSync SourceData
        {
            get { return this.SourceDevice.CallManager.CallLog; }
        }

        protected override IMobileReadSync DestData
        {
            get { return this.DestDevice.CallManager.CallLog; }
        }

        protected override IEnumerable GetSourceItems()
        {
            return this.SourceDevice.CallManager.CallLog;
        }

        protected override bool TransferItem(object item)
        {
            ICallItem call = (ICallItem)item;
            return this.DestDevice.CallManager.CallLog.Add(call.Number, call.Time, call.Duration, call.CallType) != null;
        }
    }
}
