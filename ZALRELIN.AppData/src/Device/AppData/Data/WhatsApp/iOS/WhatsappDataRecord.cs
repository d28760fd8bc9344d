/*
 * Maps iOS WhatsApp rows into the same shared record types, but here times arrive as text and go
 * through IDateTimeHelper.Convert2DT. WhatsappChat.Fill classifies chats by jid suffix.
 * WhatsappMsg.Fill maps the message type, picks group notices from grouptype, and derives send or
 * read state from msgstatus. WhatsappAttachment.Fill derives file name, title, extension, MIME
 * type and media type from the path, author and vCard fields. WhatsappMember and ContactItemInfo
 * only carry fields.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using ZALRELIN.Common;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.WhatsApp.iOS
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class WhatsappChat
    {
        public int id;
        public int flag;
        public int groupid;
        public int lastmsgid;
        public String time;
        public String contactId;
        public String contactJID;
        public SmsChatType chattype;
        public String chatname;
        public String snippet;
        public int hidden;
        public int msgcount;
        /// <summary>
        /// Differs from the Android mapping in three ways. contactuid and contactwhatsappid come
        /// from separate columns, hidden becomes true for any non-zero value, and the snippet is
        /// copied without NUL trimming. An unparsable time string turns into DateTime.MinValue.
        /// </summary>
        public void Fill(BaseWhatsappMsgThreadRecord record)
        {
            record.id = id;
            record.chatName = chatname;
            record.chatType = GetChatType(contactJID);
            record.contactuid = contactId;
            record.contactwhatsappid = contactJID;
            record.flag = flag;
            record.groupid = groupid;
            record.lastmsgid = lastmsgid;
            record.time = IDateTimeHelper.Convert2DT(time);
            record.snippet = snippet;
            record.hidden = hidden != 0;
            record.msgcount = msgcount;
        }
        private SmsChatType GetChatType(String contactJID)
        {
            SmsChatType v = SmsChatType.SingleChat;
            if (!String.IsNullOrEmpty(contactJID))
            {
                if (String.Equals("status@broadcast", contactJID, StringComparison.OrdinalIgnoreCase))
                    v = SmsChatType.StatusMessages;
                else if (contactJID.EndsWith("@broadcast"))
                    v = SmsChatType.BroadcastChat;
                else if (contactJID.EndsWith("@g.us"))
                    v = SmsChatType.GroupChat;
            }
            return v;
        }
    }

    static class IDateTimeHelper
    {
        /// <summary>
        /// Returns DateTime.MinValue for null or empty input and never throws. Leading minus signs
        /// are stripped, then Convert.ToDateTime parses with the current culture. If that throws,
        /// an exact yyyy-MM-dd HH:mm:ss parse with the installed UI culture is tried.
        /// </summary>
        public static DateTime Convert2DT(string timeStr)
        {
            if (String.IsNullOrEmpty(timeStr))
                return DateTime.MinValue;
            try
            {
                // timeStr is reassigned, so the fallback parse also sees the text without its
                // leading minus signs.
                timeStr = timeStr.TrimStart('-');
                return Convert.ToDateTime(timeStr);
            }
            catch
            {
                try
                {
                    return DateTime.ParseExact(timeStr, "yyyy-MM-dd HH:mm:ss", CultureInfo.InstalledUICulture);
                }
                catch
                { }
            }
            // Reached only when both parses fail; a successful parse returns earlier.
            Trace.WriteLine("get error time, return mindate.", timeStr);
            return DateTime.MinValue;
        }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class WhatsappMember
    {
        public int id;
        public String number;
        public String name;
        public string contactId;
        public int isadmin;
        public string picturepath;
        public string pushname;
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class WhatsappMsg
    {
        public int id;
        public int docid;
        public int flag;
        public GroupEventType grouptype;
        public bool isfromme;
        public int msgstatus;
        public int msgtype;
        public int sort;
        public int parentmsgid;
        public String msgtime;
        public String sendtime;
        public String fromJID;
        public String msgname;
        public String stanzaid;
        public String text;
        public String toJID;
        public String memberJID;
        public String memberName;
        public int memberid;
        public int chatid;
        /// <summary>
        /// Builds the message record. The sender number uses memberJID when it is non-empty and
        /// fromJID otherwise, while contactName comes straight from msgname.
        /// </summary>
        public void Fill(BaseWhatsappMessageRecord record)
        {
            record.id = id;
            record.docid = docid;
            record.flag = flag;
            if (!String.IsNullOrEmpty(memberJID))
                record.number = memberJID;
            else
                record.number = fromJID;
            record.contactName = msgname;
            WhatsappMsgType whatsappMsgType = WhatsappMsgType.Text;
            try
            {
                whatsappMsgType = (WhatsappMsgType)msgtype;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message, "Fill_" + msgtype.ToString());
            }
            // Any int converts to this enum, so a value with no named member reaches default and
            // leaves record.msgType unchanged.
            switch (whatsappMsgType)
            {
                case WhatsappMsgType.Text:
                    record.msgType = MsgType.Text;
                    break;
                case WhatsappMsgType.Audio:
                    record.msgType = MsgType.Audio;
                    break;
                case WhatsappMsgType.Video:
                    record.msgType = MsgType.Video;
                    break;
                case WhatsappMsgType.Image:
                    record.msgType = MsgType.Image;
                    break;
                case WhatsappMsgType.vCard:
                    record.msgType = MsgType.vCard;
                    break;
                case WhatsappMsgType.Location:
                    record.msgType = MsgType.Location;
                    break;
                case WhatsappMsgType.Emotion:
                    record.msgType = MsgType.Emotion;
                    break;
                case WhatsappMsgType.GroupEvent:
                    record.msgType = MsgType.GroupEvent;
                    break;
                case WhatsappMsgType.Notice:
                    record.msgType = MsgType.Notice;
                    break;
                // Removed messages become Notice with the MessageRemoved notice type, which is the
                // only msgType case that also sets noticeType.
                case WhatsappMsgType.MessageRemoved:
                    record.msgType = MsgType.Notice;
                    record.noticeType = MsgNoticeType.MessageRemoved;
                    break;
                case WhatsappMsgType.Document:
                    record.msgType = MsgType.Document;
                    break;
                default:
                    break;
            }

            // For group events, the target number and name come from the member columns. isfromme
            // is recomputed, so an empty memberJID marks the event as the owner's.
            if (whatsappMsgType == WhatsappMsgType.GroupEvent)
            {
                record.tonumber = memberJID;
                record.toname = memberName;
                isfromme = String.IsNullOrEmpty(memberJID);
                switch (grouptype)
                {
                    case GroupEventType.GroupAdminAdded:
                        record.noticeType = MsgNoticeType.AdminChanged1;
                        break;
                    case GroupEventType.GroupAdminRemoved:
                        record.noticeType = MsgNoticeType.AdminChanged0;
                        break;
                    case GroupEventType.GroupCreated:
                        record.noticeType = MsgNoticeType.GroupCreated;
                        break;
                    case GroupEventType.GroupExited:
                        record.noticeType = MsgNoticeType.SelfExit;
                        break;
                    case GroupEventType.GroupDescChanged:
                        record.noticeType = MsgNoticeType.GroupDescChanged;
                        break;
                    case GroupEventType.GroupIconChanged:
                        record.noticeType = MsgNoticeType.GroupIconChanged;
                        break;
                    case GroupEventType.GroupNameChanged:
                        record.noticeType = MsgNoticeType.GroupNameChanged;
                        break;
                    // Both EncryptTips and invite-link joins are reported as GroupMemberAdded.
                    case GroupEventType.EncryptTips:
                    case GroupEventType.GroupMemberAddedByInviteLink:
                        record.noticeType = MsgNoticeType.GroupMemberAdded;
                        break;
                    case GroupEventType.GroupMemberRemoved:
                        record.noticeType = MsgNoticeType.GroupMemberRemoved;
                        break;
                    case GroupEventType.BroadcastCreated:
                        record.noticeType = MsgNoticeType.BroadcastCreated;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Outside group events the target is toJID, and toname is left unset.
                record.tonumber = toJID;
            }
            record.parentmsgid = parentmsgid;
            record.time = IDateTimeHelper.Convert2DT(msgtime);
            record.sort = sort;
            record.stanzaid = stanzaid;
            record.text = text;
            // Own messages default to Successful, and only msgstatus 9 turns them into Fail.
            // Received messages count as read unless msgstatus is 6.
            if (isfromme)
            {
                record.sendstate = SmsSendState.Successful;
                switch (msgstatus)
                {
                    case 9:
                        record.sendstate = SmsSendState.Fail;
                        break;
                }
            }
            else
            {
                record.sendstate = SmsSendState.Received;
                record.read = msgstatus != 6;
            }
        }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class WhatsappAttachment
    {
        public int id;
        public int filesize;
        public int origin;
        public int duration;
        public double latitude;
        public double longitude;
        public String createtime;
        public String authorname;
        public String attachmentpath;
        public String attachmenturl;
        public String title;
        public String vcardname;
        public String vcardstring;
        public String thumbpath;
        public int msgid;
        public int chatid;
        public WhatsappMsgType msgtype;
        public void Fill(BaseWhatsappMsgAttachmentRecord record)
        {
            record.id = id;
            record.fileSize = filesize;
            record.path = attachmentpath;
            record.attachmenturl = attachmenturl;
            record.authorname = authorname;
            // createTime and modifiedTime share one parsed value.
            record.createTime = record.modifiedTime = IDateTimeHelper.Convert2DT(createtime);
            record.latitude = latitude;
            record.longitude = longitude;
            record.thumbpath = thumbpath;

            // The file name starts as the last segment of attachmentpath and is replaced by
            // authorname when authorname has an extension. Any exception from GetExtension is
            // caught, keeping the path-derived name.
            record.fileName = UnixPath.GetFileName(attachmentpath);
            if (!String.IsNullOrEmpty(authorname))
            {
                try
                {
                    if (!String.IsNullOrEmpty(System.IO.Path.GetExtension(authorname)))
                        record.fileName = authorname;
                }
                catch
                { }
            }
            // Title precedence, lowest to highest: the stored title, then the file name when the
            // title is empty, then vcardname when both are empty. A non-empty authorname overrides
            // all of them. For example, an empty title, path a/b.jpg and no author give b.jpg.
            record.title = title;
            if (String.IsNullOrEmpty(title) && !String.IsNullOrEmpty(record.fileName))
                record.title = record.fileName;
            else if (String.IsNullOrEmpty(title) && !String.IsNullOrEmpty(vcardname))
                record.title = vcardname;

            if (!String.IsNullOrEmpty(authorname))
                record.title = authorname;

            record.vcardname = vcardname;
            record.data = BaseAttachmentData.From(vcardstring);
            record.msgid = this.msgid;
            // Extension, MIME type and media type chain from record.path, not from the possibly
            // author-derived fileName, so renaming fileName leaves the media type unchanged.
            record.extension = UnixPath.GetExtensionWithoutDot(record.path);
            record.mimeType = MimeTypes.MimeTypeByExtension(record.extension);
            record.mediaType = record.mimeType.MediaTypeByMimeType();
            // duration counts whole seconds, so 90 becomes 00:01:30.
            record.duration = TimeSpan.FromSeconds(duration);
        }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class ContactItemInfo
    {
        public int id;
        public String jid;
        public String wid;
        public String contactid;
        public int chatid;
        public String number;
        public String name;
        public String path;
    }
}
