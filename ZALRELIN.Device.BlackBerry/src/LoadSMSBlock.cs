/*
 * Parses one binary SMS block into an InnerSMSRecord. ParseBlock first lets the base class read
 * the block header. It then takes the time, send state and read flag from fixed offsets after the
 * header, and walks the length-prefixed fields for the number, the session id and the text. The
 * single record is created in the constructor and filled in place, and Data hands it out cast to
 * T.
 */
namespace ZALRELIN.Device.BlackBerry
{
    using System;
    using System.Diagnostics;
    using ZALRELIN.Device.BlackBerry.Serialization;

    /// <summary>
    /// 短信数据块操作类
    /// </summary>
    internal class SMSLoadBlock<T> : BaseLoadBlock<T> where T : class
    {
        private InnerSMSRecord record;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SMSLoadBlock(string dbName)
            : base(dbName)
        {
            this.record = new InnerSMSRecord();
        }

        #region 内容解析

        /// <summary>
        /// 内容解析
        /// </summary>
        /// <param name="datas">数据源</param>
        /// <param name="start">开始Start</param>
        /// <returns></returns>
        public override int ParseBlock(byte[] datas, int start)
        {
            int recordLength = 0;
            int materialLength =0;
            int flag = 0;

            Int16 length = 0;
            int temp_offset =0;

            try
            {
                // The base class reads the header and returns the offset of the first field. If
                // TotalRecordLength is not positive or fewer than 16 bytes remain, no fields are
                // read and the record keeps its defaults.
                start = base.ParseBlock(datas, start);

                if (this.TotalRecordLength > 0 && start + 16 <= datas.Length)
                {
                    recordLength = 7;
                    materialLength = 0;

                    temp_offset = start;

                    //8byte time,超出范围为无效值
                    long time = BitConverter.ToInt64(datas, temp_offset + 16);
                    // The time is in milliseconds since 1970-01-01, read 16 bytes into the block.
                    // Zero, negative values and values above MaxTimeSpan leave the epoch itself.
                    // For example, 86400000 gives 2 January 1970.
                    DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
                    if (MaxTimeSpan >= time && time > 0)
                    {
                        dt = dt.AddMilliseconds(time);
                    }
                    // ToLocalTime treats this unspecified-kind value as UTC.
                    this.record.Record.Time = dt.ToLocalTime();
                    length = 0;

                    // Byte 4 of the block selects the send state, and most values mean delivered.
                    // The values 96, 112 and 120 defer to byte 11: 1 means delivered, 127 means
                    // failed, and any other value leaves the state as it was.
                    switch (datas[temp_offset + 4])
                    {
                        case 0:
                        case 16:
                        case 24:
                        case 32:
                        case 48:
                        case 56:
                        case 224:
                        case 248:
                            this.record.Record.SendState = SmsSendState.DelieveSucceed;
                            break;
                        case 96:
                        case 112:
                        case 120:
                            //0x60,0x70,0x78
                            if (datas[temp_offset + 11] == 1)
                            {
                                this.record.Record.SendState = SmsSendState.DelieveSucceed;
                            }
                            else if (datas[temp_offset + 11] == 127)
                            {
                                this.record.Record.SendState = SmsSendState.DelieveFailed;
                            }
                            break;
                        default:
                            this.record.Record.SendState = SmsSendState.DelieveSucceed;
                            break;
                    }
                    // When byte 3 is 1 the state becomes Read whatever byte 4 holds, replacing the
                    // result above.
                    if (datas[temp_offset + 3] == 1)
                    {
                        switch (datas[temp_offset + 4])
                        {
                            case 1:
                            case 16:
                            case 17:
                            case 24:
                            case 33:
                                this.record.Record.SendState = SmsSendState.Read;
                                break;
                            default:
                                this.record.Record.SendState = SmsSendState.Read;
                                break;
                        }
                    }
                    // Fields are walked as a 2-byte length, a 1-byte type, then the data.
                    // recordLength starts at 7 and adds 3 + length per field until it reaches
                    // TotalRecordLength. With a total of 30 and fields of 5 and 12 bytes it goes
                    // 7, 15, 30 and stops.
                    while (recordLength > 0)
                    {
                        flag++;
                        length = BitConverter.ToInt16(datas, start);
                        start += 2;
                        byte operatorType = datas[start];
                        start++;
                        if (start + length > datas.Length)
                        {
                            // A field running past the buffer ends the walk; values already read
                            // are kept.
                            break;
                        }
                        if (length > 0)
                        {
                            //短信号码
                            if (operatorType == 2)
                            {
                                byte[] num_bt = new byte[length];
                                Array.Copy(datas, start, num_bt, 0, length);
                                string num = System.Text.Encoding.UTF8.GetString(num_bt).Trim(new char[] { (char)00 });
                                // Only the text after the last inner NUL is kept, so "x\0555"
                                // gives "555". Each number is appended with a comma, so several
                                // recipients join into one list.
                                int identifyIndex = num.LastIndexOf('\0');
                                if (identifyIndex > 0 && identifyIndex + 1 < num.Length)
                                {
                                    num = num.Substring(identifyIndex + 1);
                                }
                                this.record.Record.Number += num.Trim() + ",";
                            }
                            if (operatorType == 17)
                            {
                                // The session id is read as a 64-bit integer from the start of the
                                // field.
                                this.record.SessionId = BitConverter.ToInt64(datas, start);
                            }
                            // When byte 32 of the block is 2, the text below is decoded byte pair
                            // by byte pair instead of as UTF-8.
                            bool isHandset = datas[temp_offset + 32] == 2;
                            //短信内容
                            if (operatorType == 4)
                            {
                                //消息内容2
                                byte[] content_bt = new byte[length];
                                Array.Copy(datas, start, content_bt, 0, length);
                                if (isHandset)
                                {
                                    //解析方式不能用System.Text.Encoding,到这种编码不支持的情况,遍历解析
                                    for (int i = 0; i < length; i++)
                                    {
                                        // Bytes are paired as big-endian 16-bit units, with i
                                        // advancing twice per pass. For example, 00 48 00 69 gives
                                        // "Hi".
                                        Int64 _value = content_bt[i++] * 256 + content_bt[i];
                                        this.record.Record.Content += ((char)_value).ToString();
                                    }
                                }
                                else
                                {
                                    this.record.Record.Content = System.Text.Encoding.UTF8.GetString(content_bt);
                                }
                                this.record.Record.Content = this.record.Record.Content.Trim(new char[] { (char)00 });
                            }
                            start += length;
                            recordLength += 3 + length;
                            if (recordLength >= this.TotalRecordLength)
                            {
                                flag = 0;
                                break;
                            }
                        }
                        else
                        {
                            // An empty field still counts its 3 header bytes toward the total.
                            recordLength += 3;
                            if (recordLength >= this.TotalRecordLength)
                            {
                                flag = 0;
                                break;
                            }
                        }
                    }
                    // Drops the comma left after the last number.
                    this.record.Record.Number = this.record.Record.Number.TrimEnd(new char[] { ',' });

                }
                return start;
            }
            catch (Exception ee)
            {
                // The error is traced, and the offset reached so far is returned with the record
                // partly filled.
                Trace.WriteLine("Parse BBB SMS error:" + ee.Message);
                return start;
            }
        }

        #endregion

        internal override T Data
        {
            // Null unless T is InnerSMSRecord or one of its bases.
            get { return this.record as T; }
        }
    }

    /// <summary>
    /// 内部短信记录
    /// </summary>
    internal class InnerSMSRecord
    {
        private MsgItemRecord msgItemRecord;

        public MsgItemRecord Record
        {
            get
            {
                if (msgItemRecord == null)
                {
                    // Created on first access as an inbox message already marked read. ParseBlock
                    // sets Time, SendState, Number and Content, but not these two.
                    msgItemRecord = new MsgItemRecord();
                    msgItemRecord.SmsType = SmsType.Inbox;
                    msgItemRecord.Read = true;
                }
                return msgItemRecord;
            }
        }

        /// <summary>
        /// Filled from a type-17 field; stays 0 when the block has none.
        /// </summary>
        public long SessionId { get; set; }

    }
}
