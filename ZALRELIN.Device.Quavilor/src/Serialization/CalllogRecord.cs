/*
 * Adapts a CallLog to the DataRecord shape by exposing its fields through typed properties, of
 * which only Read can be written back. Time is rebuilt by adding the stored date, taken as
 * milliseconds, to the Unix epoch.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System;
    using System.Reflection;

    [Obfuscation]
    internal class CalllogRecord : DataRecord
    {
        private CallLog call;
        public int Id;
        public string UID;
        /// <summary>
        /// 0x7b2 is 1970, so this is the Unix epoch; its Kind is Unspecified and Time does not
        /// convert it to local time.
        /// </summary>
        private DateTime basicDT = new DateTime(0x7b2, 1, 1);

        /// <summary>
        /// Leaves call null. Only Read tolerates that: every other CallLog-backed getter
        /// dereferences call and throws NullReferenceException.
        /// </summary>
        public CalllogRecord()
        {
        }

        public CalllogRecord(CallLog call)
        {
            this.call = call;
        }

        public CallType CallType
        {
            get
            {
                // The raw int is cast without a range check, so an unlisted value gives a CallType
                // with no named member.
                return (CallType) this.call.type;
            }
        }

        public int ContactId
        {
            get
            {
                return this.call.contactid;
            }
        }

        public string ContactName
        {
            get
            {
                return this.call.name;
            }
        }

        public double Duration
        {
            get
            {
                return (double) this.call.duration;
            }
        }

        public string Location
        {
            get
            {
                return string.Empty;
            }
        }

        public string Number
        {
            get
            {
                return this.call.number;
            }
        }

        public bool Read
        {
            get
            {
                // With no wrapped CallLog the entry counts as read, and the setter below drops the
                // assigned value.
                if (this.call == null)
                {
                    return true;
                }
                return this.call.read;
            }
            set
            {
                if (this.call != null)
                {
                    this.call.read = value;
                }
            }
        }

        public System.DateTime Time
        {
            get
            {
                // Example: a date of 86400000 gives one day after the epoch.
                return this.basicDT.AddMilliseconds((double) this.call.date);
            }
        }
    }
}
