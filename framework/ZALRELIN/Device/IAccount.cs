namespace ZALRELIN.Device
{
    /// <summary>
    /// Id and account fields shared by contacts, contact groups, calendars and calendar events.
    /// </summary>
    public interface IAccount
    {
        int Id { get; set; }
        string AccountName { get; set; }
        string AccountType { get; set; }
    }
}
