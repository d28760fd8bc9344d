/*
 * Copies chat database files out of an iOS backup into a ScanDB\Input working folder and runs
 * native recovery routines that write recovered deleted records into ScanDB\Output.
 * CreateWeChatMsgDeletedDB copies the message, full-text and contact databases, plus session-data
 * and MMappedKV files found through the backup manifest, then calls IosWeixinRevocer1.
 * CreateWeChatContactDeletedDB copies one contact database, sets up the WSWeChatDBRecovery log and
 * config database, then runs WSDBNormalScan_v2. Both return the path of the output database, or an
 * empty string when a precondition or native call fails. GetScanDeletedDBDir has to run first,
 * because it creates the folders that the later Directory.Exists checks depend on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ZALRELIN.AppData.Common;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.AppData.DeletedData
{
    class ScanDeletedData
    {
        /// <summary>
        /// The values are cast to int and passed to WSDBNormalScan_v2, so the native side receives
        /// the numbers, not the names. SCANTYPE_NUM comes out as 21, one past the last real type.
        /// </summary>
        public enum SCANTYPE{
            SCANTYPE_INVALID = -1,
            SCANTYPE_CONTACT = 0,
            SCANTYPE_SMS = 1,
            SCANTYPE_WHATSAPP = 2,
            SCANTYPE_CALLHISTORY = 3,
            SCANTYPE_CALENDAR = 4,
            SCANTYPE_IOS8_HISTORY = 5,
            SCANTYPE_IOS_CALLHISTORY = 6,
            SCANTYPE_IOS8_CALLHISTORY = 7,
            SCANTYPE_IOS_ADDRESSBOOK = 8,
            SCANTYPE_IOS_SMS = 9,
            SCANTYPE_IOS_WHATSAPP = 10,
            SCANTYPE_IOS_NOTES = 11,
            SCANTYPE_IOS_CALENDAR = 12,
            SCANTYPE_IOS_BOOKMARKS = 13,
            SCANTYPE_IOS_VOICEMAIL = 14,
            SCANTYPE_IOS_ORCA2 = 15,
            SCANTYPE_IOS_VIBER = 16,
            SCANTYPE_IOS_KIK = 17,
            SCANTYPE_IOS_WEIXINFRIEND = 18,
            SCANTYPE_IOS_WEIXINCHAT = 19,
            SCANTYPE_IOS_WEIXINANDROIDCHAT = 20,
            SCANTYPE_NUM
        };
       
        /// <summary>
        /// Cast to int in the same way for WSDBNormalScan_v2, so SYSTEM_IOS reaches the native call
        /// as 1.
        /// </summary>
        public enum SYSYTEMTYPE
        {
            SYSTEM_ANDROID = 0,
            SYSTEM_IOS,
            SYSTEM_NUM
        }

        /// <summary>
        /// Thin forwarder to the native routine. CreateWeChatMsgDeletedDB treats a return of 0 as
        /// success and then expects RecoverIosWeixin.db in outfolder.
        /// </summary>
        public static int IosWeixinRevocer1([MarshalAs(UnmanagedType.BStr)]string infolder,
            [MarshalAs(UnmanagedType.BStr)]string outfolder, [MarshalAs(UnmanagedType.BStr)]string logfile) => IosWeixinRecover.NativeMethods.IosWeixinRevocer1(infolder, outfolder, logfile);


        /// <summary>
        /// CreateWeChatContactDeletedDB calls this with IOSConfig.LogPath before WSDBRecoveryInit,
        /// so logging is set up before the config database is loaded.
        /// </summary>
        public static void WSDBRecoveryInitLog([MarshalAs(UnmanagedType.BStr)]string logdir) => WSWeChatDBRecovery.NativeMethods.WSDBRecoveryInitLog(logdir);

        /// <summary>
        /// CreateWeChatContactDeletedDB starts the scan only when this returns 0. Any other value
        /// is traced and ends with an empty result.
        /// </summary>
        public static int WSDBRecoveryInit([MarshalAs(UnmanagedType.BStr)]string configdbpath) => WSWeChatDBRecovery.NativeMethods.WSDBRecoveryInit(configdbpath);

        /// <summary>
        /// Both enums are narrowed to int for the native call. CreateWeChatContactDeletedDB passes
        /// IntPtr.Zero for the last argument.
        /// </summary>
        public static int WSDBNormalScan_v2(string indir, string outdir,SYSYTEMTYPE systype, SCANTYPE scantype,IntPtr unknown) => WSWeChatDBRecovery.NativeMethods.WSDBNormalScan_v2(indir, outdir, (int)systype, (int)scantype, unknown);


        /// <summary>
        /// Returns the RecoverIosWeixin.db path under backupdir\ScanDB\Output, or an empty string
        /// when either source file is missing, the folders cannot be made, the native call fails,
        /// or any exception occurs. The outer catch logs the exception and swallows it.
        /// accountdirname names the Input subfolder that receives the session-data files.
        /// </summary>
        public static string CreateWeChatMsgDeletedDB(string backupdir, string msgpath,
            string ftsdbpath, string accountdirname, string contactpath)
        {
            string resultdb = string.Empty;

             try
             {  
   
            // contactpath is not checked here. If it is missing, File.Copy throws and the outer
            // catch makes the method return an empty string.
            if (File.Exists(ftsdbpath) && File.Exists(msgpath))
            {
                string inputdir = string.Empty;
                string outputdir = string.Empty;
                // When backupdir does not exist, both out values stay empty. Directory.Exists on
                // an empty outputdir is false, so nothing is copied.
                GetScanDeletedDBDir(backupdir, accountdirname,out inputdir, out outputdir);
                string deviceinputdir = Path.Combine(inputdir, accountdirname);
                if (Directory.Exists(deviceinputdir) && Directory.Exists(outputdir))
                {

                    ZALRELIN.Common.Loger.WriteLine("Start wechat db files", ZALRELIN.Common.LogLevel.INFO);
                    string MMdb = Path.Combine(inputdir, "MM.sqlite");

                    string ftsdb = Path.Combine(inputdir, "fts_message.db");
                    string contactdb = Path.Combine(inputdir, "WCDB_Contact.sqlite");

                    // The three databases are placed at the Input root under fixed names.
                    // Overwrite is true, so a repeat run replaces the copies from an earlier scan.
                    File.Copy(contactpath, contactdb, true);
                    File.Copy(msgpath, MMdb, true);
                    File.Copy(ftsdbpath, ftsdb, true);


                    // Session files go into Input\accountdirname, the subfolder
                    // GetScanDeletedDBDir created, not the Input root.
                    CopySessionDataDirFiles(backupdir, accountdirname, deviceinputdir);

                    // CopyMMappedDirFiles creates the MMappedKV folder itself when a matching
                    // manifest entry is found.
                    CopyMMappedDirFiles(backupdir,Path.Combine(inputdir, "MMappedKV"));

                    string scanlofile = Path.Combine(IOSConfig.LocalTempPath, "ScanWeChatDeleted.log");
                    ZALRELIN.Common.Loger.WriteLine("Scan log is: " + scanlofile, ZALRELIN.Common.LogLevel.INFO);
                    int retvalue = 0;
                    // Any exception from the native call is mapped to -1, so a result path is
                    // produced only after a clean 0.
                    try
                    {
                        retvalue = IosWeixinRevocer1(inputdir, outputdir, scanlofile);
                    }
                    catch (Exception ex)
                    {
                        ZALRELIN.Common.Loger.WriteLine("IosWeixinRevocer1 failed: " + retvalue, ex);
                        retvalue = -1;
                    }
                    System.Diagnostics.Trace.WriteLine("Scan deleted result is: " + retvalue);
                    if (retvalue == 0)
                    {
                        // The file is not checked for existence; a 0 return is taken to mean the
                        // native call wrote it.
                        resultdb = Path.Combine(outputdir, "RecoverIosWeixin.db");
                    }      
                }
            }
             }
             catch (Exception ex)
             {
                 ZALRELIN.Common.Loger.WriteLine("CreateWeChatMsgDeletedDB failed: ", ex);  
             }
            return resultdb;
        }


        /// <summary>
        /// Takes the folder that holds the source database as the backup path, so the ScanDB
        /// working folder is created beside the database.
        /// </summary>
        public static string CreateWeChatContactDeletedDB(string srcdbpath, SCANTYPE scantype)
        { 
            string resultdb = string.Empty;
            if (File.Exists(srcdbpath))                                                  
            {
                string inputdir = string.Empty;
                string outputdir = string.Empty;
                // GetFullPath makes a bare file name resolve to the current directory rather than
                // an empty parent. The empty account name means no per-account Input subfolder is
                // created.
                GetScanDeletedDBDir(Path.GetDirectoryName(Path.GetFullPath(srcdbpath)),string.Empty, out inputdir, out outputdir);
                if (Directory.Exists(inputdir) && Directory.Exists(outputdir))
                {
                    string contactdb = Path.Combine(inputdir, "WCDB_Contact.sqlite");
                    // Copied under the same fixed name that is returned from Output below.
                    // Overwrite replaces a copy left by an earlier run.
                    File.Copy(srcdbpath, contactdb,true);
                    WSDBRecoveryInitLog(IOSConfig.LogPath);
                    // The config database is looked up beside the running executable, not beside
                    // the source database.
                    string configdbpath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "WSConfigerDB.db");
                    System.Diagnostics.Trace.WriteLine("Scan Delected ConfigDB path is: " + configdbpath);
                    // The required order is log init, then config init, then scan. A nonzero init
                    // result skips the scan and leaves resultdb empty.
                    int retvalue = WSDBRecoveryInit(configdbpath);
                    if (retvalue == 0)
                    {
                      
                        retvalue = WSDBNormalScan_v2(inputdir, outputdir, SYSYTEMTYPE.SYSTEM_IOS, scantype, IntPtr.Zero);
                        if (retvalue == 0) 
                        {
                            // The returned name is fixed whatever scantype was requested; only a 0
                            // scan result sets it.
                            resultdb = Path.Combine(outputdir, "WCDB_Contact.sqlite");
                        }
                        System.Diagnostics.Trace.WriteLine("Scan deleted result is: " + retvalue);
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("Scan init configdb failed: " + retvalue);
                    }
                }
            }
            return resultdb;
        }

        /// <summary>
        /// Finds manifest directory entries for ".mmkv.default" in the app's domain and copies into
        /// destdir, as "draft", the first entry whose backup file exists and whose name is long
        /// enough. When it returns, it returns true, whether or not anything was copied.
        /// </summary>
        private static bool CopyMMappedDirFiles(string backupdir, string destdir)
        {
            ZALRELIN.Common.Loger.WriteLine("Start wechat data files dirs", ZALRELIN.Common.LogLevel.INFO);

            if (Directory.Exists(backupdir))
            {
                // Manifest.db is preferred and Manifest.mbdb is the fallback. The fallback is
                // passed on without an existence check.
                string mnifestpath = Path.Combine(backupdir, "Manifest.db");
                if (!File.Exists(mnifestpath))
                {
                    mnifestpath = Path.Combine(backupdir, "Manifest.mbdb");
                }
                SearchRole role = new SearchRole();
                role.Domain = "AppDomain-com.tencent.xin";
                role.SearchType = ZALRELIN.Device.IOS.Protocols.MbdbFileType.Directory;
                role.RelativePaths = new string[] { ".mmkv.default" };


                var result1 = MbdbFileHelper.SearchMbdbFiles(mnifestpath, new SearchRole[] { role });
                if (result1 != null && result1.Count > 0)
                {
                    if (!Directory.Exists(destdir))
                    {
                        Directory.CreateDirectory(destdir);
                    }
               
                    foreach (var kv in result1)
                    {
                        // kv.Key is resolved against backupdir to the file's stored location in
                        // the backup; kv.Value.Path is the path recorded in the manifest.
                        var srcpath = BackupHelper.GetLocalPath(backupdir, kv.Key);
                        if (File.Exists(srcpath))
                        {
                            if (!string.IsNullOrEmpty(kv.Value.Path))
                            {
                                // Only entries whose file name without extension is longer than 16
                                // characters are copied. A 17-character name qualifies;
                                // "abc.default" (3 characters) is only logged.
                                if ( UnixPath.GetFileNameWithoutExtension(kv.Value.Path).Length > 16)
                                {
                                    string destpath = Path.Combine(destdir, "draft");
                                    if (File.Exists(destpath))
                                    {
                                        // An existing draft file is kept by appending the current
                                        // tick count to the new name, giving "draft" followed by
                                        // digits.
                                        destpath += DateTime.Now.Ticks.ToString();
                                    }
                                    File.Copy(srcpath, destpath, true);
                                    // Stops at the first qualifying entry, so at most one file is
                                    // copied per call.
                                    break;
                                }
                                else
                                {
                                    ZALRELIN.Common.Loger.WriteLine("Wechat file name is illegal :" + kv.Value.Path, ZALRELIN.Common.LogLevel.INFO);
                                }
                            }
                        }

                    }
                    
                }
            }
        
            ZALRELIN.Common.Loger.WriteLine("End wechat data files", ZALRELIN.Common.LogLevel.INFO);
            return true;
        }

        /// <summary>
        /// Searches two manifest locations: session/data under Documents/accountdirname in the app
        /// domain, and an archive path under the shared group domain. Every match whose backup file
        /// exists is copied flat into destdir, named by its manifest file name.
        /// </summary>
        private static bool CopySessionDataDirFiles(string backupdir, string accountdirname, string destdir)
        {
            ZALRELIN.Common.Loger.WriteLine("Start wechat data files", ZALRELIN.Common.LogLevel.INFO);

            if (Directory.Exists(backupdir))
            {
                string mnifestpath = Path.Combine(backupdir, "Manifest.db");
                if (!File.Exists(mnifestpath))
                {
                    mnifestpath = Path.Combine(backupdir, "Manifest.mbdb");
                }
                SearchRole role = new SearchRole();
                role.Domain = "AppDomain-com.tencent.xin";
                role.SearchType = ZALRELIN.Device.IOS.Protocols.MbdbFileType.Directory;
                role.RelativePaths = new string[] { string.Format("Documents/{0}/session/data", accountdirname) };


                SearchRole role1 = new SearchRole();
                role1.Domain = "AppDomainGroup-group.com.tencent.xin";
                role1.SearchType = ZALRELIN.Device.IOS.Protocols.MbdbFileType.Directory;
                role1.RelativePaths = new string[] { string.Format("share/{0}/session/extraSessionExtraSessionData.archive", accountdirname) };

                var result1 = MbdbFileHelper.SearchMbdbFiles(mnifestpath, new SearchRole[] { role, role1 });
                if (result1 != null && result1.Count > 0)
                {

                    foreach (var kv in result1)
                    {
                        var srcpath = BackupHelper.GetLocalPath(backupdir, kv.Key);
                        if (File.Exists(srcpath))
                        {
                            string destpath = string.Empty;
                            try
                            {
                                // If UnixPath.GetFileName throws, the manifest key is used as the
                                // destination file name instead.
                                destpath = Path.Combine(destdir, UnixPath.GetFileName(kv.Value.Path));
                            }
                            catch
                            {
                                destpath = Path.Combine(destdir, kv.Key);
                            }
                            // Entries from different subfolders that share a file name would
                            // collide in the flat folder, so a later one gets a tick-count suffix.
                            if (File.Exists(destpath))
                            {
                                destpath += DateTime.Now.Ticks.ToString();
                            }
                            File.Copy(srcpath, destpath, true);
                        }

                    }

                }
            }
            ZALRELIN.Common.Loger.WriteLine("End wechat data files", ZALRELIN.Common.LogLevel.INFO);
            return true;
        }

        /// <summary>
        /// Maps a scan type to the database file names it concerns. The friend type gives one name,
        /// the chat type gives two, and every other type gives an empty list.
        /// </summary>
        private static List<string> GetDeletedDBName(SCANTYPE scantype)
        {
            List<string> dbnamelist = new List<string>();
            switch (scantype)
            {
                case SCANTYPE.SCANTYPE_IOS_WEIXINFRIEND:
                    dbnamelist.Add("WCDB_Contact.sqlite");
                    break;
                case SCANTYPE.SCANTYPE_IOS_WEIXINCHAT:
                    dbnamelist.Add("fts_message.db");
                    dbnamelist.Add("MM.sqlite");
                    break;
            }

            return dbnamelist;
        }

        /// <summary>
        /// Sets inputdir and outputdir to backuppath\ScanDB\Input and backuppath\ScanDB\Output and
        /// creates them. When a name is given, it also creates Input\accountdirname. Both outputs
        /// stay empty when backuppath does not exist, and callers detect this through
        /// Directory.Exists.
        /// </summary>
        private static void GetScanDeletedDBDir(string backuppath,string accountdirname, out string inputdir, out string outputdir)
        {
            inputdir = string.Empty;
            outputdir = string.Empty;
            if (Directory.Exists(backuppath))
            {
                inputdir = Path.Combine(backuppath, @"ScanDB\Input");
                outputdir = Path.Combine(backuppath, @"ScanDB\Output");

                if (!string.IsNullOrEmpty(accountdirname))
                {
                    string deviceinputdir = Path.Combine(inputdir, accountdirname);
                    if (!Directory.Exists(deviceinputdir))
                    {
                        // CreateDirectory also creates the missing ScanDB and Input parents, so
                        // the Input check below then finds the folder present.
                        Directory.CreateDirectory(deviceinputdir);
                    }
                
                }
                if (!Directory.Exists(inputdir))
                {
                    Directory.CreateDirectory(inputdir);
                }
                if (!Directory.Exists(outputdir))
                {
                    Directory.CreateDirectory(outputdir);
                }            
            }

        }
    }
}
