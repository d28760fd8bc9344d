/*
 * Parses stored database records from a byte array into call log entries. BaseLoadBlock reads a
 * fixed record header and returns the offset just after it. The two derived blocks then read
 * type-length-value fields, each made of a two-byte length, a one-byte id and the payload. They
 * map the ids they know to a number, name, duration, call type and time, and end each pass by
 * building an InnerCallLog. Data returns that entry's inner CalllogRecord cast to T. ParseBlock
 * returns the offset where it stopped reading.
 */
using System;
using System.Text;
using System.Diagnostics;

namespace ZALRELIN.Device.BlackBerry
{
    class DataBlock
    {
        public DataBlock()
        {
        }
    }

    class BaseLoadBlock<T>
    {
        short dataBaseID;
        int totalRecordLength;
        byte databaseVersionrecode;
        short databaseRecordHandle;
        int databaseRecordUniqueID;
        string databaseName;

        public BaseLoadBlock(string databaseName)
        {
            this.databaseName = databaseName;
        }

        protected virtual short DatabaseID { get { return dataBaseID; } }
        protected virtual int TotalRecordLength { get { return totalRecordLength; } }
        protected virtual byte DatabaseVersionrecode { get { return databaseVersionrecode; } }
        protected virtual short DatabaseRecordHandle { get { return databaseRecordHandle; } }
        protected virtual int DatabaseRecordUniqueID { get { return databaseRecordUniqueID; } }
        public string DatabaseName { get { return databaseName; } }
        /// <summary>
        /// Milliseconds between the Unix epoch and the later fixed date, recomputed on each read.
        /// The call log parser uses it as an upper bound on stored timestamps, which it reads as
        /// millisecond counts from the epoch.
        /// </summary>
        public long MaxTimeSpan
        {
            get
            {
                return (long)(new DateTime(9999, 12, 12) - new DateTime(1970, 1, 1)).TotalMilliseconds;
            }
        }
       
        /// <summary>
        /// Reads in BitConverter's host byte order. The header is a 2-byte database id, then 6
        /// bytes skipped only when that id is negative, a 4-byte total length, 1 version byte, a
        /// 2-byte handle and a 4-byte unique id. Example: from start 0, a non-negative id returns
        /// 13 and a negative one returns 19. An array too short for the header throws, and the
        /// derived parsers catch that.
        /// </summary>
        public virtual int ParseBlock(byte[] datas, int start)
        {
            dataBaseID = BitConverter.ToInt16(datas, start);
            start += 2;
            if (dataBaseID < 0)
            {
                start += 6;
            }
            totalRecordLength = BitConverter.ToInt32(datas, start);
            start += 4;
            databaseVersionrecode = datas[start];
            start++;
            databaseRecordHandle = BitConverter.ToInt16(datas, start);
            start += 2;
            databaseRecordUniqueID = BitConverter.ToInt32(datas, start);
            start += 4;
            return start;
        }

        /// <summary>
        /// The base block has no parsed content and returns default(T); the derived blocks return
        /// the record they built.
        /// </summary>
        internal virtual T Data
        {
            get
            {
                return default(T);
            }
        }
    }

    class LoadCallLogBlock<T> : BaseLoadBlock<T> where T : class
    {
        InnerCallLog callLog;

        public LoadCallLogBlock(string dbName)
            : base(dbName)
        {

        }

        public override int ParseBlock(byte[] datas, int start)
        {
            try
            {
                start = base.ParseBlock(datas, start);
                // TLV_Num starts at 7 and grows by 3 plus the payload length for each field; the
                // loop stops once it reaches the header's TotalRecordLength. Example: with a total
                // of 20, fields of 4 and then 5 bytes bring it to 14 and then 22, so two fields
                // are read.
                short TLV_Length = 0;
                int TLV_Num = 7;

                string number = "";
                string name = "";
                int duration = 0;
                CallType status = CallType.Incoming;
                DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0);

                while (TLV_Num > 0)
                {
                    TLV_Length = BitConverter.ToInt16(datas, start);
                    start += 2;
                    byte TLV_ID = datas[start];
                    start++;

                    // Stops before a payload that would run past the end of the array, or at a
                    // zero or negative length. The fields read so far still make up the entry,
                    // because it is built after the loop.
                    if (start + TLV_Length > datas.Length || TLV_Length <= 0)
                        break;

                    switch (TLV_ID)
                    {
                        case 2:
                            // The call type is taken only when the database name equals "Phone
                            // Call Logs". For any other name, or a byte other than 0 to 3, it
                            // stays Incoming.
                            if (this.DatabaseName == "Phone Call Logs")
                            {
                                switch (datas[start])
                                {
                                    case 0:
                                        status = CallType.Missed;
                                        break;
                                    case 1:
                                        status = CallType.Outgoing;
                                        break;
                                    case 2:
                                        status = CallType.Outgoing;
                                        break;
                                    case 3:
                                        status = CallType.Blocked;
                                        break;
                                }
                            }
                            break;
                        case 3:
                            duration = BitConverter.ToInt32(datas, start);
                            break;
                        case 4:
                            long ticks = BitConverter.ToInt64(datas, start);
                            // A timestamp at or above MaxTimeSpan is ignored and the time stays at
                            // the epoch. The epoch value has an unspecified kind, so ToLocalTime
                            // treats it as UTC.
                            if (this.MaxTimeSpan > ticks)
                            {
                                dateTime = dateTime.AddMilliseconds(ticks);
                                dateTime = dateTime.ToLocalTime();
                            }
                            break;
                        case 12:
                            // The payload is decoded as UTF-8. Trailing NUL characters are removed
                            // later, in InnerCallLog.
                            number = Encoding.UTF8.GetString(datas, start, (int)TLV_Length);
                            break;
                        case 31:
                        // Both ids carry the name; if both appear, the later field wins.
                        case 159:
                            name = Encoding.UTF8.GetString(datas, start, (int)TLV_Length);
                            break;
                    }

                    // The offset moves past every payload, known id or not, so fields with
                    // unlisted ids are skipped.
                    start += TLV_Length;

                    TLV_Num += 3 + TLV_Length;
                    if (TLV_Num >= TotalRecordLength)
                        break; //退出循环

                }
                // callLog is replaced only when parsing gets this far without an exception.
                this.callLog = new InnerCallLog(status, number, duration, dateTime, name.Trim('\0'));
                return start;

            }
            catch (Exception e)
            {
                Trace.WriteLine("Parse BBB CallLog error:" + e.Message);
                return start;
            }
        }



