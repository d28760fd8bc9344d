/*
 * Plain data holders for Android Kik data: account details, a thread wrapper and a message wrapper
 * around base records, and flat row types with public fields for chats, contacts, group members,
 * messages, content and content URIs. None of these types has methods or logic, so any meaning
 * given to their values comes from the code that fills and reads them. Several key fields recur
 * across types under the same name, such as binid in chat and message rows and contentid in
 * message, content and content URI rows.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Common;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.AppData.Common;
using ZALRELIN.Device.SocialApp;
using ZALRELIN.Device.AppData.Data.Kik;

namespace ZALRELIN.Device.AppData.Data.Kik.AndroidKik
{
    /// <summary>
    /// Account details for one Kik user. Fields left unset keep their defaults: null strings,
    /// DateTime.MinValue for LoginTime and false for IsLoggedIn.
    /// </summary>
    internal class KikAccountData
    {
        public string Jid;
        public string UserName;
        public string Email;
        public string PhoneNumber;
        public string FirstName;
        public string LastName;
        public string FullName;
        public DateTime LoginTime;
        public bool IsLoggedIn;
    }

    /// <summary>
    /// Pairs a chat record with a separate BinId string.
    /// </summary>
    internal class AndroidKikThreadData
    {
        public string BinId;
        public BaseKikChatRecord Record;
    }

    /// <summary>
    /// Bundles one message record with its attachment records. Attachments has no initializer, so
    /// it stays null until a caller assigns a list.
    /// </summary>
    internal class AndroidKikMessageData
    {
        public BaseKikMessageRecord Record;
        public List<BaseKikMsgAttachmentRecord> Attachments;
    }

    /// <summary>
    /// Chat row: sortorder is a long, while msgcount and unreadcount are plain ints.
    /// </summary>
    internal class AndroidKikChatRow
    {
        [System.Reflection.Obfuscation]
        public int id;
        [System.Reflection.Obfuscation]
        public string binid;
        [System.Reflection.Obfuscation]
        public long sortorder;
        [System.Reflection.Obfuscation]
        public int msgcount;
        [System.Reflection.Obfuscation]
        public int unreadcount;
    }

    internal class AndroidKikContactRow
    {
        [System.Reflection.Obfuscation]
        public int id;
        [System.Reflection.Obfuscation]
        public string jid;
        [System.Reflection.Obfuscation]
        public string displayname;
        [System.Reflection.Obfuscation]
        public string localname;
        [System.Reflection.Obfuscation]
        public string username;
        /// <summary>
        /// Kept as an int rather than a bool, so callers decide how to read the value.
        /// </summary>
        [System.Reflection.Obfuscation]
        public int isgroup;
    }

    internal class AndroidKikMemberRow
    {
        [System.Reflection.Obfuscation]
        public int id;
        [System.Reflection.Obfuscation]
        public string groupid;
        [System.Reflection.Obfuscation]
        public string memberjid;
        [System.Reflection.Obfuscation]
        public int isadmin;
    }

    internal class AndroidKikMessageRow
    {
        [System.Reflection.Obfuscation]
        public int id;
        [System.Reflection.Obfuscation]
        public string body;
        [System.Reflection.Obfuscation]
        public string partnerjid;
        /// <summary>
        /// Integer flag like isgroup, not a bool.
        /// </summary>
        [System.Reflection.Obfuscation]
        public int wasme;
        [System.Reflection.Obfuscation]
        public int readstate;
        [System.Reflection.Obfuscation]
        public string uid;
        /// <summary>
        /// Stored as a long; this type does no conversion to DateTime.
        /// </summary>
        [System.Reflection.Obfuscation]
        public long timestamp;
        [System.Reflection.Obfuscation]
        public string binid;
        [System.Reflection.Obfuscation]
        public string sysmsg;
        [System.Reflection.Obfuscation]
        public string statmsg;
        [System.Reflection.Obfuscation]
        public string statuserjid;
        [System.Reflection.Obfuscation]
        public string contentid;
        [System.Reflection.Obfuscation]
        public string appid;
    }

    internal class AndroidKikContentRow
    {
        [System.Reflection.Obfuscation]
        public int id;
        [System.Reflection.Obfuscation]
        public string contentid;
        [System.Reflection.Obfuscation]
        public int contenttype;
        [System.Reflection.Obfuscation]
        public string contentname;
        [System.Reflection.Obfuscation]
        public string contentstring;
    }

    /// <summary>
    /// Content URI row, matched to content rows only by sharing a contentid field name.
    /// </summary>
    internal class AndroidKikContentUriRow
    {
        [System.Reflection.Obfuscation]
        public int id;
        [System.Reflection.Obfuscation]
        public string contentid;
        [System.Reflection.Obfuscation]
        public string contenturi;
        [System.Reflection.Obfuscation]
        public string filecontenttype;
    }
}
