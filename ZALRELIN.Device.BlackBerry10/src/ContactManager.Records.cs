/*
 * Plain field records behind the contact and property items. ContactRecord holds a contact's
 * scalar fields, and PropertyRecord supplies the integer id that the group-membership and
 * string-value records extend.
 */
using System;

namespace ZALRELIN.Device.BlackBerry
{
    internal class ContactRecord : DataRecord
    {
        public int id;

        /// <summary>
        /// source id
        /// </summary>
        public string sourceid;
        
        public int nameid;

        /// <summary>
        /// logical contact id
        /// </summary>
        public int logicid;
        public int version;

        public string accountname;
        public string accounttype;

        public string fullName;
        public string first;
        public string middle;
        public string last;

        public bool dirty;

        public string formalName;



        public string picture;
        public byte[] pictureData;

        public string ringTone;

        public DateTime createTime;
        public DateTime modifyTime;

        public string prefix;
        public string suffix;
        public string givenPronunciation;
        public string familyPronunciation;
        public string middlePronunciation;

        public bool favorited;

        public ContactRecord()
        {
            // Seeding from a new Guid's hash gives each record a separate seed. Next() yields 0 to
            // Int32.MaxValue - 1, so the starting id is never negative.
            Random rnd = new Random(Guid.NewGuid().GetHashCode());
            id = rnd.Next();
        }

        public override object Clone()
        {
            return (ContactRecord)base.Clone();
        }
    }

    /// <summary>
    /// Base carrying the id that GroupProperty and StringProperty read and write as Id.
    /// </summary>
    internal class PropertyRecord : DataRecord
    {
        public int id;
        public PropertyRecord()
        {
        }
    }

    internal class GroupPropertyRecord : PropertyRecord
    {
        /// <summary>
        /// Id of the referenced group, distinct from the inherited id of this membership entry.
        /// </summary>
        public int groupid;

        public GroupPropertyRecord()
        {
        }
    }

    internal class StringPropertyRecord : PropertyRecord
    {
        public string value;

        public StringPropertyRecord()
        {
        }
    }
}
