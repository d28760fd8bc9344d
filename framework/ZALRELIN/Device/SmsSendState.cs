namespace ZALRELIN.Device
{
    public enum SmsSendState
    {
        None,
        Received,
        Receive = Received,
        Recv = Received,
        Inbox = Received,
        Read = Received,
        Sent,
        Send = Sent,
        Successful = Sent,
        DelieveSucceed = Sent,
        Outgoing = Sent,
        Draft,
        Outbox,
        Pending = Outbox,
        SendPending = Outbox,
        Queued = Outbox,
        WaitForSent = Outbox,
        CanceledForSent = Outbox,
        Failed,
        Failure = Failed,
        Fail = Failed,
        FailedDelivery = Failed,
        DelieveFailed = Failed,
        SendFailed = Failed
    }
}
