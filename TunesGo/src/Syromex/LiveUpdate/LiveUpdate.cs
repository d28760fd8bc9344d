/*
 * Decides when to look for application updates and starts the check in one of three ways: an
 * in-process update form, a form opened through WAF with the owner's window handle, or a separate
 * LiveUpdate.exe in the application folder. All three share one INI file in the user's roaming
 * application data folder. That file holds the check period, the time of the last check, product
 * details and the registration data of a downloaded update. Manual checks skip the period test,
 * while automatic checks run only once a positive number of days has passed since the stored time.
 */
namespace Syromex.LiveUpdate
{
	using System;
    using System.IO;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using System.Globalization;

    using DORLAVIO.Configuration;
    using Syromex.AppFramework.Foundation;

    public static class LiveUpdate
    {
        /// <summary>
        /// Every method here reads and writes this one store; it is internal, so other classes in
        /// the assembly use the same file.
        /// </summary>
        internal static IniConfig iniConfig;
        /// <summary>
        /// The form from the last in-process check, kept so that a new check is not started while
        /// this form is still visible.
        /// </summary>
        private static UpdateMainForm updateForm;

        static LiveUpdate()
        {
            // Builds AppData\CompanyName\ProductName\LiveUpdate.ini from the assembly's company
            // and product attributes, so each product gets its own settings file for each user.
            string filePath = Path.Combine(Path.Combine(Path.Combine(
                Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                Application.CompanyName), Application.ProductName), UpdateConsts.SLiveUpdateConfigFile);

            iniConfig = new IniConfig(filePath);
        }

        internal static IAsyncResult ar;
		
        public static void CheckAppUpdate(IWin32Window owner, CheckUpdateMethod method, string productId, string email)
        {
            // 在进程内更新
            string productVer = GetProcductVer();
            // The version sent for the check is the file version of the running executable, not a
            // value the caller supplies.
            CheckUpdate(owner, method, productId, productVer, email);
        }

        public static string GetProcductVer()
        {
            FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
            return fileInfo.FileMajorPart + "." + fileInfo.FileMinorPart + "." +
                fileInfo.FileBuildPart + "." + fileInfo.FilePrivatePart;
        }

