/*
 * Copies every video from the source device to the destination, folder by folder. Each source
 * folder is matched to a destination folder, which is created and saved when missing, and each
 * file is added unless a file with the same name and size already exists. When the destination
 * supports transactions, adds are committed in batches of BatchCount; otherwise, when the
 * destination only supports list saves, the list is saved once at the end. OnUploadCompleted and
 * ExistsMediaComplete update the inherited transferred and failed counters, and OnWork turns them
 * into the item's final count. Cancel cancels curTask and sets IsCancelled, which OnWork checks
 * before and after each file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using TunesGo.DeviceRes;
using TunesGo.DeviceRes.Transfer;
using TunesGo.ToolBox.BackupAndRestore;
using ZALRELIN.Common;
using ZALRELIN.Device;

namespace TunesGo.ToolBox.BackupAndRestore
{
    public class BackupRestoreVideo : TransferMediaBase
    {
        /// <summary>
        /// The save or commit currently being waited on; Cancel cancels it, and it is cleared after
        /// each wait so a finished task is not cancelled.
        /// </summary>
        protected IAsyncTask curTask;

        private Dictionary<IVideoFolder, bool> sourceFolderState =
         new Dictionary<IVideoFolder, bool>();

        public BackupRestoreVideo(IMobileDevice sourceDevice, IMobileDevice destDevice, BackupRestoreItem backupRestoreItem)
            : base(sourceDevice, destDevice, backupRestoreItem)
        {
        }


        /// <summary>
        /// Does not call the base Cancel; OnWork notices the flag at its next check and returns
        /// false.
        /// </summary>
        public override void Cancel()
        {
            if (curTask != null)
            {
                curTask.Cancel();
            }
            IsCancelled = true;
        }

        protected override bool OnWork(object workUserState)
        {
            IVideoManager srcMgr = sourceDevice.VideoManager;
            IVideoManager destMovieMgr = destDevice.VideoManager;
            var srcRootPath = sourceDevice.StorageInfos.Card.RootPath;
            var destRootPath = IStorageSpaceInfosHelper.GetMaxAvailableStorageRootPath(destDevice.StorageInfos);

            // Batching is used only if the manager advertises TransactionSync and also implements
            // the transaction interface.
            bool isUseTransaction = (destMovieMgr.SupportSyncMethods & MobileSyncMethods.TransactionSync) == MobileSyncMethods.TransactionSync;
            IMobileTransaction transaction = null;
            if (isUseTransaction)
            {
                transaction = destMovieMgr as IMobileTransaction;
                isUseTransaction = transaction != null;
            }
            // Tests the source manager's Folder capability. When it is set, source folder paths
            // are turned into paths relative to the source card root.
            bool hasDestFolderStorage = (srcMgr.Capacitabilities & MediaCapacitability.Folder) == MediaCapacitability.Folder;
            bool isDestVideoFolderSupported = (destMovieMgr.Capacitabilities & MediaCapacitability.Folder) == MediaCapacitability.Folder;
            IVideoFolder defaultFolder = null;
            // The first destination folder with the Default category; it is the target for every
            // non-camera folder when the destination lacks folder support.
            foreach (IVideoFolder folder in destMovieMgr.Folders)
            {
                if (folder.Category == MediaFolderCategory.Default)
                {
                    defaultFolder = folder;
                    var id = folder.Id;
                    break;
                }
            }
            bool isInTransaction = false;
            // Default batch size; it is replaced by the transaction's BatchCount whenever a
            // transaction is used.
            int maxCount = 10;
            int singleTransCount = 0;
            if (isUseTransaction)
            {
                maxCount = transaction.BatchCount;
                // BeginTransaction's result decides whether adds are batched; if it returns false,
                // each folder save is waited on by itself.
                isInTransaction = transaction.BeginTransaction();
            }
            int totalTransferCount = 0;
            // Counts files across all folders and is compared against the source VideoCount below.
            int indexCount = 0;
            try
            {
                foreach (IVideoFolder sourceFolder in srcMgr.Folders)
                {
                    var isCopySuccess = true;
                    var destFolder = null as IVideoFolder;
                    var sourceDisplayName = sourceFolder.Title;
                    var destPathOrTitle = sourceDisplayName;
                    if (hasDestFolderStorage)
                    {
                        destPathOrTitle = sourceFolder.Path;
                        // Example: root "/sdcard" and folder path "/sdcard/Movies" give "/Movies".
                        // A null path, an empty root or a path outside the root falls back to the
                        // folder title.
                        if (destPathOrTitle != null && !String.IsNullOrEmpty(srcRootPath) && destPathOrTitle.StartsWith(srcRootPath))
                        {
                            destPathOrTitle = destPathOrTitle.Remove(0, srcRootPath.Length);
                        }
                        else
                        {
                            destPathOrTitle = sourceDisplayName;
                        }
                    }
                    if (isDestVideoFolderSupported)
                    {
                        destPathOrTitle = destDevice.FileManager.Path.Combine(destRootPath, destPathOrTitle);
                        // A combined path under "/storage/emulated" (any case) is replaced by the
                        // plain source folder title.
                        if (destPathOrTitle.StartsWith("/storage/emulated", StringComparison.CurrentCultureIgnoreCase))
                        {
                            destPathOrTitle = sourceFolder.Title;
                        }
                    }
                    // Camera-roll folders always map to the destination camera folder; other
                    // folders are looked up by title and path when folders are supported, or else
                    // use the default folder.
                    if (sourceFolder.Category == MediaFolderCategory.CameraRoll)
                    {
                        destFolder = destMovieMgr.Folders.CameraFolder;
                    }
                    else if (isDestVideoFolderSupported)
                    {
                        destFolder = Global.IsMovieFolderExist(destDevice, sourceDisplayName, destPathOrTitle);
                    }
                    else
                    {
                        destFolder = defaultFolder;
                    }

                    if (destFolder == null)
                    {
                        var category = sourceFolder.Category;
                        var title = destPathOrTitle;
                        // A folder that is not found is added with the source folder's category.
                        destFolder = destMovieMgr.Folders.Add(title, category);
                    }

                    if (destFolder != null)
                    {
                        // New folders must be saved before files go into them. Inside a
                        // transaction the save counts toward the batch and is not waited on;
                        // outside one it is waited on, and a failure cancels the run or skips the
                        // folder.
                        if (destFolder.ItemState == DataItemState.CreateNew)
                        {
                            curTask = ((IMobileItemSync)destFolder).Save(null, null);
                            singleTransCount++;
                            if (curTask != null && !isInTransaction)
                            {
                                if (!curTask.WaitDone())
                                {
                                    if (IsCancelled)
                                    {
                                        return false;
                                    }
                                    isCopySuccess = false;
                                    curTask = null;
                                    // Skips only this folder; its items are counted as failed
                                    // below and later folders are still transferred.
                                }

                            }

                        }
                        curTask = null;
                    }

                    foreach (var media in sourceFolder.Items)
                    {
                        // When the destination supports folders, each file's target is replaced by
                        // the configured video path under its root. That folder is found or added,
                        // and the first existing folder is used when both fail.
                        if ((destMovieMgr.Capacitabilities & MediaCapacitability.Folder) == MediaCapacitability.Folder)
                        {
                            var destRoot = GetRootPath(media, destDevice, true, 0);
                            var folderPath = destDevice.FileManager.Path.Combine(destRoot, TGConfig.AppConfig.DeviceMediaPath.VideoPath);
                            destFolder = destDevice.VideoManager.Folders.Find(folderPath);
                            if (destFolder == null)
                            {
                                destFolder = destDevice.VideoManager.Folders.Add(folderPath, MediaFolderCategory.Default);
                            }
                            if (destFolder == null && destDevice.VideoManager.Folders.Count > 0)
                            {
                                destFolder = destDevice.VideoManager.Folders[0];
                            }
                        }

                        //Manual Abort the copy 
                        if (!isCopySuccess)
                        {
                            // Example: a failed folder with 5 files adds 5 to both transferred and
                            // failed, so the net count set at the end is unchanged while the
                            // counters still reach the total.
                            transferFailedCount += sourceFolder.Items.Count;
                            transferedCount += sourceFolder.Items.Count;
                            singleTransCount += sourceFolder.Items.Count;
                            break;
                        }
                        if (IsCancelled)
                        {
                            return false;
                        }
                        // The index is shared across folders, so once it reaches VideoCount every
                        // later folder's loop ends at its first file.
                        if (indexCount >= srcMgr.VideoCount)
                        {

                            break;
                        }

                        TransSingleMovie(media, destFolder, isInTransaction, destMovieMgr, ref singleTransCount);

                        indexCount++;

                        if (IsCancelled)
                        {
                            return false;
                        }
                        // Example: with BatchCount 10, the tenth counted save commits the batch,
                        // the counter resets and a new transaction starts.
                        if (isInTransaction && singleTransCount >= maxCount)
                        {
                            curTask = IMobileTransactionHelper.Commit(transaction, null, null);
                            curTask.WaitDone();
                            curTask = null;

                            singleTransCount = 0;
                            isInTransaction = transaction.BeginTransaction();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged at debug level and swallowed; the finally block still
                // settles the transaction, and the method goes on to the count and base call.
                Loger.WriteLine(ex.Message, LogLevel.Debug);
            }
            finally
            {
                if (isInTransaction)
                {
                    // A cancelled run rolls back uncommitted adds. Otherwise pending adds are
                    // committed, and an empty transaction is rolled back.
                    if (IsCancelled)
                    {
                        transaction.Rollback();
                    }
                    else
                    {
                        if (singleTransCount > 0)
                        {
                            curTask = IMobileTransactionHelper.Commit(transaction, null, null);
                            curTask.WaitDone();
                            curTask = null;
                            singleTransCount = 0;
                        }
                        else
                        {
                            transaction.Rollback();
                        }
                    }
                }
                else
                {
                    // Without a transaction, the whole list is saved once only when the manager
                    // supports BatchListSync but not ItemSync.
                    if ((destDevice.VideoManager.SupportSyncMethods & (MobileSyncMethods.BatchListSync | MobileSyncMethods.ItemSync)) == MobileSyncMethods.BatchListSync)
                    {
                        curTask = destDevice.VideoManager.Save(null, null, null);
                        if (curTask != null)
                        {
                            curTask.WaitDone();
                        }
                    }
                }
                // Discards any changes still pending in the destination folder and item lists
                // after the commit or save.
                destDevice.VideoManager.Folders.RejectChanges();
                foreach (IVideoFolder folder in destDevice.VideoManager.Folders)
                {
                    folder.Items.RejectChanges();
                }
            }
            // Files skipped with a failure are subtracted, so only successful and already-present
            // files are reported.
            backupRestoreItem.TransferedFileCount = transferedCount - transferFailedCount;

            return base.OnWork(workUserState);

        }

        /// <summary>
        /// Zero-size files return null without touching any counter. A found existing file is
        /// returned without being copied; a new item returns null when its transfer fails. index is
        /// the caller's batch counter and grows by one per item added.
        /// </summary>
        private IMedia TransSingleMovie(IMedia sourceMedia, IVideoFolder destFolder, bool inTransaction, IVideoManager destMovieMgr, ref int index)
        {

            if (sourceMedia != null && sourceMedia.Size == 0)
                return null;
            var srcFileName = (sourceMedia as IFileMedia).FileName;
            var fileName = srcFileName;
            var isDestHaveManager = (destDevice.VideoManager.Capacitabilities & MediaCapacitability.Folder) == MediaCapacitability.Folder;
            // The source file name is kept only when both managers support folders. Otherwise it
            // is rebuilt from title and extension, e.g. title "Clip" and extension "mov" give
            // "Clip.mov".
            if (!(((sourceDevice.VideoManager.Capacitabilities & MediaCapacitability.Folder) == MediaCapacitability.Folder) && isDestHaveManager))
            {
                fileName = sourceMedia.Title + "." + (sourceMedia as IFileMedia).Extension;
            }
            // Support is judged on the original source name; an unsupported one takes the
            // destination's encode format extension, and the flag is passed to TransferMedia.
            var isNotSupportFile = !Global.IsSupportFile(destDevice.VideoManager.SupportFileExtensions, srcFileName);
            if (isNotSupportFile)
            {
                fileName = Path.ChangeExtension(fileName, destDevice.VideoManager.EncodeParams.FormatExt);
            }
            fileName = Global.ReplaceFileNameInvalidChars(fileName, '_');

            // Duplicate detection runs on the final, sanitised name, so a converted file is
            // matched under its new extension.
            IMedia destMedia = CheckDestMovieExistModifyFilename(destMovieMgr, fileName, sourceMedia.Size);

            if (destMedia == null)
            {
                // Trailers are stored as ordinary videos on the destination.
                MediaCategoryType category = sourceMedia.Category == MediaCategoryType.Trailer ? MediaCategoryType.Video : sourceMedia.Category;
                destMedia = destFolder.Items.Add(fileName, category);
                if (destMedia != null)
                {
                    index++;
                    if (!TransferMedia(sourceMedia, destMedia, srcFileName, fileName, destDevice.VideoManager, isNotSupportFile, inTransaction))
                    {
                        return null;
                    }
                }
            }
            else
            {
                ExistsMediaComplete();
            }
            return destMedia;
        }

        /// <summary>
        /// Searches every destination folder and returns the first video whose file name, or title
        /// plus extension, matches case-insensitively and whose size is equal. Example: existing
        /// "CLIP.MP4" of 1000 bytes matches "clip.mp4" of 1000 bytes but not one of 999 bytes.
        /// </summary>
        public IVideo CheckDestMovieExistModifyFilename(IVideoManager destMovieMgr, string fileName, long sourFileSize)
        {
            IVideo destMedia = null;
            var titleFileName = fileName;
            if (destMovieMgr != null)
            {
                foreach (IVideoFolder destFolder in destMovieMgr.Folders)
                {
                    foreach (IVideo movie in destFolder.Items)
                    {
                        if (String.Compare(movie.FileName, titleFileName, true) == 0 || String.Compare(movie.Title + '.' + movie.Extension, titleFileName, true) == 0)
                        {
                            if (sourFileSize == movie.Size)
                            {
                                destMedia = movie;
                                return destMedia;
                            }
                        }
                    }
                }
            }
            return destMedia;
        }



        public override void OnMediaProgress(object sender, ProgressChangedEventArgs e)
        {
            int percent = e.ProgressPercentage;
        }

        public override void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Cancelled uploads are not counted. Any other result counts as transferred, and a
            // Failed one also counts as failed.
            if (e.Result != SyncResult.Cancelled)
            {
                transferedCount++;
                // The title template is filled with a count, e.g. "(3/10)" after the third file of
                // ten.
                backupRestoreItem.TitleText = String.Format(backupRestoreItem.Title, "(" + transferedCount + "/" + backupRestoreItem.TotalCount + ")");

                if (e.Result == SyncResult.Failed)
                {
                    transferFailedCount++;
                }
                // A zero percentage with a non-null UserState, which the parent task forwards as a
                // status event rather than a percentage.
                var statusChangedArgs = new ProgressChangedEventArgs(0, 1);
                this.OnProgress(statusChangedArgs);
            }
        }

        /// <summary>
        /// Counts a file already present on the destination as transferred, updates the title and
        /// sends the same status event as a finished upload. It also cancels curTask if a cancel
        /// has arrived.
        /// </summary>
        public void ExistsMediaComplete()
        {
            transferedCount++;
            backupRestoreItem.TitleText = String.Format(backupRestoreItem.Title, "(" + transferedCount + "/" + backupRestoreItem.TotalCount + ")");
            if (IsCancelled && curTask != null)
            {
                curTask.Cancel();
            }
            var statusChangedArgs = new ProgressChangedEventArgs(0, 1);
            this.OnProgress(statusChangedArgs);
        }
    }
}