        internal override T Data
        {
            get
            {
                // Needs a ParseBlock call that has completed, because only that sets callLog. The
                // as cast yields null when T is not a type that CalllogRecord converts to.
                return this.callLog.Record as T;
            }
        }


    }

    class LoadCallHistoryBlock<T> : BaseLoadBlock<T>  where T : class
    {
        InnerCallLog callLog;

        public LoadCallHistoryBlock(string databaseName)
            : base(databaseName)
        {

        }

        public override int ParseBlock(byte[] datas, int start)
        {          
            try
            {
                start = base.ParseBlock(datas, start);
                short TLV_Length = 0;
                int TLV_Num = 7;
                string number = "";
                string name = "";
                int duration = 0;
                CallType status = CallType.Incoming;
                DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0);

                while (TLV_Num > 0)
                {
                    TLV_Length = BitConverter.ToInt16(datas, start);
                    start += 2;
                    byte TLV_ID = datas[start];
                    start++;

                    if (start + TLV_Length > datas.Length || TLV_Length <= 0)
                        break;
                    switch (TLV_ID)
                    {
                        case 4:
                            // In this format the call type is under id 4 and is read whatever the
                            // database name. Bytes 0 to 2 map to Missed, Outgoing and Blocked; any
                            // other byte leaves Incoming.
                            switch (datas[start])
                            {
                                case 0:
                                    status = CallType.Missed;
                                    break;
                                case 1:
                                    status = CallType.Outgoing;
                                    break;
                                case 2:
                                    status = CallType.Blocked;
                                    break;
                            }
                            break;
                        case 2:
                            duration = BitConverter.ToInt32(datas, start);
                            break;
                        case 3:
                            // The milliseconds are added with no MaxTimeSpan check, and the result
                            // is converted to local time the same way as in the call log parser.
                            long ticks = BitConverter.ToInt64(datas, start);
                            dateTime = dateTime.AddMilliseconds(ticks);
                            dateTime = dateTime.ToLocalTime();
                            break;
                        case 5:
                            number = Encoding.UTF8.GetString(datas, start, (int)TLV_Length);
                            break;
                        case 10:
                            // Id 10 appends each byte as one char with that byte's value, while id
                            // 138 replaces the whole name with UTF-8 text. Whichever of them comes
                            // later decides the name.
                            for (int i = 0; i < (int)TLV_Length; i++)
                            {
                                name += ((char)datas[start + i]).ToString();
                            }
                            break;
                        case 138:
                            name = Encoding.UTF8.GetString(datas, start, (int)TLV_Length);
                            break;
                        // Ids 6 to 9 are read past without being used, just like any id not
                        // listed.
                        case 6:
                            break;
                        case 7:
                            break;
                        case 8:
                            break;
                        case 9:
                            break;
                    }

                    start += TLV_Length;
                    TLV_Num += 3 + TLV_Length;
                    if (TLV_Num >= TotalRecordLength)
                    {
                        break; //退出循环
                    }
                }
                this.callLog = new InnerCallLog(status, number, duration, dateTime, name.Trim('\0'));
                return start;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Parse BBB Contact error:" + e.Message);
                return start;
            }

        }



        internal override T Data
        {
            get
            {
                return this.callLog.Record as T;
            }
        }


    }


    /// <summary>
    /// Builds its own separate CalllogRecord from the parsed values and exposes it through Record,
    /// which is what the parsers' Data getters return. The number has NUL characters trimmed here;
    /// both parsers trim the name before passing it in.
    /// </summary>
    class InnerCallLog : ZALRELIN.Device.BlackBerry.Serialization.CalllogRecord
    {
        ZALRELIN.Device.BlackBerry.Serialization.CalllogRecord record;

        public InnerCallLog(CallType status, string number, int duration, DateTime date, string name)
        {
            this.record = new ZALRELIN.Device.BlackBerry.Serialization.CalllogRecord();
            this.record.Time = date;
            this.record.Number = number.Trim('\0');
            this.record.ContactName = name;
            this.record.Duration = duration;
            this.record.CallType = status;
        }

        public ZALRELIN.Device.BlackBerry.Serialization.CalllogRecord Record
        {
            get
            {
                return this.record;
            }
        }
    }


}
