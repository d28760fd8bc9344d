/*
 * Gates the app's paid features behind a license check, a per-feature trial counter and a chain of
 * purchase and login dialogs. Purchase state comes from WAF.CheckAuth and WAF.GetLicense, queried
 * for two purchase ids, one for iOS and one for Android. GetPurchaseKind records in currentUsedId
 * which of the two ids it matched, and CurrentFuncID reads that value back. TryOperation checks
 * for an expired license first, then whether the user is registered, then the remaining trial
 * count held by TryUseHelper, and only after that shows RegisterForm, which can lead on to the WAF
 * purchase, login or member forms. After an unregistered use, Commit lowers the stored count, and
 * the registry helpers keep the registered email in step under both LocalMachine and CurrentUser.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

using Syromex.AppFramework.Foundation;
using Syromex.AppFramework.Account;
using Syromex.AppFramework.Services;

using TunesGo;
using DORLAVIO.Localization;
using DORLAVIO.Ctrls;
using Microsoft.Win32;

namespace ZALRELIN.UI.Main
{
    public static class RegisterHelper
    {
        /// <summary>
        /// Purchase id used for every non-Android case, including when no device is connected;
        /// GetPurchaseKind and GetProductPurchaseStatus always query it alongside
        /// AndroidPurchaseId.
        /// </summary>
        public static string PurchaseId = "com.syromex.mac-tunesgoretro.tunesgoretro";

        public static string AndroidPurchaseId = "com.syromex.mac-tunesgoretro.android-devices";

        public static string BothPurchaseId = "com.syromex.mac-tunesgoretro.all";
        

        /// <summary>
        /// Creates the trial-count file, or fills in any nodes missing from it; returns false only
        /// if that step threw. Until it succeeds, reads of any key return 0, so trial operations go
        /// straight to the buy dialog.
        /// </summary>
        public static bool Init()
        {
            return TryUseHelper.CreateTryUseConfigFile();
        }

        /// <summary>
        /// Maps the connected device to a purchase id: Android gives AndroidPurchaseId, and
        /// anything else, including no device at all, gives PurchaseId.
        /// </summary>
        public static string GetCurrentPurchaseId()
        {
            if (MainForm.CurrentDevice == null)
            {
                return PurchaseId;
            }
            else if (MainForm.CurrentDevice.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Android )
            {
                return AndroidPurchaseId;
            }
            else
            {
                return PurchaseId;
            }
        }
        /// <summary>
        /// The device serial is the device id passed to WAF.CheckAuth and WAF.UpdateAuth; with no
        /// device this is the empty string.
        /// </summary>
        public static string GetDeviceID()
        {
            if (MainForm.CurrentDevice != null)
            {
                return MainForm.CurrentDevice.DeviceInfo.SerialNumber;
            }
            return "";
        }
        /// <summary>
        /// Decides whether one trial-limited operation may run. The steps go in order: an expired
        /// license returns false; a registered user refreshes authorization and returns true; a
        /// positive remaining count returns true without spending a use, so the caller must still
        /// call Commit. Otherwise RegisterForm is shown, and the result is Registered evaluated
        /// again afterwards, so a purchase or login made in those dialogs lets the operation
        /// proceed.
        /// </summary>
        public static bool TryOperation(string key, IWin32Window owner, string showFrom, bool showTip = false)
        {
            if (WAF.CheckAuth(GetCurrentPurchaseId(), GetDeviceID()) == AuthorizationStatus.Expired)
            {
                string msg = ML.GetText("INF_DateTimeOverLimit", "已过期");
                string text = ML.GetText("INF_RecoveryErrorButtonHint", "Contact US");
                string text2 = ML.GetText("INF_DrContinueTrial", "Continue Trial");

                // The OK button carries the "Contact US" label; choosing it starts the buy flow,
                // while either choice makes the method return false.
                if (MsgBox.Show(msg, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, text, text2) == DialogResult.OK)
                {
                    // The id is chosen by MainForm.CurrentIsIOS rather than by
                    // GetCurrentPurchaseId, so any state where that flag is false leads to the
                    // Android id.
                    if (MainForm.CurrentIsIOS)
                    {
                        SyroMex.DrFoneBackpMac.DrFoneConKit.BuyClickedFuctionID(PurchaseId, 0);
                    }
                    else
                    {
                        SyroMex.DrFoneBackpMac.DrFoneConKit.BuyClickedFuctionID(AndroidPurchaseId, 0);
                    }                   
                }
                return false;
            }
            if (Registered)
            {
                updateAuth();
                return true;
            }

            // A missing or unreadable key reads as 0 and so falls through to the buy dialog here.
            if (TryUseHelper.ReadLeftTimes(key) > 0)
            {
                return true;
            }

            using (RegisterForm frm = new RegisterForm(RegType.Buy_MoreTools, RegisterFormType.BuyFormEnd, key, showFrom))
            {
                frm.ShowDialog(owner);
                // The buy flag and the login flag are tested separately, so both flows can run one
                // after the other.
                if (frm.ShowWAFBuyForm)
                {                    
                    ShowPurchaseForm(owner.Handle, new string[] { GetCurrentPurchaseId() });
                }
                if (frm.ShowWAFLoginForm)
                {
                    if (WAF.HasLogon)
                    {
                        WAF.ShowMemberForm(owner.Handle);
                    }
                    else
                    {
                        WAF.ShowLoginForm(owner.Handle);
                    }
                }
            }

            return Registered;
        }
        /// <summary>
        /// Prefixes "Android" when an Android device is connected, matching TryUseHelper's node
        /// names; for example, "Media" becomes "AndroidMedia", and with no device the key comes
        /// back unchanged.
        /// </summary>
        public static string GetCurrentKey(string key)
        {
            if (MainForm.CurrentDevice != null)
            {
                if (MainForm.CurrentDevice.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Android)
                {
                    key = "Android" + key;
                }
            }
            return key;
        }
        /// <summary>
        /// Batch variant: expect is the number of items requested and actual is how many may be
        /// processed. For example, expect 25 with 10 uses left shows BuyForm; if the dialog returns
        /// OK and the user is still unregistered, actual becomes Min(25, 10) = 10 and the method
        /// returns true. As an out parameter, actual is assigned on every path.
        /// </summary>
        public static bool TryOperation(string key, int expect, out int actual, IWin32Window owner, string showFrom)
        {
            if (WAF.CheckAuth(GetCurrentPurchaseId(), GetDeviceID()) == AuthorizationStatus.Expired)
            {
                //time limit
                string msg = ML.GetText("INF_DateTimeOverLimit", "OverTime");
                string text = ML.GetText("INF_RecoveryErrorButtonHint", "Contact US");
                string text2 = ML.GetText("INF_DrContinueTrial", "Continue Trial");

                if (MsgBox.Show(msg, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, text, text2) == DialogResult.OK)
                {
                    if (MainForm.CurrentIsIOS)
                    {
                        SyroMex.DrFoneBackpMac.DrFoneConKit.BuyClickedFuctionID(PurchaseId, 0);
                    }
                    else
                    {
                        SyroMex.DrFoneBackpMac.DrFoneConKit.BuyClickedFuctionID(AndroidPurchaseId, 0);
                    }                    
                }
                actual = 0;
                return false;
            }
            if (Registered)
            {
                actual = expect;
                updateAuth();
                return true;
            }
            actual = 0;
            // Unlike the first overload, an unknown key returns false at once with actual 0 and
            // shows no dialog.
            if (!TryUseHelper.ContainKey(key))
            {
                return false;
            }
            actual = TryUseHelper.ReadLeftTimes(key);
            // With no uses left, the operation continues only if the user becomes registered
            // through the dialogs; otherwise it returns false with actual 0.
            if (actual <= 0)
            {
                using (RegisterForm frm = new RegisterForm(RegType.Buy_MoreTools, RegisterFormType.BuyFormEnd, key, showFrom))
                {
                    // Here the buy and login flows follow only when the dialog itself returns OK;
                    // any other result skips them.
                    if (frm.ShowDialog(owner) == DialogResult.OK)
                    {
                        if (frm.ShowWAFBuyForm)
                        {
                            ShowPurchaseForm(owner.Handle, new string[] { GetCurrentPurchaseId() });

                        }
                        if (frm.ShowWAFLoginForm)
                        {
                            if (WAF.HasLogon)
                            {
                                WAF.ShowMemberForm(owner.Handle);
                            }
                            else
                            {
                                WAF.ShowLoginForm(owner.Handle);
                            }
                        }
                        if (Registered)
                        {
                            actual = expect;
                            updateAuth();
                            return true;
                        }
                    }
                }
                return false;
            }
            // Some uses remain: the BuyForm variant offers a purchase but still allows a partial
            // run. If the dialog is not OK, the method returns false with actual still holding the
            // remaining count.
            using (RegisterForm frm = new RegisterForm(RegType.Buy_MoreTools, RegisterFormType.BuyForm, key, showFrom))
            {
                if (frm.ShowDialog(owner) == DialogResult.OK)
                {
                    if (frm.ShowWAFBuyForm)
                    {
                        ShowPurchaseForm(owner.Handle, new string[] { GetCurrentPurchaseId() });
                    }
                    if (frm.ShowWAFLoginForm)
                    {
                        if (WAF.HasLogon)
                        {
                            WAF.ShowMemberForm(owner.Handle);
                        }
                        else
                        {
                            WAF.ShowLoginForm(owner.Handle);
                        }

                    }
                    if (Registered)
                    {
                        actual = expect;
                    }
                    else
                    {
                        // Caps the batch at the uses left; this value is not written back, so
                        // Commit must record what was actually consumed.
                        actual = Math.Min(expect, actual);
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Refreshes the device-bound authorization only for OnceInstall licenses; a null license
        /// or any other license type does nothing.
        /// </summary>
        private static void updateAuth()
        {
            string purchaseid = GetCurrentPurchaseId();
            LicenseInfo info = WAF.GetLicense(purchaseid);
            if (info != null && info.LicenseType == LicenseType.OnceInstall)
            {
                WAF.UpdateAuth(purchaseid, GetDeviceID());
            }

        }
        /// <summary>
        /// Always returns true; missing or unreadable nodes come back as 0 through TryUseHelper.
        /// </summary>
        public static bool GetValue(string key, out int max, out int left)
        {
            max = TryUseHelper.ReadMaxTimes(key);
            left = TryUseHelper.ReadLeftTimes(key);
            return true;
        }

        /// <summary>
        /// Registered users spend nothing. For unregistered users the count is clamped at zero:
        /// with 3 left, a count of 5 writes 0.
        /// </summary>
        public static void Commit(string key, int count)
        {
            if (!Registered)
            {
                int max, left;
                GetValue(key, out max, out left);
                TryUseHelper.WriteLeftTimes(key, Math.Max(left - count, 0));

            }
        }

        /// <summary>
        /// Returns true only when the WAF dialog returns OK and GetPurchaseKind then reports OK.
        /// Any exception is traced and gives false.
        /// </summary>
        public static bool ShowPurchaseForm(IntPtr handle, string[] purchaseIds)
        {
            bool success = false;

            try
            {
                DialogResult dret = DialogResult.None;

                dret = WAF.ShowPurchaseForm(handle,
                       purchaseIds,
                       false,
                       false,
                       null);

                if (dret == DialogResult.OK && RegisterHelper.GetPurchaseKind() == PurchaseKind.OK)
                    success = true;

            }
            catch(Exception ex)
            {
                Trace.WriteLine("<Register> ShowPurchaseForm error: " + ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }

            return success;
        }

        public static DialogResult ShowRegisterForm(IWin32Window owner, string buyFrom)
        {
            using (var frm = new RegisterForm(RegType.Buy_Regform, RegisterFormType.RegisterForm))
            {
                return frm.ShowDialog(owner);
            }
        }
        /// <summary>
        /// True when the bundle lookup yields a non-empty string, and also true when that lookup
        /// throws.
        /// </summary>
        public static bool IsClickBuySkipToWebPage
        {
            get
            {
                try
                {
                    return !String.IsNullOrEmpty(Global.urlInBundleForKey("IsClickBuySkipToWebPage"));
                }
                catch
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns "Free" when no one is logged on. Otherwise it combines the two per-platform
        /// checks into "All_Purchased", "iOS_Purchased", "Android_Purchased" or "Free".
        /// </summary>
        public static string GetProductPurchaseStatus()
        {
            string status = "Free";
            if (WAF.HasLogon)
            {
                bool iOSPurchased = GetAuthorizationStatus(PurchaseId);
                bool astatus = GetAuthorizationStatus(AndroidPurchaseId);
                if (iOSPurchased && astatus)
                {
                    status = "All_Purchased";
                }
                else if (iOSPurchased)
                {
                    status = "iOS_Purchased";
                }
                else if (astatus)
                {
                    status = "Android_Purchased";
                }
            }
            return status;
        }

        /// <summary>
        /// Treats Needed, Expired, Restriction and OK alike as "has a license", because a null
        /// license is first forced to NoNeeded. Any exception gives false.
        /// </summary>
        private static bool GetAuthorizationStatus(string purchasedId)
        {
            try
            {
                AuthorizationStatus status = WAF.CheckAuth(purchasedId, GetDeviceID());
                if (WAF.GetLicense(purchasedId) == null)
                    status = AuthorizationStatus.NoNeeded;

                if (status == AuthorizationStatus.Needed
                        || status == AuthorizationStatus.Expired
                        || status == AuthorizationStatus.Restriction
                        || status == AuthorizationStatus.OK)
                    return true;
            }
            catch { }  
            return false;
        }


        /// <summary>
        /// Cleared and then set on every GetPurchaseKind call, and read by CurrentFuncID. It stays
        /// empty when neither id is OK or Expired.
        /// </summary>
        static string currentUsedId;
        /// <summary>
        /// Each read calls GetPurchaseKind, which queries WAF for both ids and overwrites
        /// currentUsedId.
        /// </summary>
        public static bool Registered
        {
            get
            {
                return GetPurchaseKind() == PurchaseKind.OK;
            }
        }

        /// <summary>
        /// Checks in priority order: iOS OK, Android OK, iOS Expired, Android Expired, and
        /// otherwise Unknown. For example, iOS Expired with Android OK gives OK with currentUsedId
        /// set to the Android id.
        /// </summary>
        public static PurchaseKind GetPurchaseKind()
        {
            currentUsedId = string.Empty;

            AuthorizationStatus statusIos = GetPurchaseStatus(PurchaseId);
            AuthorizationStatus statusAndroid = GetPurchaseStatus(AndroidPurchaseId);

            if (statusIos == AuthorizationStatus.OK)
            {
                currentUsedId = PurchaseId;
                return PurchaseKind.OK;
            }

            if (statusAndroid == AuthorizationStatus.OK)
            {
                currentUsedId = AndroidPurchaseId;
                return PurchaseKind.OK;
            }

            if (statusIos == AuthorizationStatus.Expired)
            {
                currentUsedId = PurchaseId;
                return PurchaseKind.Expired;
            }

            if (statusAndroid == AuthorizationStatus.Expired)
            {
                currentUsedId = AndroidPurchaseId;
                return PurchaseKind.Expired;
            }
            return PurchaseKind.Unknown;

        }

        /// <summary>
        /// Checks with an empty device id, unlike GetAuthorizationStatus. A null license, or OK
        /// with no logged-on member email, is demoted to NoNeeded. On an exception it returns
        /// whatever status had been assigned before the throw.
        /// </summary>
        private static AuthorizationStatus GetPurchaseStatus(string funcId)
        {
            AuthorizationStatus status = AuthorizationStatus.NoNeeded;
            try
            {
                status = WAF.CheckAuth(funcId, "");
                if (WAF.GetLicense(funcId) == null)
                    status = AuthorizationStatus.NoNeeded;

                if (status == AuthorizationStatus.OK
                    && string.IsNullOrEmpty(WAF.LogonMember.Email))
                {
                    Trace.WriteLine("<Register> invalid purchased account, email is null");
                    status = AuthorizationStatus.NoNeeded;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<Register> getstatus error: " + ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }

            return status;
        }

        /// <summary>
        /// Depends on the most recent GetPurchaseKind call, and falls back to PurchaseId when that
        /// call matched nothing.
        /// </summary>
        public static string CurrentFuncID
        {
            get
            {
                if (string.IsNullOrEmpty(currentUsedId))
                    return PurchaseId;
                else
                    return currentUsedId;
            }
        }

        /// <summary>
        /// Writes to both hives. Each write only updates a key that already exists, because
        /// WriteRegisterValue opens the key without creating it.
        /// </summary>
        public static void WriteRegisterMail(string email)
        {
            string stunesgokey = string.Format(@"SOFTWARE\{0}\{1}", Application.CompanyName, "NewTunesGo");

            WriteRegisterValue(
                Registry.LocalMachine,
                stunesgokey,
                @"RegisterEmail",
                email);

            WriteRegisterValue(
                Registry.CurrentUser,
                stunesgokey,
                @"RegisterEmail",
                email);
        }

        /// <summary>
        /// OpenSubKey returns null for a missing key, so nothing is created. A SecurityException,
        /// such as one from lacking write rights to LocalMachine, is swallowed.
        /// </summary>
        private static void WriteRegisterValue(RegistryKey rootKey, string keyName, string valueName, string value)
        {
            try
            {
                using (RegistryKey key = rootKey.OpenSubKey(keyName, true))
                {
                    if (key != null)
                        key.SetValue(valueName, value);
                }
            }
            catch (System.Security.SecurityException) { }
        }

        /// <summary>
        /// The email counts as present only when it is non-empty in both hives, so a value missing
        /// from one hive causes a rewrite to both. Registration here is judged by WSProductReg: a
        /// registered product writes its email, and an unregistered one blanks the stored value.
        /// </summary>
        public static void CheckRegisterMail()
        {
            string stunesgokey = string.Format(@"SOFTWARE\{0}\{1}", Application.CompanyName, "NewTunesGo");

            bool isMailExist = IsRegisterMailExist(
                Registry.LocalMachine,
                stunesgokey,
                @"RegisterEmail")
            && IsRegisterMailExist(
                Registry.CurrentUser,
                stunesgokey,
                @"RegisterEmail");

            if (DORLAVIO.Reg.WSProductReg.Registered)
            {
                if (!isMailExist)
                    WriteRegisterMail(DORLAVIO.Reg.WSProductReg.Email);
            }
            else
            {
                if (isMailExist)
                    WriteRegisterMail("");
            }
        }

        /// <summary>
        /// Unlike CheckRegisterMail, this only writes the WAF member's email when a purchase is OK
        /// and never clears the stored value.
        /// </summary>
        public static void WAFCheckRegisterMail()
        {
            string stunesgokey = string.Format(@"SOFTWARE\{0}\{1}", Application.CompanyName, "NewTunesGo");

            bool isMailExist = IsRegisterMailExist(
                Registry.LocalMachine,
                stunesgokey,
                @"RegisterEmail")
            && IsRegisterMailExist(
                Registry.CurrentUser,
                stunesgokey,
                @"RegisterEmail");

            if (GetPurchaseKind() == PurchaseKind.OK && !isMailExist)
                WriteRegisterMail(WAF.LogonMember.Email);
        }

        /// <summary>
        /// Returns false for a null root, a missing key, a null or empty value, or a
        /// SecurityException.
        /// </summary>
        private static bool IsRegisterMailExist(RegistryKey rootKey, string keyName, string valueName)
        {
            try
            {
                if (rootKey == null)
                    return false;

                using (RegistryKey key = rootKey.OpenSubKey(keyName, false))
                {
                    if (key != null)
                    {
                        Object obj = key.GetValue(valueName);
                        return obj != null && !string.IsNullOrEmpty(obj.ToString());
                    }
                    else
                        return false;
                }
            }
            catch (System.Security.SecurityException) 
            { 
                return false; 
            }
        }
    }


}
