/*
 * Handles the Notes database layout used from iOS 9 on. Notes and attachments are rows of
 * ZICCLOUDSYNCINGOBJECT, their sync state is in ZICCLOUDSTATE and note content is in ZICNOTEDATA.
 * DeleteItem first reads the note's cloud state through GetNoteItemiCloudInfo. Local notes are
 * deleted row by row, while cloud notes are marked for deletion and blanked. On major version 11
 * and later, DeleteiOS11iCloud also writes a transaction row and two change rows and advances the
 * Z_PRIMARYKEY counters. EraserNoteiCloud turns a list of these info objects into a byte command
 * built from their server ids.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using ZALRELIN.Common;
using System.Collections.Generic;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    /// <summary>
    /// 备忘录数据库
    /// </summary>
    internal class EraserNoteDB9 : EraserNotesDB, IEraserNotesDB
    {
        public EraserNoteDB9(string dbPath, Version version, bool needCheckCreateDB)
            : base(dbPath, version)
        {
        }

        /// <summary>
        /// The ZICCLOUDSTATE row pointing at the note supplies ServerId from its Z_PK. If no such
        /// row exists, biCloud keeps its default true, so DeleteItem sends the note down the cloud
        /// path.
        /// </summary>
        public NoteItemiCloudInfo GetNoteItemiCloudInfo(INoteItem item)
        {
            NoteItemiCloudInfo noteItem = new NoteItemiCloudInfo();

            string sql = "select Z_PK as serverid, ZINCLOUD as isicloud from ZICCLOUDSTATE where ZCLOUDSYNCINGOBJECT = @noteid";

            using (SQLiteDataReader reader = this.helper.ExecuteReader(
                sql, new SQLiteParameter("@noteid", item.Id)))
            {
                while (reader.Read())
                {
                    if (reader.IsDBNull(0))
                    {
                        break;
                    }

                    noteItem.ServerId = reader.GetInt32(0);

                    if (!reader.IsDBNull(1))
                    {
                        // Any positive ZINCLOUD counts as iCloud and 0 gives false. A null value
                        // keeps the default true.
                        noteItem.biCloud = reader.GetInt32(1) > 0;
                    }
                }
            }
            return noteItem;
        }

        /// <summary>
        /// 清除已删除的备忘录
        /// </summary>
        /// <returns>true:成功,false:失败</returns>
        public bool RemoveDeletedNotes()
        {
            try
            {
                // Data rows are deleted first because the subquery finds them through the marked
                // objects, which the next statement removes.
                string sql = "delete from ZICNOTEDATA where ZNOTE in( select Z_PK from ZICCLOUDSYNCINGOBJECT where  ZMARKEDFORDELETION = 1)";
                this.helper.ExecuteNonQuery(sql);
                sql = "delete from ZICCLOUDSYNCINGOBJECT where ZMARKEDFORDELETION = 1";
                this.helper.ExecuteNonQuery(sql);
                return true;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("RemoveDeletedNotes failed: ", ex);
                return false;
            }
        }

        public bool DeleteItem(INoteItem item)
        {
            NoteItemiCloudInfo info = this.GetNoteItemiCloudInfo(item);
            // Cloud notes are marked and blanked in place, using the ZICCLOUDSTATE key found
            // above. Other notes are deleted outright.
            if (info.biCloud)
            {
                return this.DeleteiCloudItem(item, info.ServerId);
            }
            return this.DeleteLocalItem(item);
        }

        private bool DeleteLocalItem(INoteItem item)
        {
            try
            {
                // cloudState deletes the object row by Z_PK in ZICCLOUDSYNCINGOBJECT. cloudObj
                // deletes the ZICCLOUDSTATE rows that point at that object.
                string cloudState = "delete from  ZICCLOUDSYNCINGOBJECT where Z_PK = @id";
                string cloudObj = "delete from  ZICCLOUDSTATE where ZCLOUDSYNCINGOBJECT = @id";
                string noteData = "delete from ZICNOTEDATA where ZNOTE = @id";

                // 先删除附件
                foreach (INoteAttachment attac in item.Attachments)
                {
                    // Each attachment is its own object row and is removed with its cloud state.
                    // Attachments get no ZICNOTEDATA delete here.
                    this.helper.ExecuteNonQuery(cloudState, new SQLiteParameter("@id", attac.Id));
                    this.helper.ExecuteNonQuery(cloudObj, new SQLiteParameter("@id", attac.Id));
                }

                 
                // After the attachments, the note's object row, cloud state and content row are
                // deleted. A null Attachments list throws inside the try and is reported as false.
                this.helper.ExecuteNonQuery(cloudState, new SQLiteParameter("@id", item.Id));
                this.helper.ExecuteNonQuery(cloudObj, new SQLiteParameter("@id", item.Id));
                this.helper.ExecuteNonQuery(noteData, new SQLiteParameter("@id", item.Id));
                return true;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DeleteLocalItem failed: ", ex);
                return false;
            }
        }
        /// <summary>
        /// Transaction row template. Z_ENT is the TRANSACTION entity number read from Z_PRIMARYKEY,
        /// and the bundle id and process name are fixed literals.
        /// </summary>
        private static string InsertiOS11TransactionTable = 
            "insert into ATRANSACTION(Z_PK, Z_ENT, ZTIMESTAMP, ZBUNDLEID, ZPROCESSID) " +
            "values(@transid, @transtype, @deleteTime, 'com.apple.mobilenotes', 'MobileNotes')";


        /// <summary>
        /// Change row for the cloud state record. ZCHANGETYPE and ZENTITY are the fixed values 1
        /// and 1, and ZENTITYPK is the ZICCLOUDSTATE key.
        /// </summary>
        private static string InsertiOS11ChangeTableiCloud = 
            "insert into ACHANGE(Z_PK, Z_ENT, ZCHANGETYPE, ZENTITY, ZENTITYPK, ZTRANSACTIONID) " +
            "values(@changeid, @changetype, 1, 1, @icloudstateid, @transid)";

        /// <summary>
        /// Change row for the note itself. It has the same shape, but ZENTITY is 8 and ZENTITYPK is
        /// the note id.
        /// </summary>
        private static string InsertiOS11ChangeTableNote =
            "insert into ACHANGE(Z_PK, Z_ENT, ZCHANGETYPE, ZENTITY, ZENTITYPK, ZTRANSACTIONID) " +
            "values(@changeid, @changetype, 1, 8, @noteid, @transid)";


        /// <summary>
        /// Z_PRIMARYKEY names are matched in both upper and lower case, as in the selects in
        /// DeleteiOS11iCloud.
        /// </summary>
        private static string UpdateiOS11ChangeTable = "update Z_PRIMARYKEY set Z_MAX = @changeid " +
            "where Z_NAME = 'CHANGE' or Z_NAME = 'change'";

        private static string UpdateiOS11TransactionTable = "update Z_PRIMARYKEY set Z_MAX = @transid " +
            "where Z_NAME = 'TRANSACTION' or Z_NAME = 'transaction'";

        /// <summary>
        /// This is the last iOS 11 step. It stamps the cloud state row with the deletion time as
        /// ZLOCALVERSIONDATE.
        /// </summary>
        private static string DeleteiCloudNoteiOS11 = "update ZICCLOUDSTATE " +
            "set Z_OPT = 3 , ZCURRENTLOCALVERSION = 2, ZLOCALVERSIONDATE = @deleteTime where Z_PK = @cloudstateId";
        /// <summary>
        /// Rows are updated rather than deleted, so the note's object and state rows remain in the
        /// database.
        /// </summary>
        private bool DeleteiCloudItem(INoteItem item, int icloudId)
        {
            try
            {
                string CloudSyncingObj_Delete = "update ZICCLOUDSYNCINGOBJECT set Z_OPT = 3, ZMARKEDFORDELETION = 1, ZNEEDSTOSAVEUSERSPECIFICRECORD = 1, ZSNIPPET ='', ZTITLE1 = '' where Z_PK = @id";

                // Below version 11, the ZICCLOUDSTATE row is updated here with Z_OPT 5. From
                // version 11, the object update also sets Z_OPT and
                // ZNEEDSTOSAVEUSERSPECIFICRECORD, and the state row is updated later by
                // DeleteiOS11iCloud instead.
                if (this.version.Major < 11)
                {
               
                    CloudSyncingObj_Delete = "update ZICCLOUDSYNCINGOBJECT set ZMARKEDFORDELETION = 1, ZSNIPPET ='', ZTITLE1 = '' where Z_PK = @id";

                    // 更新icloud状态,设置为删除
                    string CloudState_Delete = "update ZICCLOUDSTATE set Z_OPT = 5, ZCURRENTLOCALVERSION = 2 where Z_PK = @cloudstateid";

                    this.helper.ExecuteNonQuery(CloudState_Delete, new SQLiteParameter("@cloudstateid", icloudId));
                }
                
                // 更新备注表格  ZICCLOUDSYNCINGOBJECT
                this.helper.ExecuteNonQuery(CloudSyncingObj_Delete, new SQLiteParameter("@id",item.Id));

                // 删除备注内容
                this.helper.ExecuteNonQuery("update ZICNOTEDATA set ZDATA = ' ' where  ZNOTE = @id", new SQLiteParameter("@id", item.Id));

                // For versions below 11, DeleteiOS11iCloud returns true without doing anything, so
                // the result then only reflects whether an exception occurred.
                return this.DeleteiOS11iCloud(item, icloudId);
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DeleteiCloudItem failed: ", ex);
                return false;
            }
        }

        /// <summary>
        /// Row shape for ExecuteDataItem, filled from the columns aliased entid and maxid in the
        /// Z_PRIMARYKEY selects.
        /// </summary>
        [System.Reflection.Obfuscation]
        protected class PrimaryKey
        {
            public int entid;
            public int maxid;
        }

        /// <summary>
        /// Records the deletion as one transaction row plus two change rows that share its key, and
        /// keeps both Z_PRIMARYKEY counters in step.
        /// </summary>
        private bool DeleteiOS11iCloud(INoteItem note, int icloudId)
        {
           
            try
            {
                if (this.version.Major >= 11)
                {
                    int changeid = 16002;
                   
                    // deleteTime is the value DateTimeUtils.ToEpoch2001 gives for the current
                    // local time. It is written to both the transaction row and the cloud state
                    // row.
                    double deleteTime = DateTimeUtils.ToEpoch2001(DateTime.Now);

                    // 多个change 对应一个 transaction
                    // 查找 change 的 ent name = 'change'
                    PrimaryKey pk = helper.ExecuteDataItem<PrimaryKey>(
                        "select Z_ENT as entid, Z_MAX as maxid FROM Z_PRIMARYKEY where Z_NAME = 'CHANGE' or Z_NAME = 'change'");
                    // The CHANGE counter's current maximum is the base for both new change keys.
                    // Its entity number becomes Z_ENT of both change rows.
                    changeid = pk.maxid;
                    int changetype = pk.entid;
                    
                    // 查找 transaction 的 ent name = 'transaction'
                    pk = helper.ExecuteDataItem<PrimaryKey>(
                        "select Z_ENT as entid, Z_MAX as maxid from Z_PRIMARYKEY where Z_NAME = 'TRANSACTION' or Z_NAME = 'transaction'");
                    // The TRANSACTION entity number is passed as Z_ENT for the transaction row.
                    int transtype = pk.entid;
                    // The new transaction key is one past the current maximum, for example Z_MAX
                    // 40 gives 41. The counter is set to 41 right after the insert, so later keys
                    // don't collide with it.
                    int transid = pk.maxid+1;

                    this.helper.ExecuteNonQuery(InsertiOS11TransactionTable,
                         new SQLiteParameter("@transid", transid),
                         new SQLiteParameter("@transtype", transtype),
                         new SQLiteParameter("@deleteTime", deleteTime)
                           );
                    this.helper.ExecuteNonQuery(UpdateiOS11TransactionTable, new SQLiteParameter("@transid", transid));


                    // Change keys follow the counter. With Z_MAX 100, the note change gets 101,
                    // the cloud state change gets 102, and the CHANGE counter is then set to 102.
                    changeid += 1;
                    this.helper.ExecuteNonQuery(InsertiOS11ChangeTableNote,
                        new SQLiteParameter("@changeid", changeid),
                        new SQLiteParameter("@changetype", changetype),
                        new SQLiteParameter("@noteid", note.Id),
                        new SQLiteParameter("@transid", transid)
                        );

                    // The second change row references the same transaction key as the first.
                    changeid += 1;
                    this.helper.ExecuteNonQuery(InsertiOS11ChangeTableiCloud,
                        new SQLiteParameter("@changeid", changeid),
                        new SQLiteParameter("@changetype", changetype),
                        new SQLiteParameter("@icloudstateid", icloudId),
                        new SQLiteParameter("@transid", transid)

                        );

                    // 更新 primarykey change
                    this.helper.ExecuteNonQuery(UpdateiOS11ChangeTable, new SQLiteParameter("@changeid", changeid));


                    // Runs after both counters are updated, and is the last write for the note.
                    this.helper.ExecuteNonQuery(DeleteiCloudNoteiOS11,
                        new SQLiteParameter("@deleteTime", deleteTime),
                        new SQLiteParameter("@cloudstateId", icloudId));



                   
                    return true;
                }

                // Versions below 11 have no history rows to write.
                return true;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DeleteiOS11iCloud failed: ", ex);
                return false;
            }
        }
    }

    /// <summary>
    /// Builds one byte buffer of delete commands from the ServerId values that
    /// GetNoteItemiCloudInfo collected.
    /// </summary>
    internal static class EraserNoteiCloud
    {
        // ios 11 icloud
        public static byte[] CreateDelNoteiCloudCmd(List<NoteItemiCloudInfo> infolist)
        {
            // An empty list logs an error and returns null rather than an empty array. infolist
            // must not be null.
            if (infolist.Count <= 0)
            {
                Loger.WriteLine("CreateDelNoteiCloudCmd Del count is 0", LogLevel.Error);
                return null;
            }
            int i = 0;
            List<byte> delcmd = new List<byte>();
            for (i = 0; i < infolist.Count; ++i)
            {
                // Commands are appended in list order. A null command is skipped, so three infos
                // give up to three fixed-size blocks back to back.
                byte[] tmpcmd = GetDelNoteCmd(infolist[i].ServerId);
                if (tmpcmd != null)
                {
                    delcmd.AddRange(tmpcmd);
                }
            }

            return delcmd.ToArray();
        }

        private static byte[] GetDelNoteCmd(int serverid)
        {
            try
            {
                // A new array is built on each call, so writing one server id never changes
                // another note's block.
                byte[] propList = new byte[] { 255, 127, 255, 0, 3, 78, 111, 116, 101, 115, 0, 2, 0, 0, 0, 92, 83, 101, 

                                                   101, 110, 0, 92, 68, 101, 108, 101, 116, 101, 100, 0, 0, 0, 0, 0, 
                                                   1, 0, 0, 0, 0, 0, 0, 0 };

                // The array is 42 bytes, so the server id overwrites bytes 38 to 41 in
                // BitConverter's byte order. On a little-endian machine, id 5 becomes 5, 0, 0, 0.
                int index = propList.Length - 4;
                BitConverter.GetBytes(serverid).CopyTo(propList, index);

                return propList;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("GetDelFirstNoteCmd failed: " + ex.Message, LogLevel.Error);
                return null;
            }

        }
    }
}
