/*
 * Defines the in-memory records for contact properties, contact accounts and groups. The property
 * records form one inheritance chain: NamedPropertyRecord adds a name to PropertyRecord, and
 * NormalPropertyRecord adds a label name, a value and an integer primary field. IM, address and
 * organization records each extend NormalPropertyRecord with their own string fields.
 * DatePropertyRecord branches off NamedPropertyRecord with a DateTime value instead of a string
 * one. A GroupRecord gets its id when it is constructed.
 */
using System;

using System.Data.SQLite;

using ZALRELIN.Device;
using ZALRELIN.Common.Data;



namespace ZALRELIN.Device.BlackBerry
{
    #region Property classes

    /// <summary>
    /// named property record.
    /// </summary>
    internal class NamedPropertyRecord : PropertyRecord
    {
        public String name;        
    }

    /// <summary>
    /// Base for the string-valued property records; the IM, address and organization records below
    /// inherit labelname, value and primary from it.
    /// </summary>
    internal class NormalPropertyRecord : NamedPropertyRecord
    {
        public String labelname;
        public String value;
        public int primary;
    }

    internal class IMAddressPropertyRecord : NormalPropertyRecord
    {
        public String serviceprovider;
    }

    internal class AddressPropertyRecord : NormalPropertyRecord
    {
        public String country;
        public String province;
        public String city;
        public String street;
        public String address;
        public String postcode;
        public String pobox;
        public String extendeddata;

    }

    internal class OrganizationPropertyRecord : NormalPropertyRecord
    {
        public string company;
        public string department;
        public string job;
        public string title;
        public string symbol;
        public string companypronunciation;
        public string officelocation;
    }

    /// <summary>
    /// Holds its value as a DateTime, so it derives from NamedPropertyRecord rather than from
    /// NormalPropertyRecord with its string value.
    /// </summary>
    internal class DatePropertyRecord : NamedPropertyRecord
    {
        public DateTime value;
    }

    /// <summary>
    /// contact account record.
    /// </summary>
    internal class ContactAccountRecord : DataRecord
    {
        public string name;
        public string type;

        public AccountKind kind;
        public bool canAdd;
    }

    #endregion

    public class GroupRecord : DataRecord
    {
        public int id; //group id.
        public string name; //name.
        public string note; //group notes.

        public string accountname; //account name.
        public string accounttype; //account type.

        /// <summary>
        /// The id is drawn at construction from a Random seeded with a new Guid's hash code, so two
        /// GroupRecords made at the same moment still get independent seeds; Random.Next() gives a
        /// value from 0 up to int.MaxValue - 1, and nothing here compares it with ids already in
        /// use.
        /// </summary>
        public GroupRecord()
        {
            Random random = new Random(Guid.NewGuid().GetHashCode());
            this.id = random.Next();
        }
    }
}
