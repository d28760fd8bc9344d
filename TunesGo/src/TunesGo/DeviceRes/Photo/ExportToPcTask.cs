/*
 * Exports photos and videos from a connected mobile device into a folder on the PC as a
 * cancellable background task. A constructor stores either a flat photo list or a map from album
 * name to photos, with each album getting its own subfolder. OnWork then picks the single-album or
 * multi-album path depending on whether that flat list is non-empty. Both paths split photos into
 * those whose file exists on the device and those that do not, and pass each group to DoExport.
 * DoExport resolves name clashes, copies full files through device tasks and falls back to
 * thumbnails. Counters, progress position and the current target file live in fields shared across
 * these calls, and every dialog is raised through the main form.
 */
namespace TunesGo.DeviceRes.Photo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using global::TGConfig;
    using TunesGo.Controls;
    using TunesGo.DeviceRes.MediaCommon;
    using ZALRELIN.Common;
    using ZALRELIN.Device;
    using ZALRELIN.UI.DataCollectUtil;
    using TransferFailType = ZALRELIN.UI.DataCollectUtil.TransferFailType;
    using ZALRELIN.UI.Main;
    using DORLAVIO.Ctrls;
    using DORLAVIO.Localization;

    public class ExportToPcTask : AsyncTaskEx, IExportToPC, IOperateMedia
    {
        /// <summary>
        /// Set the first time the thumbnail-only confirmation is shown, so ShowExportConfirDialog
        /// asks at most once per task.
        /// </summary>
        private bool exportThumb;
        /// <summary>
        /// Flat list used by the list constructors; when it is null or empty, OnWork exports from
        /// dicPhotos instead.
        /// </summary>
        private List<IPhoto> photos;
        /// <summary>
        /// Album name to photos; each key also names a subfolder under destPath created by the
        /// dictionary constructor.
        /// </summary>
        private Dictionary<string, List<IPhoto>> dicPhotos;
        /// <summary>
        /// Root export folder; GetExportDestPath, NoAvailableSpace and OnExportCompleted all
        /// resolve paths from it.
        /// </summary>
        private string destPath;
        /// <summary>
        /// The device transfer currently being awaited; Cancel forwards to it if it has not
        /// completed.
        /// </summary>
        private IAsyncTask task;
        private PhotoExportType exportType;
        /// <summary>
        /// Target path of the photo being handled, shared by DoExport, CopyThumbnailToFile's error
        /// path and DeleteDestFile.
        /// </summary>
        private string destFile;
        /// <summary>
        /// Number of photos started so far; it is incremented before each transfer and feeds both
        /// the status text and the progress formula.
        /// </summary>
        private int exportIndex;
        private int exportCount;
        private int successCount;
        /// <summary>
        /// Whether a clash should still prompt the user; cleared by the single-clash prompt or by
        /// "Apply to All", and kept across DoExport calls.
        /// </summary>
        private bool showExistsHint = true;
        /// <summary>
        /// The last clash decision: true skips the existing file, false writes to a non-clashing
        /// name.
        /// </summary>
        private bool skipExists = true;
        /// <summary>
        /// Set when the thumbnail confirmation is answered with anything but No; it stops the
        /// second DoExport pass for missing photos.
        /// </summary>
        private bool breakExport;
        /// <summary>
        /// Thumbnail request made by CopyThumbnailToFile; Cancel does not touch it.
        /// </summary>
        private IAsyncTask thumbTask;

        public ExportToPcTask(IMobileDevice device, List<GPhotoItem> photoItems, string destPath, PhotoExportType exportType = PhotoExportType.Photos) : base(device)
        {
            this.photos = new List<IPhoto>();
            // Only PhotoListItem entries carry a photo; any other GPhotoItem is dropped here.
            foreach (GPhotoItem item in photoItems)
            {
                if (item is PhotoListItem)
                {
                    this.photos.Add((item as PhotoListItem).Photo);
                }
            }
            this.exportType = exportType;
            this.DoExportToPc(device, this.photos, destPath);
        }

        public ExportToPcTask(IMobileDevice device, Dictionary<string, List<IPhoto>> dicItems, string destPath) : base(device)
        {
            // The flat photo list stays null for this constructor, which makes OnWork take the
            // multi-album path.
            this.dicPhotos = dicItems;
            this.destPath = destPath;
            foreach (string str in dicItems.Keys)
            {
                // exportCount is the total across all albums, because DoExport keeps it when the
                // flat list is empty. For example, albums of 3 and 5 photos give 8.
                this.exportCount += dicItems[str].Count;
                DirectoryInfo info = new DirectoryInfo(System.IO.Path.Combine(destPath, str));
                if (!info.Exists)
                {
                    info.Create();
                }
            }
            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToPC0", "", device);
        }

        public ExportToPcTask(IMobileDevice device, List<IPhoto> photos, string destPath, PhotoExportType exportType = PhotoExportType.Photos) : base(device)
        {
            this.exportType = exportType;
            this.DoExportToPc(device, photos, destPath);
        }

        /// <summary>
        /// Records one export outcome to two analytics sinks. The first gets the state, the
        /// registration flag and the fail type. The second gets the same facts under keys prefixed
        /// with the device platform. DoExport calls it once per photo and NoAvailableSpace calls it
        /// on a full disk.
        /// </summary>
        private void CollectExportToPcComplete(bool success, TransferFailType failType = TransferFailType.None)
        {
            SimpleDataCollectHelper.CollectExpData("PhotoToPC_Complete", new KeyValuePair<string, string>[] { SimpleDataCollectHelper.GetKeyValuePair("PhotoToPC_State", success ? "Success" : "Failed"), SimpleDataCollectHelper.GetKeyValuePair("Register_Info", RegisterHelper.Registered.ToString()), SimpleDataCollectHelper.GetKeyValuePair("TransferFailed_Type", failType.ToString()) });
            string devicePlatform = GACollectHelper.GetDevicePlatform(base.device);
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add(devicePlatform + "PhotoToPC", null);
            dict.Add(devicePlatform + "PhotoToPC_State", success ? "Success" : "Failed");
            dict.Add(devicePlatform + "TransferFailed_Type", failType.ToString());
            GACollectHelper.CollectDataByThread(devicePlatform + "PhotoTo", dict);
        }

        /// <summary>
        /// The base cancel sets the state that DoExport checks before each photo, and the running
        /// device transfer is cancelled directly so the current WaitDone can return.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            if ((this.task != null) && !this.task.IsCompleted)
            {
                this.task.Cancel();
            }
        }

        /// <summary>
        /// Fetches a 320 by 320 thumbnail (twice the 160 base size) into memory and writes it to
        /// destFile. It returns true only when the request finishes within its wait, yields bytes
        /// and destFile is not empty. An empty destFile returns false without writing anything.
        /// </summary>
        public bool CopyThumbnailToFile(IPhoto photo, string destFile)
        {
            if (photo == null)
            {
                return false;
            }
            try
            {
                // The memory stream starts with a capacity of 0xfa00 bytes; it grows if the
                // thumbnail is larger.
                using (Stream onDeviceStream = new MemoryStream(0xfa00))
                {
                    Size size = new Size(160, 160);
                    this.thumbTask = photo.GetThumbnail(onDeviceStream, new Size(size.Width * 2, size.Height * 2), null, null);
                    // WaitDone is given 0x4e20 as its limit; a timeout or an empty stream both
                    // lead to the trace below and a false result.
                    if (this.thumbTask.WaitDone(0x4e20) && (onDeviceStream.Length > 0L))
                    {
                        if (!string.IsNullOrEmpty(destFile))
                        {
                            // The thumbnail writer leaves the position at the end, so it is
                            // rewound before copying, or nothing would be written.
                            onDeviceStream.Position = 0L;
                            using (FileStream stream2 = File.Create(destFile))
                            {
                                onDeviceStream.CopyTo(stream2);
                            }
                            return true;
                        }
                    }
                    else
                    {
                        Trace.WriteLine("[PhotoTransfer] - ExportToPcTask, CopyThumbnailToFile: Get Thumbnail Failed");
                    }
                }
            }
            catch (Exception exception)
            {
                // This removes the file named by the destFile field, not the parameter; DoExport
                // passes the field, so during export they match.
                this.DeleteDestFile();
                Trace.WriteLine("[PhotoTransfer] - ExportToPcTask, CopyThumbnailToFile Exception: ", exception.Message);
            }
            return false;
        }

        /// <summary>
        /// Removes a partly written target; any IO error is swallowed so cleanup never masks the
        /// original failure.
        /// </summary>
        private void DeleteDestFile()
        {
            try
            {
                if (File.Exists(this.destFile))
                {
                    File.Delete(this.destFile);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Exports one group of photos. A non-empty destAlbumPath puts every file directly in that
        /// album folder. An empty one uses the per-type folders from GetExportDestPath and restarts
        /// the photo index.
        /// </summary>
        private void DoExport(List<IPhoto> photos, string destAlbumPath = "")
        {
            if (this.TransferControl != null)
            {
                this.TransferControl.InitUI();
            }
            if (string.IsNullOrEmpty(destAlbumPath))
            {
                // In multi-album mode the index is not reset, so numbering and progress continue
                // across albums and across the two passes per album.
                this.exportIndex = 0;
            }
            // With a flat list, the count is this group's size; with albums, it stays the
            // dictionary total set by the constructor.
            this.exportCount = ((this.photos != null) && (this.photos.Count > 0)) ? photos.Count : this.exportCount;
            int num = 0;
            string firstExistFile = string.Empty;
            // A pre-scan counts target clashes but stops at two, since it only needs to know
            // whether there are none, one, or several.
            foreach (IPhoto photo2 in photos)
            {
                this.destFile = this.GetExportDestPath(photo2, destAlbumPath);
                if (File.Exists(this.destFile))
                {
                    if (string.IsNullOrEmpty(firstExistFile))
                    {
                        firstExistFile = System.IO.Path.GetFileName(this.destFile);
                    }
                    num++;
                    if (num > 1)
                    {
                        break;
                    }
                }
            }
            string hint = ML.GetText("INF_FileExists", "This folder already contains a file named '{0}'. Would you like skip this file?");
            // With exactly one clash, the user is asked once without an "Apply to All" option. The
            // answer then applies silently to that file in the loop below. With two or more
            // clashes, each one prompts until the user applies a choice to all.
            if (num == 1)
            {
                // The status shows the first photo's name, not the clashing file's, while the
                // question is on screen.
                base.StatusText = string.Format(ML.GetText("INF_ExportingPhoto", "Exporting Photo(s) {0}/{1}:{2}..."), this.exportIndex + 1, this.exportCount, System.IO.Path.GetFileName(photos[0].Path));
                Program.MainForm.SafeInvoke(new MethodInvoker(delegate {
                    this.skipExists = MsgBox.Show(string.Format(hint, firstExistFile), MessageBoxButtons.YesNo, MessageBoxIcon.Question, ML.GetText("INF_KeepBoth", "Keep Both"), ML.GetText("INF_Skip", "Skip"), "") == DialogResult.No;
                }));
                this.showExistsHint = false;
            }
            int num2 = 0;
            int num3 = 0;
            int num4 = 0;
            foreach (IPhoto photo3 in photos)
            {
                // Pausing is handled by polling the suspend flag every millisecond before the next
                // photo starts.
                while (this.Suspending)
                {
                    Thread.Sleep(1);
                }
                // A cancel, too little free space for this photo, or a lost device stops the whole
                // group; the remaining photos are not attempted.
                if (this.IsCancelled || this.NoAvailableSpace(photo3.Size))
                {
                    break;
                }
                if (base.device == null)
                {
                    break;
                }
                if (!base.device.Connection.IsOnline)
                {
                    break;
                }
                try
                {
                    // The index advances even for photos that are later skipped, so skipped files
                    // still count toward the displayed position and progress.
                    this.exportIndex++;
                    this.destFile = this.GetExportDestPath(photo3, destAlbumPath);
                    base.StatusText = string.Format(ML.GetText("INF_ExportingPhoto", "Exporting Photo(s) {0}/{1}:{2}..."), this.exportIndex, this.exportCount, System.IO.Path.GetFileName(photo3.Path));
                    if (File.Exists(this.destFile))
                    {
                        if (this.showExistsHint)
                        {
                            // The dialog offers Keep Both or Skip plus an "Apply to All" check. A
                            // No result means skip. A checked box turns off further prompts. Keep
                            // Both renames the target via GetUsableFilePath.
                            Program.MainForm.SafeInvoke(new MethodInvoker(delegate {
                                bool flag;
                                this.skipExists = MsgBox.Show(string.Format(hint, System.IO.Path.GetFileName(this.destFile)), MessageBoxButtons.YesNo, MessageBoxIcon.Question, ML.GetText("INF_KeepBoth", "Keep Both"), ML.GetText("INF_Skip", "Skip"), out flag, ML.GetText("INF_ApplyToAll", "Apply to All"), true) == DialogResult.No;
                                this.showExistsHint = !flag;
                                if (!this.skipExists)
                                {
                                    string str = this.GetExportDestPath(photo3, destAlbumPath);
                                    this.destFile = Global.GetUsableFilePath(System.IO.Path.GetDirectoryName(str), System.IO.Path.GetFileName(str));
                                }
                            }));
                            // skipExists is read right after the dialog call, so the photo is
                            // skipped or exported based on the choice just made.
                            if (this.skipExists)
                            {
                                continue;
                            }
                        }
                        else if (!this.skipExists)
                        {
                            // Keep Both was chosen earlier for all clashes, so the file goes to a
                            // free name in the same folder.
                            string exportDestPath = this.GetExportDestPath(photo3, destAlbumPath);
                            this.destFile = Global.GetUsableFilePath(System.IO.Path.GetDirectoryName(exportDestPath), System.IO.Path.GetFileName(exportDestPath));
                        }
                        else
                        {
                            // With skip chosen and a single photo being exported, nothing else
                            // will run, so the transfer panel is hidden.
                            if (photos.Count == 1)
                            {
                                Program.MainForm.SafeInvoke(new MethodInvoker(delegate {
                                    if (this.TransferControl != null)
                                    {
                                        this.TransferControl.Hide();
                                    }
                                }));
                            }
                            continue;
                        }
                    }
                    // A path the device file manager can see is copied in full; otherwise only a
                    // thumbnail can be exported (the else branch).
                    if (base.device.FileManager.Exists(photo3.Path))
                    {
                        Trace.WriteLine("<Export_Photo>:" + this.destFile);
                        IIOSPhoto photo4 = photo3 as IIOSPhoto;
                        if (photo4 != null)
                        {
                            IFileConsumer consumer = new FileConsumer(this.destFile);
                            // Bit 4 of PhotoState marks a HEIF photo; GetExportDestPath has
                            // already put its target under a HEIC subfolder.
                            if (((int)photo4.PhotoState & 4) == 4)
                            {
                                num2++;
                                Trace.WriteLine("<Export_Photo> HEIF...");
                                // The source HEIF file is written to the HEIC subfolder, with
                                // OnExportCompleted as its completion handler.
                                this.task = photo4.Get(consumer, IOSPhotoFileType.Source, new SyncCompletedHandler(this.OnExportCompleted), photo3);
                                string str2 = System.IO.Path.ChangeExtension(this.destFile, "JPG");
                                // The converted JPG goes one folder up, out of the HEIC subfolder.
                                // For example, Out\HEIC/IMG_1.HEIC becomes Out\IMG_1.JPG.
                                str2 = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(str2)), System.IO.Path.GetFileName(str2));
                                Trace.WriteLine("<Export_Photo> jpeg_heif: " + str2);
                                IFileConsumer consumer2 = new FileConsumer(str2);
                                // The task field now holds the JPG conversion, so the progress
                                // handler and the WaitDone below apply to that second request.
                                this.task = photo4.Get(consumer2, IOSPhotoFileType.Converted, null, photo3);
                            }
                            else
                            {
                                Trace.WriteLine("<Export_Photo> Normal...");
                                num3++;
                                this.task = photo4.Get(consumer, IOSPhotoFileType.Converted, new SyncCompletedHandler(this.OnExportCompleted), photo3);
                            }
                        }
                        else
                        {
                            num3++;
                            // Photos without the iOS interface are read straight into the target
                            // file.
                            this.task = photo3.Read(this.destFile, new SyncCompletedHandler(this.OnExportCompleted), photo3);
                        }
                        this.task.ProgressChanged += new ProgressChangedEventHandler(this.OnExportProgress);
                        // Success counts the photo, commits one unit under the "Photo" register
                        // key and records a successful outcome; a failed wait is only logged.
                        if (this.task.WaitDone())
                        {
                            Trace.WriteLine(string.Format("..............photo {0} export task success.", photo3.Path));
                            this.successCount++;
                            RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Photo"), 1);
                            this.CollectExportToPcComplete(true, TransferFailType.None);
                        }
                        else
                        {
                            Trace.WriteLine(string.Format("..............photo {0} export task fail.", photo3.Path));
                        }
                    }
                    else
                    {
                        Trace.WriteLine("<Export_Photo> thumb...");
                        num4++;
                        // The thumbnail cache file name is derived from the cache folder, the
                        // device serial, the photo path and id.
                        string userWorkingThumbnailDir = AppConfig.WorkingDirectory.ThumbnailCachePath;
                        string cachedFileName = AppConfig.WorkingDirectory.GetCachedFileName(userWorkingThumbnailDir, base.device.DeviceInfo.SerialNumber, photo3.Path, photo3.Id, true);
                        try
                        {
                            // The thumbnail path skips GetExportDestPath, so it gets no per-type
                            // subfolder or HEIC folder. An existing file of the same name is kept
                            // and the thumbnail is written to a non-clashing name instead.
                            this.destFile = string.IsNullOrEmpty(destAlbumPath) ? System.IO.Path.Combine(this.destPath, System.IO.Path.GetFileName(photo3.Path)) : System.IO.Path.Combine(destAlbumPath, System.IO.Path.GetFileName(photo3.Path));
                            // Thumbnails are JPEG data, so any other extension is replaced;
                            // IMG_1.HEIC becomes IMG_1.jpg.
                            if (!Global.GetFileExt(this.destFile).Equals(".jpg", StringComparison.OrdinalIgnoreCase))
                            {
                                this.destFile = System.IO.Path.ChangeExtension(this.destFile, ".jpg");
                            }
                            if (File.Exists(this.destFile))
                            {
                                this.destFile = Global.GetUsableFilePath(System.IO.Path.GetDirectoryName(this.destFile), System.IO.Path.GetFileName(this.destFile));
                            }
                            Trace.WriteLine("<Export_Photo> thumbPath: " + this.destFile);
                            // A cached thumbnail is copied without contacting the device; only
                            // when none exists is a new one requested.
                            if (File.Exists(cachedFileName))
                            {
                                Trace.WriteLine("<Export_Photo> thumbPath: 1");
                                File.Copy(cachedFileName, this.destFile, true);
                                this.successCount++;
                                this.CollectExportToPcComplete(true, TransferFailType.None);
                                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Photo"), 1);
                            }
                            else
                            {
                                Trace.WriteLine("<Export_Photo> thumbPath: 2");
                                if (this.CopyThumbnailToFile(photo3, this.destFile))
                                {
                                    this.successCount++;
                                    this.CollectExportToPcComplete(true, TransferFailType.None);
                                    RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Photo"), 1);
                                }
                                else
                                {
                                    Trace.WriteLine(string.Format("..............photo {0} thumb export error.", photo3.Path));
                                    this.failedCount++;
                                    this.CollectExportToPcComplete(false, TransferFailType.FileNoExsits);
                                }
                            }
                            // This branch has no device task to report progress, so progress is
                            // pushed once at 0 percent for this photo.
                            this.OnExportProgress(this, new ProgressChangedEventArgs(0, null));
                        }
                        catch (Exception exception)
                        {
                            Trace.WriteLine(string.Format("..............photo {0} export exception: {1}", photo3.Path, exception.Message));
                            this.CollectExportToPcComplete(false, TransferFailType.Exception);
                            this.failedCount++;
                        }
                    }
                }
                catch (Exception exception2)
                {
                    Trace.WriteLine("[PhotoTransfer] - ExportNext Exception: " + exception2.Message);
                }
            }
            // Logs how many photos went through the HEIF, normal and thumbnail routes in this
            // group.
            Trace.WriteLine(string.Format("<Export_Photo> {0}/{1}/{2}", num2, num3, num4));
        }

        /// <summary>
        /// Shared setup for both list constructors: it stores the device, list and root folder,
        /// creates the root folder if needed and records the start of an export.
        /// </summary>
        private void DoExportToPc(IMobileDevice device, List<IPhoto> photos, string destPath)
        {
            this.device = device;
            this.photos = photos;
            this.destPath = destPath;
            DirectoryInfo info = new DirectoryInfo(destPath);
            if (!info.Exists)
            {
                info.Create();
            }
            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToPC0", "", device);
        }

        /// <summary>
        /// Builds the target path for a photo. With album path C:\Out\Trip, IMG_1.JPG goes to
        /// C:\Out\Trip\IMG_1.JPG. Without one, a video goes to C:\Out\Videos\clip.mov. A plain
        /// photo goes to C:\Out\IMG_1.JPG, because an empty folder name leaves the root unchanged.
        /// A HEIF photo gets a "HEIC/" prefix in either case.
        /// </summary>
        private string GetExportDestPath(IPhoto photo, string destAlbumPath)
        {
            string fileName = System.IO.Path.GetFileName(photo.Path);
            string photoFolder = this.GetPhotoFolder(photo);
            IIOSPhoto photo2 = photo as IIOSPhoto;
            if ((photo2 != null) && (((int)photo2.PhotoState & 4) == 4))
            {
                fileName = "HEIC/" + fileName;
            }
            if (!string.IsNullOrEmpty(destAlbumPath))
            {
                return System.IO.Path.Combine(destAlbumPath, fileName);
            }
            return System.IO.Path.Combine(System.IO.Path.Combine(this.destPath, photoFolder), fileName);
        }

        /// <summary>
        /// Chooses the per-type subfolder; an empty string means the root export folder.
        /// </summary>
        private string GetPhotoFolder(IPhoto photo)
        {
            if ((base.device.DeviceInfo.OSPlatform == MobilePlatformID.Andriod) && (this.exportType == PhotoExportType.Photos))
            {
                // For Android camera photos, the title of the first device folder whose path
                // contains /DCIM/ is used; if none matches, the checks below decide.
                if (photo.Path.Contains("/DCIM/"))
                {
                    foreach (IPhotoFolder folder in base.device.PhotoManager.Folders)
                    {
                        if (folder.Path.Contains("/DCIM/"))
                        {
                            return folder.Title;
                        }
                    }
                }
                else
                {
                    // Other Android photos use their parent folder name:
                    // /sdcard/Pictures/Screenshots/a.png gives "Screenshots". A path with no slash
                    // falls through.
                    string[] strArray = photo.Path.Split(new char[] { '/' });
                    if (strArray.Length >= 2)
                    {
                        return strArray[strArray.Length - 2];
                    }
                }
            }
            if (this.exportType == PhotoExportType.Folder)
            {
                return string.Empty;
            }
            IIOSPhoto photo2 = photo as IIOSPhoto;
            // iOS Live Photos go to a "Live Photos(mov)" folder; OnExportCompleted may later move
            // the exported file back to the root.
            if ((photo2 != null) && photo2.IsLivePhoto)
            {
                return "Live Photos(mov)";
            }
            // Only items of the Photo media type stay in the root; every other media type is
            // placed under "Videos".
            switch (photo.MediaType)
            {
                case MediaType.Photo:
                    return string.Empty;
            }
            return "Videos";
        }

        /// <summary>
        /// Returns true when the drive of the export folder has less free space than the next file.
        /// It then hides the panel, warns the user and records a NotEnoughSpace failure. Any error
        /// reading the drive returns false, so export carries on.
        /// </summary>
        private bool NoAvailableSpace(long fileSize)
        {
            try
            {
                DriveInfo drive = new DriveInfo(Global.GetPathRoot(this.destPath));
                if (drive.AvailableFreeSpace < fileSize)
                {
                    Program.MainForm.SafeInvoke(new MethodInvoker(delegate {
                        if (this.TransferControl != null)
                        {
                            this.TransferControl.Hide();
                        }
                        MsgBox.ShowWarn(ML.GetText("INF_DiskSpace", "No enough disk space"));
                    }));
                    this.CollectExportToPcComplete(false, TransferFailType.NotEnoughSpace);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The status is set before exporting, and the base result is returned after both passes
        /// finish.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            base.StatusText = ML.GetText("INF_Exporting");
            if ((this.photos != null) && (this.photos.Count > 0))
            {
                this.ExportAsSingleAlburm();
            }
            else
            {
                this.ExportAsMutilAlburm();
            }
            return base.OnWork(workUserState);
        }

        /// <summary>
        /// Exports album by album. Each album's on-device photos go first, then, if the user
        /// allows, its missing photos, all written into the album's subfolder. The two lists are
        /// cleared and reused for the next album.
        /// </summary>
        private void ExportAsMutilAlburm()
        {
            List<IPhoto> photos = new List<IPhoto>();
            List<IPhoto> list2 = new List<IPhoto>();
            bool showHEIC = false;
            bool hintHEIC = false;
            foreach (string str2 in this.dicPhotos.Keys)
            {
                foreach (IPhoto photo in this.dicPhotos[str2])
                {
                    // The HEIC flag keeps its value across albums, and hintHEIC ensures the
                    // message appears only once for the whole task.
                    if ((photo.Extension.ToUpper() == "HEIC") || (photo.Extension.ToUpper() == "HEIF"))
                    {
                        showHEIC = true;
                    }
                    if (base.device.FileManager.Exists(photo.Path))
                    {
                        photos.Add(photo);
                    }
                    else
                    {
                        list2.Add(photo);
                    }
                }
                if (showHEIC && !hintHEIC)
                {
                    hintHEIC = true;
                    this.ShowHEICPhotoMessage();
                }
                this.DoExport(photos, System.IO.Path.Combine(this.destPath, str2));
                if (list2.Count > 0)
                {
                    // The confirmation only appears on the first album with missing photos; after
                    // that, the stored breakExport answer decides for every later album.
                    this.ShowExportConfirDialog();
                    if (!this.breakExport)
                    {
                        this.DoExport(list2, System.IO.Path.Combine(this.destPath, str2));
                    }
                }
                photos.Clear();
                list2.Clear();
            }
        }

        /// <summary>
        /// Exports the flat list in two passes: photos present on the device first, then, after
        /// confirmation, those only available as thumbnails.
        /// </summary>
        private void ExportAsSingleAlburm()
        {
            List<IPhoto> photos = new List<IPhoto>();
            List<IPhoto> list2 = new List<IPhoto>();
            bool showHEIC = false;
            foreach (IPhoto photo in this.photos)
            {
                // Only the HEIC extension is checked here, and the message is shown only when the
                // export type is not Photos.
                if (photo.Extension.ToUpper() == "HEIC")
                {
                    showHEIC = true;
                }
                if (base.device.FileManager.Exists(photo.Path))
                {
                    photos.Add(photo);
                }
                else
                {
                    list2.Add(photo);
                }
            }
            if (showHEIC && (this.exportType != PhotoExportType.Photos))
            {
                this.ShowHEICPhotoMessage();
            }
            this.DoExport(photos, "");
            // On Android, the missing photos are never exported in this path.
            if ((base.device.DeviceInfo.OSPlatform != MobilePlatformID.Andriod) && (list2.Count != 0))
            {
                this.ShowExportConfirDialog();
                if (!this.breakExport)
                {
                    this.DoExport(list2, "");
                }
            }
        }

        /// <summary>
        /// Asks once per task whether thumbnail-only photos should still be exported. A No result
        /// leaves breakExport false, so they are exported. Yes opens a guide page and stops them,
        /// and any other result also stops them.
        /// </summary>
        private void ShowExportConfirDialog()
        {
            if (!this.exportThumb)
            {
                this.exportThumb = true;
                Program.MainForm.SafeInvoke(new MethodInvoker(delegate {
                    string text = ML.GetText("INF_ExpoertThumb", "TunesGo检测到你可能打开了iCloud同步照片，并且开启了省空间模式。部分照片只能导出缩略图，你想导出这些完整图么？");
                    // IgnoreDialogResultNo is switched on only around this one dialog and reset
                    // right after, so other message boxes are unaffected.
                    MsgBox.IgnoreDialogResultNo = true;
                    DialogResult result = MsgBox.Show(text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, ML.GetText("INF_ViewHowTo", "查看攻略"), ML.GetText("INF_NeverKind", "没关系"), "");
                    MsgBox.IgnoreDialogResultNo = false;
                    if (result != DialogResult.No)
                    {
                        if (result == DialogResult.Yes)
                        {
                            // The guide link comes from the bundle; when that lookup is empty, a
                            // fallback link is built from the company name and client id.
                            string str = Global.urlInBundleForKey("HowToCloseiCloudPhotoLibPageURL");
                            if (string.IsNullOrEmpty(str))
                            {
                                str = string.Format("http://cbs.{0}.example/go.php?pid={1}&m=c8", Application.CompanyName, Syromex.CBS.CustomizeClient.PID);
                            }
                            Global.OpenUrl(str, false);
                        }
                        this.breakExport = true;
                    }
                }));
            }
        }

        private void ShowHEICPhotoMessage()
        {
            Program.MainForm.SafeInvoke(new MethodInvoker(delegate {
                MsgBox.ShowHEICMessageBox(ML.GetText("INF_ExportHasHEICPhoto", "The selected photo(s) include the new Apple Photos format - HEIC. In order to preview or share normally, we will convert HEIC to JPG and also export the source HEIC file(s) for you."), MessageBoxButtons.OK, MessageBoxIcon.Information, true);
            }));
        }

        /// <summary>
        /// Completion handler for full-file transfers. For an iOS Live Photo, a file exported into
        /// the "Live Photos(mov)" folder is moved up to the root. It stays where it is if the root
        /// already has a file of that name.
        /// </summary>
        private void OnExportCompleted(object sender, SyncCompletedEventArgs e)
        {
            IPhoto userState = e.UserState as IPhoto;
            IIOSPhoto photo2 = userState as IIOSPhoto;
            if ((photo2 != null) && photo2.IsLivePhoto)
            {
                string oldFileName = System.IO.Path.Combine(System.IO.Path.Combine(this.destPath, "Live Photos(mov)"), System.IO.Path.GetFileName(userState.Path));
                if (File.Exists(oldFileName))
                {
                    string newFileName = System.IO.Path.Combine(this.destPath, System.IO.Path.GetFileName(userState.Path));
                    if (!File.Exists(newFileName))
                    {
                        File.Move(oldFileName, newFileName);
                    }
                }
            }
        }

        private void OnExportProgress(object sender, ProgressChangedEventArgs e)
        {
            // Overall progress is the started-photo count plus the current photo's fraction, over
            // the total. For example, exportIndex 2, 50 percent and exportCount 4 give (200 + 50)
            // / 4 = 62.
            int progress = ((this.exportIndex * 100) + e.ProgressPercentage) / this.exportCount;
            base.OnProgress(progress);
            Loger.WriteLine(string.Format("Photo Transfer Progress : {0}", progress), LogLevel.Debug);
        }

        /// <summary>
        /// Counts photos whose full copy or thumbnail was written.
        /// </summary>
        public int FinishedCount
        {
            get
            {
                return this.successCount;
            }
        }

        public int FailedCount
        {
            get
            {
                return this.failedCount;
            }
        }

        public IMobileDevice SourceDevice
        {
            get
            {
                return base.device;
            }
        }

        /// <summary>
        /// Returns the root export folder, not the individual file paths.
        /// </summary>
        public string ExportFilePath
        {
            get
            {
                return this.destPath;
            }
        }

        /// <summary>
        /// Optional progress panel; every use checks it for null first.
        /// </summary>
        public TransferProgressControl TransferControl { get; set; }
    }
}
