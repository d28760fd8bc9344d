/*
 * Plain data carriers filled from the BlackBerry 10 message database: a ThreadRecord holds a
 * conversation with its SmsRecord messages, and each SmsRecord holds its BB10SmsAttachRecord
 * files.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device;
using System.Reflection;

namespace ZALRELIN.Device.BlackBerry
{
    public class ThreadRecord : DataRecord
    {
        public int Id;
        /// <summary>
        /// Counts raw message rows, so it can exceed Items.Length when some rows fail to parse.
        /// </summary>
        public int MessageCount;
        public int UnReadCount;
        public bool AllRead;
        public string Snippet;
        public DateTime Time;
        public string[] Numbers;
        public string DisplayName;
        public SmsRecord[] Items;
        public SmsContactName[] NameArray;
        public string AccountId;
        /// <summary>
        /// Stays null for a thread in which no message was parsed.
        /// </summary>
        public List<int> Ids;
        public override string ToString()
        {
            return string.Format("{0}: Id-{1}, MessageCount-{2}, UnReadCount-{3}， Snippet-{4}",
                DisplayName, Id, MessageCount, UnReadCount, Snippet);
        }
    }

    [Obfuscation]
    public  class SmsRecord : DataRecord
    {
        public int Id;
        public string Subject;
        public string Content;
        public string Number;
        public SmsType SmsType;
        public DateTime Time;
        public SmsSendState SendState;
        public string ContactId;
        public int ThreadId;
        public bool Locked;
        public bool Read;
        public override string ToString()
        {
            return string.Format("{0}: Id-{1}, AttachCount-{2}", Content, Id, Attachments.Length);
        }
        /// <summary>
        /// Starts as an empty array so ToString can read Length on a fresh record.
        /// </summary>
        public BB10SmsAttachRecord[] Attachments = new BB10SmsAttachRecord[0];
    }

    [Obfuscation]
    public class BB10SmsAttachRecord : DataRecord
    {
        public long Id;
        public string Type;
        public string FileName;
        public string Extension;
        /// <summary>
        /// Local file location; SimSmsDB drops any attachment for which this stays empty.
        /// </summary>
        public string Path;
        public string MimeType;
        public byte[] Thumbnail;
        public string Title;
        public MediaType MediaType;
        /// <summary>
        /// Byte length of the file at Path.
        /// </summary>
        public long Size;
        public DateTime AddedTime;
        public DateTime ModifiedTime;
        public StoreMedium StoreMedium;
    }
}
