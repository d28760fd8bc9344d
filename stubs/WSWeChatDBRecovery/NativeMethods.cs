// Stand-in for the native WSWeChatDBRecovery library: it finds no rows beyond those SQLite reads, so a scan writes each input database to the output folder as SQLite reads it.
using System;
using System.Data.SQLite;
using System.IO;
using ZALRELIN.Common.Data;

namespace WSWeChatDBRecovery
{
    public static class NativeMethods
    {
        public static void WSDBRecoveryInitLog(string logdir)
        {
        }

        public static int WSDBRecoveryInit(string configdbpath)
        {
            return 0;
        }

        /// <summary>0 when every database of indir was written to outdir.</summary>
        public static int WSDBNormalScan_v2(string indir, string outdir, int systype, int scantype, IntPtr unknown)
        {
            try
            {
                foreach (string file in Directory.GetFiles(indir))
                {
                    string output = Path.Combine(outdir, Path.GetFileName(file));
                    File.Delete(output);
                    using (SqliteHelper db = new SqliteHelper(file))
                    {
                        db.ExecuteNonQuery("VACUUM INTO @out", new SQLiteParameter("@out", output));
                    }
                }
                return 0;
            }
            catch (SQLiteException)
            {
                return 1;
            }
        }
    }
}
