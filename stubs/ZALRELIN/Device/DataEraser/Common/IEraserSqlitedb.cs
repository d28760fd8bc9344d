// Stand-in for the native SQLite scrubber the data eraser calls: it writes a copy of the database without
// the free pages that still hold deleted rows. SQLite does that itself: VACUUM INTO "<name>_tmp" in the dump folder.
using System.Data.SQLite;
using System.IO;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.DataEraser.Common
{
    public class IEraserSqlitedb
    {
        /// <summary>Writes the scrubbed copy of dbpath as dumpdir/dbname_tmp; 0 on success.</summary>
        public int EraserSqlitedb(string dbpath, string dbname, string dumpdir)
        {
            string output = Path.Combine(dumpdir, dbname + "_tmp");
            if (File.Exists(output))
            {
                File.Delete(output);
            }
            using (SqliteHelper db = new SqliteHelper(dbpath))
            {
                db.ExecuteNonQuery("PRAGMA secure_delete = ON; VACUUM INTO @output", new SQLiteParameter("@output", output));
            }
            return File.Exists(output) ? 0 : 1;
        }
    }
}
