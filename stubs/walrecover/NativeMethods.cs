// Stand-in for the native walrecover library: SQLite itself applies the write-ahead log to a copy of the database, and the result is written out whole.
using System;
using System.Data.SQLite;
using System.IO;
using ZALRELIN.Common.Data;

namespace walrecover
{
    public static class NativeMethods
    {
        /// <summary>
        /// Writes database_path with wal_path applied to output_path; 0 on success, else the
        /// library's error code. The shared-memory index is left out: SQLite rebuilds it from the log.
        /// </summary>
        public static int walrecover_to_database(string database_path, string shm_path, string wal_path, string output_path, string log_path)
        {
            if (!File.Exists(database_path))
            {
                return 1101;
            }
            if (!File.Exists(wal_path))
            {
                return 1103;
            }
            string temp = Path.Combine(Path.GetTempPath(), "walrecover-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(temp);
            try
            {
                string copy = Path.Combine(temp, "recover.db");
                File.Copy(database_path, copy);
                File.Copy(wal_path, copy + "-wal");
                using (SqliteHelper db = new SqliteHelper(copy))
                {
                    db.ExecuteNonQuery("VACUUM INTO @out", new SQLiteParameter("@out", output_path));
                }
                return 0;
            }
            catch (SQLiteException)
            {
                return 1303;
            }
            finally
            {
                Directory.Delete(temp, true);
            }
        }
    }
}
