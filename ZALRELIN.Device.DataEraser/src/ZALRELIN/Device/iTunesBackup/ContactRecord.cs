using System.Collections.Generic;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A row of AddressBook.sqlitedb's ABPerson, with the groups it is a member of.</summary>
    public class ContactRecord : DataRecord
    {
        public int Id;
        public string First;
        public string Middle;
        public string Last;
        public string Prefix;
        public string Suffix;
        public string Organization;
        public int StoreId;
        public double CreationDate;
        public double ModificationDate;
        public byte[] PictureData;
        public string Picture;
        public string RingTone;
        public string AccountName;
        public string AccountType;
        public string GivenPronunciation;
        public string FamilyPronunciation;
        public string MiddlePronunciation;
        public bool Favorited;
        public List<string> Numbers = new List<string>();

        public override object Clone()
        {
            ContactRecord copy = (ContactRecord)base.Clone();
            copy.Numbers = new List<string>(this.Numbers);
            return copy;
        }
    }
}
