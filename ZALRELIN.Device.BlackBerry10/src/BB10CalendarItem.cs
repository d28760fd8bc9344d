/*
 * Holds one calendar as CalendarDB lists it; the loader fills Title and the account texts with
 * fixed values, not database columns.
 */
namespace ZALRELIN.Device.BlackBerry
{
    public class BB10CalendarItem : DataRecord
    {
        public int Id;
        public string Title;
        public int AccountId;
        public string AccountName;
        public string AccountType;

        public override string ToString()
        {
            return string.Format("Id: {0}, AccountId: {1}, Title: {2}", Id, AccountId, Title);
        }
    }
}
