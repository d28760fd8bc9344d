namespace ZALRELIN.Device
{
    public enum SmsType
    {
        SMS,
        Sms = SMS,
        All = SMS,
        Inbox = SMS,
        MMS,
        Mms = MMS,
        SMS_MMS = MMS,
        MMSIn = MMS,
        MMSOut,
        Unknown
    }
}
