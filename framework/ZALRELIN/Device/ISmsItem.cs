namespace ZALRELIN.Device
{
    public interface ISmsItem : IMsgItem
    {
        int Id { get; }
        string Subject { get; set; }
        SmsType SmsType { get; set; }
        string ContactId { get; set; }
    }
}
