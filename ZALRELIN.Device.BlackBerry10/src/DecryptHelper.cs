/*
 * Identifies BlackBerry backup packages and decrypts BlackBerry 10 ones into plain folders.
 * IsBlackBerry10 checks header bytes, and ParseBB10Packet extracts only Manifest.xml to choose the
 * package type. DoDecrypt validates its input, gets the key, and unzips the whole package. It then
 * queues three thread-pool workers, for media, apps and settings. Each worker decrypts one archive
 * through linkHelper and untars the result into its own subfolder. The workers share isCancel,
 * lockCount and the two failure counters with DoDecrypt. DoDecrypt waits on lockCount before
 * reading the counters to pick its return code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using System.Threading;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip;
using ZALRELIN.Common;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.BlackBerry.Archive;
using System.Diagnostics;



namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// Blackberry 10 黑莓 手机数据备份包解密助手
    /// </summary>
    public class DecryptHelper
    {
        /// <summary>
        /// IsBlackBerry10 compares bytes starting at this offset, so with seven entries it checks
        /// bytes 30 to 36.
        /// </summary>
        const int StartPositionIndex = 30;
        /// <summary>
        /// Each entry is matched as text against the byte turned into lowercase hex without
        /// padding. An entry of 41 therefore matches a byte of 0x41, whose hex text is "41".
        /// </summary>
        static List<int> BB10ArchiveList = new List<int>()
        {
           // BB10 File  begin ,  Begin by 'A','r','c','h','i','v','e'
            41, 72, 63, 68, 69, 76, 65
            //BB10 File End
        };

        static List<int> BB6DatabasesList = new List<int>()
        {
            44, 61, 74, 61, 62, 61, 73, 65, 73
        };
        #region 内部变量
        /// <summary>
        /// Workers add one here when the untar step fails. DoDecrypt compares the total with
        /// totalDecompressFileCount.
        /// </summary>
        private int DecompressFailedCount = 0;
        /// <summary>
        /// Workers add one here when linkHelper fails to decrypt their archive.
        /// </summary>
        private int DecryptFailedCount = 0;
        /// <summary>
        /// Counts queued workers that have not finished. It goes up before each work item is queued
        /// and down at the end of that item. DoDecrypt waits for it to reach zero.
        /// </summary>
        private int lockCount = 0;
        const string ManifestXmlFile = "Manifest.xml";
        /// <summary>
        /// 是否被取消
        /// </summary>
        private bool isCancel = false;

        /// <summary>
        /// Provides the cloud key lookup and the file decryption that the workers call.
        /// </summary>
        private BlackBerry10LinkHelper linkHelper;
        /// <summary>
        /// Equals the number of workers: media, app and settings.
        /// </summary>
        private const int totalDecompressFileCount = 3;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public DecryptHelper()
        {
            this.linkHelper = new BlackBerry10LinkHelper();
        }
        #endregion

        #region 内部函数
        /// <summary>
        /// DoDecrypt
        /// </summary>
        /// <param name="bb10File">bb10File</param>
        /// <param name="password">password</param>
        /// <param name="secretKey">secretKey</param>
        /// <param name="getSecretKeyFinish">getSecretKeyFinish</param>
        /// <returns>int</returns>
        public int DoDecrypt(BB10BackupFileInfo bb10File, string password, ref string secretKey,System.EventHandler getSecretKeyFinish)
        {
            // An empty secret key is passed, so the key must come from the password. secretKey
            // receives whatever key was used. getSecretKeyFinish is raised once the key has been
            // fetched.
            return DoDecrypt(bb10File, password, "", ref secretKey, getSecretKeyFinish);
        }

        public int DoDecrypt(BB10BackupFileInfo bb10File, string secretKey)
        {
            string key = string.Empty;
            // No password is passed, so the given secret key is used directly. The copy written to
            // key is not handed back to the caller.
            return DoDecrypt(bb10File, string.Empty, secretKey, ref key);
        }

        private int DoDecrypt(BB10BackupFileInfo bb10File, string password,string secretKey, ref string key, System.EventHandler getSecretKeyFinish = null)
        {
            // Clearing the flag here lets a new run proceed after an earlier CancelDecrypt.
            isCancel = false;
            // 从包中获取规定的内容 
            if (!File.Exists(bb10File.FilePath))
            {
                Trace.WriteLine("<MT_BB> bbbFile does't exist!, Path: " + bb10File.FilePath);
                // Return codes: 99 means the file is missing, 101 means there is no password or
                // key, 4 means cancelled, and 35 means too little space.
                return 99;
            }
            if (string.IsNullOrEmpty(password) && string.IsNullOrEmpty(secretKey))
            {
                Trace.WriteLine("<MT_BB> password and secretKey is all null");
                return 101;
            }
            if (isCancel) { return 4; }
            //解析出来的安全解压目录路径
            string safeDecompressFileDir = BlackBerry10Utils.GetUnzipDirPath(bb10File.FilePath, true);
            Trace.WriteLine(string.Format("<MT_BB> GetUnzipDirPath, src bbb name:{0}, Unzip Path:{1}", bb10File.FilePath, safeDecompressFileDir));

            // The space asked for is twice PackageSize. For example, a 3 GB package needs 6 GB.
            if (!BlackBerry10Utils.HasEnoughSpace(safeDecompressFileDir, bb10File.PackageSize * 2))
            {
                return 35;
            }
            string secKey = secretKey;
            // 获取blackberry私钥secKey
            if (!string.IsNullOrEmpty(password))
            {
                Trace.WriteLine("<MT_BB> start Get SecretKey ....");
                int retValue = this.linkHelper.GetCloudKey(bb10File.BlackBerryId, password,bb10File.DevicePin, ref secKey);
                if (retValue != 0)
                {
                    Trace.WriteLine("<MT_BB> Get SecretKey Failed！, retValue: " + retValue);
                    return retValue;
                }
                if (getSecretKeyFinish != null)
                {
                    getSecretKeyFinish(null, System.EventArgs.Empty);
                }
            }
            // The key is written out before extraction, so the caller receives it even if a later
            // step fails or is cancelled.
            key = secKey;
            if (isCancel) { return 4; }
            Trace.WriteLine("<MT_BB> start first decompress package....");
            // If the outer unzip reports failure, the method returns 100, or 4 when the failure
            // came from cancelling.
            if (UnZipFile(bb10File.FilePath, safeDecompressFileDir, "", this.ProgressChanged))
            {
                if (isCancel) { return 4; }
                // The encrypted archives are expected in the Archive subfolder of the unzip
                // directory. This folder is also recorded on the package.
                string blackberry10TarDir = Path.Combine(safeDecompressFileDir, "Archive");
                bb10File.UnzipDirPath = blackberry10TarDir;
                // The three workers run concurrently and write to separate subfolders, so the
                // order of these calls does not matter.
                DecryptMediaFile(blackberry10TarDir, secKey);
                DecryptAppFile(blackberry10TarDir, secKey);
                DecryptSettingFile(blackberry10TarDir, secKey);
                // Polls every 200 ms. A cancel ends the wait at once, and any worker still running
                // sees isCancel and returns early from Decompress.
                while (lockCount != 0 && !isCancel)
                {
                    Thread.Sleep(200);
                }
                Trace.WriteLine("<MT_BB> end decrypt package....");
                if (isCancel) { return 4; }
                // Failure counts are checked only as totals of three. For example, 3 untar
                // failures return 333, 3 decrypt failures return 34, and 1 decrypt failure plus 2
                // untar failures return -1. With 2 failures and one worker succeeding, the run
                // still returns 0.
                if (this.DecompressFailedCount == totalDecompressFileCount)
                {
                    Trace.WriteLine("<MT_BB> three tar files are decompressed failed, the secret Key is Error!");
                    return 333;
                }
                else if (this.DecryptFailedCount == totalDecompressFileCount)
                {
                    Trace.WriteLine("<MT_BB> three tar files are decrypted failed, file open failed!");
                    return 34;
                }
                else if (this.DecompressFailedCount + this.DecryptFailedCount == totalDecompressFileCount)
                {
                    Trace.WriteLine("<MT_BB> three tar files are decrypted failed, i don't know why");
                    return -1;
                }

                // The package is marked as decompressed only on this success path.
                bb10File.Decompressed = true;
                return 0;
            }

            return isCancel ? 4 : 100;
        }

        //cancel decrypting actions
        public void CancelDecrypt()
        {
            Trace.WriteLine("<MT_BB> Decryption cancel...");
            // Only sets the flag. The wait loop, the unzip and untar loops, and the media worker
            // read it.
            this.isCancel = true;
        }

        /// <summary>
        /// Queues the app worker. It tries app.tar first, then systemapps.app.system, and extracts
        /// into the A subfolder.
        /// </summary>
        private void DecryptAppFile(string filePath, string secretKey)
        {
            Interlocked.Increment(ref this.lockCount);
            ThreadPool.QueueUserWorkItem((object state) =>
            {
                bool isAppTar = true;
                string appTarInputFilePath = Path.Combine(filePath, "app.tar");
                // When app.tar is absent the system apps archive is used instead. isAppTar keeps
                // track of which one, so the right decrypted name is picked later.
                if (!File.Exists(appTarInputFilePath))
                {
                    isAppTar = false;
                    appTarInputFilePath = Path.Combine(filePath, "systemapps.app.system");
                }
                //解密app.tar/systemapps.app.system
                Trace.WriteLine("<MT_BB> start decrypt app...");
                bool isDecryptFileSuccessful = this.linkHelper.DencryptFile(appTarInputFilePath, secretKey);
                // The encrypted input is deleted whether or not decryption succeeded.
                this.DeleteFile(appTarInputFilePath);
                //解密成功后对文件进行第二次解压缩
                if (isDecryptFileSuccessful)
                {
                    Trace.WriteLine("<MT_BB> start second decompress app...");
                    // After decryption the code reads the output at the input name with _dec1.tar
                    // appended.
                    string filePathToBeDecompress = Path.Combine(filePath, isAppTar ? "app.tar_dec1.tar" : "systemapps.app.system_dec1.tar");
                    string appTarOutputFileDir = Path.Combine(filePath, "A");
                    if (this.Decompress(filePathToBeDecompress, appTarOutputFileDir) != 0)
                    {
                        this.DecompressFailedCount++;
                    }
                }
                else
                {
                    Trace.WriteLine("<MT_BB> DecryptAppFile Failed ");
                    this.DecryptFailedCount++;
                }
                // Decrementing last ensures DoDecrypt reads the counters only after this worker
                // has updated them.
                Interlocked.Decrement(ref this.lockCount);
            });
        }

        /// <summary>
        /// Queues the media worker. It decrypts media.tar and extracts into the M subfolder.
        /// </summary>
        private void DecryptMediaFile(string filePath, string secretKey)
        {
            Interlocked.Increment(ref this.lockCount);
            ThreadPool.QueueUserWorkItem((object state) =>
                {
                    string mediaTarInputFilePath = Path.Combine(filePath, "media.tar");
                    // Unlike the other two workers, this one checks for a cancel before
                    // decrypting. A skipped run adds to neither failure counter.
                    if (!this.isCancel)
                    {
                        Trace.WriteLine("<MT_BB> start decrypt media...");
                        bool isDecryptMediaFileSuccessful = this.linkHelper.DencryptFile(mediaTarInputFilePath, secretKey);
                        this.DeleteFile(mediaTarInputFilePath);
                        if (isDecryptMediaFileSuccessful)
                        {
                            Trace.WriteLine("<MT_BB> start second decompress media...");
                            string filePathToBeDecompress = Path.Combine(filePath, "media.tar_dec1.tar");
                            string mediaTarOutputFileDir = Path.Combine(filePath, "M");
                            if (this.Decompress(filePathToBeDecompress, mediaTarOutputFileDir) != 0)
                            {
                                this.DecompressFailedCount++;
                            }
                        }
                        else
                        {
                            Trace.WriteLine("<MT_BB> DecryptMediaFile Failed");
                            this.DecryptFailedCount++;
                        }
                    }
                    Interlocked.Decrement(ref this.lockCount);
                }
            );
        }

        /// <summary>
        /// Queues the settings worker. It decrypts settings.tar and extracts into the S subfolder.
        /// </summary>
        private void DecryptSettingFile(string filePath, string secretKey)
        {
            Interlocked.Increment(ref this.lockCount);
            ThreadPool.QueueUserWorkItem((object state) =>
                {
                    string settingsTarInputFilePath = Path.Combine(filePath, "settings.tar");
                    Trace.WriteLine("<MT_BB> start decrypt settings...");
                    bool isDecryptSettingsFileSuccessful = this.linkHelper.DencryptFile(settingsTarInputFilePath, secretKey);
                    this.DeleteFile(settingsTarInputFilePath);
                    if (isDecryptSettingsFileSuccessful)
                    {
                        Trace.WriteLine("<MT_BB> start second decompress settings...");
                        string filePathToBeDecompress = Path.Combine(filePath, "settings.tar_dec1.tar");
                        string settingsTarOutputFileDir = Path.Combine(filePath, "S");
                        if (this.Decompress(filePathToBeDecompress, settingsTarOutputFileDir) != 0)
                        {
                            this.DecompressFailedCount++;
                        }
                    }
                    else
                    {
                        Trace.WriteLine("<MT_BB> DecryptSettingFile Failed");
                        this.DecryptFailedCount++;
                    }
                    Interlocked.Decrement(ref this.lockCount);
                }
            );
        }
        /// <summary>
        /// 解包Blackberry10(.bundle文件)
        /// </summary>
        /// <param name="tarFile"></param>
        /// <param name="targetPath"></param>
        private int Decompress(string tarFile, string targetPath)
        {
            // Returns 0 on success and also on cancel, so a cancelled untar is not counted as a
            // failure. Returns 77 when opening or reading the tar throws.
            try
            {
                if (this.isCancel) { return 0; }
                // Entry paths are first joined with a backslash and then normalised to the local
                // separator.
                string FOLDER_SEPARATER = @"\";
                string rootPath = targetPath;

                if (!Directory.Exists(rootPath))
                {
                    Directory.CreateDirectory(rootPath);
                }
                // size first sets the buffer length and is then reused to hold each read's byte
                // count.
                int size = 8192;
                byte[] data = new byte[size];
                TarEntry entry = null;

                using (TarInputStream tis = new TarInputStream(File.OpenRead(tarFile)))
                {
                    while ((entry = tis.GetNextEntry()) != null)
                    {
                        if (this.isCancel) { return 0; }
                        //Adapt to Mac file
                        if (!OSUtils.IsWindows)
                        {
                            // Off Windows, entry names are re-encoded through ParseName before
                            // building the path.
                            entry.Name = this.ParseName(entry.Name);
                        }
                        string tempName = string.Empty;
                        // A name that already starts with a separator is appended directly, which
                        // avoids a doubled separator.
                        if (entry.Name.StartsWith("/") || entry.Name.StartsWith("\\"))
                        {
                            tempName = rootPath + entry.Name;
                        }
                        else
                        {
                            tempName = rootPath + FOLDER_SEPARATER + entry.Name;
                        }

                        if (!OSUtils.IsWindows)
                        {
                            tempName = tempName.Replace("\\", "/");
                        }
                        else
                        {
                            tempName = tempName.Replace("/", @"\");
                        }

                        // Entries that resolve outside the target folder, such as a name of ../x,
                        // are skipped rather than written.
                        if (!IsPathUnderDirectory(rootPath, tempName))
                        {
                            Trace.WriteLine(string.Format("<MT_BB> Decompress skip entry outside target dir, Path: {0} ", tempName));
                            continue;
                        }

                        if (entry.IsDirectory)
                        {
                            try
                            {
                                if (!Directory.Exists(tempName))
                                {
                                    Directory.CreateDirectory(tempName);
                                }
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine(string.Format("<MT_BB> Decompress CreateDirectory Error: {0}, Path: {1} ", ex.Message, tempName));
                            }
                        }
                        else
                        {
                            try
                            {
                                string fileDir = Path.GetDirectoryName(tempName);
                                if (!Directory.Exists(fileDir))
                                {
                                    Directory.CreateDirectory(fileDir);
                                }
                                // Entries with an empty name create their folder but no file.
                                if (entry.Name != string.Empty)
                                {
                                    Trace.WriteLine(tempName);
                                    using (FileStream fs = File.Create(tempName))
                                    {
                                        while (true)
                                        {
                                            if (this.isCancel) { return 0; }
                                            // Reads only the current entry's data. Read returns 0
                                            // at the end of the entry.
                                            size = tis.Read(data, 0, data.Length);
                                            if (size <= 0)
                                            {
                                                break;
                                            }
                                            fs.Write(data, 0, size);
                                        }
                                        fs.Close();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine(string.Format("<MT_BB> Decompress CreateFile Error: {0}, Path: {1} ", ex.Message, tempName));
                            }
                        }
                    }
                    tis.Close();
                    // The decrypted tar is deleted only after a full pass. On a cancel or an
                    // exception it is left in place.
                    this.DeleteFile(tarFile);
                    return 0;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<MT_BB> Decompress Failed, Error: " + ex.Message);
            }
            return 77;
        }

        /// <summary>
        /// Returns true when targetPath is rootDir itself or lies inside it, comparing without
        /// regard to case. Any exception while resolving the paths gives false.
        /// </summary>
        private static bool IsPathUnderDirectory(string rootDir, string targetPath)
        {
            try
            {
                char[] separators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
                // Both paths get one trailing separator. Because of that, C:\out does not match
                // C:\output\x, whose text would otherwise start with C:\out.
                string root = Path.GetFullPath(rootDir).TrimEnd(separators) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(targetPath).TrimEnd(separators) + Path.DirectorySeparatorChar;
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private string ParseName(string source)
        {
            // Takes the low byte of each character, so a name read one byte per character can be
            // decoded again with the system default encoding.
            byte[] data = new byte[source.Length];

            for (int i = 0; i < source.Length; i++)
            {
                data[i] = (byte)source[i];
            }
            string name = Encoding.Default.GetString(data);
            // Only an empty source gives an empty result, and in that case the original is kept.
            if (name.Equals(""))
            {
                name = source;
            }
            return name;
        }

        /// <summary>
        /// Errors while deleting are swallowed, so callers continue even if the file stays.
        /// </summary>
        private void DeleteFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch { }
        }

        /// <summary>
        /// 从Manifest文件中获取Blackberry相关信息（包括PIN码、系统版本、BlackBerry ID）
        /// </summary>
        /// <param name="manifestPath"></param>
        /// <param name="devPin"></param>
        /// <param name="devVersion"></param>
        /// <param name="blackberryId"></param>
        /// <returns></returns>
        static bool GetBB10Id(string manifestPath, ref string devPin, ref string devVersion, ref string blackberryId)
        {
            // Returns true even when the nodes it looks for are missing, leaving those values
            // unchanged. Returns false on any exception, and values set before the failure stay
            // set.
            try
            {
                XmlDocument doc = new XmlDocument();
                // A null resolver keeps the loader from fetching external resources named in the
                // manifest.
                doc.XmlResolver = null;
                doc.Load(manifestPath);
                // Uses the second top-level node as the root, for example the element after an XML
                // declaration.
                foreach (XmlNode tempNode in doc.ChildNodes[1].ChildNodes)
                {
                    string keyStr = tempNode.Name;
                    switch (keyStr)
                    {
                        case ("SourceDevice"):
                            XmlAttribute attributePin = tempNode.Attributes["pin"];
                            // A SourceDevice without a pin attribute throws here. The outer catch
                            // then makes the method return false.
                            devPin = attributePin.Value;
                            XmlNodeList childPlatform = tempNode.ChildNodes;
                            foreach (XmlNode tempChildPlatform in childPlatform)
                            {
                                if (tempChildPlatform.Name == "Platform")
                                {
                                    XmlAttribute attributeVersion = tempChildPlatform.Attributes["version"];
                                    devVersion = attributeVersion.Value;
                                    break;
                                }
                            }
                            break;

                        case ("QnxOSDevice"):
                            XmlNodeList children = tempNode.ChildNodes;
                            foreach (XmlNode childNode in children)
                            {
                                if (childNode.Name == "Archives")
                                {
                                    XmlNodeList childrenArchives = childNode.ChildNodes;
                                    foreach (XmlNode childrenArchive in childrenArchives)
                                    {
                                        try
                                        {
                                            // A child without keyid throws inside this try and the
                                            // next child is tried. The first child that has keyid
                                            // sets the ID.
                                            XmlAttribute attributePid = childrenArchive.Attributes["keyid"];
                                            blackberryId = attributePid.Value;
                                            break;
                                        }
                                        catch { }
                                    }
                                }
                            }
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<MT_BB> GetBB10Id Error: " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// 判断指定文件是否为BlackBerry 10
        /// </summary>
        /// <param name="bbbFilePath">传入的文件路径</param>
        /// <returns> 1 文件头匹配BlackBerry 10， 2 不是BlackBerry 10, 3 读取出错</returns>
        public static int IsBlackBerry10(string bbbFilePath)
        {
            // Returns 1 for a match, 2 when the file is too short or a byte differs, and 3 when
            // the file cannot be read.
            int returnval = 1;
            try
            {
                byte[] bbbByte;
                using (Stream sr = new FileStream(bbbFilePath, FileMode.Open, FileAccess.Read))
                {
                    // Reads at most the first 50 bytes. A file shorter than 37 bytes ends with 2
                    // at the length check.
                    bbbByte = new byte[sr.Length > 50 ? 50 : sr.Length];
                    // 把文件数据整理到bbbByte里面
                    sr.Read(bbbByte, 0, bbbByte.Length);
                    for (int pos = 0; pos < BB10ArchiveList.Count; pos++)
                    {
                        if (bbbByte.Length <= StartPositionIndex + pos)
                        {
                            returnval = 2;
                            break;
                        }
                        string ConvertString = Convert.ToString(bbbByte[StartPositionIndex + pos], 16);
                        if (ConvertString != BB10ArchiveList[pos].ToString())
                        {
                            returnval = 2;
                            break;
                        }
                    }
                    sr.Close();
                    sr.Dispose();
                }

            }
            catch (Exception ex)
            {
                returnval = 3;
                Trace.WriteLine("<MT_BB> IsBlackBerry10 Error: " + ex.Message);
            }

            return returnval;
        }



        /// <summary>
        /// Returns null when the file or its Manifest.xml is missing, or when extraction or parsing
        /// throws. Otherwise it returns a BlackBerry 10 record or a generic backup record.
        /// </summary>
        public static IBBBackupFileInfo ParseBB10Packet(string bbbFilePath)
        {
            if (!File.Exists(bbbFilePath))
            {
                return null;
            }
            IBBBackupFileInfo bbPakcetInfo = null;
            try
            {
                string UnzipToPath = BlackBerry10Utils.GetUnzipDirPath(bbbFilePath, false);
                // Extracts only Manifest.xml, so identifying a package does not unpack the whole
                // archive.
                UnZipInnerFile(bbbFilePath, ManifestXmlFile, UnzipToPath);
                string manifestPath = Path.Combine(UnzipToPath, ManifestXmlFile);
                if (File.Exists(manifestPath))
                {
                    string pin = string.Empty;
                    string version = string.Empty;
                    string blackberryId = string.Empty;
                    GetBB10Id(manifestPath, ref pin, ref version, ref blackberryId);
                    // Only a platform version starting with 10. makes a BB10BackupFileInfo. An
                    // empty version, for example when GetBB10Id failed, gives the generic record.
                    if (version.StartsWith("10."))
                    {
                        bbPakcetInfo = new BB10BackupFileInfo(bbbFilePath, blackberryId, pin, version);
                    }
                    else
                    {
                        bbPakcetInfo = new ZALRELIN.Device.BlackBerry.Archive.BackupFileInfo(bbbFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<MT_BB> ParseBB10Packet Error: " + ex.Message);
            }
            return bbPakcetInfo;
        }

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="SourceZipFile">Zip文件名</param>
        /// <param name="UnZipPath">目标目录</param>
        /// <returns>解压成功还是失败</returns>
        private bool UnZipFile(string SourceZipFile, string UnZipPath, string password, ProgressChangedEventHandler progressEvent)
        {
            // Opens the package and delegates to UnZipStream, returning its result.
            using (Stream inputStream = File.OpenRead(SourceZipFile))
            {
                bool retValue = UnZipStream(inputStream, UnZipPath, password, progressEvent);
                inputStream.Close();
                return retValue;
            }
        }

        public event ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Returns false for a null stream, an empty target path, or a cancel. Otherwise the result
        /// reflects the last file entry processed.
        /// </summary>
        private bool UnZipStream(Stream inStream, string UnZipPath, string password, ProgressChangedEventHandler progressEvent)
        {
            if (inStream == null || String.IsNullOrEmpty(UnZipPath))
            {
                return false;
            }

            bool bRet = false;
            using (ZipFile zip = new ZipFile(inStream))
            {
                // DoDecrypt passes an empty password here.
                zip.Password = password;

                foreach (ZipEntry entry in zip)
                {
                    // The path is built before the try, so the catch can log it.
                    string strTargetFileName = Path.Combine(UnZipPath, entry.Name);
                    try
                    {
                        if (this.isCancel)
                        {
                            return false;
                        }
                        if (!IsPathUnderDirectory(UnZipPath, strTargetFileName))
                        {
                            System.Diagnostics.Trace.WriteLine(string.Format("<MT_BB> first decompress skip entry outside target dir, Path: {0}",
                                strTargetFileName));
                            continue;
                        }
                        if (entry.IsDirectory)
                        {
                            DirectoryInfo directoryInfo = new DirectoryInfo(strTargetFileName);
                            if (!directoryInfo.Exists)
                            {
                                directoryInfo.Create();
                            }
                        }
                        else
                        {
                            FileInfo fileInfo = new FileInfo(strTargetFileName);

                            if (!fileInfo.Directory.Exists)
                            {
                                fileInfo.Directory.Create();
                            }

                            using (Stream zipFileStream = zip.GetInputStream(entry))
                            {
                                using (Stream fileStream = fileInfo.Create())
                                {
                                    // Some zip streams throw when asked for their length. The
                                    // length then stays 0, which turns off progress and changes
                                    // the success test below.
                                    long entryLength = 0;
                                    try
                                    {
                                        entryLength = zipFileStream.Length;
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                    byte[] buffer = new byte[8196];
                                    int length;
                                    int stepper = 0;
                                    long totalWork = 0;
                                    while ((length = zipFileStream.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        if (this.isCancel)
                                        {
                                            return false;
                                        }
                                        totalWork += length;
                                        fileStream.Write(buffer, 0, length);
                                        if (progressEvent != null && entryLength > 0)
                                        {
                                            // Progress is a per-entry percent and is raised only
                                            // when the whole number rises. For example, an entry
                                            // of 20000 bytes reports 40 after the first 8196-byte
                                            // read.
                                            int newValue = (int)((double)totalWork / (double)entryLength * 100);
                                            if (newValue > stepper)
                                            {
                                                stepper = newValue;
                                                ProgressChangedEventArgs progressEventArgs = new ProgressChangedEventArgs(stepper, null);
                                                progressEvent(null, progressEventArgs);
                                            }
                                        }
                                    }
                                    // Each file entry overwrites bRet, so an earlier failure is
                                    // hidden if the last file succeeds. An entry whose write
                                    // throws leaves the previous value in place.
                                    if (entryLength > 0)
                                    {
                                        bRet = totalWork == entryLength;
                                    }
                                    else
                                    {
                                        bRet = totalWork > 0;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(string.Format("<MT_BB> first decompress Error: {0}, Path: {1}",
                            ex.Message, strTargetFileName));
                    }
                }
            }

            return bRet;
        }
        /// <summary>
        /// 只解压包内一个文件
        /// </summary>
        /// <param name="SourceZipFile"></param>
        /// <param name="innerFileName"></param>
        /// <param name="UnZipPath"></param>
        private static void UnZipInnerFile(string SourceZipFile, string innerFileName, string UnZipPath)
        {
            // Empty arguments make this return silently, and nothing is extracted.
            if (string.IsNullOrEmpty(SourceZipFile) || String.IsNullOrEmpty(innerFileName) || string.IsNullOrEmpty(UnZipPath))
            {
                return;
            }
            using (Stream inputStream = File.OpenRead(SourceZipFile))
            {
                ZipInputStream zipInputStream = new ZipInputStream(inputStream);

                ZipEntry entry;
                int size = 2048;
                byte[] data = new byte[2048];
                while ((entry = zipInputStream.GetNextEntry()) != null)
                {
                    // The name match ignores case and only the first matching file is taken,
                    // written under UnZipPath with its folder path kept.
                    if (innerFileName.Equals(entry.Name, StringComparison.InvariantCultureIgnoreCase) && entry.IsFile)
                    {
                        string directoryName = Path.Combine(UnZipPath, Path.GetDirectoryName(entry.Name));
                        string fileName = Path.GetFileName(entry.Name);
                        if (!Directory.Exists(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }
                        if (String.IsNullOrEmpty(fileName))
                        {
                            // A matching entry with no file name part stops the search without
                            // writing anything.
                            break;
                        }

                        FileStream streamWriter = File.Create(Path.Combine(UnZipPath, entry.Name));
                        while (true)
                        {
                            size = zipInputStream.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                        streamWriter.Close();
                        // Stops after the first match, so later entries are not read.
                        break;
                    }
                }
                zipInputStream.Close();
            }
        }

        #endregion
    }
}
