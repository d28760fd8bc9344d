/*
 * Finds BlackBerry backup files (.bbb) on disk, keeps them in one shared list, and starts
 * background tasks that decrypt a chosen backup. BB10BackupManager is a lazily created singleton.
 * GetBackupPackets runs GetPacketsTask, which rebuilds the manager's packetList from the registry
 * or BBS10Util folder, the configured folder, the Documents folder and the BB10 desktop settings,
 * and keeps entries that are already decompressed. AddPacket appends a single file to the same
 * list. DecryptHelper.IsBlackBerry10 classifies each file: 1 yields a parsed BB10 packet, 2 an
 * Archive.BackupFileInfo, and any other value is skipped. BlackBerry10Utils supplies helpers for
 * locating extracted files, creating an unzip folder and checking free space.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;

using ZALRELIN.Common;

namespace ZALRELIN.Device.BlackBerry
{
    public class BB10BackupManager
    {        
        /// <summary>
        /// Created on the first read of Instance. GetBackupPackets also hands this field to its
        /// task.
        /// </summary>
        static BB10BackupManager manager;
        /// <summary>
        /// Both GetPacketsTask and AddPacket write this list. GetPacketsTask rebuilds it and
        /// AddPacket appends to it. It stays null until one of them runs, and BackupFileArray reads
        /// it.
        /// </summary>
        internal List<IBBBackupFileInfo> packetList;

        /// <summary>
        /// Backing store for LoadPacketState. GetPacketsTask sets it to Working and then to
        /// Completed.
        /// </summary>
        SyncState packetSyncState;
        
        public static BB10BackupManager Instance
        {
            get
            {
                // Created on first access, and later calls return the same object.
                if (manager == null)
                {
                    manager = new BB10BackupManager();
                }
                return manager;
            }
        }
        
        private BB10BackupManager()
        {            
        }
        
        /// <summary>
        /// Loading runs on the task. Callers learn of completion through handler and can read
        /// LoadPacketState while it runs.
        /// </summary>
        public IAsyncTask GetBackupPackets(SyncCompletedHandler handler, object userState)
        {
            GetPacketsTask task = new GetPacketsTask(manager, handler, userState);
            task.Start();
            return task;
        }
                
        /// <summary>
        /// Decrypts with a password. getSecretKeyFinish is passed on to DecryptHelper.DoDecrypt,
        /// and the decrypted output becomes the task's Result.
        /// </summary>
        public IAsyncTask StartDecrypt(string password, IBBBackupFileInfo fileInfo, EventHandler getSecretKeyFinish, SyncCompletedHandler handler, object userState)
        {
            DecryptByPswTask task = new DecryptByPswTask(fileInfo, password, getSecretKeyFinish, handler, userState);
            task.Start();
            return task;
        }       
        
        /// <summary>
        /// Decrypts with a secret key that is already known, so no password is needed. A nonzero
        /// helper result becomes the task's ErrorCode.
        /// </summary>
        public IAsyncTask StartDecrypt(IBBBackupFileInfo fileInfo, string secretKey, SyncCompletedHandler handler, object userState)
        {
            DecryptBySTKTask task = new DecryptBySTKTask(fileInfo, secretKey, handler, userState);
            task.Start();
            return task;
        }
        
        public IBBBackupFileInfo AddPacket(string bbbFilePath)
        {
            // The test uses Contains, so any extension holding "bbb" in any case passes. A file
            // that doesn't exist also makes the method return null.
            string extension = Path.GetExtension(bbbFilePath).ToLower();
            if (!extension.Contains("bbb")
                || !File.Exists(bbbFilePath))
            {
                return null;
            }

            IBBBackupFileInfo packetFileInfo = null;
            // A result of 1 means a BB10 packet parsed by DecryptHelper, and 2 means a file read
            // by Archive.BackupFileInfo. Any other value leaves packetFileInfo null, so nothing is
            // added and null is returned.
            int result = DecryptHelper.IsBlackBerry10(bbbFilePath);
            if (result == 1)
            {
                packetFileInfo = DecryptHelper.ParseBB10Packet(bbbFilePath);
            }
            else if (result == 2)
            {
                packetFileInfo = new BlackBerry.Archive.BackupFileInfo(bbbFilePath);
            }
            
            if (packetFileInfo != null)
            {
                // packetList is created here as well when GetBackupPackets has not run yet.
                if (packetList == null)
                {
                    packetList = new List<IBBBackupFileInfo>();
                }
                // Appended without comparing paths. Only GetPacketsTask.AddItem matches entries by
                // path.
                packetList.Add(packetFileInfo);
            }
                                    
            return packetFileInfo;
        }

        public IBBBackupFileInfo[] BackupFileArray
        {
            get
            {
                // Returns a copy, so callers can't change the manager's list through the array.
                return packetList.ToArray();
            }
        }
        
        /// <summary>
        /// The internal setter lets GetPacketsTask report progress, while outside callers can only
        /// read the state.
        /// </summary>
        public SyncState LoadPacketState
        {
            get
            {
                return packetSyncState;
            }
            internal set
            {
                packetSyncState = value;
            }            
        }
    }
    
    /// <summary>
    /// Decrypts a BB10 backup with the user's password on the AsyncTask worker. The file info is
    /// cast with as, so it is expected to be a BB10BackupFileInfo.
    /// </summary>
    class DecryptByPswTask : AsyncTask
    {
        BB10BackupFileInfo bb10File;
        string password;
        /// <summary>
        /// Created inside OnWork, so a Cancel before the work starts has no helper to stop and only
        /// cancels the base task.
        /// </summary>
        DecryptHelper helper;
        
        EventHandler getSecretKeyFinish;
        
        public DecryptByPswTask(IBBBackupFileInfo bb10File, string password, EventHandler getSecretKeyFinish, SyncCompletedHandler handler, object userState)
            : base(handler, userState)
        {
            this.bb10File = bb10File as BB10BackupFileInfo;
            this.password = password;
            
            this.getSecretKeyFinish = getSecretKeyFinish;
        }
        
        /// <summary>
        /// DoDecrypt returns 0 on success. The code is stored in ErrorCode in every case and the
        /// output in Result. base.OnWork runs only on success because of the &amp;&amp;
        /// short-circuit.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            Trace.WriteLine("<MT_BB>have psw, start decrypt, package name: " + bb10File.FilePath);
            this.helper = new DecryptHelper();
            string output = string.Empty;
            int result = helper.DoDecrypt(bb10File, password, ref output, getSecretKeyFinish);
            bool ret = (result == 0);
            
            Trace.WriteLine("<MT_BB> end decrypt...");
            Trace.Flush();                        
            
            base.Result = output;
            base.ErrorCode = result;
            
            return ret && base.OnWork(workUserState);
        }
        
        /// <summary>
        /// Stops a decryption in progress through the helper before marking the task cancelled.
        /// </summary>
        public override void Cancel()
        {
            if (helper != null)
            {
                helper.CancelDecrypt();
            }
            base.Cancel();
        }
    }       
        
    /// <summary>
    /// Counterpart of DecryptByPswTask that uses a secret key. It never sets Result.
    /// </summary>
    class DecryptBySTKTask : AsyncTask
    {
        BB10BackupFileInfo bb10File;
        string secretKey;
        DecryptHelper helper;
        
        public DecryptBySTKTask(IBBBackupFileInfo bb10File, string secretKey, SyncCompletedHandler handler, object userState)
            : base(handler, userState)
        {
            this.bb10File = bb10File as BB10BackupFileInfo;
            this.secretKey = secretKey;                        
        }
        
        protected override bool OnWork(object workUserState)
        {
            bool ret = false;            
            Trace.WriteLine("<MT_BB> no psw, start decrypt, package name: " + bb10File.FilePath);
            this.helper = new DecryptHelper();
            // Zero means success. Any other value is kept as ErrorCode and makes the task fail.
            int result = helper.DoDecrypt(bb10File, secretKey);

            if (result == 0)
            {
                ret = true;
            }
            else
            {
                base.ErrorCode = result;
            }            
            
            Trace.WriteLine("<MT_BB> end decrypt...");
            Trace.Flush();                        
                        
            return ret && base.OnWork(workUserState);
        }
        
        public override void Cancel()
        {
            if (helper != null)
            {
                helper.CancelDecrypt();
            }
            base.Cancel();
        }        
    }

    /// <summary>
    /// Rebuilds the manager's packet list by scanning known backup folders for .bbb files and
    /// matching entries by full path.
    /// </summary>
    class GetPacketsTask : AsyncTask
    {
        BB10BackupManager owner;
        /// <summary>
        /// Filled alongside owner.packetList. AddItem takes an index found here and uses it on
        /// owner.packetList.
        /// </summary>
        List<string> pathList;
        
        public GetPacketsTask(BB10BackupManager manager, SyncCompletedHandler completed, object userState) : base(completed, userState)
        {
            this.owner = manager;
            this.pathList = new List<string>();
        }

        protected override bool OnWork(object workUserState)
        {
            Trace.WriteLine("<MT_BB> start load packageList....");
            owner.LoadPacketState = SyncState.Working;

            if (owner.packetList == null)
            {
                owner.packetList = new List<IBBBackupFileInfo>();
            }
            else
            {
                // Walks backwards so that removals don't shift entries not yet visited.
                // Decompressed entries stay and their paths are inserted at the front. Example: [A
                // kept, B not decompressed, C kept] leaves packetList [A, C] and pathList
                // [A.FilePath, C.FilePath].
                for (int i = owner.packetList.Count - 1; i >= 0; i--)
                {
                    IBBBackupFileInfo item = owner.packetList[i];
                    if (!item.Decompressed)
                    {
                        owner.packetList.Remove(item);
                    }
                    else
                    {
                        pathList.Insert(0, item.FilePath);
                    }
                }
            }

            // Scan order: the registry or BBS10Util folder and the configured folder first, then
            // Documents\BlackBerry and its subfolders, then the folder named in the BB10 desktop
            // settings.
            GetBB7Files();
            
            GetBB10Files();

            if (base.IsCancelled)
            {
                owner.LoadPacketState = SyncState.Cancelled;
            }
            owner.LoadPacketState = SyncState.Completed;

            Trace.WriteLine("<MT_BB> end load packagelist....");
            Trace.Flush();
            
            return true;
        }
        
        /// <summary>
        /// A new path is appended to both lists. For a path already listed, the index found in
        /// pathList is used on owner.packetList; the object already there moves to the end and the
        /// newly parsed one is dropped.
        /// </summary>
        void AddItem(IBBBackupFileInfo file)
        {
            if (file != null)
            {
                int index = pathList.IndexOf(file.FilePath);
                if (index < 0)
                {
                    pathList.Add(file.FilePath);
                    owner.packetList.Add(file);
                }
                else
                {
                    file = owner.packetList[index];
                    owner.packetList.RemoveAt(index);
                    owner.packetList.Add(file);
                }
            }                  
        }
        
        public override void Cancel()
        {
            base.Cancel();            
        }
        
        /// <summary>
        /// Drops every char whose code is below 16, then trims whitespace; chars 16 to 31 stay.
        /// Example: "D:\Backups" with a trailing NUL becomes "D:\Backups".
        /// </summary>
        private static string DeleteUnVisibleChar(string text)  
        {  
            StringBuilder visibleText = new StringBuilder(text.Length);  
            for(int i = 0; i < text.Length; i++)  
            {  
                if (text[i] >= 16)  
                {  
                    visibleText.Append(text[i].ToString());  
                }  
            }  
            return visibleText.ToString().Trim();  
        }
        
        /// <summary>
        /// Scans up to two folders. The first comes from BBS10Util off Windows, or from the
        /// BackupRestore FilePath registry value on Windows. The second is the configured
        /// BlackBerryBackupPath, used when it differs from the first.
        /// </summary>
        public void GetBB7Files()
        {
            if (base.IsCancelled)
            {
                return;
            }
            string packetProfilePath = "";
            if (!OSUtils.IsWindows)
            {
                BBS10Util.GetBerryBackupPath(out packetProfilePath);
            }
            else
            {
                string subKey = @"Software\Research In Motion\Blackberry\BackupRestore";
                Microsoft.Win32.RegistryKey hk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(subKey);
                if (hk != null)
                {
                    // A missing value yields "", which skips the scan below.
                    packetProfilePath = hk.GetValue("FilePath", "").ToString();
                }
            }

            if (!string.IsNullOrEmpty(packetProfilePath)
                && Directory.Exists(packetProfilePath))
            {
                // The path is cleaned after the existence test and before the scan.
                packetProfilePath = DeleteUnVisibleChar(packetProfilePath);
                FilterBBPacket(packetProfilePath);
            }

            // Skipped when it equals the profile path, so the same folder isn't scanned twice.
            // AddItem would also match repeated paths.
            if (Configuration.BaseConfig.Instance != null
                && !string.IsNullOrEmpty(Configuration.BaseConfig.Instance.Backup.BlackBerryBackupPath)
                && packetProfilePath != Configuration.BaseConfig.Instance.Backup.BlackBerryBackupPath)
            {
                string customProfilePath = Configuration.BaseConfig.Instance.Backup.BlackBerryBackupPath;
                FilterBBPacket(customProfilePath);
            }
        }   

        private void GetBB10Files()
        {
            if (base.IsCancelled)
            {
                return;
            }

            // Only one level of subfolders is scanned beyond this folder itself.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "BlackBerry");
            if (Directory.Exists(folder))
            {
                FilterBBPacket(folder);
                string[] folders = Directory.GetDirectories(folder);
                foreach (var subDir in folders)
                {
                    FilterBBPacket(subDir);
                }
            }

            // Passing this folder lets the settings file's backup location be skipped when it lies
            // under a folder already scanned.
            GetBB10FilesFromConfig(folder);
        }

        /// <summary>
        /// Reads the Value of BackupFolderLocation from Settings.config, or from
        /// Settings.config.backup when the first is missing. The path is Configuration &gt;
        /// ConfigurationSection Name=User &gt; ConfigurationSection Name=ApplicationOptions &gt;
        /// Configuration Name=BackupFolderLocation. The folder found there is then scanned.
        /// </summary>
        private void GetBB10FilesFromConfig(string defaultPath)
        {
            if (base.IsCancelled)
            {
                return;
            }
            try
            {
                string bb10Profile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Research In Motion\\BlackBerry 10 Desktop");
                string bb10ConfigPath = Path.Combine(bb10Profile, "Settings.config");
                if (!File.Exists(bb10ConfigPath))
                {
                    bb10ConfigPath = Path.Combine(bb10Profile, "Settings.config.backup");
                }
                if (File.Exists(bb10ConfigPath))
                {
                    XmlDocument xDoc = new XmlDocument();
                    // With no resolver, external resources referenced by the file are not fetched
                    // while it loads.
                    xDoc.XmlResolver = null;
                    xDoc.Load(bb10ConfigPath);
                    foreach (XmlNode root in xDoc.ChildNodes)
                    {
                        if (root.Name == "Configuration")
                        {
                            foreach (XmlNode t in root.ChildNodes)
                            {
                                // An element without a Name attribute throws here. The catch below
                                // logs the error and ends the search.
                                if (t.Name == "ConfigurationSection"
                                    && t.Attributes["Name"].Value == "User")
                                {
                                    foreach (XmlNode node in t.ChildNodes)
                                    {
                                        if (node.Name == "ConfigurationSection"
                                            && node.Attributes["Name"].Value == "ApplicationOptions")
                                        {
                                            foreach (XmlNode n in node.ChildNodes)
                                            {
                                                if (n.Name == "Configuration"
                                                    && n.Attributes["Name"].Value == "BackupFolderLocation")
                                                {
                                                    string bb10backupFileProfilePath = n.Attributes["Value"].Value;
                                                    if (Directory.Exists(bb10backupFileProfilePath)
                                                        && !bb10backupFileProfilePath.Contains(defaultPath))
                                                    {
                                                        FilterBBPacket(bb10backupFileProfilePath);
                                                    }
                                                    // Stops at the first BackupFolderLocation, whether
                                                    // or not that folder was scanned.
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Errors reading or walking the settings file are only traced. Packets found so
                // far stay in the list.
                Trace.WriteLine("<MT_BB> GetBB10FilesFromConfig Error: " + ex.Message);
            }
        }
        
        /// <summary>
        /// Looks only at files directly in the folder. Each is classified the same way as in
        /// AddPacket and the result goes to AddItem. Cancellation is checked once per folder.
        /// </summary>
        private void FilterBBPacket(string backupDirPath)
        {
            if (base.IsCancelled)
            {
                return;
            }
            if (Directory.Exists(backupDirPath))
            {
                string[] files = (Directory.GetFiles(backupDirPath, "*.bbb"));
                if (files.Length > 0)
                {
                    foreach (string bbbFullFileName in files)
                    {
                        // The name must end in .bbb, ignoring case, beyond what the search pattern
                        // matched.
                        if (bbbFullFileName.ToLower().EndsWith(".bbb"))
                        {
                            int result = DecryptHelper.IsBlackBerry10(bbbFullFileName);
                            if (result == 1)
                            {
                                AddItem(DecryptHelper.ParseBB10Packet(bbbFullFileName));
                            }
                            else if (result == 2)
                            {
                                BlackBerry.Archive.BackupFileInfo file = new BlackBerry.Archive.BackupFileInfo(bbbFullFileName);
                                AddItem(file);
                            }
                        }
                    }
                }
            }
        }
    }
    
    public class BlackBerry10Utils
    {
        /// <summary>
        /// Folder name that GetUnzipDirPath places under the chosen disk location.
        /// </summary>
        public static string DecompressDirName = "MT_BB";
        
        /// <summary>
        /// Searches every file under dirPath, recursively. On a miss it searches the "documents"
        /// folder that sits beside dirPath under the same parent. Returns "" when neither holds a
        /// match.
        /// </summary>
        public static string FindFile(string dirPath, string fileName)
        {
            DirectoryInfo dir = new DirectoryInfo(dirPath);
            string resultFile = FindFile(dir.GetFiles("*", SearchOption.AllDirectories), dirPath, fileName);
            
            if (string.IsNullOrEmpty(resultFile))
            {
                string documentDirPath = Path.Combine(Path.GetDirectoryName(dirPath), "documents");
                List<FileInfo> documentFiles = new List<FileInfo>();
                DirectoryInfo dirDocument = new DirectoryInfo(documentDirPath);
                documentFiles.AddRange(dirDocument.GetFiles("*", SearchOption.AllDirectories));
                resultFile = FindFile(documentFiles.ToArray(), string.Empty, fileName);
            }
            return resultFile;
        }

        /// <summary>
        /// Matches on the name returned by ConvertFileName, and the first match wins. When that
        /// name differs from the one on disk, the file is copied under the converted name,
        /// overwriting any existing file, and the copy's path is returned. The copy goes to
        /// dirPath, or beside the source when dirPath is empty.
        /// </summary>
        static string FindFile(FileInfo[] files, string dirPath, string fileName)
        {
            foreach (FileInfo file in files)
            {
                string convertedName = ConvertFileName(file.Name);
                if (convertedName == fileName)
                {
                    if (convertedName != file.Name)
                    {
                        if (string.IsNullOrEmpty(dirPath))
                        {
                            dirPath = Path.GetDirectoryName(file.FullName);
                        }
                        string resultFile = Path.Combine(dirPath, convertedName);
                        File.Copy(file.FullName, resultFile, true);
                        return resultFile;
                    }
                    else
                    {
                        return file.FullName;
                    }
                }
            }
            return string.Empty;
        }

        public static string ConvertFileName(string srcName)
        {
            // Turns each char into one byte with code page 28591 (ISO-8859-1), then decodes those
            // bytes as UTF-8. Plain ASCII names come back unchanged.
            byte[] bit = Encoding.GetEncoding(28591).GetBytes(srcName);
            return Encoding.UTF8.GetString(bit);
        }
        
        /// <summary>
        /// Builds &lt;location&gt;\MT_BB\&lt;ddhhmmss&gt;\a and creates it if needed. The timestamp
        /// is day, 12-hour hour, minute and second, so 14:07:09 on the 5th gives "05020709". Calls
        /// made in the same second share one folder.
        /// </summary>
        public static string GetUnzipDirPath(string bbbFilePath, bool hideDir)
        {
            string root = Path.Combine(GetMaxFreeSpaceDisc(), BlackBerry10Utils.DecompressDirName);
            // HideDirectory does nothing when root doesn't exist yet.
            if(hideDir == true)
                HideDirectory(root);
            string dirPath = Path.Combine(root, DateTime.Now.ToString("ddhhmmss") + "\\a");

            // The "\\a" literal is joined on every platform, so separators are normalized for the
            // current OS.
            if (!OSUtils.IsWindows)
            {
                dirPath = dirPath.Replace("\\", "/");
            }
            else
            {
                dirPath = dirPath.Replace("/", "\\");
            }
            
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            return dirPath;
        }

        /// <summary>
        /// Adds the Hidden attribute only when it is not already set. Any failure is ignored.
        /// </summary>
        public static void HideDirectory(string dir)
        {
            if (!Directory.Exists(dir))
                return;
            try
            {
                DirectoryInfo di = new DirectoryInfo(dir);
                
                if ((di.Attributes & FileAttributes.Hidden) == 0)
                {
                    di.Attributes = di.Attributes | FileAttributes.Hidden;
                }        
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Off Windows, returns the app data path. On Windows, picks the ready fixed drive with the
        /// most free space. The system drive maps to the AppData shell folder from the registry, or
        /// to the SpecialFolder path when that value is absent; any other drive maps to its root.
        /// Example: C: as the system drive with 20 GB free and D: with 50 GB free gives "D:\".
        /// Errors are swallowed and can leave "".
        /// </summary>
        public static string GetMaxFreeSpaceDisc()
        {
            string wrtPath = string.Empty;
            if (!OSUtils.IsWindows)
            {
                return Configuration.BaseConfig.MyAppDataPath;
                
            }
            try
            {
                long maxFreeSpace = 0;
                string sysRoot = Path.GetPathRoot(Environment.SystemDirectory);
                foreach (var drive in DriveInfo.GetDrives())
                {
                    if (drive.IsReady
                        && drive.DriveType == DriveType.Fixed
                        && drive.DriveType != DriveType.Removable
                        && drive.AvailableFreeSpace > maxFreeSpace)
                    {
                        maxFreeSpace = drive.AvailableFreeSpace;
                        // Both sides are root strings such as "C:\".
                        if (drive.RootDirectory.Name == sysRoot)
                        {
                            string appdataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                            wrtPath = (string)Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "AppData", appdataPath);
                        }
                        else
                        {
                            wrtPath = drive.Name;
                        }
                    }
                }
            }
            catch
            {
            }
            
            return wrtPath;
        }
        
        /// <summary>
        /// Does the same AppData lookup as GetMaxFreeSpaceDisc and returns "" if the registry read
        /// throws.
        /// </summary>
        static string GetSysDriveWrittenPath()
        {
            string writeablePath = string.Empty;
            try
            {
                string appdataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                writeablePath = (string)Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "AppData", appdataPath);
            }
            catch
            {
            }
            return writeablePath;
        }

        /// <summary>
        /// Free space must exceed needSpace plus a 50 MiB (52,428,800 byte) margin. Example: with
        /// 1,000 MiB free and 900 MiB needed, 950 &gt; 900, so the result is true.
        /// </summary>
        public static bool HasEnoughSpace(string filePath, long needSpace)
        {
            string parent = Path.GetPathRoot(filePath);
            if (Environment.OSVersion.Version.Major >= 19) // OSX 10.15
            {
                // Queries this data volume instead of the root of filePath.
                parent = "/System/Volumes/Data";
            }
            DriveInfo drive = new DriveInfo(parent);
            if (drive.AvailableFreeSpace - 50 * 1024 * 1024 > needSpace)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Runs sw_vers and reads the tab-separated ProductVersion line. Returns false when there
        /// is no such line, or when the major version is below 10 or the minor below 15. Example:
        /// 10.15.7 gives true and 10.14.6 gives false.
        /// </summary>
        private static bool IsMac1015System()
        {
            bool bret = false;

            var psi = new ProcessStartInfo
            {
                FileName = "sw_vers",
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            var proc = new Process() { EnableRaisingEvents = false, StartInfo = psi };
            proc.Start();
            string outputString = proc.StandardOutput.ReadToEnd();
            proc.WaitForExit();
            proc.Close();

            if (!string.IsNullOrEmpty(outputString))
            {
                string[] lines = outputString.Split('\n');
                foreach (string line in lines)
                {
                    string[] items = line.Split('\t');
                    // check versions
                    if (items.Length == 2 && string.Compare("ProductVersion:", items[0]) == 0)
                    {
                        Version version = new Version(items[1]);

                        if (version.Major < 10 || version.Minor < 15)
                        {
                            break; // false
                        }
                        bret = true;
                        break;
                    }
                }
            }


            return bret;
        }
    }
}
