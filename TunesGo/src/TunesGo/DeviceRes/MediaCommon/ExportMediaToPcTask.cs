/*
 * Exports a list of media items from a device to a folder on the PC as a background task, one item
 * at a time in list order. OnWork runs BeginExport, which for each item sets StateText, builds the
 * target path (inside a subfolder named after the playlist when one was given), settles name
 * clashes, then starts the item's own read task and blocks until it ends. That read task's
 * progress events feed OnExportProgressChanged, which scales them into one overall percent. A
 * clash prompt is shown on the owner's UI thread, and once the user ticks its hide option the last
 * answer, kept in shouldShow and shouldOverwrite, is reused for the remaining items.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Common;
using ZALRELIN.Device;
using DORLAVIO.Ctrls;
using ZALRELIN.UI.Main;
using DORLAVIO.Localization;
using System.Collections;
using System.ComponentModel;

namespace TunesGo.DeviceRes.MediaCommon
{
    public class ExportMediaToPcTask : AsyncTask, IExportToPC, IOperateMedia
    {
        private string exportFolder;
        private bool isPlaylist;
        private IMobileDevice sourceDevice;
        private IList list;
        private int exportCount;
        private IPlaylist curExportPlaylist;
        /// <summary>
        /// 1-based position of the item being exported; it is incremented before the cancellation
        /// check, and FinishedCount returns it.
        /// </summary>
        private int index;
        /// <summary>
        /// Read task of the current item, kept so Cancel can stop it while BeginExport is blocked
        /// waiting on it.
        /// </summary>
        private IAsyncTask currentlyTask = null;
        private string exportFilePath;
        /// <summary>
        /// Highest percent reported so far; keeps overall progress from going backwards between
        /// items.
        /// </summary>
        private int oldPercent = 0;
        private int faileCount = 0;
        private int successCount = 0;
        /// <summary>
        /// Cleared when the user asks the clash prompt to stop appearing; from then on
        /// shouldOverwrite settles clashes without asking.
        /// </summary>
        private bool shouldShow = true;
        private IWin32Window owner = null;
        private string stateText = null;
        /// <summary>
        /// Set from the last prompt answer: false after Keep Both, true after Skip. When true,
        /// later clashing items are skipped.
        /// </summary>
        private bool shouldOverwrite = false;

        /// <summary>
        /// exportCount is taken once from list.Count here and serves as the total in the status
        /// text and the divisor for overall progress.
        /// </summary>
        public ExportMediaToPcTask(IWin32Window owner, IMobileDevice sourDevice, IList list, string exportFolder, IPlaylist playlist = null)
        {
            this.owner = owner;
            sourceDevice = sourDevice;
            this.list = list;
            exportCount = list.Count;
            this.exportFolder = exportFolder;
            curExportPlaylist = playlist;
            isPlaylist = playlist != null;
        }

        protected override bool OnWork(object workUserState)
        {
            // The whole export runs synchronously inside OnWork, before the base implementation is
            // called.
            BeginExport();
            return base.OnWork(workUserState);
        }

        public override void Cancel()
        {
            base.Cancel();
            // BeginExport only checks IsCancelled between items, so the in-flight read is
            // cancelled here as well; without this the current item would keep running.
            if (currentlyTask != null && !currentlyTask.IsCompleted)
            {
                currentlyTask.Cancel();
            }
        }

        private void BeginExport()
        {
            foreach (IPlayableMedia media in list)
            {
                // Incremented first so the first item shows as 1 of N and progress counts index -
                // 1 items as done.
                index++;
                if (IsCancelled)
                {
                    return;
                }

                // The Japanese-language build formats its own message with media type and title
                // first; other languages use the localized template, where the title comes last.
                if (Syromex.CBS.CustomizeClient.LanguageCode == Syromex.CBS.LanguageCode.ja)
                {
                    string strMeidaType = ML.GetText("INF_Music", "Music");
                    if (media.MediaType == MediaType.Video)
                    {
                        strMeidaType = ML.GetText("INF_Videos", "Video");
                    }
                    StateText = string.Format("{0}：{1}({2}/{3})を{4}へエクスポート中…", strMeidaType, media.Title, index, exportCount, ML.GetText("INF_PC", "PC")); ;
                }
                else
                {
                    StateText = string.Format(ML.GetText("INF_ExportMedias", "Exporting {0}(s)({1}/{2}) to {3}:{4}..."), ExportImportCommon.GetMediaType(media.Path.ReplaceFileNameInvalidChars('_')), index, exportCount, ML.GetText("INF_PC", "PC"), media.Title);
                }

                var exportFolderPath = exportFolder;

                // Playlist exports go into a folder named after the playlist, with invalid
                // file-name characters replaced by '_', created when first needed.
                if (isPlaylist)
                {
                    exportFolderPath = Path.Combine(exportFolderPath, curExportPlaylist.Title.ReplaceFileNameInvalidChars('_'));

                    if (!Directory.Exists(exportFolderPath))
                    {
                        Directory.CreateDirectory(exportFolderPath);
                    }
                }

                // The file name is the media title plus the extension of the device-side path,
                // with invalid file-name characters replaced by '_'.
                exportFilePath = Path.Combine(exportFolderPath, (media.Title + Path.GetExtension(media.Path.ReplaceFileNameInvalidChars('_'))).ReplaceFileNameInvalidChars('_'));

                try
                {
                    bool shouldDownload = true;
                    if (exportCount > 0)
                    {
                        if (shouldShow)
                        {
                            // SafeInvoke runs the prompt on the owner's thread, so owner must be a
                            // GControl or the cast throws. Yes (Keep Both) writes under a new name
                            // from GetNewFileName; No (Skip) leaves the item out.
                            if (File.Exists(exportFilePath))
                            {
                                //在文件已存在时，询问用户是否替换
                                if ((DialogResult)((GControl)owner).SafeInvoke(new IsFileExistHandler(IsFilesExist), exportFilePath) == DialogResult.Yes)
                                {
                                    exportFilePath = exportFilePath.GetNewFileName(1);
                                }
                                else
                                {
                                    shouldDownload = false;
                                }
                            }
                        }
                        else
                        {
                            // With the prompt hidden, the remembered choice applies: after Keep
                            // Both a new name is taken, after Skip the item is not downloaded.
                            if (File.Exists(exportFilePath))
                            {
                                if (!shouldOverwrite)
                                {
                                    exportFilePath = exportFilePath.GetNewFileName(1);
                                }
                                else
                                {
                                    shouldDownload = false;
                                }
                            }
                        }
                    }

                    if (shouldDownload)
                    {
                        // The item's read writes to exportFilePath; WaitDone blocks this worker
                        // until that read ends.
                        currentlyTask = media.Read(exportFilePath, null, media);
                        currentlyTask.ProgressChanged += OnExportProgressChanged;
                        if (currentlyTask.WaitDone())
                        {
                            successCount++;
                            SetTrailCount(media);
                        }
                        else
                        {
                            // A failed read may leave a partial file, which is deleted before the
                            // failure is counted.
                            if (File.Exists(exportFilePath))
                            {
                                File.Delete(exportFilePath);
                            }
                            faileCount++;
                        }
                    }              
                }
                catch (Exception ex)
                {
                    // The exception is logged and the loop goes on with the next item; that item
                    // counts as neither success nor failure.
                    Loger.Write(ex);
                }
            }
        }

        /// <summary>
        /// Only acts for unregistered builds: commits one unit against the "Media" key for music
        /// and the "Video" key for any other type, once per successful export.
        /// </summary>
        private void SetTrailCount(IPlayableMedia media)
        {
            if (RegisterHelper.Registered)
            {
                return;
            }

            if (media == null)
            {
                return;
            }

            if (media.MediaType == MediaType.Music)
            {
                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Media"), 1);
            }
            else
            {
                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Video"), 1);
            }
        }

        /// <summary>
        /// Runs on the UI thread through SafeInvoke. The hide option is offered only when the list
        /// holds more than one item. Returns Yes for Keep Both and No for Skip, and records both
        /// the hide choice and the answer for later items.
        /// </summary>
        private DialogResult IsFilesExist(string filePath)
        {
            string msgText = string.Format(DORLAVIO.Localization.ML.GetText("INF_FileExists", "This file already contains a file named {0}.  Do you want to replace?"), Path.GetFileName(filePath));
            bool shouldHide;
            bool showHide = list.Count > 1 ? true : false;
            DialogResult dr = MsgBox.Show(msgText, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                DORLAVIO.Localization.ML.GetText("INF_KeepBoth", "Keep Both"),
                DORLAVIO.Localization.ML.GetText("INF_Skip", "Skip"), out shouldHide, String.Empty, showHide);
            shouldShow = shouldHide ? false : true;
            shouldOverwrite = dr == DialogResult.Yes ? false : true;
            return dr;
        }

        private void OnExportProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Each item owns an equal slice of 0–100. Example: 4 items give 25 each; item 2 at 50%
            // gives 25 × 1 + 25 × 50 / 100 = 37.5, truncated to 37.
            float numberPercentOfOnceProgress = 100 / (float)exportCount;

            int percent = (int)(numberPercentOfOnceProgress * (index - 1) + (numberPercentOfOnceProgress * e.ProgressPercentage / 100));
            percent = Math.Min(100, percent);

            // The value is clamped so progress never goes down, and OnProgress is raised only when
            // the percent actually changes.
            if (oldPercent > percent)
            {
                percent = oldPercent;
            }

            if (oldPercent != percent)
            {
                oldPercent = percent;
                OnProgress(oldPercent);
            }
        }

        public IMobileDevice SourceDevice { get { return sourceDevice; } }
        public int FinishedCount { get { return index; } }
        /// <summary>
        /// For a playlist export this reports the playlist folder rather than the last file
        /// written.
        /// </summary>
        public string ExportFilePath { get { return isPlaylist ? Path.GetDirectoryName(exportFilePath) : exportFilePath; } }
        public int FailedCount { get { return faileCount; } }
        /// <summary>
        /// Setting the text also raises StatusTextChangedEventHandler with the new value when
        /// anyone has subscribed.
        /// </summary>
        public string StateText
        {
            get
            {
                return stateText;
            }
            set
            {
                stateText = value;

                if (StatusTextChangedEventHandler != null)
                {
                    StatusTextChangedEventHandler(value);
                }
            }
        }
        public event StatusChangedEventHandler StatusTextChangedEventHandler;
    }
}
