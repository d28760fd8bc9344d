using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo
{
    /// <summary>Checks made on a phone before media are written to it.</summary>
    public static class DeviceManagerUtil
    {
        /// <summary>The outcome of the media library check; going on is spelt three ways.</summary>
        public enum FixDialogResult
        {
            NoNeedFixing,
            OK = NoNeedFixing,
            Continue = NoNeedFixing,
            NeedFixingAndYes,
            NeedFixingButRefuse
        }

        public delegate void EndCheckiPodStausHandler(FixDialogResult result);

        private static readonly string[] iOSFormats = { ".mp3", ".m4a", ".m4b", ".m4r", ".aac", ".wav", ".aif", ".aiff", ".mp4", ".m4v", ".mov" };
        private static readonly string[] androidFormats = { ".mp3", ".m4a", ".aac", ".wav", ".ogg", ".oga", ".flac", ".amr", ".mid", ".midi", ".mp4", ".m4v", ".3gp", ".mkv", ".webm" };

        /// <summary>An iCloud item: listed on the phone but not stored there.</summary>
        public static bool IsCloudMedia(IBaseMedia media)
        {
            return media != null && media.StoreMedium == StoreMedium.iCloud;
        }

        /// <summary>The phone cannot play the file as it is.</summary>
        public static bool NeedConvert(IMobileDevice device, string file)
        {
            string[] formats = device.DeviceInfo.OSPlatform == MobilePlatformID.Android ? androidFormats : iOSFormats;
            return Array.IndexOf(formats, Path.GetExtension(file).ToLowerInvariant()) < 0;
        }

        /// <summary>
        /// Asks whether to go on when the files do not fit in the phone's free space; Cancel when
        /// the user stops, OK otherwise.
        /// </summary>
        public static DialogResult IsExceedMemoryCapacity(IMobileDevice device, IEnumerable<string> files)
        {
            long size = 0;
            foreach (string file in files)
            {
                if (File.Exists(file))
                    size += new FileInfo(file).Length;
            }
            IStorageSpaceInfos infos = device.StorageInfos;
            IStorageSpaceInfo storage = infos == null ? null
                : device.DeviceInfo.OSPlatform != MobilePlatformID.Android ? infos.Memory
                : TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceExtendCard && infos.ExternalCard != null ? infos.ExternalCard
                : infos.Card ?? infos.Memory;
            if (storage == null || size <= storage.Available)
                return DialogResult.OK;
            return MsgBox.Show(ML.GetText("INF_NotEnoughSpace", "There is not enough free space on your device. Do you want to continue?"),
                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Reports a media library that failed to load: on an iOS device that is its damaged
        /// database, which the iOS repair tool mends. True when it was such a failure.
        /// </summary>
        public static bool IsDBorCDBError(SyncCompletedEventArgs e, IMobileDevice device)
        {
            if (e.Result != SyncResult.Failed || device == null || device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                return false;
            MsgBox.ShowError(ML.GetText("INF_MediaDBError", "Failed to read the media library of your device. Please repair it with iOS Repair in the Toolbox."));
            return true;
        }

        /// <summary>
        /// Checks, apart from the caller, that the phone's media library loads. onStart is told
        /// when the check begins; onEnd gets NoNeedFixing, or for a damaged library the user's
        /// answer to repairing it.
        /// </summary>
        public static void IsiPodNeedFix(IMobileDevice device, EventHandler onStart, EndCheckiPodStausHandler onEnd, IWin32Window owner, bool isCustomerMode)
        {
            if (onStart != null)
                onStart(device, EventArgs.Empty);
            AsyncTask task = new AsyncTask((sender, state) =>
            {
                FixDialogResult result = FixDialogResult.NoNeedFixing;
                if (device != null && device.DeviceInfo.OSPlatform != MobilePlatformID.Android && device.MediaManager != null
                    && !device.MediaManager.Load(null, null).WaitDone())
                {
                    // The question is asked on the window's thread.
                    Control ui = owner as Control ?? Program.MainForm;
                    Func<DialogResult> ask = () => MsgBox.ShowQuestion(owner, ML.GetText("INF_MediaDBNeedFix", "The media library of your device is damaged. Do you want to repair it now?"));
                    DialogResult answer = ui != null && ui.InvokeRequired ? (DialogResult)ui.Invoke(ask) : ask();
                    result = answer == DialogResult.Yes ? FixDialogResult.NeedFixingAndYes : FixDialogResult.NeedFixingButRefuse;
                }
                if (onEnd != null)
                    onEnd(result);
                return true;
            }, null);
            task.Start();
        }
    }
}
