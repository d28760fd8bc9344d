/*
 * Deletes single call records by id from a call history SQLite database. The iOS major version
 * given at construction chooses the statement: below 8 it deletes from [call] by ROWID, otherwise
 * from ZCALLRECORD by Z_PK. The helper opened in the constructor stays open until Dispose closes
 * it.
 */
using System;
using System.Data.SQLite;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    class EraserCallHistoryDB : IDisposable
    {
        private string dbPath;
        private Version iosVer;
        private SqliteHelper helper;

        private const string DELETE_CALLHISTORY_BYID_SQL = "DELETE FROM [call] WHERE [ROWID]= @id";
        private const string DELETE_IOS8_CALLHISTORY_BYID_SQL = "delete from ZCALLRECORD where Z_PK = @id";

        public EraserCallHistoryDB(string dbPath, Version iosVer)
        {
            this.dbPath = dbPath;
            this.iosVer = iosVer;
            helper = new SqliteHelper(dbPath);
        }

        public void Dispose()
        {
            if (helper != null)
            {
                helper.Close();
            }
        }

        public bool DeleteCallLogs(ICallItem item)
        {
            string strSql = DELETE_IOS8_CALLHISTORY_BYID_SQL;
            if (iosVer.Major < 8)
            {
                strSql = DELETE_CALLHISTORY_BYID_SQL;
            }

            // Returns true once ExecuteNonQuery returns; the affected row count is not checked.
            helper.ExecuteNonQuery(strSql, new SQLiteParameter("@id", item.Id));
            return true;
        }
    }
}
