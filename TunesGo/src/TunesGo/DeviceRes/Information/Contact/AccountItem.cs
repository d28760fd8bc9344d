using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Information.Contact
{
    /// <summary>A contact account (phone, SIM, a mail account) the contacts go to.</summary>
    public class AccountItem
    {
        public AccountItem(IContactAccount account)
        {
            this.Account = account;
        }

        public IContactAccount Account { get; private set; }
    }
}
