namespace ZALRELIN.Device
{
    public interface ISmsManager : IMobileResManager, IMobilePrepareSaveSync
    {
        ISmsThreadList Threads { get; }
        ISmsItemList AllSms { get; }
        int SMSCount { get; }
        event SmsNotificationEventHandler SmsNotification;
    }
}
