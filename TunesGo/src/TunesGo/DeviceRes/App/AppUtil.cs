/*
 * Static helpers for moving app packages between the PC and a mobile device. Four folder
 * properties cache the add and export folders for Android and iOS: on read they load from the
 * working-directory config when the cache is null or empty, and on a changed write they save back
 * to it. Other helpers build file-dialog filters and extension checks per platform, turn bytes
 * into images and byte counts into readable sizes, and write data to disk. CheckFilesOnPC filters
 * a list of device apps against files of the same name in a target folder. It reads and resets
 * CopyFileConfirmForm's static flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TunesGo.DeviceRes.Files;
using ZALRELIN.Device;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes.App
{
    public class AppUtil
    {
        /// <summary>
        /// Extensions include the leading dot and are compared against the lowercased input in
        /// IsSupportApp.
        /// </summary>
        private static string ANDRIOD_APP_FORMAT = ".apk";
        private static string IOS_APP_FORMAT = ".ipa";

        /// <summary>
        /// File-dialog filter strings in "description|pattern" form, returned by GetAppFormat.
        /// </summary>
        private static string ANDRIOD_APP_FILTER = "(*.apk)|*.apk";
        private static string IOS_APP_FILTER = "(*.ipa)|*.ipa";

        /// <summary>
        /// The {0} placeholder receives the package name in GetAppLink.
        /// </summary>
        private static string ANDRIOD_APP_LINK = "https://play.google.com/store/apps/details?id={0}";

        private static string androidAddAppPath = null;

        /// <summary>
        /// A null or empty cache forces a reload from config on the next read, and the setter
        /// writes through only when the value differs, which keeps the cache and the config in
        /// step.
        /// </summary>
        public static string AndroidAddAppPath
        {
            get
            {
                if (androidAddAppPath == null || androidAddAppPath == "")
                {
                    androidAddAppPath = TGConfig.AppConfig.WorkingDirectory.AndroidAppAddDirectory;
                }
                return AppUtil.androidAddAppPath;
            }
            set
            {
                if (androidAddAppPath != value)
                {
                    androidAddAppPath = value;
                    TGConfig.AppConfig.WorkingDirectory.AndroidAppAddDirectory = androidAddAppPath;
                }
            }
        }

        private static string iosAddAppPath = null;

        public static string IOSAddAppPath
        {
            get
            {
                if (iosAddAppPath == null || iosAddAppPath == "")
                {
                    iosAddAppPath = TGConfig.AppConfig.WorkingDirectory.IOSAppAddDirectory;
                }
                return AppUtil.iosAddAppPath;
            }
            set
            {
                if (iosAddAppPath != value)
                {
                    iosAddAppPath = value;
                    TGConfig.AppConfig.WorkingDirectory.IOSAppAddDirectory = iosAddAppPath;
                }
            }
        }

        private static string exportIOSAppPath = null;

        public static string ExportIOSAppPath
        {
            get
            {
                if (exportIOSAppPath == null || exportIOSAppPath == "")
                {
                    exportIOSAppPath = TGConfig.AppConfig.WorkingDirectory.IOSExportDirectory;
                }
                return AppUtil.exportIOSAppPath;
            }
            set
            {
                if (exportIOSAppPath != value)
                {
                    exportIOSAppPath = value;
                    TGConfig.AppConfig.WorkingDirectory.IOSExportDirectory = exportIOSAppPath;
                }
            }
        }

        private static string exportAndroidPath = null;

        public static string ExrpotAndroidAppPath
        {
            get
            {
                if (exportAndroidPath == null || exportAndroidPath == "")
                {
                    exportAndroidPath = TGConfig.AppConfig.WorkingDirectory.AndroidExportDirectory;
                }
                return AppUtil.exportAndroidPath;
            }
            set
            {
                if (exportAndroidPath != value)
                {
                    // Unlike the other path setters, this one passes the value through
                    // Global.urlToStringForMac before caching and saving it, while the change
                    // check still compares the raw value.
                    exportAndroidPath = Global.urlToStringForMac(value);
                    TGConfig.AppConfig.WorkingDirectory.AndroidExportDirectory = exportAndroidPath;
                }
            }
        }

        private static string tempExportPath = null;

        /// <summary>
        /// 设置存储临时文件夹路径
        /// </summary>
        public static string TempExportPath
        {
            get
            {
                // A null or empty value, including one set through the setter, makes the next read
                // rebuild the path from TEMP.
                if (tempExportPath == null || tempExportPath == "")
                {
                    GetTempPath();
                }
                return tempExportPath;
            }
            set { tempExportPath = value; }
        }

        /// <summary>
        /// 初始化临时文件夹路径
        /// </summary>
        private static void GetTempPath()
        {
            // The folder is the product name with "App" appended, placed under the TEMP
            // environment folder. It is only named here and is not created.
            tempExportPath = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), Application.ProductName + "App");
        }

        /// <summary>
        /// 获取文件名称过滤规则
        /// </summary>
        /// <param name="platForm"></param>
        /// <returns></returns>
        public static string GetAppFormat(MobilePlatformID platForm)
        {
            // Platforms other than Android and iOS get an empty filter.
            string format = string.Empty;

            switch (platForm)
            {
                case MobilePlatformID.Android:
                    format = ANDRIOD_APP_FILTER;
                    break;
                case MobilePlatformID.iOS:
                    format = IOS_APP_FILTER;
                    break;
                default:
                    break;
            }
            return format;
        }

        /// <summary>
        /// 判断文件扩展名
        /// </summary>
        /// <param name="ext"></param>
        public static bool IsSupportApp(string ext, MobilePlatformID id)
        {
            // ext must be non-null and include the dot. Lowercasing lets ".APK" match ".apk".
            string tmpExt = ext.ToLower();
            switch (id)
            {
                case MobilePlatformID.Android:
                    return ANDRIOD_APP_FORMAT == tmpExt;

                case MobilePlatformID.iOS:
                    return IOS_APP_FORMAT == tmpExt;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 将字节数组转换为图片
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static Image ByteToImage(byte[] data)
        {
            Image photo = null;
            // Null or empty input returns null instead of throwing.
            if (data != null && data.Length > 0)
            {
                // The stream stays open because an image loaded from a stream needs that stream
                // for as long as the image is used.
                MemoryStream ms = new MemoryStream(data);
                photo = Image.FromStream(ms);
            }
            return photo;
        }

        /// <summary>
        /// 格式化文件大小
        /// </summary>
        /// <param name="size">文件的字节数</param>
        /// <returns>带单位的文件大小</returns>
        public static string FormatSizeToStr(long size)
        {
            // The value starts in KB and is divided again at each unit step. For example, 614400
            // bytes is 600 KB, which is at least 500, so it becomes 0.5859 MB and prints as "0.59
            // MB". Zero prints "0.00 KB".
            double result = size / 1024.0;
            string unit = "KB";
            // The step happens at 500 of a unit, not 1024. So 512000 bytes (500 KB) shows as "0.49
            // MB". GB is the largest unit.
            if (result >= 500)
            {
                result = result / 1024.0;
                unit = "MB";
            }
            if (result >= 500)
            {
                result = result / 1024.0;
                unit = "GB";
            }
            return string.Format("{0} {1}", result.ToString("0.00"), unit);
        }

        /// <summary>
        /// Stream保存到文件
        /// </summary>
        public static void StreamToFile(Stream stream, string fileName)
        {
            // 把 Stream 转换成 byte[] 
            byte[] bytes = new byte[stream.Length];
            // Reading starts at the stream's current position, with the buffer sized to the whole
            // Length, so the stream must report Length and support Seek. Afterwards it is rewound
            // so the caller can read it again.
            stream.Read(bytes, 0, bytes.Length);
            // 设置当前流的位置为流的开始 
            stream.Seek(0, SeekOrigin.Begin);

            // 把 byte[] 写入文件 
            FileStream fs = new FileStream(fileName, FileMode.Create);
            // FileMode.Create replaces any existing file with the same name.
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(bytes);
            bw.Close();
            fs.Close();
        }

        public static void WriteFile(byte[] pReadByte, string fileName)
        {
            FileStream pFileStream = null;
            try
            {
                // A null or empty fileName writes nothing and returns quietly.
                if (!string.IsNullOrEmpty(fileName))
                {
                    pFileStream = new FileStream(fileName, System.IO.FileMode.Create);
                    pFileStream.Write(pReadByte, 0, pReadByte.Length);
                }
            }
            catch
            { }
            finally
            {
                // The file is closed even after a failure. Because the catch is empty, the caller
                // cannot tell whether the write succeeded.
                if (pFileStream != null)
                {
                    pFileStream.Close();
                }
            }
        }

        /// <summary>
        /// 获取App Store的URL
        /// </summary>
        /// <param name="id"></param>
        /// <param name="packName"></param>
        /// <returns></returns>
        public static string GetAppLink(MobilePlatformID id, string packName)
        {
            switch (id)
            {
                case MobilePlatformID.Android:
                    return string.Format(ANDRIOD_APP_LINK, packName);

                case MobilePlatformID.iOS:
                    // iOS returns an empty link, the same as unknown platforms.
                    return "";
                default:
                    return "";
            }
        }

        /// <summary>
        /// 相同名字文件是否存在
        /// </summary>
        public static List<IDeviceAppItem> CheckFilesOnPC(IWin32Window owner, string destPath, List<IDeviceAppItem> sourceFiles)
        {
            // With no usable folder, nothing can clash, so the same list instance is returned
            // without prompting.
            if (string.IsNullOrEmpty(destPath) || !Directory.Exists(destPath))
            {
                return sourceFiles;
            }
            // The entries are full paths of both files and subdirectories. Only their name parts
            // are compared in CheckFileName.
            string[] names = Directory.GetFileSystemEntries(destPath);
            bool bShouldCopy = true;
            List<IDeviceAppItem> returnList = new List<IDeviceAppItem>();
            foreach (var item in sourceFiles)
            {
                bShouldCopy = true;
                if (CopyFileConfirmForm.ShouldShow)
                {
                    // Every item is checked under a name made from its DisplayName, with invalid
                    // characters replaced by '_' and ".apk" appended.
                    string fileName =  Global.ReplaceFileNameInvalidChars(item.DisplayName, '_') + ".apk";
                    if (CheckFileName(fileName, names))
                    {
                        using (CopyFileConfirmForm copyFileForm = new CopyFileConfirmForm(string.Format(ML.GetText("INF_FileExists", "This folder already contains a file named '{0}'. Would you like to replace the existing file?"), fileName), true))
                        {
                            // The checkbox is offered only when several items are copied.
                            copyFileForm.ShowCheckBox = sourceFiles.Count > 1;
                            // Only a Yes keeps the item. Any other dialog result drops it.
                            bShouldCopy = copyFileForm.ShowDialog(owner) == DialogResult.Yes;
                        }
                    }
                }
                else
                {
                    // When ShouldShow is false, the stored ShouldOverwrite decides for every
                    // remaining item whose name already exists; other items are kept.
                    bShouldCopy = CopyFileConfirmForm.ShouldOverwrite || !CheckFileName(Global.ReplaceFileNameInvalidChars(item.DisplayName, '_') + ".apk", names);
                }
                if (bShouldCopy)
                {
                    returnList.Add(item);
                }
            }
            // Resetting the flag means the next call prompts again, even if an earlier choice
            // switched the prompts off.
            CopyFileConfirmForm.ShouldShow = true;
            return returnList;
        }

        private static bool CheckFileName(string name, string[] paths)
        {
            foreach (string path in paths)
            {
                // The comparison ignores case, so "App.APK" counts as a clash with "app.apk".
                if (string.Compare(Global.GetFileName(path), name, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
