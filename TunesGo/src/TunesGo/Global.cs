/*
 * Static helpers shared across a macOS desktop app: skin colors and media extension lists, path
 * helpers that retry with UnixPath when System.IO.Path throws, collision-free name builders for
 * disk and device folders, DPI-scaled control layout, and the iTunes library folder lookup.
 * Several members branch on hasBeyond1015System, computed once from SystemVersion.plist.
 * iTunesMusicPath reads CurriTunesLibPath, which tries the preferences XML, then the plist, then a
 * default under the music folder, caching results in private static fields. InitEnvironmentPath
 * sets TGConfig.CommonResPath and prepends library folders to the process Path variable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Foundation;
using TunesGo.DeviceRes.MediaCommon;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.iTunesApp;
using DORLAVIO.Ctrls;
using DORLAVIO.Forms;
using DORLAVIO.Localization;
using Syromex.CBS;
using Syromex.iTunes;
using AppKit;

namespace TunesGo
{
    public static class Global
    {
        /// <summary>
        /// Mutable public static fields, so a change made by any caller applies to every later
        /// reader in the process.
        /// </summary>
        public static Color IconHotlightBackColor = Color.FromArgb(29, 174, 236);
        public static Color IconHighlightForeColor = Color.White;

        public static Color FrameSelectionBorderColor = Color.FromArgb(16, 189, 255);
        /// <summary>
        /// The first FromArgb argument, 60, is alpha out of 255, so the selection fill is
        /// translucent over what lies beneath it.
        /// </summary>
        public static Color FrameSelectionFillColor = Color.FromArgb(60, 184, 235, 255);

        public static Color HotlightBackColor = Color.FromArgb(237, 246, 250);
        public static Color HotlightForeColor = Color.FromArgb(59, 59, 59);
        public static Color HighlightNoFocusBackColor = Color.FromArgb(237, 246, 250);
        public static Color HighlightNoFocusForeColor = Color.FromArgb(59, 59, 59);
        public static Color BlueHightLightColor = Color.FromArgb(234, 248, 255);

        public static Color HighlightBackColor = Color.FromArgb(234, 248, 255);
        public static Color HighlightForeColor = Color.FromArgb(59, 59, 59);

        public static Color GridLinesColor = Color.FromArgb(236, 238, 233);

        public static Color FontForeColor = Color.FromArgb(4, 159, 240);

        public static List<string> temDirs = new List<string>();

        /// <summary>
        /// Entries are upper case and keep the leading dot, so any match against Path.GetExtension
        /// output has to ignore case.
        /// </summary>
        public static readonly string[] videoFormat = new[] {
            ".MP4",
            ".M4V",
            ".3GP",
            ".MPEG",
            ".MPG",
            ".DAT",
            ".AVI",
            ".MOV",
            ".ASF",
            ".WMV",
            ".VOB",
            ".MKV",
            ".FLV",
            ".3GS"
        };
        /// <summary>
        /// Dialog filter string: string.Format puts a caption into {0}; the text before the bar is
        /// the visible label and the text after it is the pattern list.
        /// </summary>
        public static readonly string videoSpliter = "{0}(*.MP4;*.M4V;*.3GP;*.MPEG;*.MPG;*.DAT;*.AVI;*.MOV;*.ASF;*.WMV;*.VOB;*.MKV;*.FLV;*.3GS)|*.MP4;*.M4V;*.3GP;*.MPEG;*.MPG;*.DAT;*.AVI;*.MOV;*.ASF;*.WMV;*.VOB;*.MKV;*.FLV;*.3GS";

        public static readonly string[] musicFormat = new[] {
            ".MP3",
            ".AAC",
            ".AC3",
            ".APE",
            ".AIF",
            ".AIFF",
            ".AMR",
            ".AU",
            ".FLAC",
            ".M4A",
            ".MKA",
            ".MPA",
            ".MP2",
            ".OGG",
            ".WAV",
            ".WMA",
            ".3G2",
            ".M4R",
            ".CUE"
        };
        /// <summary>
        /// Same filter layout as videoSpliter, with {0} taking the caption.
        /// </summary>
        public static readonly string musicSpliter = "{0}(*.MP3;*.AAC;*.AC3;*.APE;*.AIF;*.AIFF;*.AMR;*.AU;*.FLAC;*.M4A;*.MKA;*.MPA;*.MP2;*.OGG;*.WAV;*.WMA;*.3G2;*.M4B;*.M4R;*.CUE)|*.MP3;*.AAC;*.AC3;*.APE;*.AIF;*.AIFF;*.AMR;*.AU;*.FLAC;*.M4A;*.MKA;*.MPA;*.MP2;*.OGG;*.WAV;*.WMA;*.3G2;*.M4B;*.M4R;*.CUE";

        /// <summary>
        /// Evaluated once during static initialization. beyondSystemVersion(10, 14) is true for
        /// 10.15 and later, e.g. 10.15.7 or 11.2, and every later reader sees that same value for
        /// the life of the process.
        /// </summary>
        public static bool hasBeyond1015System = beyondSystemVersion(10, 14);
        /// <summary>
        /// Backing field for BlockAllMGNotify. It starts false, so a first set to false writes
        /// nothing to TGConfig.
        /// </summary>
        private static bool blockAllMGNotify = false;
        public static bool IsInitBass = false;
        /// <summary>
        /// Fallback template for OpenCBSLink; its {0} slot receives Application.CompanyName.
        /// </summary>
        private static string CBSJumpLink = "http://cbs.{0}.example/go.php";
        private static bool blockAppMessageNotify = false;

        /// <summary>
        /// WM_SYSCOMMAND, SC_MOVE and HTCAPTION below are message and parameter values for this
        /// SendMessage import.
        /// </summary>
        [DllImport("user32.DLL")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        public const int WM_SYSCOMMAND = 0x112;
        public const int SC_MOVE = 0xF010;
        public const int HTCAPTION = 0x0002;
        public const int WM_NCDESTROY = 0x0082;
        [DllImport("wininet")]
        public static extern bool InternetGetConnectedState(out int connectionDescription, int reservedValue);
        /// <summary>
        /// Fills lpszPath with the folder for a CSIDL value; GetSpecialFolderPath calls it with a
        /// 260-character buffer.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate);
        public const int CSIDL_MYVIDEO = 0xe; //My Video
        public const int CSIDL_MYMUSIC = 0xd; //My Music

        public static string AppPath
        {
            // Always ends with a backslash, so callers can append a file name directly.
            get { return Application.StartupPath + '\\'; }
        }

        public static string CommonAppDataFolder
        {
            get
            {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            }
        }

        public static string AppName
        {
            // Text for key INF_AppName from ML.GetText, with a fixed product name passed as the
            // second argument.
            get { return ML.GetText("INF_AppName", "Syromex TunesGo");
            }
        }

        public static string AppTitle
        {
            get { return AppName;
            }
        }

        public static string AppShortVersion
        {
            get
            {
                Version version = new Version(Application.ProductVersion);
                return version.ToString(3);
            }
        }

        public static int ProductID
        {
            get { return 900; }
        }

        public static void OpenCBSLink(string key, string mflag, bool openInNewWindow = false)
        {
            // A URL stored under key in the main bundle's Info dictionary wins. The fallback is
            // built only when that lookup gives null or empty.
            string url = urlInBundleForKey(key);
            if (string.IsNullOrEmpty(url)) {
                // Format index 1 takes CustomizeClient.PID as pid and index 2 takes mflag as m;
                // the template's own {0} takes the company name.
                url = string.Format(CBSJumpLink + "?pid={1}&m={2}", Application.CompanyName, CustomizeClient.PID, mflag);
            }
            OpenUrl(url, openInNewWindow);
        }

        /// <summary>
        /// 获取文件大小的字符串，采用象iTunes那样的方式
        /// </summary>
        /// <param name="fileSize"></param>
        /// <returns></returns>
        public static string GetFileSizeStr(long fileSize)
        {
            // Zero is handled first because the #### format below prints nothing for 0.
            if (fileSize == 0)
            {
                return "0" + ML.GetText("INF_B", "B");
            }
            if (fileSize < 1024)
            {
                // Below 1024 the value prints as a whole number, so 512 gives 512 followed by the
                // byte suffix. Negative sizes also land here.
                return string.Format("{0:####}", (double)fileSize) + ML.GetText("INF_B", "B");
            }
            // Each band divides by the previous power of 1024 and keeps two decimals: 1536 gives
            // 1.50KB and 5,242,880 gives 5.00MB.
            if (fileSize < 1024 * 1024)
            {
                return string.Format("{0:F2}{1}", fileSize / 1024.0, ML.GetText("INF_KB", "KB"));
            }
            if (fileSize < Math.Pow(1024, 3))
            {
                return string.Format("{0:F2}{1}", fileSize / Math.Pow(1024, 2), ML.GetText("INF_MB", "MB"));
            }
            if (fileSize < Math.Pow(1024, 4))
            {
                return string.Format("{0:F2}{1}", fileSize / Math.Pow(1024, 3), ML.GetText("INF_GB", "GB"));
            }
            // Any size of 1024^4 or more is shown in TB, however large it is.
            return string.Format("{0:F2}{1}", fileSize / Math.Pow(1024, 4), ML.GetText("INF_TB", "TB"));
        }

        /// <summary>
        /// 用关联的浏览器打开 Url
        /// 例如：http://www.microsoft.com
        /// </summary>
        /// <param name="url">Url.</param>
        public static bool OpenUrl(string url, bool openInNewWindow = false)
        {
            return FileUtils.OpenUrl(url, openInNewWindow);
        }

        public static bool OpenUrlWithIE(string url, bool openInNewWindow)
        {
            return FileUtils.OpenUrlWithIE(url, openInNewWindow);
        }

        public static string GetDisplayTimeString(double second)
        {
            // Hours are whole 3600-second blocks, and the remainder gives minutes. For 3725.4 s
            // this gives hour 1, minute 2 and a seconds remainder of 5.4.
            int hour = (int)(second / 3600);
            int minute = (int)((second % 3600) / 60);
            int intSecond;
            double dblSecond = (second % 3600) % 60;
            // A fraction between 0 and 1 second shows as 00:01 rather than 00:00, so very short
            // items never read as zero length. Other fractions are truncated, e.g. 65.9 s gives
            // 01:05.
            if (dblSecond > 0 && dblSecond < 1)
            {
                intSecond = 1;
            }
            else
            {
                intSecond = (int)((second % 3600) % 60);
            }
            string timestr;
            // The hours field appears only when nonzero: 59.5 s gives 00:59 and 3725 s gives
            // 01:02:05.
            if (hour == 0)
            {
                timestr = String.Format("{0:D2}:{1:D2}", minute, intSecond);
            }
            else
            {
                timestr = String.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, intSecond);
            }
            return timestr;
        }

        public static string urlInBundleForKey(String key)
        {
            // A null key returns null before NSBundle is touched.
            if (key == null)
            {
                return null;
            }
            // Reads an Info dictionary key of the running app bundle. A missing key yields null,
            // and a present value is returned through ToString.
            NSObject urlValue = NSBundle.MainBundle.ObjectForInfoDictionary(key);
            return urlValue == null ? null : urlValue.ToString();
        }

        public static String GetNewFileName(String filePath, int number)
        {
            string strFileName = Path.GetFileNameWithoutExtension(filePath);

            // Number 1 or less keeps the bare name, so the first candidate is the input path
            // itself. Higher numbers add a space and the number in parentheses before the
            // extension.
            if (number > 1)
            {
                strFileName = strFileName + " (" + number.ToString() + ")";
            }

            String newFilePath = Path.Combine(Path.GetDirectoryName(filePath), strFileName + Path.GetExtension(filePath));

            // On a clash it recurses with the next number. For a.txt with a.txt present, the
            // result is a (2).txt, or a (3).txt if that exists too; recursion depth grows with the
            // count of existing copies.
            if (File.Exists(newFilePath))
            {
                return GetNewFileName(filePath, number=number + 1);
            }

            return newFilePath;
        }

        public static void DeleteTempFile(string temFileName)
        {
            // Makes at most three delete attempts, sleeping 100 ms after each one, and stops as
            // soon as the file is gone. Failures are swallowed, so the file may still exist on
            // return.
            int i = 0;
            while (File.Exists(temFileName) && i < 3) {
                try
                {
                    File.Delete(temFileName);
                }catch{}

                i ++;
                System.Threading.Thread.Sleep(100);
            }
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            // Tries System.IO.Path first. If that throws, file-name characters it cannot accept
            // are replaced with underscores and UnixPath is tried; a second failure returns an
            // empty string instead of throwing. The next three helpers follow the same two steps.
            try
            {
                return Path.GetFileNameWithoutExtension(path);
            }catch{}
            try
            {
                path = PathUtils.ReplaceFileNameInvalidChars(path, '_');
                return UnixPath.GetFileNameWithoutExtension(path);
            }
            catch
            {
                return string.Empty;
            }
            
        }

        public static string GetFileName(string path)
        {
            try {
                return Path.GetFileName(path);
            } catch {
            }
            try
            {
                path = PathUtils.ReplaceFileNameInvalidChars(path, '_');
                return UnixPath.GetFileName(path);
            }
            catch
            {
                return string.Empty;
            }

        }

        public static string GetExtension(string path)
        {
            //由于unix 的路径分割符不影响Windows的识别, 故使用unix分割符保证 '/'的路径分割符的正确识别
            try {
                return UnixPath.GetExtension(path);
            } catch {
            }
            try
            {
                path = PathUtils.ReplaceFileNameInvalidChars(path, '_');
                return UnixPath.GetExtension(path);
            }
            catch
            {
                return string.Empty;
            }
        }

        public static string GetDirectoryName(string path)
        {
            try
            {
                // Path.GetDirectoryName gives null for a root or null path without throwing, so
                // null can reach the caller from this first step.
                return Path.GetDirectoryName(path);
            } catch { }
            try
            {
                path = PathUtils.ReplaceFileNameInvalidChars(path, '_');
                return UnixPath.GetDirectoryName(path);
            }
            catch
            {
                return string.Empty;
            }
        }

        public static string GetPathRoot(string path)
        {
            try
            {
                //由于10.15系统修改了数据区挂载位置, 暂修复下此情况.
                if (hasBeyond1015System) {
                    // Any path that contains the user directory string maps to this fixed
                    // data-volume root.
                    if (path.Contains(TGConfig.AppConfig.WorkingDirectory.userDir())) {
                        return "/System/Volumes/Data";
                    } else if (path.Contains("/Volumes/")) {
                        string[] volumes = path.Split(new[] { '/' });
                        if (volumes.Length >= 3) {
                            return string.Format("{0}/{1}/{2}", volumes[0], volumes[1], volumes[2]);
                        }
                    }
                }
                // Before 10.15, and for paths matching neither case above, System.IO.Path decides,
                // which gives / for an absolute Unix path.
                return Path.GetPathRoot(path);
            } catch { }
            try
            {
                // The retry only replaces characters; it does not apply the 10.15 mapping above.
                path = PathUtils.ReplaceFileNameInvalidChars(path, '_');
                return  Path.GetPathRoot(path);
            }
            catch
            {
                return string.Empty;
            }
        }

        public static void ExplorerFile(string filepath)
        {
            // Does nothing when the path names neither a file nor a folder. Otherwise NSWorkspace
            // shows the item selected inside its parent folder.
            if (!File.Exists(filepath) && !Directory.Exists(filepath)) {
                return;
            }
            NSWorkspace.SharedWorkspace.SelectFile(filepath, Path.GetDirectoryName(filepath));
        }

        public static void ExplorerFolder(string folderPath, bool select = false)
        {
            // A missing folder is ignored without error; an existing one is opened through
            // NSWorkspace.
            if (!Directory.Exists(folderPath)) {
                return;
            }
            NSWorkspace.SharedWorkspace.OpenFile(folderPath);
        }

        /// <summary>
        /// 替换掉文件名中包含的windows中的保留字符
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="replaceChar">要替换成的新字符</param>
        /// <returns></returns>
        public static String ReplaceFileNameInvalidChars(String fileName, char replaceChar)
        {
            return PathUtils.ReplaceFileNameInvalidChars(fileName, replaceChar);
        }

        /// <summary>
        /// 如果源字符串已被使用，则生成一个新的格式如 "abc2"
        /// </summary>
        /// <param name="title"></param>
        /// <param name="existTitles"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string GenerateNewName(string title, IList existTitles, string format)
        {
            // Finds the largest integer suffix among titles that start with title (ignoring case)
            // and continue only with digits. With title abc, existing abc, abc2 and ABC5, and
            // format {0}{1}, the maximum is 5 and the result is abc6.
            int theMaxNum = 0;
            foreach (string existTitle in existTitles)
            {
                int i;
                if (existTitle.Length > title.Length
                    && string.Equals(existTitle.Substring(0, title.Length), title, StringComparison.InvariantCultureIgnoreCase)
                    && int.TryParse(existTitle.Substring(title.Length, existTitle.Length - title.Length), out i)
                    && i > theMaxNum)
                {
                    theMaxNum = i;
                }
            }
            // A new name is made only when title itself is in the list, and Contains uses the
            // list's own equality, which is case-sensitive for strings, unlike the prefix test
            // above. A title not in the list comes back unchanged even when numbered variants
            // exist.
            if (existTitles.Contains(title))
            {
                return string.Format(format, title, (theMaxNum + 1));
            }
            else
            {
                return title;
            }
        }

        /// <summary>
        /// 判断文件命名是否禁用
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsInvalidFileName(string fileName)
        {
            // Null counts as invalid. Otherwise the result is true when any character from the
            // running platform's Path.GetInvalidFileNameChars set appears.
            return fileName == null || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;
        }

        /// <summary>
        /// 全角字符变半角字符 
        /// </summary>
        public static string SBCToDBC(string input)
        {
            // Works on a copy, char by char. 12288 becomes a plain space (32) and 215 becomes an
            // asterisk. Every code from 65281 to 65374 moves down by 65248 onto 33 to 126, so
            // 65313 becomes 65. Other chars pass unchanged, and a null input throws.
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                if (c[i] == 12288) 
                    c[i] = (char)32;
                else if (c[i] == 215)
                    c[i] = '*';
                else if (c[i] > 65280 && c[i] < 65375)
                    c[i] = (char)(c[i] - 65248);
            }
            return new string(c);
        }

         public static bool CheckEmail(string AEmail)
        {
            // Only checks for an @ anywhere, so a@ passes; null gives false.
            if (AEmail == null)
                return false;
            else
                return AEmail.Contains("@");
         }

         public static void ClipboardSetText(string text)
         {
             try
             {
                 // The pasteboard must be cleared before new contents are written. The success
                 // flag is only traced and exceptions are swallowed, so callers get no failure
                 // signal.
                 NSPasteboard.GeneralPasteboard.ClearContents();
                 System.Diagnostics.Trace.WriteLine(NSPasteboard.GeneralPasteboard.SetStringForType(text, (string)NSPasteboard.NSPasteboardTypeString) ? "pasteboard success" : "pasteboard fail");
             }
             catch { }
         }

        /// <summary>
        /// 获取程序的短版本号（只含前3段）
        /// </summary>
        /// <returns></returns>
        public static string GetShortVersion()
        {
            string version = Application.ProductVersion;
            if (!string.IsNullOrEmpty(version))
            {
                string[] strs = version.Split('.');
                if (strs.Length > 3)
                {
                    version = string.Join(".", strs, 0, 3);
                }
            }
            return version;
        }

        public static bool BlockAllMGNotify
        {
            get { return blockAllMGNotify; }
            set
            {
                // Only a change of value writes through. Its opposite goes to all five device
                // notification switches, so blocking turns them all off and unblocking turns them
                // all on, overwriting any single switch set earlier.
                if (blockAllMGNotify != value)
                {
                    blockAllMGNotify = value;

                    TGConfig.AppConfig.Notification.USBInsert = !blockAllMGNotify;
                    TGConfig.AppConfig.Notification.LowBattery = !blockAllMGNotify;
                    TGConfig.AppConfig.Notification.FullBattery = !blockAllMGNotify;
                    TGConfig.AppConfig.Notification.SMS = !blockAllMGNotify;
                    TGConfig.AppConfig.Notification.CallIn = !blockAllMGNotify;
                }
            }
        }

        public static bool BlockAppMessageNotify
        {
            get
            {
                // Plain flag with no side effects, unlike BlockAllMGNotify.
                return Global.blockAppMessageNotify;
            }
            set { blockAppMessageNotify = value; }
        }
        
        /// <summary>
        /// 判断文件路径是否非法
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>如果为true，表示filePath文件路径是非法的</returns>
        public static bool IsInvalidFilePath(string filePath)
        {
            // Null or empty is invalid. Otherwise only characters from Path.GetInvalidPathChars
            // are checked, so a path that does not exist can still be valid.
            if (string.IsNullOrEmpty(filePath))
            {
                return true;
            }
            char[] invalidPathChars = Path.GetInvalidPathChars();  //如果路径中含有windows保留字符，为非法路径

            if (filePath.IndexOfAny(invalidPathChars) >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检查指定的目录是否有访问文件的权限
        /// </summary>
        /// <param name="directory"></param>
        /// <returns></returns>
        public static bool IsDicAccessControl(string directory)
        {
            // Probes write access by creating and closing test.ini in the directory; a failure is
            // logged and makes the result false. The probe is then removed whether or not creation
            // worked, so a file of that name already in the folder is truncated and deleted.
            bool result = true;
            string filepath = Path.Combine(directory, "test.ini");
            try
            {
                File.Create(filepath).Close();
            }
            catch (Exception e)
            {
                Loger.Write(e);
                result = false;
            }
            Global.DeleteTempFile(filepath);
            return result;
        }

        /// <summary>
        /// 检查指定路径的磁盘的可用剩余空间是否大于文件的总容量
        /// </summary>
        /// <param name="path"></param>
        /// <param name="filesSpace"></param>
        /// <returns></returns>
        public static bool IsDriveAvailable(string path, long filesSpace)
        {
            // GetPathRoot supplies the volume root, so on 10.15 and later, paths under the user
            // directory are measured on the data volume.
            DriveInfo drive = new DriveInfo(GetPathRoot(path));
            // Free space equal to the requested size counts as enough.
            return drive.AvailableFreeSpace >= filesSpace;
        }

        /// <summary>
        ///  获取一个可用的文件指定路径下的文件可用的名字
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetUsableFilePath(string path, string fileName)
        {
            // Cleans the name, then tries name_1, name_2 and so on before the extension until no
            // file is at that path: song.mp3 with song.mp3 present gives song_1.mp3. Only files
            // are checked, so a folder with the candidate name does not block it.
            fileName = ReplaceFileNameInvalidChars(fileName, '_');
            string orifileName = fileName;
            string ext = GetFileExt(fileName);
            string result = Path.Combine(path, fileName);
            int num = 1;
            while (File.Exists(result))
            {
                fileName = string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(orifileName), num, ext);
                result = Path.Combine(path, fileName);
                num++;
            }
            return result;
        }

        /// <summary>
        /// 获取一个可用的目录在指定目录下没有重名
        /// </summary>
        /// <param name="path"></param>
        /// <param name="folder"></param>
        /// <returns></returns>
        public static string GetUsableFolderPath(string path, string folder)
        {
            // Same search for folders, but with a bracketed number: Photos becomes Photos(1), then
            // Photos(2). The base comes from GetFileNameWithoutExtension, so a folder named v1.2
            // yields candidates v1(1), v1(2).
            folder = ReplaceFileNameInvalidChars(folder, '_');
            string oriFolder = folder;
            string result = Path.Combine(path, folder);
            int index = 1;
            while (Directory.Exists(result))
            {
                folder = string.Format("{0}({1})", Path.GetFileNameWithoutExtension(oriFolder), index);
                result = Path.Combine(path, folder);
                index++;
            }
            return result;
        }

        /// <summary>
        ///  Path.GetExtension基本能满足 但是当文件名称中带空白时会报异常
        ///  LocalPath.GetExtension(fileName); 该函数一些文件格式不能获取到, 故结合两者获取后缀.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetFileExt(string fileName)
        {
            // When Path.GetExtension throws, the text from the last dot is used instead. A name
            // without a dot gives an empty string.
            string orifileExt = string.Empty;
            try
            {
                orifileExt = Path.GetExtension(fileName);
            }
            catch
            {
                if (fileName.LastIndexOf('.') != -1)
                {
                    orifileExt = fileName.Substring(fileName.LastIndexOf('.'));
                }
            }
            return orifileExt;
        }

        /// <summary>
        /// 取得设备可用空间
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static long GetDeviceAvailableSpace(IMobileDevice device)
        {
            // A null device reports 0.
            if (device == null)
            {
                return 0L;
            }
            long availableSpace = 0L;
            
            // Waits for the storage info load, with 20000 passed as WaitDone's limit. It then adds
            // the Available value of each storage that exists and can be written; a missing or
            // read-only storage adds 0.
            device.StorageInfos.Load(null, null).WaitDone(20000);
            if (device.StorageInfos.Card != null && device.StorageInfos.Card.CanWrite)
            {
                availableSpace += device.StorageInfos.Card.Available;
            }
            if (device.StorageInfos.ExternalCard != null && device.StorageInfos.ExternalCard.CanWrite)
            {
                availableSpace += device.StorageInfos.ExternalCard.Available;
            }
            return availableSpace;

        }

        /// <summary>
        /// 获取CheckRegisterCode的参数
        /// </summary>
        /// <returns></returns>
        public static string GetRegChecklanguageID()
        {
            string localLanguageID;
            // Maps ML.ActiveLanguageId to a short code for the registration check. Any id not
            // listed falls back to en_us, the same code ENG gives.
            switch (ML.ActiveLanguageId)
            {
                case "NLD":
                    {
                        localLanguageID = "nl"; //荷兰语
                        break;
                    }
                case "JPN":
                    {
                        localLanguageID = "jp"; //日语
                        break;
                    }
                case "ITA":
                    {
                        localLanguageID = "it"; //意大利语
                        break;
                    }
                case "FRA":
                    {
                        localLanguageID = "fr"; //法语
                        break;
                    }
                case "ENG":
                    {
                        localLanguageID = "en_us"; //英语
                        break;
                    }
                case "DEU":
                    {
                        localLanguageID = "de"; //德语
                        break;
                    }
                case "CHT":
                    {
                        localLanguageID = "hk"; //繁体中文
                        break;
                    }
                case "CHS":
                    {
                        localLanguageID = "cn"; //简体中文
                        break;
                    }
                case "ESN":
                    {
                        localLanguageID = "es"; //西班牙语
                        break;
                    }
                case "PTG":
                    {
                        localLanguageID = "pt"; //葡萄牙语
                        break;
                    }
                default:
                    {
                        localLanguageID = "en_us";
                        break;
                    }
            }
            return localLanguageID;
        }   

        /// <summary>
        /// 检测iTunes是或安装
        /// </summary>
        /// <returns>返回值:如果没有安装,返回FALSE</returns>
        public static bool CheckitunesInstall()
        {
            // Before 10.15 the presence of the app folder is the answer. From 10.15 on,
            // LibraryMgrHelper gives it.
            if (!hasBeyond1015System) {
                return Directory.Exists("/Applications/iTunes.app");
            } else {
                return LibraryMgrHelper.checkCurrentAppInstall;
            }
        }

        #region music velues
        private static string _iTunesPlistFilePath = null;
        public static string iTunesPlistFilePath
        {
            get
            {
                // The default under ~/Library/Preferences is set once, but existence is checked on
                // every read. When the file is missing, the helper's preferences folder replaces
                // it if known, and the path is returned even when no file exists there.
                if (string.IsNullOrEmpty(_iTunesPlistFilePath))
                {
                    _iTunesPlistFilePath = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Library"), "Preferences"), "com.apple.iTunes.plist");
                }
                if (string.IsNullOrEmpty(_iTunesPlistFilePath) || !File.Exists(_iTunesPlistFilePath))
                {
                    var path = ItunesInstallInfo.GetApplePreferencesDirPath();
                    if (!string.IsNullOrEmpty(path))
                    {
                        _iTunesPlistFilePath = Path.Combine(path, "com.apple.iTunes.plist");
                    }
                }

                System.Diagnostics.Trace.WriteLine("<iTunesPlistFilePath> :" + _iTunesPlistFilePath);
                return _iTunesPlistFilePath;
            }
        }

        private static string _iTunesPrefsFilePath = null;
        public static string iTunesPrefsFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(_iTunesPrefsFilePath))
                {
                    // The default lives under the ApplicationData folder. As with the plist path,
                    // a missing file sends each read to the helper's folder.
                    _iTunesPrefsFilePath = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Apple Computer"), "iTunes"), "iTunesPrefs.xml");
                }


                if (!File.Exists(_iTunesPrefsFilePath))
                {
                    var path = ItunesInstallInfo.GetAppleiTunesDirPath();
                    if (!string.IsNullOrEmpty(path))
                    {
                        _iTunesPrefsFilePath = Path.Combine(path, "iTunesPrefs.xml");
                    }
                }

                System.Diagnostics.Trace.WriteLine("<iTunesPrefsFilePath> :" + _iTunesPrefsFilePath);
                return _iTunesPrefsFilePath;
            }
        }


        private static string _curriTunesLibPath = null;
        public static string CurriTunesLibPath
        {
            get
            {
                // Resolved only while empty: first the location stored in the preferences XML,
                // then the database location in the plist, then an iTunes folder under the
                // configured music folder.
                if (string.IsNullOrEmpty(_curriTunesLibPath))
                {
                    _curriTunesLibPath = GetCurrentLibrarydir();
                    if (string.IsNullOrEmpty(_curriTunesLibPath))
                    {
                        _curriTunesLibPath = GetCurrentLibrarydirFromPlist();
                    }
                    if (string.IsNullOrEmpty(_curriTunesLibPath))
                    {
                        _curriTunesLibPath = TGConfig.AppConfig.WorkingDirectory.musicDir() + "/iTunes";
                    }
                }

                // The folder is created when missing, so reading this property can change the
                // disk.
                if (!Directory.Exists(_curriTunesLibPath))
                {
                    Directory.CreateDirectory(_curriTunesLibPath);
                }

                // FullName turns the path into an absolute form before it is cached and returned.
                _curriTunesLibPath = (new DirectoryInfo(_curriTunesLibPath)).FullName;
                System.Diagnostics.Trace.WriteLine("<CurriTunesLibPath> :" + _curriTunesLibPath);
                return _curriTunesLibPath;
            }
        }

        private static string GetCurrentLibrarydirFromPlist()
        {
            // Returns empty when the plist, its dictionary or its Database Location key is absent.
            // A non-string value makes the cast give null; StartsWith then throws, and the
            // swallowed exception leaves null, which CurriTunesLibPath treats like empty.
            string currentLibraryPath = string.Empty;
            try
            {

                var plistPath = iTunesPlistFilePath;
                if (!File.Exists(plistPath))
                {
                    return currentLibraryPath;
                }

                var plist = PlistHelper.readPlist(plistPath) as Dictionary<string, object>;
                if (plist == null)
                    return currentLibraryPath;

                //Database Location
                if (!plist.ContainsKey("Database Location"))
                    return currentLibraryPath;

                currentLibraryPath = plist["Database Location"] as string;
                // Strips the file URL prefix and decodes the percent escapes. The library folder
                // is the parent folder of the database file. Where paths start at "/", the slash
                // after localhost (or after "file://") is the root and stays.
                if (currentLibraryPath.StartsWith("file://localhost/") || currentLibraryPath.StartsWith("file:///"))
                {
                    currentLibraryPath = currentLibraryPath.Replace("file://localhost/", "file:///").Replace("file:///", Path.DirectorySeparatorChar == '/' ? "/" : "");
                }
                currentLibraryPath = Path.GetDirectoryName(HttpHelper.UrlDecode(currentLibraryPath));
            }
            catch
            {
            }

            return currentLibraryPath;
        }

        private static string GetCurrentLibrarydir()
        {
            // Walks the preferences file down to User Preferences and then the iTunes Library
            // Location:1 entry, which must be a byte array. PlistHelper decodes it to a path,
            // returned only if it names an existing directory; each missing level gives empty, and
            // exceptions are logged, not thrown.
            string currentLibraryPath = string.Empty;
            try
            {

                var prefPath = iTunesPrefsFilePath;
                if (!File.Exists(prefPath))
                {
                    return currentLibraryPath;
                }

                var prefs = PlistHelper.readPlist(prefPath) as Dictionary<string, object>;
                if (prefs == null)
                    return currentLibraryPath;

                if (!prefs.ContainsKey("User Preferences"))
                    return currentLibraryPath;

                var preferences = prefs["User Preferences"] as Dictionary<string, object>;
                if (preferences == null)
                    return currentLibraryPath;

                if (!preferences.ContainsKey("iTunes Library Location:1"))
                    return currentLibraryPath;

                var locationb64 = preferences["iTunes Library Location:1"] as byte[];
                if (locationb64 == null)
                    return currentLibraryPath;

                var location = PlistHelper.GetStringFromBase64ByteArray(locationb64, false);
                if (Directory.Exists(location))
                    return location;
            }
            catch (Exception e)
            {
                Loger.WriteLine("ItunesXMLParse GetCurrentLibraryPath Except:", e);
            }
            return currentLibraryPath;
        }

        private static string _iTunesMusicPath = null;
        public static string iTunesMusicPath
        {
            get
            {
                // Only a nonempty result stays cached. When neither library XML exists, empty is
                // returned and the lookup repeats on the next read.
                if (string.IsNullOrEmpty(_iTunesMusicPath))
                {
                    _iTunesMusicPath = GetCurrentLibraryPath();
                }

                System.Diagnostics.Trace.WriteLine("<iTunesMusicPath> :" + _iTunesMusicPath);
                return _iTunesMusicPath;
            }
        }

        private static string GetCurrentLibraryPath()
        {
            // Reading CurriTunesLibPath may create the library folder as a side effect.
            var curPath = CurriTunesLibPath;
            var libPath = Path.Combine(curPath, "iTunes Library.xml");

            // The newer file name is checked first, then the older one; with neither present the
            // result is empty.
            if (File.Exists(libPath))
            {
                return libPath;
            }
            else
            {
                libPath = Path.Combine(curPath, "iTunes Music Library.xml");
                if (File.Exists(libPath))
                {
                    return libPath;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        #endregion
        
        public static void SetUIColor(GScrollableControl owner)
        {
            // Walks nested scrollable containers recursively and hooks cbx_DrawItem on each combo
            // box. Every call subscribes again, so running it twice on the same tree runs the
            // handler twice per item.
            foreach (GControl item in owner.GControls)
            {
                if (item is GComboBox)
                    ((GComboBox)item).DrawItem += cbx_DrawItem;
                else if (item is GScrollableControl)
                    SetUIColor(item as GScrollableControl);
            }
        }

        public static void SetUIColor(GHostForm owner)
        {
            // Same walk, starting from a host form's top-level controls.
            foreach (GControl item in owner.GControls)
            {
                if (item is GComboBox)
                    ((GComboBox)item).DrawItem += cbx_DrawItem;
                else if (item is GScrollableControl)
                    SetUIColor(item as GScrollableControl);
            }
        }
        private static void cbx_DrawItem(object sender, SkinDrawItemEventArgs e)
        {
            // Every item row gets the light no-focus back color and the combo box's own text
            // color.
            e.BackColor = HighlightNoFocusBackColor;
            e.ForeColor = (sender as GComboBox).ForeColor;
        }

        public static int Adjust(int value)
        {
            // Same result as Scale.
            return Scale(value);
        }

        public static void AdjustCtrlWidth(GControl ctrl, int parantWidth, int maxWidth)
        {
            // Width becomes the measured text plus a scaled padding of 30, never below the current
            // width and never above maxWidth. The control is then centered within parantWidth.
            SizeF textSize = ctrl.CreateGraphics().MeasureString(ctrl.Text, ctrl.Font);
            int w = (int)textSize.Width + Adjust(30);
            if (w < ctrl.Width)
            {
                w = ctrl.Width;
            }
            w = Math.Min(w, maxWidth);
            ctrl.Width = w;
            ctrl.Left = (parantWidth - ctrl.Width) / 2;
        }

        public static int Scale(int value)
        {
            // Converts a size meant for 96 pixels per inch to the current density and truncates:
            // at 144 it maps 12 to 18, and at 120 it maps 30 to 37 (37.5 truncated).
            return (int)(value * SkinUtils.PixelsPerInch / 96.0f);
        }

        public static void SetPhotoViewThumbSize(GPhotoView photoView, Size size)
        {
            // Sizes up to 256 on both sides pass through. A larger one is scaled so its longer
            // side becomes 256 with the ratio kept: 1024x768 gives 256x192 and 600x800 gives
            // 192x256. An oversized square takes the width branch, since its ratio is exactly 1.
            if (size.Width > 256 || size.Height > 256)
            {
                double scale = (double)size.Height / size.Width;
                if (scale > 1)
                {
                    scale = 256.0 / size.Height;
                    size.Width = (int)(size.Width * scale);
                    size.Height = 256;
                }
                else
                {
                    scale = 256.0 / size.Width;
                    size.Height = (int)(size.Height * scale);
                    size.Width = 256;
                }
            }
            photoView.ThumbSize = new Size(size.Width, size.Height);
        }

        public static int GetControlTextWidth(GControl ctrl, bool bold = false)
        {
            // Builds a Font from the control's family and size, bold when asked, and measures the
            // text with TextRenderer.
            Font font = bold ? new Font(ctrl.Font.FontFamily, ctrl.Font.Size, FontStyle.Bold) : new Font(ctrl.Font.FontFamily, ctrl.Font.Size);
            return TextRenderer.MeasureText(ctrl.Text, font).Width;
        }

        public static void AdjustPositionAndWidth(GControl ctrl, HorizontalAlignment align = HorizontalAlignment.Left, int offSet = 12, bool bold = false)
        {
            offSet = Scale(offSet);
            int w = GetControlTextWidth(ctrl, bold);
            // Widens only when the text plus the scaled offSet does not fit; it never shrinks.
            // With Right, Left 100, Width 80, offSet 12 at 96 dpi and text width 90 give Left 78
            // and Width 102, keeping the right edge at 180. Center re-centers in a GControl
            // parent, and Left keeps the left edge.
            if (w > ctrl.Width - offSet)
            {
                if (align == HorizontalAlignment.Right)
                {
                    ctrl.Left = ctrl.Left - (w + offSet - ctrl.Width);
                }

                ctrl.Width = w + offSet;

                if (align == HorizontalAlignment.Center)
                {
                    GControl pctrl = ctrl.Parent as GControl;
                    if (pctrl != null)
                    {
                        ctrl.Left = (pctrl.Width - ctrl.Width) / 2;
                    }
                }
            }
        }

        /// <summary>
        /// 计算控件是否与已知控件有重叠，如果有则调整控件坐标位置，使其不重叠
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="prev"></param>
        /// <param name="space"></param>
        public static void AdjustCtrlLeft(GControl ctrl, GControl prev, int space = 6)
        {
            space = Scale(space);

            // Pushes ctrl just past prev's right edge plus the scaled gap when it would overlap. A
            // ctrl already far enough right is left alone, and only Left changes.
            if (ctrl.Left < prev.Left + prev.Width + space)
            {
                ctrl.Left = prev.Left + prev.Width + space;
            }
        }
        /// <summary>
        /// 计算控件是否与已知垂直高度控件有重叠，如果有则调整控件坐标位置，使其不重叠
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="prev"></param>
        /// <param name="space"></param>
        public static void AdjustCtrlTop(GControl ctrl, GControl prev, int space = 6)
        {
            space = Scale(space);

            // Vertical counterpart: moves ctrl below prev's bottom edge plus the scaled gap.
            if (ctrl.Top < prev.Top + prev.Height + space)
            {
                ctrl.Top = prev.Top + prev.Height + space;
            }
        }

         /// <summary>
        /// 获取文件夹路径
        /// </summary>
        /// <param name="nValue"></param>
        /// <returns></returns>
        public static string GetSpecialFolderPath(int nValue)
        {
            StringBuilder sb = new StringBuilder(260);
            // The shell call's boolean result is ignored, so on failure the returned string is
            // whatever the 260-character buffer holds.
            SHGetSpecialFolderPath(IntPtr.Zero, sb, nValue, false);
            return sb.ToString();
        }
        
        //mac customize.
        public static string macOSVersion {
            get {
                // Reads ProductVersion from SystemVersion.plist on every access, and returns null
                // only when that file cannot be loaded.
                NSDictionary sVersionDict = NSDictionary.FromFile("/System/Library/CoreServices/SystemVersion.plist");
                if (sVersionDict != null) {
                    return sVersionDict.ObjectForKey(new NSString("ProductVersion")).ToString();
                }
                return null;
            }
        }

        public static bool beyondSystemVersion(int major, int minor) {
            string curVersionStr = macOSVersion;
            if (curVersionStr != null) {
                // True only when the running version is strictly newer than major.minor: with 10
                // and 14, 10.15 passes and 10.14.6 does not. A string with fewer than two parts,
                // or a missing plist, gives false, and int.Parse throws on non-numeric parts.
                string[] versionNums = curVersionStr.Split(new[] { '.' });
                if (versionNums.Length >= 2) {
                    int curMajor = int.Parse(versionNums[0]);
                    int curMinor = int.Parse(versionNums[1]);
                    return curMajor > major || (curMajor == major && curMinor > minor);
                }
            }
            return false;
        }

        
        /// <summary>
        /// 获取未加锁缓存文件路径
        /// </summary>
        /// <param name="cacheFolder"></param>
        /// <param name="sourceFileName"></param>
        /// <returns></returns>
        public static string GetCacheFile(string cacheFolder, string sourceFileName)
        {
            string sourceFilePureName = Path.GetFileNameWithoutExtension(sourceFileName);
            string extension = Path.GetExtension(sourceFileName);
            // Starts with the plain name in cacheFolder. While Win32NativeMethods reports the
            // candidate locked, it tries name(1), name(2) and so on, keeping the extension; the
            // loop has no attempt limit.
            string cacheFileName = Path.Combine(cacheFolder, sourceFileName);
            int i = 0;
            while (Win32NativeMethods.FileIsLocked(cacheFileName))
            {
                i++;
                cacheFileName = Path.Combine(cacheFolder, sourceFilePureName + string.Format("({0})",i) + extension);
            }
            return cacheFileName;
        }

        /// <summary>
        /// 文件名自动增加后缀，防止覆盖
        /// </summary>
        /// <param name="comparedFile"></param>
        /// <returns></returns>
        public static string AutoIncreaceFileName(string comparedFile)
        {
            string extension = Path.GetExtension(comparedFile);
            string sourcefilename = Path.GetFileNameWithoutExtension(comparedFile);
            // When the name holds digits in parentheses, the number after the last opening
            // parenthesis is read, every (digits) group is removed, and the next number is
            // appended: clip(2).mp4 gives clip(3).mp4. Otherwise (1) is appended, so clip.mp4
            // gives clip(1).mp4.
            if (Regex.IsMatch(sourcefilename, @"\w*\(\d+\)"))
            {
                int counter = 0;
                string[] parts = sourcefilename.Split(new char[] { '(' });
                if (parts.Length >= 2)
                    int.TryParse(parts[parts.Length - 1].TrimEnd(new char[] { ')' }), out counter);
                sourcefilename = Regex.Replace(sourcefilename, @"\(\d+\)", string.Empty);
                counter++;
                sourcefilename = sourcefilename + "(" + counter.ToString() + ")";
            }
            else
            {
                sourcefilename += "(1)";
            }
            return sourcefilename + extension;
        }

        /// <summary>
        /// 检查设备,判定指定文件夹在目标设备中是否已经存在，不存在则返回null
        /// </summary>
        /// <param name="device"></param>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public static IVideoFolder IsMovieFolderExist(IMobileDevice device, string folderName, string path)
        {
            foreach (IVideoFolder folder in device.VideoManager.Folders)
            {
                // Returns the first device video folder whose path matches path, ignoring case.
                // When path itself equals folderName ignoring case, the first folder is returned
                // whatever its own values. Null means no folder matched.
                if (string.Compare(path, folderName, true) == 0 || string.Compare(path, folder.Path, true) == 0)
                    return folder;
            }
            return null;
        }

        /// <summary>
        /// 检查设备, 判定拷贝到电影文件夹是否重名
        /// </summary>
        /// <param name="destFolder"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string CheckDestMovieExistModifyFilename(IVideoFolder destFolder, string fileName)
        {
            string filename = fileName;
            if (destFolder != null)
            {
                // Compares the current candidate with each video file name in order, ignoring
                // case, and advances it through AutoIncreaceFileName on each match. So clip.mp4
                // becomes clip(1).mp4, then clip(2).mp4 if a later item has that name.
                foreach (IVideo video in destFolder.Items)
                {
                    if (string.Compare(video.FileName, filename, true) == 0)
                    {
                        filename = AutoIncreaceFileName(filename);
                    }
                }
            }
            return filename;
        }
        /// <summary>
        /// (文件格式)是否在支持的范围内
        /// </summary>
        /// <param name="supportFileExtensions"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsSupportFile(string[] supportFileExtensions, string fileName)
        {
            // The leading dot is trimmed from the file's extension but not from the patterns.
            // Entries therefore match only when given without a dot, such as mp4, or as * to
            // accept anything; case is ignored.
            string extension = Path.GetExtension(fileName).TrimStart('.');
            return Array.Exists(supportFileExtensions, (string item) => IsMatch(item, extension));
        }

        private static bool IsMatch(string pattern, string exten)
        {
            if (pattern == "*")
            {
                return true;
            }
            return string.Equals(pattern, exten, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// 判断设备中是否含有目标文件夹
        /// </summary>
        /// <param name="device"></param>
        /// <param name="folderName"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static IPhotoFolder IsPhotoFolderExist(IMobileDevice device, string folderName, string path)
        {
            foreach (IPhotoFolder folder in device.PhotoManager.Folders)
            {
                // The title must match exactly, including case, while the path comparison ignores
                // case. The first folder meeting either test is returned.
                if (string.Compare(folder.Title, folderName) == 0 || string.Compare(path, folder.Path, true) == 0)
                    return folder;
            }
            return null;
        }

        /// <summary>
        /// 检查设备中是否存在与目标文件重名文件
        /// </summary>
        /// <param name="destFolder"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string CheckDestPhotoExistModifyFilename(IPhotoFolder destFolder, string fileName)
        {
            string filename = fileName;
            if (destFolder != null)
            {
                // Same renaming pass as for videos, applied to photo file names; a null folder
                // keeps the name.
                foreach (IPhoto photoMedia in destFolder.Items)
                {
                    if (string.Compare(photoMedia.FileName, filename, true) == 0)
                    {
                        filename = AutoIncreaceFileName(filename);
                    }
                }
            }
            return filename;
        }

        /// <summary>
        /// 比较两个字符串，如果内容都为空则认为是相同的
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool SameText(string a, string b)
        {
            // Null and empty count as equal; any other pair is compared ordinally and
            // case-sensitively.
            if (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b))
                return true;
             return string.Equals(a, b);
        }
         public static bool SameTextStart(string a, string b)
        {
            // True when a begins with b under the current culture. When only one side is empty,
            // string.Equals returns false.
            if (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b))
                return true;
            if (!string.IsNullOrEmpty(a) && !string.IsNullOrEmpty(b))
                return a.StartsWith(b);
            return string.Equals(a, b);
        }
        
        /// <summary>
        /// exe相对于公共资源文件夹的相对路径和查询环境变量的注册表项
        /// </summary>
        /// <param name="defaultCommonResRelativePath"></param>
        /// <returns></returns>
        public static bool InitEnvironmentPath(string[] args, bool thisIsTool = true, string defaultCommonResRelativePath = "TunesGoCommon")
        {
            string tmpCommonPath = string.Empty;
            {
                //查找公共资源以及库文件路径
                //默认先查找和exe平级的工作目录下(如 appfolder)
                //如果不成功则查询注册表里保存的安装路径, 如果程序安装在别的安装位置, 则会存在注册表里
                tmpCommonPath = Path.GetFullPath(Path.Combine(Global.GetDirectoryName(Application.ExecutablePath), defaultCommonResRelativePath));
                if (!Directory.Exists(tmpCommonPath))
                {
                    string installPath = Global.ReadMGInstallPathFromReg();
                    if (!string.IsNullOrEmpty(installPath))
                    {
                        tmpCommonPath = Path.GetFullPath(Path.Combine(installPath, defaultCommonResRelativePath));
                    }
                }

                bool initSucc = !string.IsNullOrEmpty(tmpCommonPath);
                if (initSucc)
                {
                    // Stores the shared resource path, then prepends it and its MultimediaLibs
                    // subfolder to the search path. The second call runs last, so MultimediaLibs
                    // ends up first.
                    TGConfig.CommonResPath = tmpCommonPath;
                    //添加库查找路径环境变量
                    AppendEnvironmentPath(TGConfig.CommonResPath);
                    AppendEnvironmentPath(Path.Combine(TGConfig.CommonResPath, "MultimediaLibs"));
                }
                return initSucc;
            }
        }

        /// <summary>
        /// 添加环境变量的值
        /// </summary>
        /// <param name="path"></param>
        public static void AppendEnvironmentPath(string path)
        {
            AppendEnvironmentPath(new string[] { path });
        }

        /// <summary>
        /// 添加环境变量的值
        /// </summary>
        /// <param name="paths"></param>
        public static void AppendEnvironmentPath(string[] paths)
        {
            // An empty array leaves the variable unchanged.
            if (paths.Length == 0)
            {
                return;
            }

            string pathStr = string.Join(Path.PathSeparator.ToString(), paths);

            StringBuilder sbPath = new StringBuilder(Environment.GetEnvironmentVariable("Path", EnvironmentVariableTarget.Process));
            // A separator is added only when the old value is nonempty and does not already start
            // with one. Old value A:B with paths X and Y on macOS gives X:Y:A:B; only this process
            // and children started later see the change.
            if (sbPath.Length > 0 && sbPath[0] != Path.PathSeparator)
            {
                sbPath.Insert(0, Path.PathSeparator);
            }
            sbPath.Insert(0, pathStr);
            Environment.SetEnvironmentVariable("Path", sbPath.ToString(), EnvironmentVariableTarget.Process);
        }

        /// <summary>
        /// 从注册表里读程序的安装路径
        /// </summary>
        /// <returns></returns>
        private static string ReadMGInstallPathFromReg()
        {
            try
            {
                // Reads InstallPath from a fixed subkey of the local machine hive. A missing key,
                // a null value (Convert.ToString gives empty) or any exception yields an empty
                // string.
                string REGISTRY = @"SOFTWARE\Syromex\Syromex TunesGo";
                using (Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REGISTRY))
                {
                    if (registryKey != null)
                    {
                        return Convert.ToString(registryKey.GetValue("InstallPath"));
                    }
                    return string.Empty;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        public static void KillURLReqservice(string processName)
        {
            // Kills every process that GetProcessesByName returns for this name. An empty result
            // returns at once, and errors from Kill are not caught.
            System.Diagnostics.Process[] ProcessList = System.Diagnostics.Process.GetProcessesByName(processName);
            if (ProcessList == null || ProcessList.Length == 0)
                return;
            else
            {
                foreach (System.Diagnostics.Process process1 in ProcessList)
                {
                    process1.Kill();
                }
            }
        }

        public static void KillProcess(string processName)
        {
            // Scans all processes, logging each name at Info level, and kills each whose name
            // equals processName exactly, including case.
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();

            foreach (System.Diagnostics.Process item in processes)
            {
                Loger.WriteLine("process Name:"+item.ProcessName, LogLevel.Info);
                if (item.ProcessName == processName)
                {
                    item.Kill();
                }
            }
        }
        
        //get DPI of the windows system.
        public static string SystemDPI
        {
            get
            {
                // Pixels per inch from SkinUtils as a decimal string, e.g. 96.
                int value = DORLAVIO.Forms.SkinUtils.PixelsPerInch;
                return value.ToString();
            }
        }

        //mac customize.
        public static string urlToStringForMac(string urlStr)
        {
            string tStr = null;
            try
            {
                if (urlStr != null)
                {
                    tStr = urlStr.Replace("file://", "");
                    tStr = tStr.Replace("file:", "");
                    tStr = tStr.Replace("%20", " ");
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("utl to string err: " + e.Message);
            }
            return tStr;
        }

        public static string ItunesVersion()
        {
            return iTunesAppHelper.GetItunesVersion();
        }

        public static ToolStripMenuItem addItemToItems(ToolStripItemCollection menuItems, String itemName, EventHandler clickEvent)
        {
            // Name and Text both take itemName and the size is a fixed 131x22. The click handler
            // is attached only when given, and the new item is both added to menuItems and
            // returned.
            ToolStripMenuItem iTemp = new ToolStripMenuItem();

            iTemp.Name = itemName;
            iTemp.Size = new System.Drawing.Size(131, 22);
            iTemp.Text = itemName;
            if (clickEvent != null) {
                iTemp.Click += clickEvent.Invoke;
            }
            menuItems.Add(iTemp);
            return iTemp;
        }

        public static string libraryAppName {
            get {
                // Before 10.15 the name is fixed; later it comes from LibraryMgrHelper.
                if (!hasBeyond1015System) {
                    return "iTunes";
                } else {
                    return LibraryMgrHelper.currentLibraryTitle;
                }
            }
        }
    }
}
