using System;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The Kik account the app was last used with, as its property lists tell it.</summary>
    public class KikAccount
    {
        public string UserName;
        public string Email;
        public string PhoneNumber;
        public string FirstName;
        public string LastName;
        public DateTime LoginTime;
    }
}
