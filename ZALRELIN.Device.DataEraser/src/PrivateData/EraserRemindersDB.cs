/*
 * Deletes single reminder rows from the CalendarItem table of a reminders database, matched by
 * ROWID. It uses one SqliteHelper that is opened in the constructor and released by Dispose or by
 * the finalizer.
 */
namespace ZALRELIN.Device.DataEraser.PrivateData
{
    using System;
    using System.Data.SQLite;
    using ZALRELIN.Common.Data;

    internal class EraserRemindersDB : IDisposable
    {
        protected string dbPath;

        protected SqliteHelper helper;

        public EraserRemindersDB(string dbPath)
        {
            this.dbPath = dbPath;
            this.helper = new SqliteHelper(this.dbPath);
        }
        ~EraserRemindersDB()
        {
            this.Dispose(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Reached both from Dispose() and from the finalizer. Either way it disposes the helper.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (this.helper != null)
            {
                this.helper.Dispose();
            }
        }

        #endregion


        /// <summary>
        /// Returns true whether or not a row matched the id. Exceptions from the helper reach the
        /// caller.
        /// </summary>
        public bool DeleteItem(int id)
        {
            string sql = "delete from CalendarItem where ROWID=@id";
            this.helper.ExecuteNonQuery(sql, new SQLiteParameter("@id", id));
            return true;
        }
    }
}
