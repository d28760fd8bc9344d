/*
 * Extends SMSStoreItem for MMS. The constructor tags TYPE as "MMS", Subject re-decodes its text,
 * and setting MMSBody splits a hex-encoded body into records and appends each decoded UTF-8 part
 * to AllContents.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Reflection;
    using System.Text;

    [Obfuscation]
    internal class MMSStoreItem : SMSStoreItem
    {
        private string mmsBody = "";
        private string subject;

        public MMSStoreItem()
        {
            base.TYPE = "MMS";
            this.AllContents = new List<string>();
        }

        public AttachData AttachData { get; set; }

        public int ThreadId { get; set; }

        public List<string> AllContents { get; set; }

        public int ReadStatus { get; set; }

        public string MMSBody
        {
            // new char[1] is a single NUL character, so Trim strips leading and trailing NULs.
            get => 
                this.mmsBody.Trim(new char[1]);
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        int num2;
                        // The loop stops once fewer than 24 hex characters of header remain, and
                        // ParseContent moves i past each record. A malformed record throws and the
                        // exception is traced, while parts already added stay in AllContents.
                        for (int i = 0; i < (value.Length - 0x18); i = num2)
                        {
                            num2 = i;
                            this.AllContents.Add(Encoding.UTF8.GetString(this.ParseContent(value, ref num2)).Trim(new char[1]));
                        }
                    }
                    catch (Exception exception)
                    {
                        Trace.WriteLine(exception);
                    }
                }
            }
        }

        public string Subject
        {
            get => 
                this.subject;
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Each char is taken as an ISO-8859-1 byte and the bytes are re-read as UTF-8,
                    // so "Ã©" becomes bytes C3 A9 and then "é". A null or empty value keeps the
                    // previous subject.
                    this.subject = Encoding.UTF8.GetString(Encoding.GetEncoding("ISO-8859-1").GetBytes(value));
                }
            }
        }

        private byte[] ParseContent(string value, ref int start)
        {
            int num = 0;
            // Header characters 8 to 15 hold an 8-digit big-endian hex length N; for example,
            // "0000000A" sums to 10.
            string s = value.Substring(start + 8, 8);
            for (int i = 0; i < s.Length; i++)
            {
                num += Convert.ToInt32(s.Substring(i, 1), 0x10) * ((int) Math.Pow((double) 0x10, (double) (7 - i)));
            }
            // Only N-4 payload bytes are filled, so the last 4 stay zero. With N = 10, 12 hex
            // characters fill 6 bytes and 4 NULs follow, which the NUL Trim in MMSBody removes.
            byte[] buffer = new byte[num];
            string str2 = value.Substring(start + 0x18, (num - 4) * 2);
            int num3 = 0;
            for (int j = 0; j < str2.Length; j += 2)
            {
                buffer[num3++] = Convert.ToByte(str2.Substring(j, 2), 0x10);
            }
            // The next start is 24 plus the payload hex length beyond the current one.
            start = (start + 0x18) + ((num - 4) * 2);
            return buffer;
        }
    }
}
