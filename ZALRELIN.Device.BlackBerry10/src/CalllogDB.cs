/*
 * Reads call history from a SQLite database inside an unzipped backup and turns each row into a
 * BaseCalllogRecord. The constructor picks the database directory from the version. GetCalllogList
 * then picks the matching query, runs it through a SqliteHelper created on first use, and maps
 * each row, skipping rows without a number. CalllogItem is the row shape the query fills, and its
 * field names match the query's column aliases.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.Base;
using System.IO;
using ZALRELIN.Common;

namespace ZALRELIN.Device.BlackBerry
{
    [System.Reflection.Obfuscation]
    public class CalllogItem : DataRecord
    {
        public int id;
        public string number;
        public DateTime time;
        public int duration;
        public string calltype;
        public int contactid;
        public string contactName;
    }

    internal class CalllogDB
    {
        private ZALRELIN.Common.Data.SqliteHelper sqlHelper;
        private VersionKind version;
        /// <summary>
        /// Only VersionKind.V10_3_1 uses the _startup_data directory; every other version value
        /// falls back to this one.
        /// </summary>
        private const string DB_DIR_below10_3_1 = "S/settings/accounts/1000/sysdata/pim/db";
        private const string DB_DIR_10_3_1 = "S/settings/accounts/1000/_startup_data/sysdata/pim/db";
        private const string CalllogDB_FILENAME = "8-pim.db";
        
        string localDBPath;


        private class SQLQuery
        {
            /// <summary>
            /// The two queries differ only in the join: this one pairs Call.id with CallDetail.id,
            /// the other pairs it with CallDetail.call_id.
            /// </summary>
            public static string SelectCalllog_above10_3_1 = "select CallDetail.id as id,"
                                 +"CallDetail.phone_number as number,"
                                 +"CallDetail.start_date as time,"
                                 +"CallDetail.duration,"
                                 +"Call.id as contactid, "
                                 +"CallDetail.call_type as calltype "
                                 +"from Call "
                                 +"join CallDetail on Call.id = CallDetail.id";

            public static string SelectCalllog_below10_3_1 = "select CallDetail.id as id,"
                                 +"CallDetail.phone_number as number,"
                                 +"CallDetail.start_date as time,"
                                 +"CallDetail.duration,"
                                 +"Call.id as contactid, "
                                 +"CallDetail.call_type as calltype "
                                 +"from Call "
                                 +"join CallDetail on Call.id = CallDetail.call_id";

        }

        public CalllogDB(VersionKind version, string dbPath)
        {
            this.version = version;
            
            string dbDir = string.Empty;
            if (version == VersionKind.V10_3_1)
            {
                dbDir = DB_DIR_10_3_1;
            }
            else
            {
                dbDir = DB_DIR_below10_3_1;
            }

            // Nested Path.Combine appends the chosen directory constant and then the file name to
            // dbPath; the constants themselves already use forward slashes.
            localDBPath = Path.Combine(dbPath, Path.Combine(dbDir, CalllogDB_FILENAME));
            if (!OSUtils.IsWindows)
            {
                // On non-Windows systems any backslash, such as one carried in dbPath, becomes a
                // forward slash so the path resolves there.
                localDBPath = localDBPath.Replace("\\", "/");
            }
        }
        /// <summary>
        /// Load Calllogs from db
        /// </summary>
        /// <returns></returns>
        public IList<BaseCalllogRecord> GetCalllogList()
        {
            IList<BaseCalllogRecord> calllogList = new List<BaseCalllogRecord>();
            // A missing database yields an empty list without creating the SqliteHelper.
            if (!File.Exists(this.localDBPath))
                return calllogList;
            try
            {
                var query = string.Empty;
                if (version == VersionKind.V10_3_1)
                {
                    query = SQLQuery.SelectCalllog_above10_3_1;
                }
                else
                {
                    query = SQLQuery.SelectCalllog_below10_3_1;
                }
                IList<CalllogItem> calllogItems = SQLHelper.ExecuteDataList<CalllogItem>(query);
                foreach (CalllogItem item in calllogItems)
                {
                    // Rows with a null or empty number are dropped rather than turned into
                    // records.
                    if (string.IsNullOrEmpty(item.number))
                    {
                        continue;
                    }
                    BaseCalllogRecord record = new BaseCalllogRecord();
                    record.id = item.id;
                    record.number = item.number;
                    record.time = item.time.ToLocalTime();
                    // duration holds whole seconds, so a value of 75 becomes a TimeSpan of
                    // 00:01:15.
                    record.duration = new TimeSpan(0, 0, item.duration);
                    record.contactid = item.contactid;

                    // Any calltype other than the three handled strings leaves record.calltype at
                    // the value a new BaseCalllogRecord holds, and the record is still added.
                    switch (item.calltype)
                    {
                        case "missed":
                            record.calltype = ZALRELIN.Device.CallType.Missed;
                            break;
                        case "outgoing":
						{
							// An outgoing call with zero duration is recorded as Rejected, and one
							// with a positive duration as Outgoing.
							if(item.duration>0)
							{
								record.calltype = ZALRELIN.Device.CallType.Outgoing;
							}
							else
							{
								record.calltype = ZALRELIN.Device.CallType.Rejected;
							}
							break;
						}
                        case "incoming":
                        {
							if(item.duration>0)
							{
								record.calltype = ZALRELIN.Device.CallType.Incoming;
							}
							else
							{
								//in 10.3, incoming call with 0 time is missed call.
								record.calltype = ZALRELIN.Device.CallType.Missed;
							}
                            break;
                        }
                    }
                    calllogList.Add(record);
                }
            }
            catch (Exception ex)
            {
                // A failure while querying or mapping is logged, and the records built before it
                // are still returned.
                Loger.WriteLine(string.Format("Load Calllog error:{0}", ex.Message), LogLevel.Error);
            }

            return calllogList;
        }

        private SqliteHelper SQLHelper
        {
            get
            {
                // Created once per CalllogDB on first use and reused for later queries against the
                // same path.
                if (sqlHelper == null)
                {
                    sqlHelper = new SqliteHelper(this.localDBPath);
                }

                return sqlHelper;
            }
        }
    }
}
