/*
 * Erases a SQLite database by running the native eraser on a temporary copy and copying its output
 * back over the original, and picks a disk location with the most free space. EraserDBDeletedData
 * stages the copy and calls EraserSqliteDB, which gets an eraser object from CreateEraserSqliteDB
 * and turns its return code into a bool.
 */
namespace ZALRELIN.Device.DataEraser.Common
{
    using System;
    using System.Drawing.Imaging;
    using System.IO;
    using ZALRELIN.Common;
    using ZALRELIN.Common.Data;
    using ZALRELIN.Configuration;

    public static class EraserSqliteDBHelper
    {
        private static IEraserSqlitedb CreateEraserSqliteDB()
        {
            try
            {
                IEraserSqlitedb sqlitedb = new IEraserSqlitedb();
                if (sqlitedb == null)
                {
                    Loger.WriteLine("CreateEraserSqliteDB failed! IEraserSqlitedb is null", LogLevel.ERROR);
                    throw new InvalidOperationException();
                }
                return sqlitedb;
            }
            catch
            {
                throw;
            }
        }

        public static bool EraserDBDeletedData(string dbpath)
        {
            bool flag = true;
            try
            {
                // Everything in this staging folder is deleted recursively at the end of any run
                // that raises no exception.
                string str = PathUtils.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DataEraser_Temp", "tmp");
                if (!Directory.Exists(str))
                {
                    Directory.CreateDirectory(str);
                }
                string fileName = Path.GetFileName(dbpath);
                string destFileName = Path.Combine(str, fileName);
                File.Copy(dbpath, destFileName, true);
                // The original is overwritten only when erasing succeeds and a file named fileName
                // + "_tmp" exists in the staging folder; otherwise dbpath stays as it was.
                if ((flag = EraserSqliteDB(destFileName, fileName, str)))
                {
                    string path = Path.Combine(str, fileName + "_tmp");
                    if (File.Exists(path))
                    {
                        File.Copy(path, dbpath, true);
                    }
                }
                else
                {
                    Loger.WriteLine("EraserDBDeletedData erase db failed: ", LogLevel.INFO);
                }
                Directory.Delete(str, true);
            }
            catch (Exception exception)
            {
                Loger.WriteLine("EraserDBDeletedData failed: " + dbpath, exception);
                flag = false;
            }
            return flag;
        }

        public static bool EraserSqliteDB(string dbpath, string dbname, string dumpdir)
        {
            bool flag = true;
            try
            {
                // A return code of 0 means success; any other code, or an exception, gives false.
                flag = CreateEraserSqliteDB().EraserSqlitedb(dbpath, dbname, dumpdir) == 0;
            }
            catch (Exception exception)
            {
                flag = false;
                Loger.WriteLine("EraserSqliteDB failed: " + exception.Message, LogLevel.ERROR);
            }
            return flag;
        }

        public static string GetMaxFreeSpaceDiskRoot()
        {
            string str = string.Empty;
            if (OSUtils.IsWindows)
            {
                try
                {
                    long num = 0L;
                    string systemRoot = Path.GetPathRoot(Environment.SystemDirectory);
                    foreach (DriveInfo info in DriveInfo.GetDrives())
                    {
                        // Only ready fixed drives count, and num holds the largest free space seen
                        // so far, so a drive replaces the current pick only when it has strictly
                        // more.
                        if (info.IsReady && (info.DriveType == DriveType.Fixed) && ((info.DriveType != DriveType.Removable) && (info.AvailableFreeSpace > num)))
                        {
                            num = info.AvailableFreeSpace;
                            // If the roomiest drive is the system drive, the app data path is used
                            // instead of its root: system C: with 100 GB and D: with 80 GB gives
                            // MyAppDataPath, while C: with 50 GB and D: with 80 GB gives D:\.
                            if (!info.RootDirectory.Name.Equals(systemRoot))
                            {
                                str = info.Name;
                            }
                            else
                            {
                                str = BaseConfig.MyAppDataPath;
                            }
                        }
                    }
                }
                catch
                {
                }
                // This is an empty string if no drive qualifies, and an exception keeps whatever
                // was picked before it.
                return str;
            }
            return BaseConfig.MyAppDataPath;
        }
    }
}
