using System;
using System.Collections.Generic;
using System.Data.SQLite;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.Base.VoiceMemo
{
    /// <summary>The voice memos database: ZCLOUDRECORDING of CloudRecordings.db from iOS 12, ZRECORDING of Recordings.db before.</summary>
    public class IOSRecordingDB : IDisposable
    {
        private readonly SqliteHelper helper;
        private readonly string table;

        public IOSRecordingDB(string dbPath, Version version)
        {
            this.helper = new SqliteHelper(dbPath);
            this.table = version.Major >= 12 ? "ZCLOUDRECORDING" : "ZRECORDING";
        }

        public List<BaseIOSRecordingRecord> GetAllRecordings()
        {
            return this.helper.ExecuteDataList<BaseIOSRecordingRecord>(
                "select Z_PK as Id, ZPATH as Path, ZCUSTOMLABEL as Title, ZDATE as Date, ZDURATION as Duration from " + this.table + " order by Z_PK");
        }

        public bool Delete(int id)
        {
            return this.helper.ExecuteNonQuery("delete from " + this.table + " where Z_PK = @id", new SQLiteParameter("@id", id)) > 0;
        }

        public void Dispose()
        {
            this.helper.Dispose();
        }
    }
}
