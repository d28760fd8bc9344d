namespace ZALRELIN.Device.AppData.Common
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using ZALRELIN.Common;
    using ZALRELIN.Device.AppData.Data.WhatsApp.Android;

    public class AndroidExtractAppDataTask : AsyncTask
    {
        private const string AndroidExtractLibrary = "android_extract";
        private readonly string deviceSn;
        private readonly BackupAppKind appKind;
        private readonly string backupPath;
        private readonly string logPath;
        private readonly bool walLoadFlg;

        /// <summary>
        /// Shared shape of the three step functions so RunStep can call any of them.
        /// </summary>
        private delegate int AndroidExtractMethod(
            string deviceSerial,
            string packagesCsv,
            string outputDirectory,
            string logFilePath);

        /// <summary>
        /// Strings are passed as ANSI C strings with cdecl; the native side returns 0 on success.
        /// </summary>
        private static int android_extract_packages(
            [MarshalAs(UnmanagedType.LPStr)] string deviceSerial,
            [MarshalAs(UnmanagedType.LPStr)] string packagesCsv,
            [MarshalAs(UnmanagedType.LPStr)] string outputDirectory,
            [MarshalAs(UnmanagedType.LPStr)] string logFilePath,
            int rebootEvery) => android_extract.NativeMethods.android_extract_packages(deviceSerial, packagesCsv, outputDirectory, logFilePath, rebootEvery);

        private static int android_recover_dbs(
            [MarshalAs(UnmanagedType.LPStr)] string deviceSerial,
            [MarshalAs(UnmanagedType.LPStr)] string packagesCsv,
            [MarshalAs(UnmanagedType.LPStr)] string outputDirectory,
            [MarshalAs(UnmanagedType.LPStr)] string logFilePath) => android_extract.NativeMethods.android_recover_dbs(deviceSerial, packagesCsv, outputDirectory, logFilePath);

        private static int android_recover_media(
            [MarshalAs(UnmanagedType.LPStr)] string deviceSerial,
            [MarshalAs(UnmanagedType.LPStr)] string packagesCsv,
            [MarshalAs(UnmanagedType.LPStr)] string outputDirectory,
            [MarshalAs(UnmanagedType.LPStr)] string logFilePath) => android_extract.NativeMethods.android_recover_media(deviceSerial, packagesCsv, outputDirectory, logFilePath);

        private static int android_abort_recover(
            [MarshalAs(UnmanagedType.LPStr)] string deviceSerial,
            [MarshalAs(UnmanagedType.LPStr)] string logFilePath) => android_extract.NativeMethods.android_abort_recover(deviceSerial, logFilePath);

        /// <summary>
        /// Takes no arguments, so it applies to whatever operation the library is running.
        /// </summary>
        private static int android_request_cancel() => android_extract.NativeMethods.android_request_cancel();

        private static int android_payload_probe(
            [MarshalAs(UnmanagedType.LPStr)] string deviceSerial,
            [MarshalAs(UnmanagedType.LPStr)] string logFilePath) => android_extract.NativeMethods.android_payload_probe(deviceSerial, logFilePath);

        public AndroidExtractAppDataTask(
            string deviceSn,
            BackupAppKind appKind,
            string backupPath,
            string logPath,
            bool walLoadFlg,
            SyncCompletedHandler completed,
            object userState)
            : base(completed, userState)
        {
            this.deviceSn = deviceSn;
            this.appKind = appKind;
            this.backupPath = backupPath;
            this.logPath = logPath;
            this.walLoadFlg = walLoadFlg;
        }

        protected override bool OnWork(object workUserState)
        {
            var packagesCsv = GetPackagesCsv(this.appKind);
            Loger.WriteLine(string.Format(
                "AndroidExtractAppDataTask start. Device={0}, Packages={1}, BackupPath={2}, LogPath={3}",
                this.deviceSn,
                packagesCsv,
                this.backupPath,
                this.logPath), LogLevel.Fatal);

            // Missing packages, output path or log path fail before any native call is made.
            if (string.IsNullOrEmpty(packagesCsv) ||
                string.IsNullOrEmpty(this.backupPath) ||
                string.IsNullOrEmpty(this.logPath))
            {
                this.OnStepChanged("AndroidExtractValidate", -1, TaskCompletedStatus.Error);
                Loger.WriteLine("AndroidExtractAppDataTask end. Result=False", LogLevel.Fatal);
                return false;
            }

            var extracted = this.RunStep("android_extract_packages", packagesCsv, AndroidExtractPackages);
            // Extraction alone reports 100; with recovery on, the three steps report 30, 60 and
            // 100.
            this.OnProgress(this.walLoadFlg ? 30 : 100);
            // Database and media recovery only run when recovery is requested and the task was not
            // cancelled.
            if (!this.IsCancelled && this.walLoadFlg)
            {
                // Each step overwrites extracted, so the result returned reflects only the last
                // step run.
                extracted = this.RunStep("android_recover_dbs", packagesCsv, AndroidRecoverDbs);
                this.OnProgress(60);
                // Media recovery runs whether or not database recovery succeeded.
                extracted = this.RunStep("android_recover_media", packagesCsv, AndroidRecoverMedia);
                this.OnProgress(100);
            }

            Loger.WriteLine(string.Format(
                "AndroidExtractAppDataTask end. Result={0}, IsCancelled={1}",
                extracted,
                this.IsCancelled), LogLevel.Fatal);
            return extracted;
        }

        private bool RunStep(string stepName, string packagesCsv, AndroidExtractMethod extractMethod)
        {
            try
            {
                // Any nonzero return counts as failure; it is logged and passed to OnStepChanged
                // as the step result.
                var ret = extractMethod(this.deviceSn, packagesCsv, this.backupPath, this.logPath);
                var success = ret == 0;
                Loger.WriteLine(
                    "AndroidExtractAppDataTask " + stepName + " result=" + ret,
                    success ? LogLevel.Fatal : LogLevel.Error);
                this.OnStepChanged(stepName, ret, success ? TaskCompletedStatus.Success : TaskCompletedStatus.Error);
                return success;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("AndroidExtractAppDataTask" + stepName + " failed: " + ex, LogLevel.Error);
                this.OnStepChanged(stepName, ex, TaskCompletedStatus.Error);
                return false;
            }
        }

        /// <summary>
        /// One package per flag set in appKind, in a fixed order: Whatsapp | Line gives
        /// "com.whatsapp,jp.naver.line.android".
        /// </summary>
        private static string GetPackagesCsv(BackupAppKind appKind)
        {
            // No matching flag gives an empty string, which OnWork rejects.
            var packages = new List<string>();
            AddPackage(packages, appKind, BackupAppKind.Whatsapp, "com.whatsapp");
            AddPackage(packages, appKind, BackupAppKind.WBWhatsapp, "com.whatsapp.w4b");
            AddPackage(packages, appKind, BackupAppKind.Line, "jp.naver.line.android");
            AddPackage(packages, appKind, BackupAppKind.Kik, "kik.android");
            AddPackage(packages, appKind, BackupAppKind.Snapchat, "com.snapchat.android");
            AddPackage(packages, appKind, BackupAppKind.Gmail, "com.google.android.gm");
            AddPackage(packages, appKind, BackupAppKind.GoogleQuickSearchBox, "com.google.android.googlequicksearchbox");
            AddPackage(packages, appKind, BackupAppKind.Chrome, "com.android.chrome");

            return string.Join(",", packages.ToArray());
        }

        private static void AddPackage(
            List<string> packages,
            BackupAppKind appKind,
            BackupAppKind targetAppKind,
            string packageName)
        {
            // All bits of the target kind must be set; a partial overlap does not add the package.
            if ((appKind & targetAppKind) == targetAppKind)
            {
                packages.Add(packageName);
            }
        }

        public override void Cancel()
        {
            try
            {
                Loger.WriteLine("AndroidExtractAppDataTask Cancel start.", LogLevel.Fatal);
                // Signals the native library first so a running native step can stop, then marks
                // this task cancelled.
                android_request_cancel();
                Loger.WriteLine("AndroidExtractAppDataTask Cancel end", LogLevel.Fatal);
            }
            catch (Exception ex)
            {
                Loger.WriteLine("AndroidExtractAppDataTask Cancel failed: " + ex, LogLevel.Error);
            }

            base.Cancel();
        }

        private static int AndroidExtractPackages(
            string deviceSerial,
            string packagesCsv,
            string outputDirectory,
            string logFilePath)
        {
            // The last argument, rebootEvery, is always 1 here.
            return android_extract_packages(deviceSerial, packagesCsv, outputDirectory, logFilePath, 1);
        }

        private static int AndroidRecoverDbs(
            string deviceSerial,
            string packagesCsv,
            string outputDirectory,
            string logFilePath)
        {
            return android_recover_dbs(deviceSerial, packagesCsv, outputDirectory, logFilePath);
        }

        private static int AndroidRecoverMedia(
            string deviceSerial,
            string packagesCsv,
            string outputDirectory,
            string logFilePath)
        {
            return android_recover_media(deviceSerial, packagesCsv, outputDirectory, logFilePath);
        }

        /// <summary>
        /// Returns -999 when the native call throws, so callers can tell that apart from a native
        /// result.
        /// </summary>
        public static int AndroidPayloadProbe(string deviceSerial, string logFilePath)
        {
            Loger.WriteLine("<AndroidExtractAppDataTask> android_payload_probe start.", LogLevel.Fatal);
            var ret = -999;
            try
            {
                ret = android_payload_probe(deviceSerial, logFilePath);
                Loger.WriteLine(string.Format("<AndroidExtractAppDataTask> android_payload_probe completed result={0}.", ret), LogLevel.Fatal);
            }
            catch (Exception ex)
            {
                Loger.WriteLine("<AndroidExtractAppDataTask> android_payload_probe failed" + ex.Message, LogLevel.Fatal);
            }

            return ret;
        }
    }
}