        /// <summary>
        /// Main function - check update LiveUpdate
        /// </summary>
        private static void CheckUpdate(IWin32Window owner, CheckUpdateMethod method, string productId, string version, string email)
        {
            int period = 0;
            DateTime lastUpdate = DateTime.MinValue;
            bool shouldUpdate = false;

            // For automatic checks a missing last-check time defaults to the earliest date, so the
            // first automatic check with a positive period runs at once; a period of 0 or less
            // turns automatic checks off.
            if (method == CheckUpdateMethod.cumAuto)
            {
                period = iniConfig.ReadInt(UpdateConsts.SSystemSec, UpdateConsts.SUpdatePeriod, 0);
                lastUpdate = iniConfig.ReadDateTime(UpdateConsts.SSystemSec, UpdateConsts.SLastUpdateTime, lastUpdate);
                TimeSpan ts = DateTime.Now - lastUpdate;
                // TimeSpan.Days counts only whole days. With a period of 7 and a last check 6 days
                // 23 hours ago, Days is 6 and no check runs; once 7 full days have passed, the
                // check runs.
                shouldUpdate = period > 0 && ts.Days >= period;
            }
            else
            {
                // manual update
                shouldUpdate = true;
            }

            if (shouldUpdate)
            {
                // While a form from an earlier check is visible, nothing happens and no time is
                // written. A hidden form left by an earlier automatic check is replaced by a new
                // one.
                if (updateForm == null || !updateForm.Visible)
                {
                    updateForm = new UpdateMainForm();
                    updateForm.StartPosition = FormStartPosition.CenterScreen;
                    // Manual checks show the form at once, while automatic checks run with the
                    // form hidden.
                    if (method == CheckUpdateMethod.cumManual)
                    {
                        updateForm.Show();
                    }
                    else
                    {
                        updateForm.Hide();
                    }
                    // The last-check time below is written right after this call returns, whatever
                    // the check found. A manual check therefore also restarts the automatic
                    // interval.
                    updateForm.CheckUpdate(method, productId, version, email);

                    try
                    {
                        // A failed save is only traced, so the check itself goes on. The next
                        // automatic call then still sees the older time and may check again.
                        iniConfig.WriteDateTime(UpdateConsts.SSystemSec, UpdateConsts.SLastUpdateTime, DateTime.Now);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// owner must not be null, because its Handle is passed on. No form is kept here, so
        /// repeated manual calls each go to WAF again.
        /// </summary>
        public static void WAFCheckUpdate(IWin32Window owner, CheckUpdateMethod method)
        {
            int period = 0;
            // As in CheckUpdate, a missing last-check time defaults to a date far in the past, so
            // the first automatic check with a positive period runs at once.
            DateTime lastUpdate = DateTime.Parse("1983-01-30", System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat);
            bool shouldUpdate = false;

            if (method == CheckUpdateMethod.cumAuto)
            {
                period = iniConfig.ReadInt(UpdateConsts.SSystemSec, UpdateConsts.SUpdatePeriod, 0);
                lastUpdate = iniConfig.ReadDateTime(UpdateConsts.SSystemSec, UpdateConsts.SLastUpdateTime, lastUpdate);
                TimeSpan ts = DateTime.Now - lastUpdate;
                shouldUpdate = period > 0 && ts.Days >= period;
            }
            else
            {
                // manual update
                shouldUpdate = true;
            }

            if (shouldUpdate)
            {
                // Manual and automatic checks go to two different WAF entry points, and each gets
                // the owner's native window handle.
                if (method == CheckUpdateMethod.cumManual)
                {
                    WAF.ShowUpdateForm(owner.Handle);
                }
                else
                {
                    WAF.ShowAutoUpdateForm(owner.Handle);
                }
            }

            if (shouldUpdate)
            try
            {
                // The timestamp is written only when a check ran, so skipped automatic calls
                // leave the interval running.
                iniConfig.WriteDateTime(UpdateConsts.SSystemSec, UpdateConsts.SLastUpdateTime, DateTime.Now);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Hands the update to a separate program instead of checking here. When a check is due, it
        /// stores the product id and email in the shared INI file and launches LiveUpdate.exe from
        /// the application's own folder. It does not write the last-check time.
        /// </summary>
        public static void OutprocCheckAppUpdate(CheckUpdateMethod method, string productId, string email)
        {
            int period = 0;
            // new DateTime() equals DateTime.MinValue, which is the same default CheckUpdate uses.
            DateTime lastUpdate = new DateTime();
            bool shouldUpdate = false;

            if (method == CheckUpdateMethod.cumAuto)
            {
                period = iniConfig.ReadInt(UpdateConsts.SSystemSec, UpdateConsts.SUpdatePeriod, 0);
                // Same rule as CheckUpdate: with no stored time the external updater is launched
                // at the first automatic check.
                lastUpdate = iniConfig.ReadDateTime(UpdateConsts.SSystemSec, UpdateConsts.SLastUpdateTime, lastUpdate);
                TimeSpan ts = DateTime.Now - lastUpdate;
                shouldUpdate = period > 0 && ts.Days >= period;
            }
            else
            {
                // manual update
                shouldUpdate = true;
            }

            if (shouldUpdate)
            {
                // Both values are written before the launch, so they are already in the file when
                // the external program starts. GetProductId later reads the id back as an integer.
                iniConfig.WriteValue(UpdateConsts.SSystemSec, UpdateConsts.SProductId, productId);
                iniConfig.WriteValue(UpdateConsts.SSystemSec, UpdateConsts.SEmail, email);

                string mode = string.Empty;
                if (method == CheckUpdateMethod.cumAuto)
                {
                    mode = "-auto";
                }

                // A string does not use a format specifier, so {0:s} leaves mode unchanged. The
                // argument is "-auto" for automatic checks and empty for manual ones.
                string strParamter = string.Format("{0:s}", mode);
                string lvApp = "LiveUpdate.exe";
                // Both the executable path and the working directory use the application's startup
                // folder.
                Win32NativeMethods.ShellExecute(new HandleRef(), "open",
                    Path.Combine(Application.StartupPath, lvApp),
                    strParamter, Application.StartupPath, 1);
            }
        }

        /// <summary>
        /// Fills all four ref values from the DownloadedUpdate section and returns true only when
        /// both the key code and the version are non-empty. The email and confirm URL may still be
        /// empty on a true result.
        /// </summary>
        public static bool GetDownloadedVersionRegInfo(ref string version, ref string email, ref string keyCode, ref string regConfirmUrl)
        {
            version = iniConfig.ReadValue(UpdateConsts.SDownloadedUpdateSec, UpdateConsts.SVersion, string.Empty);
            email = iniConfig.ReadValue(UpdateConsts.SDownloadedUpdateSec, UpdateConsts.SEmail, string.Empty);
            keyCode = iniConfig.ReadValue(UpdateConsts.SDownloadedUpdateSec, UpdateConsts.SRegkeyCode, string.Empty);
            regConfirmUrl = iniConfig.ReadValue(UpdateConsts.SDownloadedUpdateSec, UpdateConsts.SRegConfirmUrl, string.Empty);
            return !string.IsNullOrEmpty(keyCode) && !string.IsNullOrEmpty(version);
        }

        public static void ClearDownloadedVersionRegInfo()
        {
            // Deletes the whole DownloadedUpdate section, which holds all four values that
            // GetDownloadedVersionRegInfo reads.
            iniConfig.DeleteSection(UpdateConsts.SDownloadedUpdateSec);
        }

        public static int GetProductId()
        {
            // Returns 0 when no id is stored. OutprocCheckAppUpdate writes this value as text.
            return iniConfig.ReadInt(UpdateConsts.SSystemSec, UpdateConsts.SProductId, 0);
        }

        public static string GetAppExeName()
        {
            // Returns an empty string when the key is absent.
            return iniConfig.ReadValue(UpdateConsts.SSystemSec, UpdateConsts.SAppExeName, string.Empty);
        }

        public static int GetUpdatePeriod()
        {
            // Returns 0 when unset. Any value of 0 or less turns off automatic checks in all three
            // check methods.
            return iniConfig.ReadInt(UpdateConsts.SSystemSec, UpdateConsts.SUpdatePeriod, 0);
        }

        public static void SetUpdatePeriod(int value)
        {
            // Takes effect on the next automatic check, because each check method reads the period
            // from the file every time it runs.
            iniConfig.WriteInt(UpdateConsts.SSystemSec, UpdateConsts.SUpdatePeriod, value);
        }
    }

    #region other

    /// <summary>
    /// Section and key names for the LiveUpdate INI file, grouped by section. The System section
    /// holds the period, last-check time, product id, email and executable name, and the
    /// DownloadedUpdate section holds a downloaded version's registration data.
    /// </summary>
    public class UpdateConsts
    {
        public static readonly string SLiveUpdateConfigFile = "LiveUpdate.ini";
        public static readonly string SSystemSec = "System";
        public static readonly string SUpdatePeriod = "UpdatePeriod";
        public static readonly string SLastUpdateTime = "LastUpdateTime";

        public static readonly string SDownloadedUpdateSec = "DownloadedUpdate";
        public static readonly string SValue = "Value";
        public static readonly string SVersion = "Version";
        public static readonly string SSetupFile = "SetupFile";
        public static readonly string SEmail = "Email";
        public static readonly string SRegkeyCode = "RegkeyCode";
        public static readonly string SRegConfirmUrl = "ConfirmUrl";
        public static readonly string SAutoInstall = "AutoInstall";

        public static readonly string SHttpSec = "HTTP";
        public static readonly string SUpdateUrl = "UpdateUrl";

        public static readonly string SProductId = "ProductId";
        public static readonly string SAppExeName = "AppExeName";

        public static readonly string SSkipCheck = "SkipCheck";
        public static readonly string SLiveUpdate = "LiveUpdate";

        public UpdateConsts()
        {
        }
    }
    #endregion
}
