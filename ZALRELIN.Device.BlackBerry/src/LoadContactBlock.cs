/*
 * Parses one binary contact block from a BlackBerry database into an InnerContactRecord.
 * ParseBlock reads a short header and then walks a chain of length-prefixed fields. Only the
 * fourth field is used, and only when its type byte is 10: it holds the contact's own subfields.
 * Each subfield is decoded to text and, by its code, goes to the name, the group list or one of
 * the per-kind property records kept in instance fields. AddDetail then copies every non-empty
 * record into arrays on the ContactRecord, and Data hands the result out cast to T, so Data is
 * meaningful only after ParseBlock.
 */
namespace ZALRELIN.Device.BlackBerry
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using ZALRELIN.Device.BlackBerry.Serialization;

    /// <summary>
    /// 联系人数据块解析
    /// </summary>
    internal class LoadContactBlock<T> : BaseLoadBlock<T> where T : class
    {
        //联系人内容
        InnerContactRecord contact;
        /// <summary>
        /// Lists that AddDetail turns into the ContactRecord arrays. They are never cleared, so a
        /// second ParseBlock call on the same instance adds to what the first one left.
        /// </summary>
        List<ContactRecord.AddressPropertyRecord> address = new List<ContactRecord.AddressPropertyRecord>();
        List<ContactRecord.NormalPropertyRecord> emails = new List<ContactRecord.NormalPropertyRecord>();
        List<ContactRecord.OrganizationPropertyRecord> organizations = new List<ContactRecord.OrganizationPropertyRecord>();
        List<ContactRecord.NormalPropertyRecord> websites = new List<ContactRecord.NormalPropertyRecord>();
        List<ContactRecord.NormalPropertyRecord> phones = new List<ContactRecord.NormalPropertyRecord>();
        List<ContactRecord.DatePropertyRecord> dates = new List<ContactRecord.DatePropertyRecord>();
        List<ContactRecord.StringPropertyRecord> nickNames = new List<ContactRecord.StringPropertyRecord>();

        /// <summary>
        /// One record per kind of subfield. A case overwrites its record's value unless it first
        /// checks for an empty value, so for most codes the last occurrence wins. AddDetail adds a
        /// record only if it got a value.
        /// </summary>
        ContactRecord.AddressPropertyRecord home = new ContactRecord.AddressPropertyRecord();
        ContactRecord.AddressPropertyRecord work = new ContactRecord.AddressPropertyRecord();
        ContactRecord.NormalPropertyRecord email = new ContactRecord.NormalPropertyRecord();
        ContactRecord.OrganizationPropertyRecord organization = new ContactRecord.OrganizationPropertyRecord();
        ContactRecord.NormalPropertyRecord website = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord phonework = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord phonework2 = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord phonehome = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord phonehome2 = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord mobile = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord mobile2 = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord workfax = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord homefax = new ContactRecord.NormalPropertyRecord();
        ContactRecord.NormalPropertyRecord phoneother = new ContactRecord.NormalPropertyRecord();
        /// <summary>
        /// Both dates start at DateTime's default value. AddDetail's date thresholds tell a parsed
        /// date from this default.
        /// </summary>
        ContactRecord.DatePropertyRecord birthday = new ContactRecord.DatePropertyRecord();
        ContactRecord.DatePropertyRecord anniversary = new ContactRecord.DatePropertyRecord();
        public LoadContactBlock(string databaseName)
            : base(databaseName)
        {
        }

        #region 内容解析

        /// <summary>
        /// 内容解析
        /// </summary>
        /// <param name="datas">数据源</param>
        /// <param name="start">开始Start</param>
        public override int ParseBlock(byte[] datas, int start)
        {
            // Any exception, such as a read past the end of datas, is traced. The offset reached
            // so far is then returned without calling AddDetail.
            try
            {
                //开始标识2
                Int16 tag = BitConverter.ToInt16(datas, start);
                start += 2;
                // A negative tag means six more header bytes follow. If fewer than 14 bytes remain
                // after them, the block is treated as empty and no contact is built.
                if (tag < 0)
                {
                    //6byte
                    start += 2 +
                             2 +
                             2;
                    if (start + 13 >= datas.Length)
                    {
                        return start;
                    }
                }
                //当前块总长度=3+后面详细数据长度
                int backUpLength = BitConverter.ToInt32(datas, start);
                // backUpLength, read just above, bounds the field walk: the loop stops once the
                // running total tLength reaches it.
                start += 4;
                //总记录数
                byte recordCount = datas[start];
                start++;
                //记录
                BitConverter.ToInt16(datas, start);
                // The record-count byte and the two bytes after it are stepped over; only their
                // width matters to the offset.
                start += 2;

                // This 4-byte total only advances the offset; the walk is bounded by backUpLength
                // instead.
                int totalLength = BitConverter.ToInt32(datas, start);
                start += 4;
                short length = 0;
                // tLength starts at 7, the 1 + 2 + 4 header bytes read after backUpLength, and
                // grows by 3 + length per field. With backUpLength 40 and fields of 10 and 20
                // bytes it goes 7, 20, 43, so the walk stops after the second field.
                int tLength = 7;
                int fieldCount = 0;
                while (tLength > 0)
                {
                    // fieldCount numbers the fields from 1, so the contact data can be picked out
                    // as the fourth.
                    fieldCount++;
                    length = BitConverter.ToInt16(datas, start);
                    start += 2;
                    byte operatorType = datas[start];
                    start += 1;
                    //长度不符或者超出
                    if (start + length > datas.Length || length <= 0)
                    {
                        // A field that is empty, negative or runs past the buffer ends the walk.
                        // Anything parsed so far still goes through AddDetail.
                        break;
                    }
                    //用第四条记录获得字段类型
                    if (fieldCount == 4 && operatorType == 10)
                    {
                        // Subfields use the same layout as fields: a 2-byte length, a 1-byte code,
                        // then the data. fullLength sums 3 + length per subfield, so the inner
                        // loop stops at the end of the fourth field's data.
                        int fullLength = 0;
                        //记录当前开始Start = start;
                        int tempStart = start;
                        // A contact is created only here. A block without a type-10 fourth field
                        // therefore yields no contact, and Data returns null.
                        contact = new InnerContactRecord();
                        while (fullLength < length)
                        {
                            //读字段总长度
                            Int16 tL = BitConverter.ToInt16(datas, tempStart);
                            tempStart += 2;
                            byte field = datas[tempStart];
                            tempStart += 1;
                            fullLength += tL + 3;
                            string content = string.Empty;
                            byte[] content_bt = new byte[tL];
                            Array.Copy(datas, tempStart, content_bt, 0, tL);
                            // By default each byte becomes one char with the same code, 0 to 255.
                            // The codes listed next are decoded again with a real encoding.
                            for (int i = 0; i < content_bt.Length; i++)
                            {
                                content += ((char)content_bt[i]).ToString();
                            }
                            //特殊字段,第一字节,值为1,需特殊处理
                            if (field == 160 || //姓名字段
                                field == 161 || //公司字段
                                field == 197 ||//家庭地址城市字段
                                field == 163 ||//工作地址字段
                                field == 166 ||//工作地址城市字段
                                field == 167 ||//工作地址省字段
                                field == 169 ||//工作地址国家字段
                                field == 170 ||//职位字段
                                field == 198 ||//家庭地址省字段
                                field == 199 ||//家庭地址邮政编码字段
                                field == 200 ||//家庭地址国家字段
                                field == 187 ||//联系人Group字段
                                field == 214 //联系人关键字字段
                                )
                            {
                                // For these codes the first data byte selects how the rest is
                                // decoded: 1 means big-endian UTF-16, any other value means UTF-8.
                                // For example, bytes 01 00 41 decode to "A". The selector byte
                                // itself is left out of the text.
                                if (content_bt[0] == 1)
                                {
                                    content = System.Text.Encoding.BigEndianUnicode.GetString(datas, tempStart + 1, tL - 1);
                                }
                                else
                                {
                                    content = System.Text.Encoding.UTF8.GetString(datas, tempStart + 1, tL - 1);
                                }
                            }
                            // Leading and trailing NUL chars are removed from every value,
                            // whatever encoding produced it.
                            content = content.Trim(new char[] { (char)00 });
                            tempStart += tL;
                            // Many kinds are matched by two codes: a small one, and one in the 160
                            // to 214 range. Only the larger codes go through the encoding selector
                            // above.
                            switch (field)
                            {
                                case 0x20:
                                case 160:// 姓名
                                    // The first name value fills GivenName and the second fills
                                    // FamilyName; later ones are dropped. A GivenName holding only
                                    // a NUL counts as empty.
                                    if (string.IsNullOrEmpty(contact.Record.GivenName) || contact.Record.GivenName == "\0")
                                    {
                                        contact.Record.GivenName = content;
                                    }
                                    else if (string.IsNullOrEmpty(contact.Record.FamilyName))
                                    {
                                        contact.Record.FamilyName = content;
                                    }
                                    break;
                                case 0x3D:// 家庭地址
                                    if (string.IsNullOrEmpty(home.Address))
                                    {
                                        home.Address = content;
                                    }
                                    break;
                                case 0x3E:// 家庭地址扩展信息
                                    // The extension text becomes the address itself when no main
                                    // address came first; otherwise it goes to ExtendedData.
                                    if (string.IsNullOrEmpty(home.Address))
                                    {
                                        home.Address = content;
                                    }
                                    else
                                    {
                                        home.ExtendedData = content;
                                    }
                                    break;
                                case 0x45:// 家庭地址城市
                                case 197:
                                    home.City = content;
                                    break;
                                case 70:// 家庭地址省
                                case 198:
                                    home.Province = content;
                                    break;
                                case 71:// 家庭地址邮政编码
                                case 199:
                                    home.PostalCode = content;
                                    break;
                                case 72:// 家庭地址国家
                                case 200:
                                    home.Country = content;
                                    break;
                                case 0x23:// 工作地址
                                case 163:
                                    if (string.IsNullOrEmpty(work.Address))
                                    {
                                        work.Address = content;
                                    }
                                    break;
                                case 0x24:// 工作地址扩展信息
                                    // Same rule as the home extension: the text fills Address when
                                    // it is empty, otherwise ExtendedData.
                                    if (string.IsNullOrEmpty(work.Address))
                                    {
                                        work.Address = content;
                                    }
                                    else
                                    {
                                        work.ExtendedData = content;
                                    }
                                    break;
                                case 0x26:// 工作地址城市
                                case 166:
                                    work.City = content;
                                    break;
                                case 0x27:// 工作地址省
                                case 167:
                                    work.Province = content;
                                    break;
                                case 40:// 工作地址邮政编码
                                    work.PostalCode = content;
                                    break;
                                case 0x29:// 工作地址国家
                                case 169:
                                    work.Country = content;
                                    break;
                                case 1:// 邮箱
                                    email.Value = content;
                                    break;
                                case 0x21:// 公司
                                case 161:
                                    organization.Company = content;
                                    break;
                                case 0x2a:// 职位
                                case 170:
                                    organization.Job = content;
                                    break;
                                case 0x36:// 主页
                                    website.Value = content;
                                    break;
                                case 0x37:// 状态
                                    // Code 0x37 fills the organization's Title. AddDetail keeps
                                    // the organization only when Company is also set.
                                    organization.Title = content;
                                    break;
                                case 0x3b:// 分组
                                case 187:
                                    // The value is split on commas into one group per piece, with
                                    // no trimming. "Family,Work" gives two groups, and an empty
                                    // value gives one group with an empty name.
                                    string[] categories = null;
                                    if (content.Contains(","))
                                    {
                                        categories = content.Split(new char[] { ',' });
                                    }
                                    else
                                    {
                                        categories = new string[] { content };
                                    }

                                    // These locals are declared in this section but used by the
                                    // birthday, anniversary and keyword cases, because all
                                    // sections of one switch share a single scope. They shadow the
                                    // fields of the same names, which is why the date cases write
                                    // through this.birthday and this.anniversary.
                                    DateTime birthday;
                                    DateTime anniversary;
                                    ContactRecord.StringPropertyRecord nickname;

                                    foreach (string category in categories)
                                    {
                                        ContactGroupRecord group = new ContactGroupRecord();
                                        group.Name = category;
                                        contact.Groups.Add(group);
                                    }
                                    break;
                                case 6:// 工作电话
                                    // Each phone kind has a fixed label, also used as its Name,
                                    // and Primary set to 1. A repeated code overwrites the earlier
                                    // number.
                                    phonework.LabelName = "PhoneWork";
                                    phonework.Value = content;
                                    phonework.Name = phonework.LabelName;
                                    phonework.Primary = 1;
                                    break;
                                case 16:// 工作电话2
                                    phonework2.LabelName = "PhoneWork2";
                                    phonework2.Value = content;
                                    phonework2.Name = phonework2.LabelName;
                                    phonework2.Primary = 1;
                                    break;
                                case 7:// 家庭电话
                                    phonehome.LabelName = "PhoneHome";
                                    phonehome.Value = content;
                                    phonehome.Name = phonehome.LabelName;
                                    phonehome.Primary = 1;
                                    break;
                                case 17:// 家庭电话2
                                    phonehome2.LabelName = "PhoneHome2";
                                    phonehome2.Value = content;
                                    phonehome2.Name = phonehome2.LabelName;
                                    phonehome2.Primary = 1;
                                    break;
                                case 8:// 手机
                                    mobile.LabelName = "Mobile";
                                    mobile.Value = content;
                                    mobile.Name = mobile.LabelName;
                                    mobile.Primary = 1;
                                    break;
                                case 19:// 手机2
                                    mobile2.LabelName = "Mobile2";
                                    mobile2.Value = content;
                                    mobile2.Name = mobile2.LabelName;
                                    mobile2.Primary = 1;
                                    break;
                                case 18:// 电话3
                                    phoneother.LabelName = "PhoneOther";
                                    phoneother.Value = content;
                                    phoneother.Name = phoneother.LabelName;
                                    phoneother.Primary = 1;
                                    break;
                                case 20:// 家庭传真
                                    homefax.LabelName = "Home Fax";
                                    homefax.Value = content;
                                    homefax.Name = homefax.LabelName;
                                    homefax.Primary = 1;
                                    break;
                                case 3:// 工作传真
                                    workfax.LabelName = "Work Fax";
                                    workfax.Value = content;
                                    workfax.Name = workfax.LabelName;
                                    workfax.Primary = 1;
                                    break;
                                case 0x52:// 生日
                                    // Dates must read as day/month/year; for example, "05/03/1990"
                                    // is 5 March 1990. Any other text leaves the field at its
                                    // default, which AddDetail skips.
                                    if (DateTime.TryParseExact(content, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out birthday))
                                    {
                                        this.birthday.Value = birthday;
                                    }
                                    break;
                                case 0x53:// 纪念日
                                    if (DateTime.TryParseExact(content, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out anniversary))
                                    {
                                        this.anniversary.Value = anniversary;
                                    }
                                    break;
                                case 0x4d:// 照片
                                    // The photo keeps the raw subfield bytes, not the decoded
                                    // text.
                                    contact.Record.PictureData = content_bt;
                                    break;
                                //关键字
                                case 0x56:
                                case 214:
                                    // Each keyword value adds a separate nickname, so repeated
                                    // values are all kept.
                                    nickname = new ContactRecord.StringPropertyRecord();
                                    nickname.Value = content;
                                    nickNames.Add(nickname);
                                    break;
                                default:
                                    break;
                            }
                        }

                    }
                    // The outer offset skips the whole field. This includes the fourth field,
                    // whose subfields were read through tempStart.
                    start += length;
                    tLength += 3 + length;
                    if (tLength >= backUpLength)
                    {
                        break;
                    }
                }
                //加入地址,邮箱,电话等信息
                AddDetail();
                // The returned offset points just past the last field that was read.
                return start;
            }
            catch (Exception ee)
            {

                Trace.WriteLine("Parse BBB Contact error:" + ee.Message);
                return start;
            }
        }

        #endregion

        /// <summary>
        /// 加入地址等信息
        /// </summary>
        private void AddDetail()
        {
            // Nothing is filled in when no contact subfield data was seen.
            if (contact != null)
            {
                // An address is kept when any one of its parts is set.
                if (!string.IsNullOrEmpty(home.Address) || !string.IsNullOrEmpty(home.City) ||
                    !string.IsNullOrEmpty(home.Country) || !string.IsNullOrEmpty(home.Province) ||
                    !string.IsNullOrEmpty(home.Street) || !string.IsNullOrEmpty(home.PostalCode) ||
                    !string.IsNullOrEmpty(home.POBox) || !string.IsNullOrEmpty(home.ExtendedData))
                { address.Add(home); }
                if (!string.IsNullOrEmpty(work.Address) || !string.IsNullOrEmpty(work.City) ||
                    !string.IsNullOrEmpty(work.Country) || !string.IsNullOrEmpty(work.Province) ||
                    !string.IsNullOrEmpty(work.Street) || !string.IsNullOrEmpty(work.PostalCode) ||
                    !string.IsNullOrEmpty(work.POBox) || !string.IsNullOrEmpty(work.ExtendedData))
                {
                    address.Add(work);
                }
                // Home comes before work in the address array when both are set.
                contact.Record.Addresses = address.ToArray();
                if (!string.IsNullOrEmpty(email.Value))
                {
                    emails.Add(email);
                }
                contact.Record.Emails = emails.ToArray();
                // An organization without a Company is dropped, even if Job or Title were set.
                if (!string.IsNullOrEmpty(organization.Company))
                {
                    organizations.Add(organization);
                }
                contact.Record.Organizations = organizations.ToArray();
                if (!string.IsNullOrEmpty(website.Value))
                {
                    websites.Add(website);
                }
                contact.Record.Websites = websites.ToArray();
                // Phones are added in a fixed order whatever order their codes arrived in: home,
                // home 2, work, work 2, mobile, mobile 2, work fax, home fax, other.
                if (!string.IsNullOrEmpty(phonehome.Value))
                {
                    phones.Add(phonehome);
                }
                if (!string.IsNullOrEmpty(phonehome2.Value))
                {
                    phones.Add(phonehome2);
                }
                if (!string.IsNullOrEmpty(phonework.Value))
                {
                    phones.Add(phonework);
                }
                if (!string.IsNullOrEmpty(phonework2.Value))
                {
                    phones.Add(phonework2);
                }
                if (!string.IsNullOrEmpty(mobile.Value))
                {
                    phones.Add(mobile);
                }
                if (!string.IsNullOrEmpty(mobile2.Value))
                {
                    phones.Add(mobile2);
                }
                if (!string.IsNullOrEmpty(workfax.Value))
                {
                    phones.Add(workfax);
                }
                if (!string.IsNullOrEmpty(homefax.Value))
                {
                    phones.Add(homefax);
                }
                if (!string.IsNullOrEmpty(phoneother.Value))
                {
                    phones.Add(phoneother);
                }
                contact.Record.PhoneNumbers = phones.ToArray();
                // A birthday counts only if it is later than 1 January 1800, which leaves out the
                // default value and very old dates. The anniversary test against DateTime's
                // minimum keeps any parsed date.
                if (birthday.Value > new DateTime(1800, 1, 1))
                {
                    dates.Add(birthday);
                }
                if (anniversary.Value > new DateTime(1, 1, 1))
                {
                    dates.Add(anniversary);
                }
                contact.Record.Dates = dates.ToArray();
                // Account name and type are fixed values. Both timestamps are the time of parsing,
                // not values from the data.
                contact.Record.AccountName = "BlackBerry";
                contact.Record.AccountType = "BlackBerry";
                contact.Record.CreateTime = DateTime.Now;
                contact.Record.ModifiedTime = DateTime.Now;
                contact.Record.NickNames = nickNames.ToArray();
            }
        }

        /// <summary>
        /// Returns null if no contact was parsed, or if T is neither InnerContactRecord nor a base
        /// of it.
        /// </summary>
        internal override T Data
        {
            get
            {
                return this.contact as T;
            }
        }
    }

    /// <summary>
    /// Pairs a ContactRecord with its list of groups; both are created on first access.
    /// </summary>
    internal class InnerContactRecord
    {
        private ContactRecord record;
        private List<ContactGroupRecord> groups;


        public ContactRecord Record
        {
            get
            {
                // A new record gets empty arrays for IM addresses, SIP entries, notes and
                // nicknames. Of these, only nicknames are replaced later, by AddDetail.
                if (record == null)
                {
                    record = new ContactRecord();
                    record.IMAddresses = new ContactRecord.IMAddressPropertyRecord[0];
                    record.Sips = new ContactRecord.NormalPropertyRecord[0];
                    record.Notes = new ContactRecord.StringPropertyRecord[0];
                    record.NickNames = new ContactRecord.StringPropertyRecord[0];
                }
                return record;
            }
        }

        public List<ContactGroupRecord> Groups
        {
            get
            {
                if (groups == null)
                {
                    groups = new List<ContactGroupRecord>();
                }
                return groups;
            }
        }

    }
}
