/*
 * Text message entry whose setters transform their input: CreateDate also fills RealTime in local
 * time, and EncodedContent decodes base64 UTF-8 as it is stored.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System;
    using System.Reflection;
    using System.Text;

    [Obfuscation]
    internal class SMSStoreItem
    {
        private string createDate = "";
        private string encodedContent = "";

        public int ID { get; set; }

        public int SUID { get; set; }

        public string Folder { get; set; }

        public string Mode { get; set; }

        public string Receivers { get; set; }

        public string CreateDate
        {
            get => 
                this.createDate;
            set
            {
                // An empty date is still stored but leaves RealTime unchanged. An unparsable one
                // throws FormatException before createDate changes.
                if (!string.IsNullOrEmpty(value))
                {
                    this.RealTime = System.DateTime.Parse(value).ToLocalTime();
                }
                this.createDate = value;
            }
        }

        public string ReserveDate { get; set; }

        public string EncodedContent
        {
            get => 
                this.encodedContent;
            set
            {
                // The decoded text is what gets stored, so the getter returns plain text rather
                // than base64; "aGk=" reads back as "hi".
                this.encodedContent = Encoding.UTF8.GetString(Convert.FromBase64String(value));
            }
        }

        public int Locked { get; set; }

        public int MyFolder { get; set; }

        public string MsgState { get; set; }

        public string Sender { get; set; }

        public string Type { get; set; }

        public string TYPE { get; set; }

        private int Seen { get; set; }

        public System.DateTime RealTime { get; set; }
    }
}
