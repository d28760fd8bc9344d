/*
 * Reads the protocol-buffer blobs that hold message content and turns them into plain text,
 * Chinese system-notice sentences, call details, message types and attachment descriptions. Each
 * public method takes the raw blob, usually with the numeric content type, and walks the wire
 * format with small helpers (TryReadVarint, TryReadLengthDelimited, TrySkipField) that report
 * truncated or unknown fields by returning false, so a malformed blob usually gives an empty or
 * partial result rather than an error. The media path also cuts the blob into printable ASCII runs
 * and matches them against shapes for media ids, external keys, sticker file names and GUIDs,
 * merging those with ids found in the structure. ParseMediaInfos then names each attachment from
 * its id and guessed MIME type, and RefineMimeFromFile can correct that guess once the stored
 * file's first bytes are known. No state is kept between calls; every method works only on its
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.iTunesBackup
{
    internal static class SnapchatProtoParser
    {
        /// <summary>
        /// Values of the numeric content type that callers pass in. The numbering has gaps (7, 11
        /// and 15 to 33 have no constant), so those values fall to the default branches, for
        /// example MsgType.unknown in GetMsgTypeByContentType.
        /// </summary>
        private const int ContentTypeSnap = 0;
        private const int ContentTypeText = 1;
        private const int ContentTypeMedia = 2;
        private const int ContentTypeSticker = 3;
        private const int ContentTypeVoiceNote = 4;
        private const int ContentTypeExternalMedia = 5;
        private const int ContentTypeStatus = 6;
        private const int ContentTypeGame = 8;
        private const int ContentTypeVideo = 9;
        private const int ContentTypeScreenshot = 10;
        private const int ContentTypeVideoCall = 12;
        private const int ContentTypeVoiceCall = 13;
        private const int ContentTypeGroupInviteLink = 14;
        private const int ContentTypeUnavailableFeature = 34;

        /// <summary>
        /// Value of the field-8 varint, collected by CollectStructuredMediaReferences, that marks a
        /// media reference as video. Any other kind counts as non-video, including the 0 used when
        /// no kind was found.
        /// </summary>
        private const int MediaKindVideo = 3;

        /// <summary>
        /// Result for one attachment. MediaIdBase holds the normalised id when one was found, and
        /// BitmojiExternalKey holds the composed key from ScanBitmojiExternalKey or
        /// ScanCustomojiExternalKey. FileName is derived from these by BuildFileName.
        /// KeepWithoutLocalFile is set only by CreateBuiltInStickerMediaInfo.
        /// </summary>
        public struct SnapchatMediaInfo
        {
            public string Title;
            public string FileName;
            public string MimeType;
            public MediaType MediaType;
            public string MediaIdBase;
            public string BitmojiExternalKey;
            public bool KeepWithoutLocalFile;
        }

        /// <summary>
        /// Extracts the message text by following the nested path field 4, field 4, field 2, field
        /// 1 through ReadOuter, ReadContentWrapper, ReadTextContainer and ReadTextValue. Returns an
        /// empty string in these cases: a null or empty blob, a missing or malformed level, final
        /// bytes that are not valid UTF-8, or any exception.
        /// </summary>
        public static string ParseText(byte[] blob)
        {
            if (blob == null || blob.Length == 0)
            {
                return String.Empty;
            }

            // The catch turns any exception from the stream or the decoding into an empty result,
            // so a parse failure never reaches the caller.
            try
            {
                using (MemoryStream ms = new MemoryStream(blob))
                {
                    return ReadOuter(ms);
                }
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Convenience form of ParseMediaInfos that keeps only the first attachment. With none, it
        /// returns a default struct whose strings are null and whose KeepWithoutLocalFile is false.
        /// </summary>
        public static SnapchatMediaInfo ParseMediaInfo(byte[] blob, int contentType)
        {
            SnapchatMediaInfo[] infos = ParseMediaInfos(blob, contentType);
            if (infos.Length > 0)
            {
                return infos[0];
            }

            return new SnapchatMediaInfo();
        }

        /// <summary>
        /// Returns zero or more attachment descriptions, one per id. Ids found in the protobuf
        /// structure come first in discovery order, followed by ids found only by scanning
        /// printable strings. Without ids, the fallbacks are tried in turn: a single built-in
        /// sticker entry when a sticker file name is present, then one id-less entry when the
        /// message is Bitmoji, sticker or a media content type, and otherwise an empty array. A
        /// null blob gives empty scans rather than an exception.
        /// </summary>
        public static SnapchatMediaInfo[] ParseMediaInfos(byte[] blob, int contentType)
        {
            List<SnapchatMediaInfo> infos = new List<SnapchatMediaInfo>();
            // Printable runs are computed once and shared by the id, key, token and sticker-name
            // scans below.
            List<string> strings = ScanPrintableStrings(blob);
            // Filled by ScanStructuredMediaIdBases with the media kind of each structurally found
            // id. This dictionary compares keys ignoring case, while the id lists below use
            // ordinal comparison.
            Dictionary<string, int> mediaKinds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            List<string> mediaIds = ScanStructuredMediaIdBases(blob, mediaKinds);
            List<string> scannedMediaIds = ScanMediaIdBases(strings);
            // Appends string-scanned ids after the structural ones and skips exact duplicates, so
            // ids with a known media kind keep their earlier position.
            for (int i = 0; i < scannedMediaIds.Count; i++)
            {
                if (!ContainsString(mediaIds, scannedMediaIds[i]))
                {
                    mediaIds.Add(scannedMediaIds[i]);
                }
            }
            // Only external media with several ids is filtered. When the blob pairs a preview id
            // with a primary id and both are present, the preview is dropped so the same sticker
            // is not emitted twice.
            if (contentType == ContentTypeExternalMedia && mediaIds.Count > 1)
            {
                mediaIds = FilterStickerPreviewMediaIds(blob, mediaIds);
            }
            // A key read directly from a colon-separated string wins. The key assembled from
            // separate template and avatar values is only a fallback.
            string bitmojiExternalKey = ScanBitmojiExternalKey(strings);
            if (String.IsNullOrEmpty(bitmojiExternalKey))
            {
                bitmojiExternalKey = ScanCustomojiExternalKey(blob, contentType, strings);
            }
            string builtInStickerFileName = ScanBuiltInStickerFileName(blob, strings);
            bool audioAttachment = IsAudioAttachment(strings);
            // The message counts as Bitmoji when either key was found, or when any printable run
            // contains the word, matched ignoring case.
            bool bitmoji = (!String.IsNullOrEmpty(bitmojiExternalKey) || HasToken(strings, "bitmoji"));
            // Sticker is true for the sticker content type, for any Bitmoji message, and for
            // external media that has ids, a sticker token or a built-in sticker file name. Inside
            // CreateMediaInfo both flags take precedence over the content type.
            bool sticker = (contentType == ContentTypeSticker ||
                bitmoji ||
                (contentType == ContentTypeExternalMedia && (mediaIds.Count > 0 || HasToken(strings, "sticker") || !String.IsNullOrEmpty(builtInStickerFileName))));
            if (mediaIds.Count > 0)
            {
                for (int i = 0; i < mediaIds.Count; i++)
                {
                    // Index is 1-based and count is the number of ids, so BuildFileName adds a
                    // suffix only when there is more than one. Example: two ids X and Y under
                    // content type 2, with no Bitmoji signs, give X_1.jpg and Y_2.jpg, or Y_2.mp4
                    // when Y's recorded kind is 3.
                    infos.Add(CreateMediaInfo(contentType, mediaIds[i], bitmojiExternalKey, bitmoji, sticker, audioAttachment, GetMediaKind(mediaKinds, mediaIds[i]), i + 1, mediaIds.Count));
                }
            }
            else if (!String.IsNullOrEmpty(builtInStickerFileName))
            {
                // A built-in sticker is used only when no id was found, and its entry keeps the
                // name taken from the blob.
                infos.Add(CreateBuiltInStickerMediaInfo(builtInStickerFileName));
            }
            else if (bitmoji || sticker || IsMediaContentType(contentType))
            {
                // Id-less entry: BuildFileName falls back to the key or the title, and media kind
                // 0 means a snap or media message is described as a picture.
                infos.Add(CreateMediaInfo(contentType, null, bitmojiExternalKey, bitmoji, sticker, audioAttachment, 0, 1, 1));
            }
            return infos.ToArray();
        }

        /// <summary>
        /// Builds a notice sentence in Chinese for screenshot and status messages, with the actor
        /// name in front. Both kinds read the nested message at field 4, and the status kind also
        /// reads a varint at field 5 of the outer blob. Returns empty for other content types, for
        /// a missing field 4, or when no rule matches.
        /// </summary>
        public static string ParseSystemText(byte[] blob, int contentType, string senderId, string myUserId, string peerName)
        {
            if (blob == null || blob.Length == 0)
            {
                return String.Empty;
            }
            // The notice details sit in the nested message at field 4; field 5 of the outer blob
            // is read separately below for status messages.
            byte[] systemBlob = ReadLengthDelimitedField(blob, 4);
            if (systemBlob == null || systemBlob.Length == 0)
            {
                return String.Empty;
            }
            string actor = BuildSystemActorName(senderId, myUserId, peerName);
            if (contentType == ContentTypeScreenshot)
            {
                // The sender id is converted to its 16 raw bytes and searched for inside the
                // nested message, and the two bytes after it choose between the two screenshot
                // sentences. The second sentence is used when no occurrence is followed by them,
                // or when the sender id is not a 32-hex-digit UUID.
                if (HasUuidFollowedBy(systemBlob, senderId, new byte[] { 0x18, 0x01 }))
                {
                    return actor + "对友情档案截了一次屏";
                }
                return actor + "对聊天内容截了一次屏";
            }
            if (contentType == ContentTypeStatus)
            {
                // Read from the outer blob, not the nested one. Returns -1 when absent, which
                // matches no case here.
                int noticeKind = ReadVarintField(blob, 5, -1);
                if (noticeKind == 4)
                {
                    return actor + "已将聊天信息修改为永不删除";
                }
                // The four-byte suffix is tried before the two-byte one, so when the nested
                // message holds both patterns after the sender id, the first of these two
                // sentences wins.
                if (HasUuidFollowedBy(systemBlob, senderId, new byte[] { 0x10, 0x01, 0x18, 0x01 }))
                {
                    return actor + "已将SNAP修改为查看后24小时删除";
                }
                if (HasUuidFollowedBy(systemBlob, senderId, new byte[] { 0x18, 0x01 }))
                {
                    return actor + "已将SNAP修改为再查看后删除";
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Only for content type 0: returns the first printable ASCII run that IsLikelyGameTitle
        /// accepts, trimmed, or empty when there is none.
        /// </summary>
        public static string ParseGameCardText(byte[] blob, int contentType, string peerName)
        {
            if (blob == null || blob.Length == 0 || contentType != ContentTypeSnap)
            {
                return String.Empty;
            }

            string title = ScanGameTitle(ScanPrintableStrings(blob));
            if (String.IsNullOrEmpty(title))
            {
                return String.Empty;
            }
            return title;
        }

        /// <summary>
        /// Only for content type 34: returns the first UTF-8 string that IsLikelySystemText
        /// accepts, trimmed, searching the whole blob down to nesting depth 8 and up to 160 bytes
        /// per string. Strings arrive in pre-order, so an outer field's text is checked before the
        /// texts nested inside it.
        /// </summary>
        public static string ParseUnavailableFeatureText(byte[] blob, int contentType)
        {
            if (blob == null || blob.Length == 0 || contentType != ContentTypeUnavailableFeature)
            {
                return String.Empty;
            }

            var values = new List<string>();
            CollectUtf8LengthDelimitedValues(blob, 0, values, 8, 160);
            for (int i = 0; i < values.Count; i++)
            {
                if (IsLikelySystemText(values[i]))
                {
                    return values[i].Trim();
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Only for external media: returns the first short UTF-8 string that IsLikelyInlineEmoji
        /// accepts, untrimmed. The default limits apply: depth 4 and at most 32 bytes.
        /// </summary>
        public static string ParseInlineEmojiText(byte[] blob, int contentType)
        {
            if (blob == null || blob.Length == 0 || contentType != ContentTypeExternalMedia)
            {
                return String.Empty;
            }

            var values = new List<string>();
            CollectUtf8LengthDelimitedValues(blob, 0, values);
            for (int i = 0; i < values.Count; i++)
            {
                if (IsLikelyInlineEmoji(values[i]))
                {
                    return values[i];
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// True only for content type 14 when the nested message at field 4 has varint field 2
        /// equal to 14 and varint field 7 equal to 1. Both reads default to -1, so a missing field
        /// always gives false.
        /// </summary>
        public static bool IsGroupInviteLinkCreated(byte[] blob, int contentType)
        {
            if (blob == null || blob.Length == 0 || contentType != ContentTypeGroupInviteLink)
            {
                return false;
            }

            byte[] systemBlob = ReadLengthDelimitedField(blob, 4);
            if (systemBlob == null || systemBlob.Length == 0)
            {
                return false;
            }

            return ReadVarintField(systemBlob, 2, -1) == 14 && ReadVarintField(systemBlob, 7, -1) == 1;
        }

        /// <summary>
        /// Sets msgType, duration and, for calls, calltype on the record. The content type gives
        /// the first guess; a status message whose blob holds a call-info structure is then
        /// reclassified as a voice or video call with its duration. Other record fields keep their
        /// values, and calltype is untouched for non-call messages.
        /// </summary>
        public static void ParseContentInfo(BaseSnapchatMessageRecord record)
        {
            // First classification from the content type alone; the status branch below may
            // replace it.
            record.msgType = GetMsgTypeByContentType(record.contentType);

            // Defaults
            record.duration = TimeSpan.Zero;

            // Calls that have their own content types get a direction from isfromme only, and no
            // duration here.
            if (record.msgType == MsgType.voicecallmsgtype || record.msgType == MsgType.videocallmsgtype)
            {
                if (record.isfromme)
                {
                    record.calltype = CallType.outgoing;
                }
                else
                {
                    record.calltype = CallType.incoming;
                }
            }

            bool isVideo;
            int durationMs;
            // Status messages can carry call details. TryParseCallInfo decides video versus voice,
            // and a positive millisecond value becomes the duration; for example, 65000 gives 1
            // minute 5 seconds.
            if (record.contentType == ContentTypeStatus &&
                TryParseCallInfo(record.contentBlob, out isVideo, out durationMs))
            {
                record.msgType = isVideo ? MsgType.videocallmsgtype : MsgType.voicecallmsgtype;
                if (durationMs > 0)
                {
                    record.duration = TimeSpan.FromMilliseconds(durationMs);
                }
                // For these status calls, the direction flag chooses between missed and completed
                // rather than outgoing and incoming.
                if (record.isfromme)
                {
                    record.calltype = CallType.missed;
                }
                else
                {
                    record.calltype = CallType.completed;
                }
            }
        }

        /// <summary>
        /// External media counts as emoji and the game type as a card. Status, screenshot and
        /// invite-link types are system notices. Numbers without a constant return unknown.
        /// </summary>
        private static MsgType GetMsgTypeByContentType(int contentType)
        {
            switch (contentType)
            {
                case ContentTypeText:
                    return MsgType.textmsgtype;
                case ContentTypeSnap:
                case ContentTypeMedia:
                    return MsgType.imgmsgtype;
                case ContentTypeSticker:
                case ContentTypeExternalMedia:
                    return MsgType.emojimsgtype;
                case ContentTypeVoiceNote:
                    return MsgType.voicemsgtype;
                case ContentTypeVideo:
                    return MsgType.videomsgtype;
                case ContentTypeStatus:
                case ContentTypeScreenshot:
                case ContentTypeGroupInviteLink:
                    return MsgType.systemnoticemsgtype;
                case ContentTypeGame:
                    return MsgType.cardmsgtype;
                case ContentTypeVideoCall:
                    return MsgType.videocallmsgtype;
                case ContentTypeVoiceCall:
                    return MsgType.voicecallmsgtype;
                default:
                    return MsgType.unknown;
            }
        }

        /// <summary>
        /// Collects GUID-shaped references from the printable runs of the blob in two passes: first
        /// chains of two or more GUIDs joined by '~', then single GUIDs. Every chain therefore
        /// comes before every single id. A run holding a chain also contributes its first
        /// GUID-shaped substring as a single id in the second pass. Duplicates are dropped with
        /// ordinal comparison, so ids that differ only in case both stay.
        /// </summary>
        public static string[] ParseLocalMediaReferenceIds(byte[] blob)
        {
            List<string> ids = new List<string>();
            List<string> strings = ScanPrintableStrings(blob);
            for (int i = 0; i < strings.Count; i++)
            {
                string composite = ExtractCompositeLocalMediaReferenceId(strings[i]);
                if (!String.IsNullOrEmpty(composite) && !ContainsString(ids, composite))
                {
                    ids.Add(composite);
                }
            }
            for (int i = 0; i < strings.Count; i++)
            {
                string guid = ExtractGuidString(strings[i]);
                if (!String.IsNullOrEmpty(guid) && !ContainsString(ids, guid))
                {
                    ids.Add(guid);
                }
            }
            return ids.ToArray();
        }

        /// <summary>
        /// Chooses title, MIME type and media type in a fixed priority: the Bitmoji flag, then the
        /// sticker flag, then the content type together with the media kind. Both flagged cases are
        /// WebP stickers. Voice notes become video only when the kind is 3 and no audio-attachment
        /// token was seen. Content types outside the switch get a generic Media title, and
        /// DefaultExtension gives them no extension.
        /// </summary>
        private static SnapchatMediaInfo CreateMediaInfo(int contentType, string mediaIdBase, string bitmojiExternalKey,
            bool bitmoji, bool sticker, bool audioAttachment, int mediaKind, int index, int count)
        {
            SnapchatMediaInfo info = new SnapchatMediaInfo();
            if (bitmoji)
            {
                info.Title = "Bitmoji";
                info.MimeType = "image/webp";
                info.MediaType = MediaType.MediaType_Sticker;
            }
            else if (sticker)
            {
                info.Title = "Sticker";
                info.MimeType = "image/webp";
                info.MediaType = MediaType.MediaType_Sticker;
            }
            else
            {
                switch (contentType)
                {
                case ContentTypeSnap:
                case ContentTypeMedia:
                    if (IsVideoMediaKind(mediaKind))
                    {
                        info.Title = "Video";
                        info.MimeType = "video/mp4";
                        info.MediaType = MediaType.MediaType_Video;
                    }
                    else
                    {
                        info.Title = contentType == ContentTypeSnap ? "Snap" : "Photo";
                        info.MimeType = "image/jpeg";
                        info.MediaType = MediaType.MediaType_Picture;
                    }
                    break;
                case ContentTypeVoiceNote:
                    if (IsVideoMediaKind(mediaKind) && !audioAttachment)
                    {
                        info.Title = "Video";
                        info.MimeType = "video/mp4";
                        info.MediaType = MediaType.MediaType_Video;
                    }
                    else
                    {
                        info.Title = "Voice Note";
                        info.MimeType = "audio/mp4";
                        info.MediaType = MediaType.MediaType_Audio;
                    }
                    break;
                case ContentTypeVideo:
                    info.Title = "Video";
                    info.MimeType = "video/mp4";
                    info.MediaType = MediaType.MediaType_Video;
                    break;
                default:
                    info.Title = "Media";
                    info.MimeType = "application/octet-stream";
                    info.MediaType = MediaType.MediaType_None;
                    break;
                }
            }

            // The id and key are stored before BuildFileName runs, because it reads them from the
            // struct to pick the base name.
            info.MediaIdBase = mediaIdBase;
            info.BitmojiExternalKey = bitmojiExternalKey;
            info.FileName = BuildFileName(info, index, count);
            return info;
        }

        /// <summary>
        /// The file name comes from the blob, reduced by SafeStickerFileName, and its extension
        /// decides the MIME type. This is the only place that sets KeepWithoutLocalFile.
        /// </summary>
        private static SnapchatMediaInfo CreateBuiltInStickerMediaInfo(string fileName)
        {
            SnapchatMediaInfo info = new SnapchatMediaInfo();
            info.Title = "Sticker";
            info.FileName = SafeStickerFileName(fileName);
            info.MimeType = MimeTypeFromFileName(info.FileName);
            info.MediaType = MediaType.MediaType_Sticker;
            info.KeepWithoutLocalFile = true;
            return info;
        }

        /// <summary>
        /// Base name priority: the media id as is, then the external key with every character other
        /// than letters, digits, '_' and '-' turned into '_', then the lower-case title with spaces
        /// as underscores. With more than one attachment, the 1-based index is appended. Example:
        /// no id or key, title Voice Note, audio/mp4 and count 1 give voice_note.m4a.
        /// </summary>
        private static string BuildFileName(SnapchatMediaInfo info, int index, int count)
        {
            string baseName;
            if (!String.IsNullOrEmpty(info.MediaIdBase))
            {
                baseName = info.MediaIdBase;
            }
            else if (!String.IsNullOrEmpty(info.BitmojiExternalKey))
            {
                baseName = SafeFileName(info.BitmojiExternalKey);
            }
            else
            {
                baseName = info.Title.ToLowerInvariant().Replace(' ', '_');
            }
            if (count > 1)
            {
                baseName += "_" + index;
            }
            return baseName + DefaultExtension(info.MimeType);
        }

        /// <summary>
        /// Keeps the part after the last forward or back slash, unless that slash is the final
        /// character. It then replaces every character outside letters, digits, '_', '-', '~' and
        /// '.' with '_', and strips leading and trailing dots. Example: "dir/my sticker.png"
        /// becomes "my_sticker.png". Null, empty or an all-dot result gives sticker.png.
        /// </summary>
        private static string SafeStickerFileName(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return "sticker.png";
            }

            value = value.Trim();
            int slash = Math.Max(value.LastIndexOf('/'), value.LastIndexOf('\\'));
            if (slash >= 0 && slash + 1 < value.Length)
            {
                value = value.Substring(slash + 1);
            }

            StringBuilder builder = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                bool ok = (ch >= 'a' && ch <= 'z') ||
                          (ch >= 'A' && ch <= 'Z') ||
                          (ch >= '0' && ch <= '9') ||
                          ch == '_' || ch == '-' || ch == '~' || ch == '.';
                builder.Append(ok ? ch : '_');
            }
            string safe = builder.ToString().Trim('.');
            return !String.IsNullOrEmpty(safe) ? safe : "sticker.png";
        }

        /// <summary>
        /// Picks the image MIME type from the extension, ignoring case; null or any other extension
        /// gives PNG.
        /// </summary>
        private static string MimeTypeFromFileName(string fileName)
        {
            if (fileName != null)
            {
                if (fileName.EndsWith(".png", StringComparison.OrdinalIgnoreCase)) return "image/png";
                if (fileName.EndsWith(".gif", StringComparison.OrdinalIgnoreCase)) return "image/gif";
                if (fileName.EndsWith(".webp", StringComparison.OrdinalIgnoreCase)) return "image/webp";
                if (fileName.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) ||
                    fileName.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase)) return "image/jpeg";
            }
            return "image/png";
        }

        /// <summary>
        /// Same character rule as SafeStickerFileName but without keeping '~' or '.'. Null or empty
        /// input is returned unchanged.
        /// </summary>
        private static string SafeFileName(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return value;
            }
            StringBuilder builder = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                bool ok = (ch >= 'a' && ch <= 'z') ||
                          (ch >= 'A' && ch <= 'Z') ||
                          (ch >= '0' && ch <= '9') ||
                          ch == '_' || ch == '-';
                builder.Append(ok ? ch : '_');
            }
            return builder.ToString();
        }

        /// <summary>
        /// External media is not included. An external-media message with no ids and no built-in
        /// sticker name therefore yields an entry in ParseMediaInfos only when it was judged
        /// Bitmoji or sticker.
        /// </summary>
        private static bool IsMediaContentType(int contentType)
        {
            return contentType == ContentTypeSnap ||
                   contentType == ContentTypeMedia ||
                   contentType == ContentTypeSticker ||
                   contentType == ContentTypeVoiceNote ||
                   contentType == ContentTypeVideo;
        }

        /// <summary>
        /// Returns the fixed word for "you" when the sender equals the local user id ignoring case,
        /// and both ids must be non-empty for that rule. Otherwise it returns the peer name, else
        /// the raw sender id, else the fixed word for the other party.
        /// </summary>
        private static string BuildSystemActorName(string senderId, string myUserId, string peerName)
        {
            if (!String.IsNullOrEmpty(senderId) && !String.IsNullOrEmpty(myUserId) &&
                String.Equals(senderId, myUserId, StringComparison.OrdinalIgnoreCase))
            {
                return "你";
            }
            if (!String.IsNullOrEmpty(peerName))
            {
                return peerName;
            }
            if (!String.IsNullOrEmpty(senderId))
            {
                return senderId;
            }
            return "对方";
        }

        /// <summary>
        /// Scans only the top level of the blob for the first field with the given number and wire
        /// type 2. A matching number with another wire type is skipped and the scan goes on.
        /// Returns null when the field is absent, or at the first malformed key, length or unknown
        /// wire type.
        /// </summary>
        private static byte[] ReadLengthDelimitedField(byte[] blob, int targetField)
        {
            if (blob == null || blob.Length == 0)
            {
                return null;
            }

            using (MemoryStream stream = new MemoryStream(blob))
            {
                while (stream.Position < stream.Length)
                {
                    int key;
                    if (!TryReadVarint(stream, out key))
                    {
                        return null;
                    }
                    // The key packs the field number above three wire-type bits; for example, key
                    // 0x22 is 34, giving field 4 and wire type 2.
                    int field = key >> 3;
                    int wireType = key & 7;
                    if (field == targetField && wireType == 2)
                    {
                        byte[] value;
                        return TryReadLengthDelimited(stream, out value) ? value : null;
                    }
                    if (!TrySkipField(stream, wireType))
                    {
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Follows field 4, field 4, field 8 and field 2 in turn down to the call-info message. It
        /// succeeds only when that message's field 1 is 1 and its field 4 is present. Field 2 equal
        /// to 1 marks a video call, and any other value or its absence means voice. Failures before
        /// the state check leave isVideo false and durationMs 0.
        /// </summary>
        private static bool TryParseCallInfo(byte[] contentBlob, out bool isVideo, out int durationMs)
        {
            isVideo = false;
            durationMs = 0;
            byte[] wrapper;
            byte[] textContainer;
            byte[] text;
            byte[] callInfo;
            if (!TryReadLengthDelimitedField(contentBlob, 4, out wrapper))
            {
                return false;
            }
            if (!TryReadLengthDelimitedField(wrapper, 4, out textContainer))
            {
                return false;
            }
            if (!TryReadLengthDelimitedField(textContainer, 8, out text))
            {
                return false;
            }
            if (!TryReadLengthDelimitedField(text, 2, out callInfo))
            {
                return false;
            }
            int state;
            if (!TryReadVarintField(callInfo, 1, out state) || state != 1)
            {
                return false;
            }
            int videoFlag;
            if (TryReadVarintField(callInfo, 2, out videoFlag) && videoFlag == 1)
            {
                isVideo = true;
            }
            if (!TryReadVarintField(callInfo, 4, out durationMs))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same top-level search as ReadLengthDelimitedField, but success is reported separately. A
        /// present field of length zero succeeds with an empty array, which the next nested lookup
        /// then rejects.
        /// </summary>
        private static bool TryReadLengthDelimitedField(byte[] blob, int targetField, out byte[] value)
        {
            value = null;
            if (blob == null || blob.Length == 0)
            {
                return false;
            }

            using (MemoryStream stream = new MemoryStream(blob))
            {
                while (stream.Position < stream.Length)
                {
                    int key;
                    if (!TryReadVarint(stream, out key))
                    {
                        return false;
                    }
                    int field = key >> 3;
                    int wireType = key & 7;
                    if (field == targetField && wireType == 2)
                    {
                        return TryReadLengthDelimited(stream, out value);
                    }
                    if (!TrySkipField(stream, wireType))
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Top-level search for the first wire-type-0 field with the given number. Values come from
        /// TryReadVarint, so they are 32-bit, and a varint longer than five bytes fails the read.
        /// </summary>
        private static bool TryReadVarintField(byte[] blob, int targetField, out int value)
        {
            value = 0;
            if (blob == null || blob.Length == 0)
            {
                return false;
            }

            using (MemoryStream stream = new MemoryStream(blob))
            {
                while (stream.Position < stream.Length)
                {
                    int key;
                    if (!TryReadVarint(stream, out key))
                    {
                        return false;
                    }
                    int field = key >> 3;
                    int wireType = key & 7;
                    if (field == targetField && wireType == 0)
                    {
                        return TryReadVarint(stream, out value);
                    }
                    if (!TrySkipField(stream, wireType))
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Like TryReadVarintField, but returns defaultValue when the field is missing or the blob
        /// is malformed. Callers pass -1, which differs from every value they compare against.
        /// </summary>
        private static int ReadVarintField(byte[] blob, int targetField, int defaultValue)
        {
            if (blob == null || blob.Length == 0)
            {
                return defaultValue;
            }

            using (MemoryStream stream = new MemoryStream(blob))
            {
                while (stream.Position < stream.Length)
                {
                    int key;
                    if (!TryReadVarint(stream, out key))
                    {
                        return defaultValue;
                    }
                    int field = key >> 3;
                    int wireType = key & 7;
                    if (field == targetField && wireType == 0)
                    {
                        int value;
                        return TryReadVarint(stream, out value) ? value : defaultValue;
                    }
                    if (!TrySkipField(stream, wireType))
                    {
                        return defaultValue;
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Converts the UUID text to 16 bytes and looks for any position where those bytes are
        /// immediately followed by suffix. The loop bound keeps pattern and suffix inside the
        /// array. Returns false for a UUID that is not exactly 32 hex digits once dashes are
        /// removed, for a null array and for a null suffix.
        /// </summary>
        private static bool HasUuidFollowedBy(byte[] bytes, string uuid, byte[] suffix)
        {
            byte[] pattern = UuidTextToBytes(uuid);
            if (bytes == null || pattern == null || suffix == null)
            {
                return false;
            }
            for (int i = 0; i <= bytes.Length - pattern.Length - suffix.Length; i++)
            {
                if (!BytesMatch(bytes, i, pattern))
                {
                    continue;
                }
                if (BytesMatch(bytes, i + pattern.Length, suffix))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Bounds-checked comparison: an offset that would run past the end returns false instead
        /// of throwing.
        /// </summary>
        private static bool BytesMatch(byte[] source, int offset, byte[] pattern)
        {
            if (source == null || pattern == null || offset < 0 || offset + pattern.Length > source.Length)
            {
                return false;
            }
            for (int i = 0; i < pattern.Length; i++)
            {
                if (source[offset + i] != pattern[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Decodes the hex digits in text order, two per byte, so "0a0b..." gives the bytes 0x0a,
        /// 0x0b. This is the textual byte order, not the mixed-endian layout that
        /// System.Guid.ToByteArray produces.
        /// </summary>
        private static byte[] UuidTextToBytes(string uuid)
        {
            if (String.IsNullOrEmpty(uuid))
            {
                return null;
            }
            // Every dash is removed wherever it sits, so only the hex count is checked, not the
            // 8-4-4-4-12 layout.
            string hex = uuid.Replace("-", String.Empty);
            if (hex.Length != 32)
            {
                return null;
            }
            byte[] bytes = new byte[16];
            for (int i = 0; i < bytes.Length; i++)
            {
                int hi = HexValue(hex[i * 2]);
                int lo = HexValue(hex[i * 2 + 1]);
                if (hi < 0 || lo < 0)
                {
                    return null;
                }
                bytes[i] = (byte)((hi << 4) | lo);
            }
            return bytes;
        }

        /// <summary>
        /// -1 marks a non-hex character and makes UuidTextToBytes reject the whole id.
        /// </summary>
        private static int HexValue(char ch)
        {
            if (ch >= '0' && ch <= '9') return ch - '0';
            if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
            if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
            return -1;
        }

        /// <summary>
        /// Splits the blob into maximal runs of bytes 32 to 126, keeps runs of at least two
        /// characters and decodes them as ASCII. Example: bytes 0x0A, 'h', 'i', 0x00, 'x' give only
        /// "hi". Non-ASCII UTF-8 text is broken into pieces, and a key or length byte that falls in
        /// the printable range joins the neighbouring text.
        /// </summary>
        private static List<string> ScanPrintableStrings(byte[] blob)
        {
            List<string> values = new List<string>();
            if (blob == null || blob.Length == 0)
            {
                return values;
            }
            int i = 0;
            while (i < blob.Length)
            {
                byte b = blob[i];
                // Control bytes, DEL and every byte of 128 or more end a run.
                if (b < 32 || b >= 127)
                {
                    i++;
                    continue;
                }
                int start = i;
                while (i < blob.Length && blob[i] >= 32 && blob[i] < 127)
                {
                    i++;
                }
                int len = i - start;
                if (len >= 2)
                {
                    values.Add(Encoding.ASCII.GetString(blob, start, len));
                }
            }
            return values;
        }

        /// <summary>
        /// Normalises each printable run into a media id and merges numbered variants of the same
        /// id. A raw run ending in '_' plus one digit registers its base and removes earlier ids
        /// that are that base plus one digit. A later id that is such a base plus one trailing
        /// digit collapses to the base. Example: "Ab3dEfGhI12" then "Ab3dEfGhI1_5" leave only
        /// "Ab3dEfGhI1", and the reverse order gives the same result.
        /// </summary>
        private static List<string> ScanMediaIdBases(List<string> strings)
        {
            List<string> ids = new List<string>();
            List<string> explicitVariantBases = new List<string>();
            for (int i = 0; i < strings.Count; i++)
            {
                string raw = strings[i];
                string value = NormalizeMediaId(raw);
                if (String.IsNullOrEmpty(value))
                {
                    continue;
                }
                // The explicit test uses the raw text, because NormalizeMediaId has already
                // removed the '_' and digit from value.
                if (IsExplicitNumberedMediaVariant(raw))
                {
                    if (!ContainsString(explicitVariantBases, value))
                    {
                        explicitVariantBases.Add(value);
                    }
                    RemoveNumberedSiblingMediaIds(ids, value);
                }
                else
                {
                    // Collapsing only checks bases registered by earlier runs. A base registered
                    // later removes the sibling through RemoveNumberedSiblingMediaIds instead.
                    string collapsed = CollapseNumberedMediaVariant(value, explicitVariantBases);
                    if (!String.IsNullOrEmpty(collapsed))
                    {
                        value = collapsed;
                    }
                }
                if (!ContainsString(ids, value))
                {
                    ids.Add(value);
                }
            }
            return ids;
        }

        /// <summary>
        /// First tries UTF-8 strings from the protobuf structure, taken exactly, down to depth 12
        /// and up to 160 bytes. Only if none matches does it try the printable ASCII runs, with one
        /// stray leading digit removed. The first acceptable name wins; returns null when nothing
        /// matches.
        /// </summary>
        private static string ScanBuiltInStickerFileName(byte[] blob, List<string> strings)
        {
            if (blob != null && blob.Length > 0)
            {
                List<string> values = new List<string>();
                CollectUtf8LengthDelimitedValues(blob, 0, values, 12, 160);
                for (int i = 0; i < values.Count; i++)
                {
                    string fileName = ExtractBuiltInStickerFileName(values[i], false);
                    if (!String.IsNullOrEmpty(fileName))
                    {
                        return fileName;
                    }
                }
            }

            if (strings != null)
            {
                for (int i = 0; i < strings.Count; i++)
                {
                    string fileName = ExtractBuiltInStickerFileName(strings[i], true);
                    if (!String.IsNullOrEmpty(fileName))
                    {
                        return fileName;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Rejects anything containing "://". For each extension in the fixed order, it cuts the
        /// text just after the first occurrence of that extension, keeps what follows the last
        /// slash, and returns the candidate if IsLikelyBuiltInStickerFileName accepts it. Example:
        /// "x/happy_cat.png?v" yields "happy_cat.png".
        /// </summary>
        private static string ExtractBuiltInStickerFileName(string value, bool allowPrintablePrefixTrim)
        {
            if (String.IsNullOrEmpty(value) || value.IndexOf("://", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return null;
            }

            string[] extensions = new string[] { ".png", ".webp", ".gif", ".jpg", ".jpeg" };
            for (int e = 0; e < extensions.Length; e++)
            {
                int index = value.IndexOf(extensions[e], StringComparison.OrdinalIgnoreCase);
                if (index < 0)
                {
                    continue;
                }
                // Cuts at the first occurrence of this extension, so any text after it, such as a
                // query string, is dropped.
                string candidate = value.Substring(0, index + extensions[e].Length).Trim();
                int slash = Math.Max(candidate.LastIndexOf('/'), candidate.LastIndexOf('\\'));
                if (slash >= 0 && slash + 1 < candidate.Length)
                {
                    candidate = candidate.Substring(slash + 1);
                }

                if (allowPrintablePrefixTrim)
                {
                    candidate = TrimPrintableStickerPrefix(candidate);
                }

                if (IsLikelyBuiltInStickerFileName(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes at most one character: a leading digit directly followed by a letter. After one
        /// step the current character is that letter, so the loop ends. Example: "7smile_a.png"
        /// becomes "smile_a.png", while "12smile.png" is unchanged.
        /// </summary>
        private static string TrimPrintableStickerPrefix(string value)
        {
            if (String.IsNullOrEmpty(value) || value.Length < 2)
            {
                return value;
            }

            int digitPrefixLength = 0;
            while (digitPrefixLength < value.Length - 1 &&
                char.IsDigit(value[digitPrefixLength]) &&
                char.IsLetter(value[digitPrefixLength + 1]))
            {
                digitPrefixLength++;
            }

            return digitPrefixLength > 0 ? value.Substring(digitPrefixLength) : value;
        }

        /// <summary>
        /// Accepts names of 8 to 160 characters that have an image extension, use only letters,
        /// digits, '_', '-', '~' and '.', and contain at least one '_' or '~'. Example:
        /// "smile_01.png" passes, but "smile01.png" fails for lack of a separator.
        /// </summary>
        private static bool IsLikelyBuiltInStickerFileName(string value)
        {
            if (String.IsNullOrEmpty(value) || value.Length < 8 || value.Length > 160)
            {
                return false;
            }
            if (!value.EndsWith(".png", StringComparison.OrdinalIgnoreCase) &&
                !value.EndsWith(".webp", StringComparison.OrdinalIgnoreCase) &&
                !value.EndsWith(".gif", StringComparison.OrdinalIgnoreCase) &&
                !value.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) &&
                !value.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            bool hasSeparator = false;
            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                bool ok = (ch >= 'a' && ch <= 'z') ||
                          (ch >= 'A' && ch <= 'Z') ||
                          (ch >= '0' && ch <= '9') ||
                          ch == '_' || ch == '-' || ch == '~' || ch == '.';
                if (!ok)
                {
                    return false;
                }
                if (ch == '_' || ch == '~')
                {
                    hasSeparator = true;
                }
            }
            return hasSeparator;
        }

        /// <summary>
        /// Turns the references from CollectStructuredMediaReferences into an id list in discovery
        /// order. It records each id's media kind in mediaKinds and keeps the first kind when an id
        /// repeats.
        /// </summary>
        private static List<string> ScanStructuredMediaIdBases(byte[] blob, Dictionary<string, int> mediaKinds)
        {
            List<SnapchatMediaReference> references = new List<SnapchatMediaReference>();
            CollectStructuredMediaReferences(blob, 0, references);
            List<string> ids = new List<string>();
            for (int i = 0; i < references.Count; i++)
            {
                SnapchatMediaReference reference = references[i];
                if (reference == null || String.IsNullOrEmpty(reference.MediaIdBase))
                {
                    continue;
                }
                if (!ContainsString(ids, reference.MediaIdBase))
                {
                    ids.Add(reference.MediaIdBase);
                }
                if (mediaKinds != null && !mediaKinds.ContainsKey(reference.MediaIdBase))
                {
                    mediaKinds.Add(reference.MediaIdBase, reference.MediaKind);
                }
            }
            return ids;
        }

        /// <summary>
        /// One id paired with the field-8 varint found in the same message level.
        /// </summary>
        private sealed class SnapchatMediaReference
        {
            public string MediaIdBase;
            public int MediaKind;
        }

        /// <summary>
        /// One preview id and one primary id, taken from fields 3 and 4 of the same message level;
        /// read by FilterStickerPreviewMediaIds.
        /// </summary>
        private sealed class SnapchatStickerMediaGroup
        {
            public string PreviewMediaIdBase;
            public string PrimaryMediaIdBase;
        }

        /// <summary>
        /// Drops an id only when three things hold: it is a preview in some group, it is not a
        /// primary in any group, and a primary paired with it is also in the list. Example: ids [P,
        /// Q] with a group pairing preview P to primary Q give [Q]. With no groups, or when
        /// everything would be dropped, the input list is returned.
        /// </summary>
        private static List<string> FilterStickerPreviewMediaIds(byte[] blob, List<string> mediaIds)
        {
            if (blob == null || blob.Length == 0 || mediaIds == null || mediaIds.Count < 2)
            {
                return mediaIds;
            }

            List<SnapchatStickerMediaGroup> groups = new List<SnapchatStickerMediaGroup>();
            CollectStickerMediaGroups(blob, 0, groups);
            if (groups.Count == 0)
            {
                return mediaIds;
            }

            List<string> filtered = new List<string>();
            for (int i = 0; i < mediaIds.Count; i++)
            {
                string mediaId = mediaIds[i];
                if (IsStickerPreviewMediaId(groups, mediaId) &&
                    !IsStickerPrimaryMediaId(groups, mediaId) &&
                    HasStickerPrimaryMediaId(groups, mediaId, mediaIds))
                {
                    continue;
                }
                if (!ContainsString(filtered, mediaId))
                {
                    filtered.Add(mediaId);
                }
            }

            return filtered.Count > 0 ? filtered : mediaIds;
        }

        /// <summary>
        /// At each message level, ids anywhere under field 3 are gathered as previews and ids under
        /// field 4 as primaries, and every length-delimited child is also visited for deeper
        /// groups, down to depth 8. A group is added for the level only when it has exactly one
        /// distinct preview and one distinct primary that differ. A malformed field ends that level
        /// and loses its own group, but groups already added from its children stay.
        /// </summary>
        private static void CollectStickerMediaGroups(byte[] blob, int depth, List<SnapchatStickerMediaGroup> groups)
        {
            if (blob == null || blob.Length == 0 || groups == null || depth > 8)
            {
                return;
            }

            List<string> previewIds = new List<string>();
            List<string> primaryIds = new List<string>();
            using (MemoryStream stream = new MemoryStream(blob))
            {
                while (stream.Position < stream.Length)
                {
                    int key;
                    if (!TryReadVarint(stream, out key))
                    {
                        return;
                    }
                    int field = key >> 3;
                    int wireType = key & 7;
                    if (wireType == 2)
                    {
                        byte[] value;
                        if (!TryReadLengthDelimited(stream, out value))
                        {
                            return;
                        }
                        // Only fields 3 and 4 feed this level's previews and primaries, but the
                        // recursion below still visits every child.
                        if (field == 3)
                        {
                            CollectStickerMediaIdsFromProto(value, depth + 1, previewIds);
                        }
                        else if (field == 4)
                        {
                            CollectStickerMediaIdsFromProto(value, depth + 1, primaryIds);
                        }
                        CollectStickerMediaGroups(value, depth + 1, groups);
                    }
                    else if (!TrySkipStickerField(stream, wireType))
                    {
                        return;
                    }
                }
            }

            if (previewIds.Count == 1 && primaryIds.Count == 1 &&
                !String.Equals(previewIds[0], primaryIds[0], StringComparison.Ordinal))
            {
                AddStickerMediaGroup(groups, previewIds[0], primaryIds[0]);
            }
        }

        /// <summary>
        /// Ignores empty ids and exact duplicate pairs.
        /// </summary>
        private static void AddStickerMediaGroup(List<SnapchatStickerMediaGroup> groups, string previewMediaIdBase, string primaryMediaIdBase)
        {
            if (groups == null || String.IsNullOrEmpty(previewMediaIdBase) || String.IsNullOrEmpty(primaryMediaIdBase))
            {
                return;
            }

            for (int i = 0; i < groups.Count; i++)
            {
                SnapchatStickerMediaGroup group = groups[i];
                if (group != null &&
                    String.Equals(group.PreviewMediaIdBase, previewMediaIdBase, StringComparison.Ordinal) &&
                    String.Equals(group.PrimaryMediaIdBase, primaryMediaIdBase, StringComparison.Ordinal))
                {
                    return;
                }
            }

            groups.Add(new SnapchatStickerMediaGroup
            {
                PreviewMediaIdBase = previewMediaIdBase,
                PrimaryMediaIdBase = primaryMediaIdBase
            });
        }

        /// <summary>
        /// Each length-delimited value is tried both as a media id string, up to 64 bytes through
        /// NormalizeMediaId, and as a nested message, down to depth 12. The same bytes can
        /// therefore yield an id and also nested ids.
        /// </summary>
        private static void CollectStickerMediaIdsFromProto(byte[] blob, int depth, List<string> mediaIds)
        {
            if (blob == null || blob.Length == 0 || mediaIds == null || depth > 12)
            {
                return;
            }

            string text;
            // The whole blob is offered as text first. A string field reached by the recursion
            // below arrives here as its own blob.
            if (TryDecodeUtf8(blob, 64, out text))
            {
                string mediaIdBase = NormalizeMediaId(text);
                if (!String.IsNullOrEmpty(mediaIdBase) && !ContainsString(mediaIds, mediaIdBase))
                {
                    mediaIds.Add(mediaIdBase);
                }
            }

            using (MemoryStream stream = new MemoryStream(blob))
            {
                while (stream.Position < stream.Length)
                {
                    int key;
                    if (!TryReadVarint(stream, out key))
                    {
                        return;
                    }
                    int wireType = key & 7;
                    if (wireType == 2)
                    {
                        byte[] value;
                        if (!TryReadLengthDelimited(stream, out value))
                        {
                            return;
                        }
                        CollectStickerMediaIdsFromProto(value, depth + 1, mediaIds);
                    }
                    else if (!TrySkipStickerField(stream, wireType))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Ordinal match against any group's preview id.
        /// </summary>
        private static bool IsStickerPreviewMediaId(List<SnapchatStickerMediaGroup> groups, string mediaIdBase)
        {
            if (groups == null || String.IsNullOrEmpty(mediaIdBase))
            {
                return false;
            }
            for (int i = 0; i < groups.Count; i++)
            {
                SnapchatStickerMediaGroup group = groups[i];
                if (group != null && String.Equals(group.PreviewMediaIdBase, mediaIdBase, StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ordinal match against any group's primary id.
        /// </summary>
        private static bool IsStickerPrimaryMediaId(List<SnapchatStickerMediaGroup> groups, string mediaIdBase)
        {
            if (groups == null || String.IsNullOrEmpty(mediaIdBase))
            {
                return false;
            }
            for (int i = 0; i < groups.Count; i++)
            {
                SnapchatStickerMediaGroup group = groups[i];
                if (group != null && String.Equals(group.PrimaryMediaIdBase, mediaIdBase, StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when some group pairs this preview with a primary that is present in mediaIds,
        /// using ordinal comparison.
        /// </summary>
        private static bool HasStickerPrimaryMediaId(List<SnapchatStickerMediaGroup> groups, string previewMediaIdBase, List<string> mediaIds)
        {
            if (groups == null || String.IsNullOrEmpty(previewMediaIdBase) || mediaIds == null)
            {
                return false;
            }
            for (int i = 0; i < groups.Count; i++)
            {
                SnapchatStickerMediaGroup group = groups[i];
                if (group != null &&
                    String.Equals(group.PreviewMediaIdBase, previewMediaIdBase, StringComparison.Ordinal) &&
                    ContainsString(mediaIds, group.PrimaryMediaIdBase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches TrySkipField except for wire type 0, which uses the ten-byte varint skipper.
        /// Group wire types 3 and 4 and anything above 5 fail.
        /// </summary>
        private static bool TrySkipStickerField(Stream stream, int wireType)
        {
            switch (wireType)
            {
            case 0:
                return TrySkipVarint64(stream);
            case 1:
                return TrySeekForward(stream, 8);
            case 2:
                int len;
                return TryReadVarint(stream, out len) && len >= 0 && TrySeekForward(stream, len);
            case 5:
                return TrySeekForward(stream, 4);
            default:
                return false;
            }
        }

        /// <summary>
        /// Consumes bytes until one has a clear high bit, allowing up to the ten bytes a 64-bit
        /// varint needs. End of stream or a longer run fails.
        /// </summary>
        private static bool TrySkipVarint64(Stream stream)
        {
            if (stream == null)
            {
                return false;
            }
            int count = 0;
            while (count < 10)
            {
                int value = stream.ReadByte();
                if (value < 0)
                {
                    return false;
                }
                count++;
                if ((value & 0x80) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// At each message level it keeps the last field-8 varint as the media kind and gathers ids
        /// from the whole subtree of every length-delimited child. It also recurses into each child
        /// for deeper references. The level adds a reference only when a kind was seen and exactly
        /// one distinct id was found, so children's references are added before their parent's.
        /// Depth is capped at 8, and a malformed field abandons the level without adding it.
        /// </summary>
        private static void CollectStructuredMediaReferences(byte[] blob, int depth, List<SnapchatMediaReference> references)
        {
            if (blob == null || blob.Length == 0 || references == null || depth > 8)
            {
                return;
            }

            List<string> ids = new List<string>();
            int mediaKind = 0;
            bool hasMediaKind = false;
            using (MemoryStream stream = new MemoryStream(blob))
            {
                while (stream.Position < stream.Length)
                {
                    int key;
                    if (!TryReadVarint(stream, out key))
                    {
                        return;
                    }
                    int field = key >> 3;
                    int wireType = key & 7;
                    if (wireType == 0)
                    {
                        int value;
                        if (!TryReadVarint(stream, out value))
                        {
                            return;
                        }
                        // When field 8 appears more than once at a level, the last value wins.
                        if (field == 8)
                        {
                            mediaKind = value;
                            hasMediaKind = true;
                        }
                    }
                    else if (wireType == 2)
                    {
                        byte[] value;
                        if (!TryReadLengthDelimited(stream, out value))
                        {
                            return;
                        }
                        // Each child is searched twice: once for ids that belong to this level,
                        // and once for its own references. One id can therefore support references
                        // at several levels, and AddMediaReference keeps the first.
                        CollectMediaIdsFromProto(value, depth + 1, ids);
                        CollectStructuredMediaReferences(value, depth + 1, references);
                    }
                    else if (!TrySkipField(stream, wireType))
                    {
                        return;
                    }
                }
            }

            // With two or more distinct ids, no reference is added for this level. Those ids can
            // still arrive through the string scan in ParseMediaInfos, and then get kind 0 unless
            // another level recorded one.
            if (!hasMediaKind || ids.Count != 1)
            {
                return;
            }

            AddMediaReference(references, ids[0], mediaKind);
        }

        /// <summary>
        /// Same dual decoding as CollectStickerMediaIdsFromProto, but capped at depth 8 and
        /// skipping fields with TrySkipField.
        /// </summary>
        private static void CollectMediaIdsFromProto(byte[] blob, int depth, List<string> mediaIds)
        {
            if (blob == null || blob.Length == 0 || mediaIds == null || depth > 8)
            {
                return;
            }

            string text;
            if (TryDecodeUtf8(blob, 64, out text))
            {
                string mediaIdBase = NormalizeMediaId(text);
                if (!String.IsNullOrEmpty(mediaIdBase) && !ContainsString(mediaIds, mediaIdBase))
                {
                    mediaIds.Add(mediaIdBase);
                }
            }

            using (MemoryStream stream = new MemoryStream(blob))
            {
                while (stream.Position < stream.Length)
                {
                    int key;
                    if (!TryReadVarint(stream, out key))
                    {
                        return;
                    }
                    int wireType = key & 7;
                    if (wireType == 2)
                    {
                        byte[] value;
                        if (!TryReadLengthDelimited(stream, out value))
                        {
                            return;
                        }
                        CollectMediaIdsFromProto(value, depth + 1, mediaIds);
                    }
                    else if (!TrySkipField(stream, wireType))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Deduplicates ignoring case, and the first reference for an id keeps its kind.
        /// </summary>
        private static void AddMediaReference(List<SnapchatMediaReference> references, string mediaIdBase, int mediaKind)
        {
            if (references == null || String.IsNullOrEmpty(mediaIdBase))
            {
                return;
            }

            for (int i = 0; i < references.Count; i++)
            {
                SnapchatMediaReference reference = references[i];
                if (reference != null && String.Equals(reference.MediaIdBase, mediaIdBase, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }

            references.Add(new SnapchatMediaReference
            {
                MediaIdBase = mediaIdBase,
                MediaKind = mediaKind
            });
        }

        /// <summary>
        /// Returns 0 when the id has no recorded kind, which IsVideoMediaKind treats as non-video.
        /// </summary>
        private static int GetMediaKind(Dictionary<string, int> mediaKinds, string mediaIdBase)
        {
            int mediaKind;
            if (mediaKinds != null && !String.IsNullOrEmpty(mediaIdBase) && mediaKinds.TryGetValue(mediaIdBase, out mediaKind))
            {
                return mediaKind;
            }
            return 0;
        }

        private static bool IsVideoMediaKind(int mediaKind)
        {
            return mediaKind == MediaKindVideo;
        }

        /// <summary>
        /// Returns the first printable run that NormalizeBitmojiExternalKey turns into a key, or
        /// null.
        /// </summary>
        private static string ScanBitmojiExternalKey(List<string> strings)
        {
            for (int i = 0; i < strings.Count; i++)
            {
                string key = NormalizeBitmojiExternalKey(strings[i]);
                if (!String.IsNullOrEmpty(key))
                {
                    return key;
                }
            }
            return null;
        }

        /// <summary>
        /// Applies only to external media whose printable runs contain the same CDN path token that
        /// IsAudioAttachment looks for. Among UTF-8 values up to depth 8 and 64 bytes, it takes the
        /// first template-shaped value and the first avatar-shaped value, in pre-order. It joins
        /// them in the same key format NormalizeBitmojiExternalKey produces, and returns null if
        /// either is missing.
        /// </summary>
        private static string ScanCustomojiExternalKey(byte[] blob, int contentType, List<string> strings)
        {
            if (blob == null || blob.Length == 0 || contentType != ContentTypeExternalMedia)
            {
                return null;
            }

            if (!HasToken(strings, "cf-st.sc-cdn.net/aa/"))
            {
                return null;
            }

            List<string> values = new List<string>();
            CollectUtf8LengthDelimitedValues(blob, 0, values, 8, 64);
            string template = null;
            string avatar = null;
            for (int i = 0; i < values.Count; i++)
            {
                string value = values[i];
                if (String.IsNullOrEmpty(template) && IsBitmojiTemplateId(value))
                {
                    template = value;
                }
                if (String.IsNullOrEmpty(avatar) && IsBitmojiAvatarId(value))
                {
                    avatar = value;
                }
            }
            if (String.IsNullOrEmpty(template) || String.IsNullOrEmpty(avatar))
            {
                return null;
            }
            return template + "~" + avatar + "~scale1~webp~v2";
        }

        /// <summary>
        /// Corrects the MIME and media type from the first bytes of the stored file. Headers
        /// shorter than 4 bytes, or headers matching no signature, leave both unchanged. The checks
        /// run in order, and the first match decides.
        /// </summary>
        internal static void RefineMimeFromFile(ref string mimeType, ref MediaType mediaType, byte[] header)
        {
            if (header == null || header.Length < 4)
            {
                return;
            }

            if (header[0] == 0xFF && header[1] == 0xD8)
            {
                mimeType = "image/jpeg";
                // Image signatures set a picture type but leave a sticker type as it is, so
                // stickers stay stickers whatever their image format.
                if ((int)mediaType != (int)MediaType.MediaType_Sticker)
                {
                    mediaType = MediaType.MediaType_Picture;
                }
                return;
            }
            if (header[0] == 0x89 && header[1] == 0x50 && header[2] == 0x4E && header[3] == 0x47)
            {
                mimeType = "image/png";
                if ((int)mediaType != (int)MediaType.MediaType_Sticker)
                {
                    mediaType = MediaType.MediaType_Picture;
                }
                return;
            }
            if (header[0] == 0x47 && header[1] == 0x49 && header[2] == 0x46)
            {
                mimeType = "image/gif";
                if ((int)mediaType != (int)MediaType.MediaType_Sticker)
                {
                    mediaType = MediaType.MediaType_Picture;
                }
                return;
            }
            // RIFF containers are told apart by the form type in bytes 8 to 11. Headers shorter
            // than 12 bytes therefore skip the WebP and WAVE checks.
            if (header.Length >= 12 &&
                header[0] == 0x52 && header[1] == 0x49 && header[2] == 0x46 && header[3] == 0x46 &&
                header[8] == 0x57 && header[9] == 0x45 && header[10] == 0x42 && header[11] == 0x50)
            {
                mimeType = "image/webp";
                if ((int)mediaType != (int)MediaType.MediaType_Sticker)
                {
                    mediaType = MediaType.MediaType_Picture;
                }
                return;
            }

            if (header.Length >= 12 &&
                header[0] == 0x52 && header[1] == 0x49 && header[2] == 0x46 && header[3] == 0x46 &&
                header[8] == 0x57 && header[9] == 0x41 && header[10] == 0x56 && header[11] == 0x45)
            {
                mimeType = "audio/x-wav";
                // Audio and video signatures always override the media type, even for stickers.
                mediaType = MediaType.MediaType_Audio;
                return;
            }
            if (header[0] == 0x49 && header[1] == 0x44 && header[2] == 0x33)
            {
                mimeType = "audio/mpeg";
                mediaType = MediaType.MediaType_Audio;
                return;
            }
            if (header[0] == 0x4F && header[1] == 0x67 && header[2] == 0x67 && header[3] == 0x53)
            {
                mimeType = "audio/ogg";
                mediaType = MediaType.MediaType_Audio;
                return;
            }
            if (header[0] == 0x66 && header[1] == 0x4C && header[2] == 0x61 && header[3] == 0x43)
            {
                mimeType = "audio/x-flac";
                mediaType = MediaType.MediaType_Audio;
                return;
            }
            // Other headers that start with 0xFF and have the three high bits of the second byte
            // set are taken as MPEG audio frames. Zero layer bits (mask 0x06) select AAC, as in
            // ADTS headers; otherwise the result is MP3.
            if (header.Length >= 2 &&
                header[0] == 0xFF &&
                (header[1] & 0xE0) == 0xE0)
            {
                mimeType = ((header[1] & 0x06) == 0) ? "audio/aac" : "audio/mpeg";
                mediaType = MediaType.MediaType_Audio;
                return;
            }

            // Bytes 4 to 7 equal to "ftyp" mark an ISO base media file. The whole header is
            // searched for the handler codes: "soun" without "vide" gives audio/mp4, and anything
            // else, including neither code, gives video/mp4. The result therefore depends on how
            // many bytes the caller passed.
            if (header.Length >= 8 && header[4] == 0x66 && header[5] == 0x74 && header[6] == 0x79 && header[7] == 0x70)
            {
                bool hasVideoTrack = ContainsAscii(header, "vide");
                if (ContainsAscii(header, "soun") && !hasVideoTrack)
                {
                    mimeType = "audio/mp4";
                    mediaType = MediaType.MediaType_Audio;
                    return;
                }
                mimeType = "video/mp4";
                mediaType = MediaType.MediaType_Video;
            }
        }

        /// <summary>
        /// Plain byte search for the ASCII token anywhere in bytes. Returns false for an empty
        /// token or one longer than the array.
        /// </summary>
        private static bool ContainsAscii(byte[] bytes, string token)
        {
            if (bytes == null || String.IsNullOrEmpty(token) || bytes.Length < token.Length)
            {
                return false;
            }
            byte[] tokenBytes = Encoding.ASCII.GetBytes(token);
            for (int i = 0; i <= bytes.Length - tokenBytes.Length; i++)
            {
                bool match = true;
                for (int j = 0; j < tokenBytes.Length; j++)
                {
                    if (bytes[i + j] != tokenBytes[j])
                    {
                        match = false;
                        break;
                    }
                }
                if (match)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Parses a colon-separated string. The first part is the template id, the second must be
        /// non-empty, and the last is the avatar id; each is cut to its first run of letters,
        /// digits, '_' and '-'. Example: "ani-1234:2:abcd_ef-s1" gives
        /// "ani-1234~abcd_ef-s1~scale1~webp~v2". The scale value itself is not copied into the key.
        /// </summary>
        private static string NormalizeBitmojiExternalKey(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return null;
            }

            value = value.Trim();
            string[] parts = value.Split(':');
            if (parts.Length < 3)
            {
                return null;
            }

            string template = TrimBitmojiKeyPart(parts[0]);
            string scale = TrimBitmojiKeyPart(parts[1]);
            string avatar = TrimBitmojiKeyPart(parts[parts.Length - 1]);

            if (parts.Length >= 4)
            {
                string possibleAvatar = TrimBitmojiKeyPart(parts[parts.Length - 2]);
                if (IsBitmojiAvatarId(possibleAvatar))
                {
                    avatar = possibleAvatar + ":" + avatar;
                }
            }

            if (!IsBitmojiTemplateId(template) || String.IsNullOrEmpty(scale) || !IsBitmojiAvatarId(avatar))
            {
                return null;
            }
            return template + "~" + avatar + "~scale1~webp~v2";
        }

        /// <summary>
        /// Skips leading non-key characters and returns the first run of key characters, so
        /// "\"12345\"x" gives 12345 and any text after the run is dropped. Returns null when there
        /// is no run.
        /// </summary>
        private static string TrimBitmojiKeyPart(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return null;
            }
            int start = 0;
            while (start < value.Length && !IsBitmojiKeyChar(value[start]))
            {
                start++;
            }
            int end = start;
            while (end < value.Length && IsBitmojiKeyChar(value[end]))
            {
                end++;
            }
            return end > start ? value.Substring(start, end - start) : null;
        }

        private static bool IsBitmojiKeyChar(char ch)
        {
            return (ch >= 'a' && ch <= 'z') ||
                   (ch >= 'A' && ch <= 'Z') ||
                   (ch >= '0' && ch <= '9') ||
                   ch == '_' ||
                   ch == '-';
        }

        /// <summary>
        /// Accepts four or more digits, optionally after an "ani-" prefix matched ignoring case.
        /// </summary>
        private static bool IsBitmojiTemplateId(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return false;
            }
            if (value.StartsWith("ani-", StringComparison.OrdinalIgnoreCase))
            {
                return IsAllDigits(value.Substring(4), 4);
            }
            return IsAllDigits(value, 4);
        }

        /// <summary>
        /// Accepts at least 8 characters containing an underscore and a "-s" (matched ignoring
        /// case), neither at position 0.
        /// </summary>
        private static bool IsBitmojiAvatarId(string value)
        {
            if (String.IsNullOrEmpty(value) || value.Length < 8)
            {
                return false;
            }
            return value.IndexOf('_') > 0 && value.IndexOf("-s", StringComparison.OrdinalIgnoreCase) > 0;
        }

        /// <summary>
        /// Char.IsDigit accepts any Unicode decimal digit, not only 0 to 9.
        /// </summary>
        private static bool IsAllDigits(string value, int minLength)
        {
            if (String.IsNullOrEmpty(value) || value.Length < minLength)
            {
                return false;
            }
            for (int i = 0; i < value.Length; i++)
            {
                if (!Char.IsDigit(value[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Accepts a trimmed value of 9 to 40 characters made only of letters, digits, '_' and '-'.
        /// It must not be a dashed GUID and must contain none of '=', '+', '/', ',', ':' or '.'. It
        /// then removes one numbered-variant suffix, and the rest must pass LooksLikeOpaqueMediaId.
        /// Example: "abcDEF123_4" becomes "abcDEF123", while "abcDEF1234" stays as is because its
        /// last two characters are digits.
        /// </summary>
        private static string NormalizeMediaId(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return null;
            }

            value = value.Trim();
            if (value.Length < 9 || value.Length > 40)
            {
                return null;
            }

            if (value.IndexOf('=') >= 0 || value.IndexOf('+') >= 0 || value.IndexOf('/') >= 0 ||
                value.IndexOf(',') >= 0 || value.IndexOf(':') >= 0 || value.IndexOf('.') >= 0)
            {
                return null;
            }

            // A GUID passes the character check below, so it is rejected here;
            // ParseLocalMediaReferenceIds collects GUIDs separately.
            if (IsGuidString(value))
            {
                return null;
            }

            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                bool ok = (ch >= 'a' && ch <= 'z') ||
                          (ch >= 'A' && ch <= 'Z') ||
                          (ch >= '0' && ch <= '9') ||
                          ch == '_' ||
                          ch == '-';
                if (!ok)
                {
                    return null;
                }
            }

            string normalized = value;
            // A single trailing digit after a non-digit is also stripped when the value has 10 or
            // more characters, for example "Ab3dEfGhIjk7" becomes "Ab3dEfGhIjk".
            if (normalized.Length >= 3 && normalized[normalized.Length - 2] == '_' &&
                Char.IsDigit(normalized[normalized.Length - 1]))
            {
                normalized = normalized.Substring(0, normalized.Length - 2);
            }
            else if (normalized.Length >= 10 && Char.IsDigit(normalized[normalized.Length - 1]) &&
                !Char.IsDigit(normalized[normalized.Length - 2]))
            {
                normalized = normalized.Substring(0, normalized.Length - 1);
            }
            if (!LooksLikeOpaqueMediaId(normalized))
            {
                return null;
            }
            return normalized;
        }

        /// <summary>
        /// True when the trimmed raw text ends with '_' and one digit, for example "Ab3dEfGhI1_5".
        /// </summary>
        private static bool IsExplicitNumberedMediaVariant(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return false;
            }
            value = value.Trim();
            return value.Length >= 3 && value[value.Length - 2] == '_' && Char.IsDigit(value[value.Length - 1]);
        }

        /// <summary>
        /// Drops one trailing digit and returns the shorter id only if it was registered as an
        /// explicit variant base. Returns null otherwise, which leaves the id unchanged.
        /// </summary>
        private static string CollapseNumberedMediaVariant(string mediaId, List<string> explicitVariantBases)
        {
            if (String.IsNullOrEmpty(mediaId) || mediaId.Length < 2 || explicitVariantBases == null)
            {
                return null;
            }
            int numberIndex = mediaId.Length - 1;
            if (!Char.IsDigit(mediaId[numberIndex]))
            {
                return null;
            }
            string baseId = mediaId.Substring(0, numberIndex);
            return ContainsString(explicitVariantBases, baseId) ? baseId : null;
        }

        /// <summary>
        /// Walks backwards so removals do not shift entries not yet checked. Removes ids that are
        /// exactly the base plus one digit.
        /// </summary>
        private static void RemoveNumberedSiblingMediaIds(List<string> mediaIds, string baseId)
        {
            if (mediaIds == null || String.IsNullOrEmpty(baseId))
            {
                return;
            }
            for (int i = mediaIds.Count - 1; i >= 0; i--)
            {
                string mediaId = mediaIds[i];
                if (!String.IsNullOrEmpty(mediaId) &&
                    mediaId.Length == baseId.Length + 1 &&
                    mediaId.StartsWith(baseId, StringComparison.Ordinal) &&
                    Char.IsDigit(mediaId[mediaId.Length - 1]))
                {
                    mediaIds.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Requires 9 to 36 characters with both lower- and upper-case letters, plus a digit unless
        /// the value is at least 16 characters long. Example: "abcdefGHIj" fails because it has no
        /// digit at length 10.
        /// </summary>
        private static bool LooksLikeOpaqueMediaId(string value)
        {
            if (String.IsNullOrEmpty(value) || value.Length < 9 || value.Length > 36)
            {
                return false;
            }

            bool hasLower = false;
            bool hasUpper = false;
            bool hasDigit = false;
            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                if (ch >= 'a' && ch <= 'z')
                {
                    hasLower = true;
                }
                else if (ch >= 'A' && ch <= 'Z')
                {
                    hasUpper = true;
                }
                else if (ch >= '0' && ch <= '9')
                {
                    hasDigit = true;
                }
            }
            return hasLower && hasUpper && (hasDigit || value.Length >= 16);
        }

        /// <summary>
        /// Ordinal comparison; the list must not be null.
        /// </summary>
        private static bool ContainsString(List<string> list, string value)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (String.Equals(list[i], value, StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Case-insensitive substring test across all runs; null entries are skipped.
        /// </summary>
        private static bool HasToken(List<string> strings, string token)
        {
            for (int i = 0; i < strings.Count; i++)
            {
                if (strings[i] != null && strings[i].IndexOf(token, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any run contains the CDN path token, matched ignoring case; the same token
        /// gates ScanCustomojiExternalKey.
        /// </summary>
        private static bool IsAudioAttachment(List<string> strings)
        {
            for (int i = 0; i < strings.Count; i++)
            {
                string value = strings[i];
                if (!String.IsNullOrEmpty(value) &&
                    value.IndexOf("cf-st.sc-cdn.net/aa/", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first run that IsLikelyGameTitle accepts, trimmed, or null.
        /// </summary>
        private static string ScanGameTitle(List<string> strings)
        {
            for (int i = 0; i < strings.Count; i++)
            {
                string value = strings[i];
                if (IsLikelyGameTitle(value))
                {
                    return value.Trim();
                }
            }
            return null;
        }

        /// <summary>
        /// Accepts a trimmed value of 4 to 40 characters that contains a space and uses only
        /// letters, digits, spaces, apostrophes, '&amp;', '-' and ':'. Example: "Tiny Run 2"
        /// passes, but "TinyRun" fails for lack of a space.
        /// </summary>
        private static bool IsLikelyGameTitle(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return false;
            }
            value = value.Trim();
            if (value.Length < 4 || value.Length > 40)
            {
                return false;
            }
            if (value.IndexOf(' ') <= 0)
            {
                return false;
            }

            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                bool ok = (ch >= 'a' && ch <= 'z') ||
                          (ch >= 'A' && ch <= 'Z') ||
                          (ch >= '0' && ch <= '9') ||
                          ch == ' ' ||
                          ch == '\'' ||
                          ch == '&' ||
                          ch == '-' ||
                          ch == ':';
                if (!ok)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Defaults are nesting depth 4 and strings of at most 32 bytes.
        /// </summary>
        private static void CollectUtf8LengthDelimitedValues(byte[] blob, int depth, List<string> values)
        {
            CollectUtf8LengthDelimitedValues(blob, depth, values, 4, 32);
        }

        /// <summary>
        /// Visits every length-delimited field in pre-order. Its bytes are added as a string when
        /// they are 1 to maxBytes of valid UTF-8, and they are also parsed as a nested message down
        /// to maxDepth. Nested parsing stops quietly at the first malformed byte, so text that is
        /// not a message usually adds nothing more, but text that happens to parse can add extra
        /// values.
        /// </summary>
        private static void CollectUtf8LengthDelimitedValues(byte[] blob, int depth, List<string> values, int maxDepth, int maxBytes)
        {
            if (blob == null || blob.Length == 0 || values == null || depth > maxDepth)
            {
                return;
            }

            using (MemoryStream stream = new MemoryStream(blob))
            {
                while (stream.Position < stream.Length)
                {
                    int key;
                    if (!TryReadVarint(stream, out key))
                    {
                        return;
                    }
                    int wireType = key & 7;
                    if (wireType == 2)
                    {
                        byte[] value;
                        if (!TryReadLengthDelimited(stream, out value))
                        {
                            return;
                        }

                        string text;
                        if (TryDecodeUtf8(value, maxBytes, out text))
                        {
                            values.Add(text);
                        }

                        CollectUtf8LengthDelimitedValues(value, depth + 1, values, maxDepth, maxBytes);
                    }
                    else if (!TrySkipField(stream, wireType))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Reads a base-128 varint of at most five bytes into an int, least significant group
        /// first: each byte gives its low seven bits, and a clear high bit ends the value. Example:
        /// 0x96 0x01 gives 0x16 + (1 &lt;&lt; 7) = 150. A fifth byte is shifted by 28 and can set
        /// the sign bit, which is why the length readers check for negative values. A fifth byte
        /// with its high bit set, or end of stream, fails.
        /// </summary>
        private static bool TryReadVarint(Stream stream, out int value)
        {
            value = 0;
            if (stream == null)
            {
                return false;
            }
            int shift = 0;
            while (shift <= 28)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    return false;
                }
                value |= (b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                {
                    return true;
                }
                shift += 7;
            }
            return false;
        }

        /// <summary>
        /// Reads a varint length and then exactly that many bytes, checking first that they remain.
        /// A corrupt length therefore fails instead of allocating more than the stream holds.
        /// </summary>
        private static bool TryReadLengthDelimited(Stream stream, out byte[] value)
        {
            value = null;
            int len;
            if (!TryReadVarint(stream, out len) || len < 0 || !HasRemaining(stream, len))
            {
                return false;
            }
            value = new byte[len];
            int offset = 0;
            while (offset < len)
            {
                int read = stream.Read(value, offset, len - offset);
                if (read <= 0)
                {
                    return false;
                }
                offset += read;
            }
            return true;
        }

        /// <summary>
        /// Unlike TryDecodeUtf8, there is no length cap, and an empty string is accepted. Bytes
        /// that are not strictly valid UTF-8 fail here rather than being decoded with replacement
        /// characters.
        /// </summary>
        private static bool TryReadString(Stream stream, out string value)
        {
            value = String.Empty;
            byte[] bytes;
            if (!TryReadLengthDelimited(stream, out bytes))
            {
                return false;
            }
            if (!IsValidUtf8(bytes))
            {
                return false;
            }
            value = Encoding.UTF8.GetString(bytes);
            return true;
        }

        /// <summary>
        /// Advances past one field's value by wire type: a varint, 8 bytes, length-prefixed bytes,
        /// or 4 bytes. Group wire types 3 and 4 and values above 5 return false, which ends every
        /// walker that uses this method.
        /// </summary>
        private static bool TrySkipField(Stream stream, int wireType)
        {
            switch (wireType)
            {
                case 0:
                    int value;
                    return TryReadVarint(stream, out value);
                case 1:
                    return TrySeekForward(stream, 8);
                case 2:
                    int len;
                    return TryReadVarint(stream, out len) && len >= 0 && TrySeekForward(stream, len);
                case 5:
                    return TrySeekForward(stream, 4);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Moves only when the full count remains, so a truncated field fails rather than seeking
        /// past the end.
        /// </summary>
        private static bool TrySeekForward(Stream stream, int count)
        {
            if (stream == null || count < 0 || !HasRemaining(stream, count))
            {
                return false;
            }
            stream.Position += count;
            return true;
        }

        private static bool HasRemaining(Stream stream, int count)
        {
            // A position beyond Length, which a Stream allows, counts as nothing remaining.
            return stream != null && count >= 0 && stream.Position <= stream.Length && count <= stream.Length - stream.Position;
        }

        private static bool TryDecodeUtf8(byte[] bytes, out string value)
        {
            return TryDecodeUtf8(bytes, 32, out value);
        }

        /// <summary>
        /// Succeeds for 1 to maxBytes bytes of strictly valid UTF-8 that decode to a non-empty
        /// string. The size cap keeps long binary values out of the string lists.
        /// </summary>
        private static bool TryDecodeUtf8(byte[] bytes, int maxBytes, out string value)
        {
            value = null;
            if (bytes == null || bytes.Length == 0 || bytes.Length > maxBytes)
            {
                return false;
            }
            if (!IsValidUtf8(bytes))
            {
                return false;
            }
            try
            {
                value = Encoding.UTF8.GetString(bytes);
                return !String.IsNullOrEmpty(value);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Strict UTF-8 check by lead-byte ranges. It rejects stray continuation bytes, C0, C1 and
        /// F5 to FF leads, overlong forms (E0 followed by less than A0, F0 followed by less than
        /// 90), UTF-16 surrogates (ED followed by A0 or more) and code points above U+10FFFF (F4
        /// followed by 90 or more). A sequence cut off by the end of the array also fails.
        /// </summary>
        private static bool IsValidUtf8(byte[] bytes)
        {
            int i = 0;
            while (i < bytes.Length)
            {
                int b0 = bytes[i] & 0xFF;
                if (b0 <= 0x7F)
                {
                    i++;
                    continue;
                }
                if (b0 >= 0xC2 && b0 <= 0xDF)
                {
                    if (i + 1 >= bytes.Length || !IsUtf8Continuation(bytes[i + 1]))
                    {
                        return false;
                    }
                    i += 2;
                    continue;
                }
                if (b0 == 0xE0)
                {
                    if (i + 2 >= bytes.Length ||
                        (bytes[i + 1] & 0xFF) < 0xA0 || (bytes[i + 1] & 0xFF) > 0xBF ||
                        !IsUtf8Continuation(bytes[i + 2]))
                    {
                        return false;
                    }
                    i += 3;
                    continue;
                }
                if (b0 >= 0xE1 && b0 <= 0xEC)
                {
                    if (i + 2 >= bytes.Length ||
                        !IsUtf8Continuation(bytes[i + 1]) ||
                        !IsUtf8Continuation(bytes[i + 2]))
                    {
                        return false;
                    }
                    i += 3;
                    continue;
                }
                if (b0 == 0xED)
                {
                    if (i + 2 >= bytes.Length ||
                        (bytes[i + 1] & 0xFF) < 0x80 || (bytes[i + 1] & 0xFF) > 0x9F ||
                        !IsUtf8Continuation(bytes[i + 2]))
                    {
                        return false;
                    }
                    i += 3;
                    continue;
                }
                if (b0 >= 0xEE && b0 <= 0xEF)
                {
                    if (i + 2 >= bytes.Length ||
                        !IsUtf8Continuation(bytes[i + 1]) ||
                        !IsUtf8Continuation(bytes[i + 2]))
                    {
                        return false;
                    }
                    i += 3;
                    continue;
                }
                if (b0 == 0xF0)
                {
                    if (i + 3 >= bytes.Length ||
                        (bytes[i + 1] & 0xFF) < 0x90 || (bytes[i + 1] & 0xFF) > 0xBF ||
                        !IsUtf8Continuation(bytes[i + 2]) ||
                        !IsUtf8Continuation(bytes[i + 3]))
                    {
                        return false;
                    }
                    i += 4;
                    continue;
                }
                if (b0 >= 0xF1 && b0 <= 0xF3)
                {
                    if (i + 3 >= bytes.Length ||
                        !IsUtf8Continuation(bytes[i + 1]) ||
                        !IsUtf8Continuation(bytes[i + 2]) ||
                        !IsUtf8Continuation(bytes[i + 3]))
                    {
                        return false;
                    }
                    i += 4;
                    continue;
                }
                if (b0 == 0xF4)
                {
                    if (i + 3 >= bytes.Length ||
                        (bytes[i + 1] & 0xFF) < 0x80 || (bytes[i + 1] & 0xFF) > 0x8F ||
                        !IsUtf8Continuation(bytes[i + 2]) ||
                        !IsUtf8Continuation(bytes[i + 3]))
                    {
                        return false;
                    }
                    i += 4;
                    continue;
                }
                return false;
            }
            return true;
        }

        private static bool IsUtf8Continuation(byte value)
        {
            return (value & 0xC0) == 0x80;
        }

        /// <summary>
        /// Accepts up to 12 UTF-16 units with no control characters and at least one surrogate unit
        /// or one character in U+2600 to U+27BF. Example: a single emoji outside the Basic
        /// Multilingual Plane is two surrogate units and passes, while "ok" fails.
        /// </summary>
        private static bool IsLikelyInlineEmoji(string value)
        {
            if (String.IsNullOrEmpty(value) || value.Length > 12)
            {
                return false;
            }

            bool hasEmojiSymbol = false;
            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                if (Char.IsControl(ch))
                {
                    return false;
                }
                if (Char.IsSurrogate(ch) || (ch >= 0x2600 && ch <= 0x27BF))
                {
                    hasEmojiSymbol = true;
                }
            }
            return hasEmojiSymbol;
        }

        /// <summary>
        /// The length bounds apply before trimming. The trimmed text must not be a GUID, must
        /// contain a letter in any script, and must contain no control character.
        /// </summary>
        private static bool IsLikelySystemText(string value)
        {
            if (String.IsNullOrEmpty(value) || value.Length < 2 || value.Length > 160)
            {
                return false;
            }
            value = value.Trim();
            if (String.IsNullOrEmpty(value) || IsGuidString(value))
            {
                return false;
            }

            bool hasLetter = false;
            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                if (Char.IsControl(ch))
                {
                    return false;
                }
                if (Char.IsLetter(ch))
                {
                    hasLetter = true;
                }
            }
            return hasLetter;
        }

        /// <summary>
        /// Exactly 36 characters in the 8-4-4-4-12 layout: dashes at positions 8, 13, 18 and 23 and
        /// hex digits of either case elsewhere, with no braces.
        /// </summary>
        private static bool IsGuidString(string value)
        {
            if (String.IsNullOrEmpty(value) || value.Length != 36)
            {
                return false;
            }
            for (int i = 0; i < value.Length; i++)
            {
                if ((i == 8 || i == 13 || i == 18 || i == 23))
                {
                    if (value[i] != '-')
                    {
                        return false;
                    }
                    continue;
                }
                char ch = value[i];
                if (!((ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F')))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Tries every start position. From a GUID it follows as many '~' plus GUID links as are
        /// present, and it returns the first chain of two or more GUIDs. Example: a 73-character
        /// run GUID~GUID returns the whole run, while a lone GUID moves the scan on to the next
        /// position.
        /// </summary>
        private static string ExtractCompositeLocalMediaReferenceId(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return null;
            }

            for (int i = 0; i <= value.Length - 36; i++)
            {
                string first;
                int nextIndex;
                if (!TryReadGuidAt(value, i, out first, out nextIndex))
                {
                    continue;
                }
                StringBuilder builder = new StringBuilder(first);
                int count = 1;
                int index = nextIndex;
                // index + 36 < length means there is room for the '~' at index plus a full
                // 36-character GUID after it.
                while (index + 36 < value.Length && value[index] == '~')
                {
                    string next;
                    int after;
                    if (!TryReadGuidAt(value, index + 1, out next, out after))
                    {
                        break;
                    }
                    builder.Append('~');
                    builder.Append(next);
                    count++;
                    index = after;
                }
                if (count > 1)
                {
                    return builder.ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// Checks the 36-character GUID layout at start; end is set to the position just after it.
        /// </summary>
        private static bool TryReadGuidAt(string value, int start, out string guid, out int end)
        {
            guid = null;
            end = start;
            if (String.IsNullOrEmpty(value) || start < 0 || start + 36 > value.Length)
            {
                return false;
            }
            for (int i = 0; i < 36; i++)
            {
                char ch = value[start + i];
                if (i == 8 || i == 13 || i == 18 || i == 23)
                {
                    if (ch != '-')
                    {
                        return false;
                    }
                    continue;
                }
                if (!((ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F')))
                {
                    return false;
                }
            }
            guid = value.Substring(start, 36);
            end = start + 36;
            return true;
        }

        /// <summary>
        /// Returns the first 36-character window that IsGuidString accepts, or null.
        /// </summary>
        private static string ExtractGuidString(string value)
        {
            if (String.IsNullOrEmpty(value) || value.Length < 36)
            {
                return null;
            }
            for (int start = 0; start <= value.Length - 36; start++)
            {
                string guid = value.Substring(start, 36);
                if (IsGuidString(guid))
                {
                    return guid;
                }
            }
            return null;
        }

        /// <summary>
        /// Gives the extension for each MIME type this class produces. Anything else, including
        /// application/octet-stream, returns an empty string, so the file name has no extension.
        /// </summary>
        private static string DefaultExtension(string mimeType)
        {
            switch (mimeType)
            {
                case "image/jpeg":
                    return ".jpg";
                case "image/png":
                    return ".png";
                case "image/webp":
                    return ".webp";
                case "image/gif":
                    return ".gif";
                case "video/mp4":
                    return ".mp4";
                case "audio/aac":
                    return ".aac";
                case "audio/mp4":
                    return ".m4a";
                case "audio/mp4a-latm":
                    return ".m4a";
                case "audio/mpeg":
                    return ".mp3";
                case "audio/ogg":
                    return ".ogg";
                case "audio/x-wav":
                    return ".wav";
                case "audio/x-flac":
                    return ".flac";
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// First step of ParseText: finds the first top-level field 4 and returns whatever
        /// ReadContentWrapper gives for it. Later fields are not examined, even when that result is
        /// empty.
        /// </summary>
        private static string ReadOuter(Stream s)
        {
            while (s.Position < s.Length)
            {
                int key;
                if (!TryReadVarint(s, out key))
                {
                    return String.Empty;
                }
                int field = key >> 3;
                int wire = key & 7;
                if (field == 4 && wire == 2)
                {
                    byte[] blob;
                    if (!TryReadLengthDelimited(s, out blob))
                    {
                        return String.Empty;
                    }

                    using (MemoryStream ms = new MemoryStream(blob))
                    {
                        return ReadContentWrapper(ms);
                    }
                }
                if (!TrySkipField(s, wire))
                {
                    return String.Empty;
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Second step: the same search for field 4, one level down, handing its bytes to
        /// ReadTextContainer.
        /// </summary>
        private static string ReadContentWrapper(Stream s)
        {
            while (s.Position < s.Length)
            {
                int key;
                if (!TryReadVarint(s, out key))
                {
                    return String.Empty;
                }
                int field = key >> 3;
                int wire = key & 7;
                if (field == 4 && wire == 2)
                {
                    byte[] blob;
                    if (!TryReadLengthDelimited(s, out blob))
                    {
                        return String.Empty;
                    }

                    using (MemoryStream ms = new MemoryStream(blob))
                    {
                        return ReadTextContainer(ms);
                    }
                }
                if (!TrySkipField(s, wire))
                {
                    return String.Empty;
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Third step: finds the first field 2 and hands its bytes to ReadTextValue.
        /// </summary>
        private static string ReadTextContainer(Stream s)
        {
            while (s.Position < s.Length)
            {
                int key;
                if (!TryReadVarint(s, out key))
                {
                    return String.Empty;
                }
                int field = key >> 3;
                int wire = key & 7;
                if (field == 2 && wire == 2)
                {
                    byte[] blob;
                    if (!TryReadLengthDelimited(s, out blob))
                    {
                        return String.Empty;
                    }

                    using (MemoryStream ms = new MemoryStream(blob))
                    {
                        return ReadTextValue(ms);
                    }
                }
                if (!TrySkipField(s, wire))
                {
                    return String.Empty;
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Last step: returns the first field 1 decoded as UTF-8. Returns empty when the field is
        /// missing, or when it is invalid UTF-8, without trying later fields.
        /// </summary>
        private static string ReadTextValue(Stream s)
        {
            while (s.Position < s.Length)
            {
                int key;
                if (!TryReadVarint(s, out key))
                {
                    return String.Empty;
                }
                int field = key >> 3;
                int wire = key & 7;
                if (field == 1 && wire == 2)
                {
                    string value;
                    if (!TryReadString(s, out value))
                    {
                        return String.Empty;
                    }
                    return value;
                }
                if (!TrySkipField(s, wire))
                {
                    return String.Empty;
                }
            }

            return String.Empty;
        }
    }
}
