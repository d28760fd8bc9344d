/*
 * One contact entry. It holds name parts and their reading forms as strings, a birthday string,
 * photo bytes and account names, with data that can repeat kept in ParseBase collections such as
 * Address, TelNum, Email, Url, CompanyList, MemoList, Messenger and NickNameList.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    internal class PhonebookItem
    {
        public Address Address { get; set; }

        public string Birthday { get; set; }

        public string DisplayName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string MiddleName { get; set; }

        public CompanyList CompanyList { get; set; }

        public MemoList MemoList { get; set; }

        public Messenger Messenger { get; set; }

        public int RecordID { get; set; }

        public NickNameList NickNameList { get; set; }

        public Url Url { get; set; }

        public string ReadingFirstName { get; set; }

        public string ReadingLastName { get; set; }

        public string ReadingMiddleName { get; set; }

        public string TitleName { get; set; }

        public TelNum TelNum { get; set; }

        public string Account { get; set; }

        public byte[] PhotoDecode { get; set; }

        public Email Email { get; set; }

        public string SuffixName { get; set; }

        public Anniversarys Anniversarys { get; set; }

        /// <summary>
        /// EventList reuses the Anniversarys collection type, so both properties hold EventDay
        /// entries.
        /// </summary>
        public Anniversarys EventList { get; set; }

        public string SyncAccountName { get; set; }
    }
}
