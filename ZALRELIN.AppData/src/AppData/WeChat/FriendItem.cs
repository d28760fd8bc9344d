/*
 * Turns a contact row and its raw byte blobs into a BaseWeChatContactRecord. Fill(record) copies
 * the row's fields, classifies the account by its username, and decodes three blobs: head image
 * links, chat room member ids, and a remark blob of tag, length, value records read by
 * ParseContactRemark. The other Fill overload instead reads a whole session data file, finds the
 * contact's id bytes in it, and reads the same kind of records that follow them with
 * ParseSessionData. Both record parsers use GetFiledType to name each tag, and GetFiledLength with
 * the GetReadLength overloads to decode lengths that span several bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.AppData.Common;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.AppData.WeChat
{
    class FriendItem
    {
        [System.Reflection.Obfuscation]
        public string username;
        [System.Reflection.Obfuscation]
        public string myusername;
        [System.Reflection.Obfuscation]
        public int type;
        [System.Reflection.Obfuscation]
        public int flag;
        [System.Reflection.Obfuscation]
        public int imgstatus;
        [System.Reflection.Obfuscation]
        public string encodename;
        [System.Reflection.Obfuscation]
        public byte[] localcontact;
        [System.Reflection.Obfuscation]
        public byte[] othercontact;
        [System.Reflection.Obfuscation]
        public byte[] remarkcontact;
        [System.Reflection.Obfuscation]
        public byte[] headimage;
        [System.Reflection.Obfuscation]
        public byte[] profile;
        [System.Reflection.Obfuscation]
        public byte[] social;
        [System.Reflection.Obfuscation]
        public byte[] chatroom;
        [System.Reflection.Obfuscation]
        public byte[] brand;
        /// <summary>
        /// 以下为解析数据库文件之后补充的字段
        /// </summary>
        [System.Reflection.Obfuscation]
        public string alias;
        [System.Reflection.Obfuscation]
        public string headimagestr;
        [System.Reflection.Obfuscation]
        public string description;

        /// <summary>
        /// Names the kind of field a tag byte introduces. Any byte not listed gives Unknown, which
        /// ends both record parsers. ParseSessionData walks past the five bytes mapped to other
        /// without keeping their values. Of these, 24, 72 and 80 have their low three bits clear,
        /// so both parsers skip them as a bare run of bytes with no length.
        /// </summary>
        private AccountType GetFiledType(byte flag)
        {
            AccountType fieldtype = AccountType.Unknown;
            switch (flag)
            {
                case 18:
                    fieldtype = AccountType.WeChatId;
                    break;
                case 34:
                    fieldtype = AccountType.AliasFirst;
                    break;
                case 50:
                    fieldtype = AccountType.NamePinyin;
                    break;
                case 66:
                    fieldtype = AccountType.Tag;
                    break;
                case 114:
                    fieldtype = AccountType.Image;
                    break;
                case 24:
                case 72:
                case 80:
                case 98:
                case 106:
                    fieldtype = AccountType.other;
                    break;
                case 10:
                    fieldtype = AccountType.Name;
                    break;
                case 26:
                    fieldtype = AccountType.Alias;
                    break;
                case 42:
                    fieldtype = AccountType.AliasUpperFirst;
                    break;
                case 58:
                    fieldtype = AccountType.Description;
                    break;
                case 90:
                    fieldtype = AccountType.PhoneNumber;
                    break;
                default:
                    break;
            }
            return fieldtype;
        }
        /// <summary>
        /// Reads a length whose bytes continue while each is 128 or more and end with the first
        /// byte below 128, which is included. An index past the end of bydata throws here, and both
        /// callers catch it and keep what they have parsed. The offset is a local copy, so callers
        /// step past the length bytes themselves.
        /// </summary>
        private int GetFiledLength(Byte[] bydata, int offset)
        {
            List<Byte> bylenlist = new List<byte>();
            while (true)
            {
                bylenlist.Add(bydata[offset]);
                if (bydata[offset] < 128)
                {
                    break;
                }
                offset++;
            }
            // Reversing puts the final byte first, which is the order GetReadLength expects. For
            // 0x85 0x01 the list becomes 0x01 0x85, and GetReadLength(1, 133) gives 0 * 256 + 133
            // = 133.
            bylenlist.Reverse();
            return GetReadLength(bylenlist.ToArray());
        }

        /// <summary>
        /// Joins a later length byte nsign with an earlier byte addnum that is 128 or more. Halving
        /// nsign and multiplying by 256 counts 128 for each unit of nsign. An odd nsign keeps
        /// addnum whole, so its high bit supplies the extra 128, and an even one strips that bit.
        /// For nsign 2 and addnum 133 the result is 1 * 256 + (133 - 128) = 261.
        /// </summary>
        private int GetReadLength(int nsign, int addnum)
        {
            int nreadlength = 0;
            int nsigntype = nsign % 2;
            int nsignnum = nsign / 2;
            if (nsigntype > 0)
            {
                nreadlength = (nsignnum * 256) + addnum;
            }
            else
            {
                nreadlength = nsignnum * (256) + (addnum - 128);
            }
            return nreadlength;
        }

        /// <summary>
        /// Decodes the reversed length bytes from GetFiledLength. One byte is used as is, and two
        /// go through the pair overload. With three or more, the first two are joined by the pair
        /// overload, and that result is joined again with a value BitConverterHelper reads from the
        /// remaining bytes. A null array gives 0, and so does any exception, after it is logged.
        /// </summary>
        private int GetReadLength(byte[] bylen)
        {
            int nlen = 0;
            try
            {
                if (bylen != null)
                {
                    if (bylen.Length > 2)
                    {
                        int bylen2 = (int)BitConverterHelper.ToUInt32(bylen, 2, bylen.Length - 2);
                        int bylen0 = GetReadLength((int)bylen[0], (int)bylen[1]);
                        nlen = GetReadLength(bylen0, bylen2);
                    }
                    else if (bylen.Length > 1)
                    {
                        nlen = GetReadLength((int)bylen[0], (int)bylen[1]);
                    }
                    else
                    {
                        nlen = (int)bylen[0];
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("GetReadLength failed: " + ex.ToString(), LogLevel.ERROR);
            }
            return nlen;
        }
        /// <summary>
        /// Walks tag, length, value records in the remark blob, stopping at the first
        /// unknown tag. A length that runs past the end is clipped to the bytes left. An exception
        /// part way through keeps the entries parsed so far.
        /// </summary>
        private List<FriendAccount> ParseContactRemark(byte[] byRemark, string username)
        {
            List<FriendAccount> Accountlist = new List<FriendAccount>();
            try
            {
                if (byRemark != null)
                {
                    int nlen = 0;
                    int offset = 0;
                    do
                    {
                        FriendAccount item = new FriendAccount();
                        // An empty byRemark throws on this first read, so the catch returns an
                        // empty list.
                        var type = byRemark[offset];
                        item.type = GetFiledType(type);
                        if (item.type == AccountType.Unknown)
                        {
                            break;
                        }
                        offset++;
                        // A tag with its low three bits clear carries no length. The bytes of 128
                        // or more after it, and the byte below 128 that ends them, are skipped,
                        // and no entry is added.
                        if ((type & 7) == 0)
                        {
                            while (byRemark[offset] >= 128)
                            {
                                offset++;
                            }
                            offset++;
                            // In a do-while, continue jumps to the offset check, so a skipped
                            // value at the end of the blob ends the loop.
                            continue;
                        }
                        // The length may span several bytes, as in ParseSessionData.
                        nlen = GetFiledLength(byRemark, offset);
                        // GetFiledLength does not move offset, so the same run of length bytes is
                        // stepped over here, leaving offset on the first value byte.
                        while (byRemark[offset] >= 128)
                        {
                            offset++;
                        }
                        offset++;
                        if (nlen > (byRemark.Length - offset))
                        {
                            nlen = byRemark.Length - offset;
                        }
                        var vl = new byte[nlen];
                        Array.Copy(byRemark, offset, vl, 0, nlen);
                        item.value = Encoding.UTF8.GetString(vl);
                        // An empty WeChatId value is filled from the username argument when one is
                        // given.
                        if (string.IsNullOrEmpty(item.value) && item.type == AccountType.WeChatId && !string.IsNullOrEmpty(username))
                        {
                            item.value = username;
                        }
                        offset += nlen;
                        Accountlist.Add(item);
                    } while (offset < byRemark.Length);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("ParseContactRemark failed: " + ex.ToString(), LogLevel.ERROR);
            }
            return Accountlist;
        }
        /// <summary>
        /// Tries the length-prefixed scan first. The fixed byte pattern search runs only when that
        /// scan finds nothing and the blob is not null.
        /// </summary>
        private string[] ParseContactHeadImage(byte[] byimage)
        {
            List<string> imagepath = new List<string>();
            imagepath = ParseHeadImageOne(byimage);
            if (imagepath.Count <= 0 && byimage != null)
            {
                imagepath=ParseHeadImageTwo(byimage);
            }
            return imagepath.ToArray();
        }
        /// <summary>
        /// Treats each byte equal to 1 as a marker whose preceding byte is the length of a UTF-8
        /// string that starts right after it. Starting offset at 2 ignores markers at indexes 0 and
        /// 1. After a match, offset and i jump to the string's last byte, so bytes inside a string
        /// are never read as markers.
        /// </summary>
        private List<string> ParseHeadImageOne(byte[] byimage)
        {
            List<string> imagepath = new List<string>();
            try
            {
                if (byimage != null && byimage.Length > 0)
                {
                    int flen = 0;
                    int offset = 2;
                    for (int i = 0; i < byimage.Length; i++)
                    {
                        if (byimage[i] == 1)
                        {
                            if (i >= offset)
                            {
                                flen = byimage[i - 1];
                                // The string occupies indexes i + 1 through i + flen, so this test
                                // keeps it inside the array. For a 1 at index 2 preceded by 3,
                                // bytes 3 to 5 are read, which needs an array of at least 6 bytes.
                                // A length that would run past the end is skipped and the scan
                                // goes on.
                                if ((i + flen) < byimage.Length)
                                {
                                    string fn = Encoding.UTF8.GetString(byimage, (i + 1), flen);
                                    imagepath.Add(fn);
                                    offset = i + flen;
                                    i = offset;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("ParseContactHeadImage failed: " + ex.ToString(), LogLevel.ERROR);
            }
            return imagepath;
        }
        /// <summary>
        /// Finds each occurrence of a fixed byte pattern and reads, starting at the pattern itself,
        /// as many bytes as the byte just before it gives. For a match at 10 with 40 at index 9,
        /// bytes 10 to 49 become one string.
        /// </summary>
        private List<string> ParseHeadImageTwo(byte[] byimage)
        {
            List<string> imagepath = new List<string>();
            byte[] array2 = new byte[] { (byte)104, (byte)116, (byte)116, (byte)112, (byte)58, (byte)47, (byte)47, (byte)119, (byte)120 };
            int nindex = 0;
            do
            {
                // Searching from nindex + 1 moves past the last match each time. The first search
                // starts at 1, so a match at index 0, which has no length byte before it, is never
                // taken. FindIndex returns -1 when no match is left, which ends the loop.
                nindex = FindIndex(byimage, array2, nindex+1);
                if (nindex > 0)
                {
                    //告错位置向前退接，取得url的长度类型和长度
                    int fnlen = byimage[nindex - 1];
                    byte[] dbbyte = new byte[fnlen];
                    Array.Copy(byimage, nindex, dbbyte, 0, fnlen);
                    imagepath.Add(Encoding.UTF8.GetString(dbbyte));
                }

            } while (nindex > 0);
            return imagepath;
        }
        /// <summary>
        /// Plain forward search for array2 in array from startindex. It returns the first index
        /// where every byte matches, or -1. The loop stops once fewer bytes than array2's length
        /// remain.
        /// </summary>
        private int FindIndex(byte[] array,byte[] array2,int startindex)
        {
            for (int i = startindex; i < array.Length; i++)
            {
                if (i + array2.Length > array.Length)
                {
                    break;
                }
                int j = 0;
                for (; j < array2.Length; j++)
                {
                    if (array[i + j] != array2[j])
                    {
                        break;
                    }
                }
                if (j == array2.Length)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Reads tag, length, value records from bydata, starting at offset, until it meets an
        /// unknown tag or the end of the data. Values of length zero and values of kind other add
        /// no entry. An empty WeChatId is replaced by this object's username field, not by the id
        /// passed to the Fill overload that calls this method. A read past the end throws, and the
        /// catch returns the entries gathered so far.
        /// </summary>
        private List<FriendAccount> ParseSessionData(Byte[] bydata, int offset)
        {
            List<FriendAccount> Accountlist = new List<FriendAccount>();
            try
            {
                if (bydata != null && bydata.Length > 0)
                {
                    int nlen = 0;
                    // The first tag is read before the loop. An empty bydata is rejected above,
                    // but an offset at or past its end throws and yields an empty list.
                    var type = GetFiledType(bydata[offset]);
                    while (offset < bydata.Length && type != AccountType.Unknown)
                    {
                        offset++;
                        // offset has already moved past the tag, so the tag is re-read at offset -
                        // 1 to test its low three bits. When they are clear, the following run of
                        // bytes is skipped without a length and the next tag is read.
                        if ((bydata[offset - 1] & 7) == 0)
                        {
                            while (bydata[offset] >= 128)
                            {
                                offset++;
                            }
                            offset++;
                            type = GetFiledType(bydata[offset]);
                            continue;
                        }
                        nlen = GetFiledLength(bydata, offset);//获取数据长度
                        // Only one or two length bytes are stepped over here: one when the length
                        // is below 128, two otherwise.
                        if (nlen >= 128)
                        {
                            offset+=2;
                        }
                        else
                        {
                            offset++;
                        }
                        if (nlen > 0)
                        {
                            // Values of kind other are stepped over without being kept.
                            if (type != AccountType.other)
                            {
                                FriendAccount item = new FriendAccount();
                                var vl = new byte[nlen];//读取数据内容
                                Array.Copy(bydata, offset, vl, 0, nlen);
                                item.value = Encoding.UTF8.GetString(vl);
                                item.type = type;
                                if (string.IsNullOrEmpty(item.value) && item.type == AccountType.WeChatId)
                                {
                                    item.value = username;
                                }
                                Accountlist.Add(item);
                            }
                            offset += nlen;
                        }
                        type = GetFiledType(bydata[offset]);
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("ParseSessionData failed: " + ex.ToString(), LogLevel.ERROR);
            }
            return Accountlist;
        }

        public void Fill(BaseWeChatContactRecord record, string wechatid, string sessiondatapath)
        {
            if (wechatid.ToLower().Contains("@chatroom"))
            {
                record.type = SocialAppWechatContactType.Room;
            }
            else if (wechatid.ToLower().StartsWith("gh_"))
            {
                record.type = SocialAppWechatContactType.Public;
            }
            else
            {
                record.type = SocialAppWechatContactType.Genreal;
            }

            record.username = wechatid;
            if (File.Exists(sessiondatapath) && !string.IsNullOrEmpty(wechatid))
            {
                // The id is turned into bytes with Encoding.Default, so it matches the file only
                // where the file stores its characters in that same encoding.
                byte[] username = Encoding.Default.GetBytes(wechatid);
                Byte[] byheadimage=null;
                // The whole file is read into memory. FileShare.ReadWrite lets it open while
                // another process has it open for writing.
                using(var fs=new FileStream(sessiondatapath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    byheadimage=new byte[fs.Length];
                    fs.Read(byheadimage, 0, byheadimage.Length);
                    fs.Close();
                }
                if (byheadimage != null && byheadimage.Length > 0)
                {
                    var startoffse = BackupHelper.FindIndex(byheadimage, username, 0);
                    if (startoffse >= 0)
                    {
                        // Parsing starts on the byte right after the id, where the first tag is
                        // expected.
                        var nTmpOffset = startoffse + username.Length;
                        List<FriendAccount> datas = ParseSessionData(byheadimage, nTmpOffset);
                        foreach (FriendAccount item in datas)
                        {
                            // Later entries of a kind overwrite earlier ones, except AliasFirst.
                            // AliasFirst only fills an alias that is still empty, so an Alias
                            // entry always wins over it.
                            switch (item.type)
                            {
                                case AccountType.WeChatId:
                                    {
                                        record.wechatid = item.value;
                                    } break;
                                case AccountType.Name:
                                    {
                                        record.name = item.value;
                                    } break;
                                case AccountType.AliasFirst:
                                    {
                                        if (string.IsNullOrEmpty(record.alias))
                                        {
                                            record.alias = item.value;
                                        }
                                    } break;
                                case AccountType.Alias:
                                    {
                                        record.alias = item.value;
                                    } break;
                                case AccountType.Description:
                                    {
                                        record.description = item.value;
                                    } break;
                                case AccountType.Image:
                                    {
                                        // Each Image entry replaces the array with a one-element
                                        // array, so only the last link is kept.
                                        record.wechatheadimages = new string[] { item.value };
                                    } break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Cuts the span from a start marker to the end of an end marker out of the blob and loads
        /// it as XML. It then reads the UserName value of each Member child of a top-level RoomData
        /// element, comparing names without case. Any exception is logged, and the names collected
        /// so far are returned.
        /// </summary>
        private List<string> GetChatRoomDataXml(byte[] bychatroom)
        {
            List<string> usernamelist = new List<string>();
            try
            {
                if (bychatroom != null && bychatroom.Length > 4)
                {
                    List<byte> bydata = new List<byte>();
                    // The two byte arrays are the start and end markers searched for, and the end
                    // search begins at the start match.
                    byte[] datakey = new byte[] { 0X3C, 0X52, 0X6F, 0X6F, 0X6D, 0X44, 0X61, 0X74, 0X61, 0X3E };
                    byte[] endkey = new byte[] { 0X3C, 0X2F, 0X52, 0X6F, 0X6F, 0X6D, 0X44, 0X61, 0X74, 0X61, 0X3E };
                    var startoffse = BackupHelper.FindIndex(bychatroom, datakey, 0);
                    if (startoffse >= 0)
                    {
                        var endoffse = BackupHelper.FindIndex(bychatroom, endkey, startoffse);

                        // Adding endkey.Length includes the closing marker, so the copied text is
                        // a complete element.
                        byte[] byTargetXml = new byte[(endoffse - startoffse) + endkey.Length];
                        Array.Copy(bychatroom, startoffse, byTargetXml, 0, (endoffse - startoffse) + endkey.Length);
                        using (MemoryStream tmpStream = new MemoryStream(byTargetXml))
                        {
                            XmlDocument xmldoc = new XmlDocument();
                            // A null resolver keeps XmlDocument from fetching any external
                            // resources the text refers to.
                            xmldoc.XmlResolver = null;
                            xmldoc.Load(tmpStream);
                            if (xmldoc.ChildNodes != null && xmldoc.ChildNodes.Count > 0)
                            {
                                foreach (XmlNode node in xmldoc.ChildNodes)
                                {
                                    if (node.Name.Equals("RoomData", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        if (node.ChildNodes != null && node.ChildNodes.Count > 0)
                                        {
                                            foreach (XmlNode chatroomnode in node.ChildNodes)
                                            {
                                                if (chatroomnode.Name.Equals("Member", StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    if (!string.IsNullOrEmpty(chatroomnode.OuterXml))
                                                    {
                                                        // The id is cut from the element's markup text
                                                        // between UserName=" and the first "> rather than
                                                        // read as an attribute. For <Member UserName="abc">
                                                        // kstart is 8 and the quote before > is at 21, so
                                                        // kend is 13 and Substring(18, 3) gives abc. An
                                                        // empty value gives kend 10, which fails the length
                                                        // test.
                                                        string startkey = "UserName=\"";
                                                        string endoffsekey = "\">";
                                                        var kstart = chatroomnode.OuterXml.IndexOf(startkey);
                                                        var kend = chatroomnode.OuterXml.IndexOf(endoffsekey) - kstart;
                                                        if (kend > startkey.Length)
                                                        {
                                                            var chatroomwechatid = chatroomnode.OuterXml.Substring(kstart + startkey.Length, kend - startkey.Length);
                                                            if (!string.IsNullOrEmpty(chatroomwechatid))
                                                            {
                                                                usernamelist.Add(chatroomwechatid);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("GetChatRoomData list failed: ", ex);
            }
            return usernamelist;
        }
        /// <summary>
        /// Fallback scan of the raw blob for ids separated by byte 59. Collection starts at the
        /// first 'w', which is kept, or at the first 59, which is dropped. Failing both, the third
        /// byte starts collection and is itself dropped, so after two other leading bytes the first
        /// id begins at the fourth byte. Each 59 or 18 ends an id, which is kept only if it is
        /// longer than 4 bytes, and 18 also stops the scan. Bytes after the last separator are not
        /// returned.
        /// </summary>
        private List<string> GetChatRoomByte(byte[] bychatroom)
        {
            List<string> usernamelist = new List<string>();
            if (bychatroom != null && bychatroom.Length > 4)
            {
                List<byte> bydata = new List<byte>();
                bool bstart = false;
                int ntmpstart = 0;
                foreach (var tmp in bychatroom)
                {
                    if (!bstart)
                    {
                        ntmpstart++;
                        if (tmp == 'w')
                        {
                            bydata.Add(tmp);
                            bstart = true;
                        }
                        else if (tmp == 59)//; start
                        {
                            bstart = true;
                        }
                        else if (ntmpstart == 3)
                        {
                            bstart = true;
                        }
                    }
                    else
                    {
                        if (tmp == 59 || tmp == 18)//; or null
                        {
                            if (bydata.Count > 4)
                            {
                                usernamelist.Add(Encoding.UTF8.GetString(bydata.ToArray()));
                            }
                            bydata.Clear();
                            if (tmp == 18)
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (tmp != 18)
                            {
                                bydata.Add(tmp);
                            }
                        }
                    }
                }
            }
            return usernamelist;
        }
        /// <summary>
        /// Tries the XML parse first and uses the byte scan only when the XML yields no names.
        /// </summary>
        private string[] ParseContactChatRoom(byte[] bychatroom)
        {
            List<string> usernamelist = new List<string>();
            usernamelist = GetChatRoomDataXml(bychatroom);
            if (usernamelist.Count <= 0)
            {
                usernamelist = GetChatRoomByte(bychatroom);
            }
            return usernamelist.ToArray();
        }
        /// <summary>
        /// Copies a contact row into record, then derives the decoded fields. wechatid, name, alias
        /// and description come from the remark blob. Empty ones fall back, so wechatid is at least
        /// username and alias is name or else username. For a remark holding only a Name of Tom,
        /// wechatid becomes username and alias becomes Tom.
        /// </summary>
        public void Fill(BaseWeChatContactRecord record)
        {
            record.leveltype = type;
            if (type == 13)//type==13时为已经删除的数据
            {
                record.isdeleted = true;
            }
            record.username = username;
            record.profile = profile;
            record.chatroom = chatroom;
            record.localcontact = localcontact;
            record.imgstatus = imgstatus;
            record.othercontact = othercontact;
            record.byheadimage = headimage;
            record.remarkcontact = remarkcontact;
            record.brand = brand;
            record.encodename = encodename;
            record.flag = flag;
            record.social = social;//疑似与chatroom的数据格式相同
            // headimage may be null; ParseHeadImageOne returns an empty list for it, and
            // ParseHeadImageTwo is then skipped.
            record.wechatheadimages = ParseContactHeadImage(headimage);
            // roomwechatids is set only when there is a chat room blob; otherwise the record keeps
            // its current value.
            if (chatroom != null)
            {
                record.roomwechatids = ParseContactChatRoom(chatroom);
            }
            // Room and Public are told apart as in the other Fill, but here a fixed list of
            // further names, compared without case, also counts as Public. These are the same
            // names that WeChatDeletedDB.IsPublicUserName checks.
            if (username.ToLower().Contains("@chatroom"))
            {
                record.type = SocialAppWechatContactType.Room;
            }
            else if (username.ToLower().StartsWith("gh_") ||
                username.Equals("lbsapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("shakeapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("facebookapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("weixin", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("filehelper", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("floatbottle", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("medianote", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("fmessage", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("brandsessionholder_weapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("iwatchholder", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("brandsessionholder", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("linkedinplugin", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("voiceinputapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("blogapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("masssendapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("feedsapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("newsapp", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("qqmail", StringComparison.InvariantCultureIgnoreCase) ||
                username.Equals("notification_messages", StringComparison.InvariantCultureIgnoreCase))
            {
                record.type = SocialAppWechatContactType.Public;
            }
            else
            {
                record.type = SocialAppWechatContactType.Genreal;
            }
            // Only WeChatId, Name, Alias and Description entries are used here. AliasFirst and
            // Image, which the file-based Fill reads, are ignored.
            var datas = ParseContactRemark(remarkcontact, username);
            foreach (FriendAccount item in datas)
            {
                switch (item.type)
                {
                    case AccountType.WeChatId:
                        {
                            record.wechatid = item.value;
                        } break;
                    case AccountType.Name:
                        {
                            record.name = item.value;
                        } break;
                    case AccountType.Alias:
                        {
                            record.alias = item.value;
                        } break;
                    case AccountType.Description:
                        {
                            record.description = item.value;
                        } break;
                    default:
                        break;
                }
            }
            if (string.IsNullOrEmpty(record.wechatid))
            {
                record.wechatid = username;
            }
            // The alias falls back first to name and then to username, so it stays empty only when
            // all three are empty.
            if (string.IsNullOrEmpty(record.alias))
            {
                record.alias = record.name;
                if (string.IsNullOrEmpty(record.alias))
                {
                    record.alias = record.username;
                }
            }
        }
    }

    /// <summary>
    /// A decoded value paired with the field kind that its tag byte gave, as produced by the two
    /// record parsers.
    /// </summary>
    class FriendAccount
    {
        public string value;
        public AccountType type;
    }
}
