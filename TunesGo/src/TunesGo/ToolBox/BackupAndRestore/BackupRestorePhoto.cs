/*
 * Copies photo folders and their items from a source device's photo manager to a destination
 * device, then rebuilds favorite albums that point at the copied photos. OnWork runs
 * TransferFolders, which maps each non-smart source folder to a camera, library, matching or newly
 * added destination folder and passes its items to TransSinglePhoto, or to TransCameraVideo for
 * movies when the destination lacks smart categories. photoDict, keyed by source media Id, is the
 * shared state that lets TransferFavorites find the copies. When a transaction is open, writes are
 * committed in batches, and a finally block saves, commits or rolls back and discards pending
 * changes. OnUploadCompleted counts finished and failed uploads for the progress title.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device;

namespace TunesGo.ToolBox.BackupAndRestore
{
    public class BackupRestorePhoto : TransferMediaBase
    {

        #region 变量

        /// <summary>
        /// The async task currently being waited on, so Cancel can end a blocking WaitDone early;
        /// it is reset to null after each wait.
        /// </summary>
        protected IAsyncTask curTask = null;
        /// <summary>
        /// Id of the destination Library folder, either found or created in TransferFolders;
        /// TransferFavorites adds favorite folders and items only while it is non-null.
        /// </summary>
        private object libraryFolderId = null;
        /// <summary>
        /// Maps each source photo Id to the destination photo created from it; it is set to null
        /// when the destination lacks the Favorite capability, which turns off both recording and
        /// every later lookup.
        /// </summary>
        private Dictionary<object, IPhoto> photoDict = new Dictionary<object, IPhoto>();
        #endregion

        #region 构造函数
        /// <summary>
        /// The base constructor receives the same three values, and the fields are then assigned
        /// again here.
        /// </summary>
        public BackupRestorePhoto(IMobileDevice sourceDevice, IMobileDevice destDevice, BackupRestoreItem backupRestoreItem)
            : base(sourceDevice, destDevice, backupRestoreItem)
        {

            this.sourceDevice = sourceDevice;
            this.destDevice = destDevice;
            this.backupRestoreItem = backupRestoreItem;

        }
        #endregion

        #region 外部接口
        /// <summary>
        /// The loops in TransferFolders and TransferFavorites check IsCancelled between items, and
        /// the finally block in TransferFolders rolls back an open transaction once it is set.
        /// </summary>
        public override void Cancel()
        {
            if (curTask != null)
            {
                curTask.Cancel();
            }

            IsCancelled = true;
        }
        #endregion

        #region 重载
        /// <summary>
        /// Returns false without touching either device when cancelled before start; otherwise the
        /// whole transfer runs synchronously inside this call.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            if (IsCancelled)
            {
                return false;
            }

            // After TransferFolders returns, the next line stores the success count, e.g. 50
            // completed uploads with 3 failures gives 47.
            TransferFolders();

            //更新实际完成数量
            backupRestoreItem.TransferedFileCount = transferedCount - transferFailedCount;

            return base.OnWork(workUserState);
        }

        #endregion

        #region 内部实现

        /// <summary>
        /// Walks the source folders in order, creating destination folders as needed and copying
        /// each item, then copies favorites; on cancel or failure it returns early, but the finally
        /// block still saves, commits or rolls back and discards pending changes.
        /// </summary>
        private void TransferFolders()
        {
            IPhotoManager srcMgr = sourceDevice.PhotoManager;
            IPhotoManager dstMgr = destDevice.PhotoManager;

            // The destination root with the most available space is used to build category folder
            // paths, and the source card root is stripped from source folder paths.
            string dstInternalRootPath = IStorageSpaceInfosHelper.GetMaxAvailableStorageRootPath(destDevice.StorageInfos);
            string srcExternalRootPath = sourceDevice.StorageInfos.Card.RootPath;

            //目的设备需要同步
            bool needWriteSync = ((dstMgr.SupportSyncMethods & MobileSyncMethods.Transaction) == MobileSyncMethods.Transaction);
            // A transaction is used only when the Transaction sync flag is set and the manager
            // also implements IMobileTransaction; otherwise needWriteSync ends up false.
            IMobileTransaction tran = null;
            if (needWriteSync)
            {
                tran = dstMgr as IMobileTransaction;
                needWriteSync = (tran != null);
            }

            // Capability flags are read once here and reused for every folder in the loop.
            bool srcCanistabilities = (bool)((srcMgr.Capacitabilities & MediaCapacitability.Category) == MediaCapacitability.Category);

            bool dstCanCategory = (bool)((dstMgr.Capacitabilities & MediaCapacitability.Category) == MediaCapacitability.Category);

            bool dstCanSmartCategory = (bool)((dstMgr.Capacitabilities & MediaCapacitability.SmartCategory) == MediaCapacitability.SmartCategory);

            bool dstCanFavorite = (bool)((destDevice.PhotoManager.Capacitabilities & MediaCapacitability.Favorite) == MediaCapacitability.Favorite);

            // Without favorite support there is nothing to link, so no source-to-destination
            // mapping is kept.
            if (!dstCanFavorite)
            {
                photoDict = null;
            }

            IPhotoFolder libraryFolder = null;
            // The first destination folder of category Library is taken as the library folder.
            foreach (IPhotoFolder folder in dstMgr.Folders)
            {
                if (folder.Category == MediaFolderCategory.Library)
                {
                    libraryFolder = folder;
                    libraryFolderId = folder.Id;
                    break;
                }
            }

            bool inTransaction = false;

            // batchOper matters only while inTransaction is true; when a transaction opens, the
            // default of 100 is replaced by BatchCount, and a value of 0 or less turns off
            // intermediate commits. If BeginTransaction returns false, items are written without a
            // transaction.
            int batchOper = 100;
            if (needWriteSync)
            {
                batchOper = tran.BatchCount;
                inTransaction = tran.BeginTransaction();
            }

            // transactionOperCount counts image items written since the last commit; operCount
            // counts every item handled.
            int transactionOperCount = 0;
            int operCount = 0;
            bool includeVideoFolder = false;
            try
            {
                foreach (IPhotoFolder srcSubfolder in srcMgr.Folders)
                {
                    IPhotoFolder dstSubFolder = null;

                    string normalizedName = srcSubfolder.Title;
                    string normalizedTitle = normalizedName;
                    if (srcSubfolder.Category == MediaFolderCategory.SmartCategory)
                    {
                        // 跳过动态相薄
                        continue;
                    }

                    // With source categories, the title comes from the source path minus the card
                    // root, e.g. root "/sdcard1" and path "/sdcard1/Pictures/Trip" give
                    // "/Pictures/Trip"; with a null path or no matching prefix, the folder Title
                    // is used.
                    if (srcCanistabilities)
                    {
                        normalizedTitle = srcSubfolder.Path;
                        if (normalizedTitle != null
                            && (!string.IsNullOrEmpty(srcExternalRootPath))
                            && normalizedTitle.StartsWith(srcExternalRootPath))
                            normalizedTitle = normalizedTitle.Remove(0, srcExternalRootPath.Length);
                        else
                            normalizedTitle = normalizedName;
                    }

                    if (dstCanCategory)
                    {
                        // The title is rebased onto the destination root; if the result starts
                        // with "/storage/emulated" (case-insensitive), the plain source title is
                        // used instead.
                        normalizedTitle = destDevice.FileManager.Path.Combine(dstInternalRootPath, normalizedTitle);
                        if (normalizedTitle.StartsWith("/storage/emulated", StringComparison.CurrentCultureIgnoreCase))
                        {
                            normalizedTitle = srcSubfolder.Title;
                        }
                    }

                    // Camera folders map to the destination camera folder when it has no smart
                    // categories; otherwise a folder with the same name or path is looked up when
                    // categories are supported, and everything else goes to the library folder.
                    if (!dstCanSmartCategory
                        && srcSubfolder.Category == MediaFolderCategory.Camera
                        )
                    {
                        dstSubFolder = dstMgr.Folders.CameraFolder;
                    }
                    else if (dstCanCategory)
                    {
                        dstSubFolder = Global.IsPhotoFolderExist(this.destDevice, normalizedName, normalizedTitle);
                    }
                    else
                    {
                        dstSubFolder = libraryFolder;
                    }

                    // When nothing matched, a folder is added with the source category; only the
                    // first Library folder created this way becomes the library folder for
                    // favorites.
                    if (dstSubFolder == null)
                    {
                        MediaFolderCategory folderCategory = srcSubfolder.Category; 
                        string folderPath = normalizedTitle;
                        dstSubFolder = dstMgr.Folders.Add(folderPath, folderCategory);
                        //每个设备可能都有根目录，不过只要有一个就可以
                        if (libraryFolder == null && folderCategory == MediaFolderCategory.Library)
                        {
                            libraryFolder = dstSubFolder;
                            libraryFolderId = ((IObjectIdKeyDataItem)dstSubFolder).Id;
                        }
                    }

                    if (dstSubFolder != null)
                    {
                        // A newly added folder is saved at once only outside a transaction; if
                        // that save does not finish, the method returns and only the finally block
                        // runs.
                        if (dstSubFolder.ItemState == DataItemState.New && !inTransaction)
                        {
                            curTask = ((IMobileItemSync)dstSubFolder).Save(null, null);
                            if (curTask != null)
                            {
                                if (curTask.WaitDone() == false)
                                {
                                    return;
                                }
                            }
                        }

                        curTask = null;

                        foreach (IPhoto srcPhoto in srcSubfolder.Items)
                        {
                            if (IsCancelled)
                            {
                                return;
                            }

                            switch (srcPhoto.MediaType)
                            {
                                //从Camera目录过来的Video，到目的PhotoManager做为Movie的时候，需要特殊处理
                                case MediaType.MovieFile:
                                    // With smart categories on the destination, movies are stored
                                    // like images in the same photo folder; otherwise they go to
                                    // the video manager, and includeVideoFolder makes the finally
                                    // block save that manager too.
                                    if (dstCanSmartCategory)
                                    {
                                        goto case MediaType.ImageFile;
                                    }
                                    includeVideoFolder = true;
                                    TransCameraVideo(srcPhoto);
                                    break;
                                case MediaType.Undefined:
                                case MediaType.ImageFile:
                                    // The batch counter goes up for every image item, including
                                    // ones TransSinglePhoto skips and returns null for.
                                    var newPhoto = TransSinglePhoto(srcPhoto, dstSubFolder, inTransaction);
                                    transactionOperCount++;
                                    // A duplicate source Id makes Add throw; the exception is
                                    // swallowed, so the first copy stays mapped.
                                    if (newPhoto != null && photoDict != null) // use srcMedia Id as key
                                    {
                                        try
                                        {
                                            photoDict.Add(srcPhoto.Id, newPhoto);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }

                            operCount++;
                            if (IsCancelled)
                            {
                                return;
                            }

                            //需要分批提交
                            if (inTransaction && batchOper > 0 && transactionOperCount >= batchOper)
                            {
                                // E.g. with BatchCount 50, the 50th image item commits the open
                                // transaction, resets the counter and opens a new one; if that
                                // BeginTransaction returns false, later items are written outside
                                // a transaction.
                                curTask = IMobileTransactionHelper.Commit(tran, null, null);
                                curTask.WaitDone();
                                curTask = null;

                                transactionOperCount = 0;
                                inTransaction = tran.BeginTransaction();
                            }
                        }
                    }
                }

                // Favorites run only after all folders are copied, so photoDict holds every copied
                // photo by then.
                if (dstCanFavorite)
                {
                    TransferFavorites(inTransaction);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown; the finally block still saves and closes
                // the transaction.
                ZALRELIN.Common.Loger.WriteLine(e.Message, ZALRELIN.Common.LogLevel.Error);
            }
            finally
            {
                // A list-level save runs only when BatchAPI is the only one of the two API flags
                // set, e.g. flags BatchAPI|SingleAPI give a masked value unequal to BatchAPI, so
                // no save runs.
                if ((destDevice.PhotoManager.SupportSyncMethods & (MobileSyncMethods.BatchAPI | MobileSyncMethods.SingleAPI)) == MobileSyncMethods.BatchAPI)
                {
                    IAsyncTask task = ((IMobileListSync)destDevice.PhotoManager).Save(null, null, null);
                    if (task != null)
                    {
                        curTask = task;
                        task.WaitDone();
                        curTask = null;
                    }

                    // Camera videos were added to the video manager, so it needs its own list
                    // save.
                    if (includeVideoFolder)
                    {
                        task = ((IMobileListSync)destDevice.VideoManager).Save(null, null, null);
                        if (task != null)
                        {
                            task.WaitDone();
                        }
                    }
                }

                //事务处理
                if (inTransaction)
                {
                    // A cancel rolls back all uncommitted work; otherwise the remaining items are
                    // committed, and a transaction with nothing pending is rolled back.
                    if (IsCancelled)
                    {
                        tran.Rollback();
                    }
                    else
                    {
                        if (transactionOperCount > 0)
                        {
                            curTask = IMobileTransactionHelper.Commit(tran, null, null);
                            curTask.WaitDone();
                            curTask = null;

                            transactionOperCount = 0;
                        }
                        else
                        {
                            tran.Rollback();
                        }
                    }
                }

                // After the saves and commits above, every change still pending in the
                // destination's cached folders, folder items and favorite folders is discarded.
                destDevice.PhotoManager.Folders.RejectChanges();
                foreach (object folder in destDevice.PhotoManager.Folders)
                {
                    ((IPhotoFolder)folder).Items.RejectChanges();
                }

                if (destDevice.PhotoManager.FavoriteFolders != null)
                {
                    destDevice.PhotoManager.FavoriteFolders.RejectChanges();
                }
            }
        }

        /// <summary>
        /// Runs two passes: the first recreates the source favorite folders with their members and
        /// cover, and the second turns source photo folders into custom favorite folders. Members
        /// are linked only through photoDict, using the destination photo Id under the library
        /// folder.
        /// </summary>
        private void TransferFavorites(bool inTransaction)
        {
            IPhotoManager srcPhotoMgr = sourceDevice.PhotoManager;
            IPhotoManager dstPhotoMgr = destDevice.PhotoManager;

            // Favorite support is judged on the source side here, by whether it exposes favorite
            // folders at all.
            bool isSupportFavorite = (null != srcPhotoMgr.FavoriteFolders);
            bool srcCanCategoryInfo = (bool)((srcPhotoMgr.Capacitabilities & MediaCapacitability.Category) == MediaCapacitability.Category);

            if (isSupportFavorite)
            {
                foreach (IFavoriteFolder sourceFolder in srcPhotoMgr.FavoriteFolders)
                {
                    if (IsCancelled)
                    {
                        return;
                    }

                    // An existing destination favorite is reused when subclass and title match,
                    // ignoring case; a new one is created under the library folder, and it gets a
                    // cover only if the cover photo was copied and is not marked Delete.
                    IFavoriteFolder destFolder = FindFavorite(dstPhotoMgr.FavoriteFolders, sourceFolder);
                    if (destFolder == null)
                    {
                        if (libraryFolderId != null)
                        {
                            destFolder = dstPhotoMgr.FavoriteFolders.Add(libraryFolderId, sourceFolder.SubClass, sourceFolder.Title);
                        }

                        IPhoto photo;
      
                        if (destFolder != null && sourceFolder.CoverMediaId != null && photoDict != null && photoDict.TryGetValue(sourceFolder.CoverMediaId, out photo) && photo != null && photo.ItemState != DataItemState.Delete)
                        {
                            destFolder.CoverMediaId = photo.Id;
                        }
                    }

                    foreach (IFavoriteItem favoriteItem in sourceFolder.Items)
                    {
                        if (IsCancelled)
                        {
                            return;
                        }

                        IPhoto photo;
                        // Only photos that were copied in this run and are not marked for deletion
                        // are added as members.
                        if (favoriteItem.MediaId != null && photoDict != null && photoDict.TryGetValue(favoriteItem.MediaId, out photo) && photo != null && photo.ItemState != DataItemState.Delete)
                        {
                            // 自定义相薄，文件夹暂时只支持将媒体放入iTunes的音乐库
                            if (libraryFolderId != null)
                            {
                                destFolder.Items.Add(libraryFolderId, photo.Id);
                            }
                        }
                    }
                }
            }

            // Every source photo folder is turned into a favorite folder, except Library when the
            // source has favorite folders but no Category capability.
            foreach (IPhotoFolder phoneFolder in srcPhotoMgr.Folders)
            {
                if (IsCancelled)
                {
                    return;
                }

                if (!isSupportFavorite || srcCanCategoryInfo || phoneFolder.Category != MediaFolderCategory.Library)
                {
                    // This overload matches on title alone, ignoring case, because photo folders
                    // carry no favorite subclass.
                    IFavoriteFolder targetFolder = FindFavorite(dstPhotoMgr.FavoriteFolders, phoneFolder);
                    if (targetFolder == null && (null != libraryFolderId))
                    {
                        targetFolder = dstPhotoMgr.FavoriteFolders.Add(libraryFolderId, FavoriteSubClass.CustomFolder, phoneFolder.Title);
                    }

                    foreach (IPhoto photo in phoneFolder.Items)
                    {
                        if (IsCancelled)
                        {
                            return;
                        }

                        IPhoto temp;
                        if (photo.Id != null && photoDict != null && photoDict.TryGetValue(photo.Id, out temp) && temp != null 
                            && temp.ItemState != DataItemState.Delete && libraryFolderId != null)
                        {
                              targetFolder.Items.Add(libraryFolderId, temp.Id);
                        }
                    }
                }
            }

            // Inside a transaction the save is not waited on, because the commit or rollback in
            // TransferFolders' finally block completes it.
            if (!IsCancelled)
            {
                curTask = dstPhotoMgr.FavoriteFolders.Save(null, null);
                if (!inTransaction)
                {
                    curTask.WaitDone();
                }

                curTask = null;
            }
        }

        /// <summary>
        /// Returns the first favorite folder with the same subclass and a title that matches
        /// ignoring case, or null when there are no folders or no match.
        /// </summary>
        private static IFavoriteFolder FindFavorite(IFavoriteFolders folders, IFavoriteFolder folder)
        {
            if (folders != null)
            {
                foreach (IFavoriteFolder temp in folders)
                {
                    if (temp.SubClass == folder.SubClass && 0 == string.Compare(temp.Title, folder.Title, true))
                    {
                        return temp;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first favorite folder whose title matches the photo folder's title ignoring
        /// case, or null.
        /// </summary>
        private static IFavoriteFolder FindFavorite(IFavoriteFolders folders, IPhotoFolder folder)
        {
            if (folders != null)
            {
                foreach (IFavoriteFolder temp in folders)
                {
                    if (0 == string.Compare(temp.Title, folder.Title, true))
                    {
                        return temp;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first video folder of the given category, or null.
        /// </summary>
        private static IVideoFolder FindFolder(IVideoFolderList folders, MediaFolderCategory category)
        {
            foreach (IVideoFolder temp in folders)
            {
                if (temp.Category == category)
                {
                    return temp;
                }
            }

            return null;
        }

        /// <summary>
        /// Creates the destination photo entry and starts its copy; it returns null for zero-size
        /// media and for files the destination converts on its own. For iOS screenshots, the name
        /// and extension come from the source file provider rather than the media record.
        /// </summary>
        private IPhoto TransSinglePhoto(IMedia sourceMedia, IPhotoFolder destFolder, bool inTransaction)
        {
            if (sourceMedia != null && sourceMedia.Size == 0)
            {
                return null;
            }

            string sourceFileName = sourceMedia.FileName;
            string sourceExtension = sourceMedia.Extension;
            if (sourceMedia is IIOSPhoto screenShot)
            {
                if ((screenShot.PhotoState & IOSPhotoState.ScreenShot) == IOSPhotoState.ScreenShot)
                {
                    IFileProvider provider = screenShot.GetFile(IOSPhotoFileType.Source);
                    if (provider != null)
                    {
                        sourceFileName = IFileProviderHelper.GetFileName(provider);
                        sourceExtension = IFileProviderHelper.GetFileExtension(provider);
                    }
                }
            }

            string destFileName = sourceFileName;
            // Unsupported HEIC/HEIF files get the extension from EncodeParams, or "JPG" if it is
            // empty; other unsupported files are skipped when the destination auto-converts, and
            // copied unchanged otherwise.
            bool needTranscode = !IMediaCapacitabilityHelper.IsSupportFile(destDevice.PhotoManager, sourceFileName);
            if (needTranscode)
            {
                if (string.Equals(sourceExtension, "heic", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(sourceExtension, "heif", StringComparison.OrdinalIgnoreCase))
                {
                    IEncodeParams encodeParams = destDevice.PhotoManager.EncodeParams;
                    string dstExt = string.Empty;
                    if (encodeParams != null)
                    {
                        dstExt = encodeParams.FormatExt;
                    }
                    if (string.IsNullOrEmpty(dstExt))
                    {
                        dstExt = "JPG";
                    }
                    // E.g. "IMG_1.HEIC" with no FormatExt becomes "IMG_1.JPG".
                    destFileName = System.IO.UnixPath.ChangeExtension(destFileName, dstExt);
                }
                else if ((destDevice.PhotoManager.Capacitabilities & MediaCapacitability.AutoConvertUnrecognizedFile) == MediaCapacitability.AutoConvertUnrecognizedFile)
                {
                    return null;
                }
                else
                {
                    needTranscode = false;
                }
            }

            // The name is adjusted so it does not clash with an existing item in the destination
            // folder.
            destFileName = Global.CheckDestPhotoExistModifyFilename(destFolder, destFileName);

            // The new item keeps the source added and modified times; TransferMedia then moves the
            // actual file data.
            IPhoto dstPhoto = destFolder.Items.Add(destFileName, sourceMedia.MediaType, sourceMedia.AddedTime, sourceMedia.ModifiedTime);

            if (dstPhoto != null)
            {
                TransferMedia(sourceMedia, dstPhoto, sourceFileName, destFileName, destDevice.PhotoManager, needTranscode, inTransaction);
            }

            return dstPhoto;
        }

        /// <summary>
        /// Puts a camera video into the destination video manager, loading that manager fully first
        /// so existing folders are visible. With smart categories it uses the Library folder or
        /// adds "Camera"; otherwise it uses the camera folder or creates DCIM\Camera under the card
        /// root. The copy always runs outside a transaction.
        /// </summary>
        private void TransCameraVideo(IMedia sourceMedia)
        {
            if (destDevice.VideoManager == null)
            {
                return;
            }

            if (((IMobileReadSync)destDevice.VideoManager).SyncState != SyncState.FullLoaded)
            {
                curTask = ((IMobileReadSync)destDevice.VideoManager).Load(null, null);
                curTask.WaitDone();
                curTask = null;
            }

            IVideoFolder dstFolder;
            if ((destDevice.VideoManager.Capacitabilities & MediaCapacitability.SmartCategory) == MediaCapacitability.SmartCategory)
            {
                dstFolder = FindFolder(destDevice.VideoManager.Folders, MediaFolderCategory.Library);
                if(dstFolder == null)
                {
                    dstFolder = destDevice.VideoManager.Folders.Add("Camera", MediaFolderCategory.Camera);
                }
            }
            else
            {
                dstFolder = destDevice.VideoManager.Folders.CameraFolder;
                if (dstFolder == null)
                {
                    string folderPath = destDevice.FileManager.Path.Combine(destDevice.StorageInfos.Card.RootPath, "DCIM\\Camera");
                    dstFolder = destDevice.VideoManager.Folders.Add(folderPath, MediaFolderCategory.Camera);
                }
            }

            if (dstFolder != null)
            {
                TransSingleVideo(sourceMedia, dstFolder, false);
            }
        }

        /// <summary>
        /// The file name is kept only when both sides support categories; otherwise it is built
        /// from title and extension, e.g. "Trip" and "mp4" give "Trip.mp4". An unsupported
        /// extension is swapped for the encode format, invalid characters become '_', and the name
        /// is made unique in the folder.
        /// </summary>
        private IMedia TransSingleVideo(IMedia sourceMedia, IVideoFolder destFolder, bool inTransaction)
        {
            if (sourceMedia != null && sourceMedia.Size == 0)
            {
                return null;
            }

            if (destDevice.VideoManager != null)
            {
                if(destDevice.VideoManager.SyncState != SyncState.FullLoaded)
                {
                    curTask = destDevice.VideoManager.Load(null, null);
                    curTask.WaitDone();
                    curTask = null;
                }
            }
            string destFileName = sourceMedia.FileName;
            string fileName = destFileName;
            bool dstCanCategory = (bool)((destDevice.VideoManager.Capacitabilities & MediaCapacitability.Category) == MediaCapacitability.Category);
            bool srcCanCategory = (bool)((sourceDevice.VideoManager.Capacitabilities & MediaCapacitability.Category) == MediaCapacitability.Category);
            if (!(srcCanCategory && dstCanCategory))
            {
                fileName = sourceMedia.Title + "." + sourceMedia.Extension;
            }

            bool needTranscode = !Global.IsSupportFile(destDevice.VideoManager.SupportFileExtensions, fileName);
            if (needTranscode)
            {
                destFileName = System.IO.Path.ChangeExtension(fileName, destDevice.VideoManager.EncodeParams.FormatExt);
            }

            destFileName = Global.ReplaceFileNameInvalidChars(destFileName, '_');
            destFileName = Global.CheckDestMovieExistModifyFilename(destFolder, destFileName);

            IMedia dstVideo = destFolder.Items.Add(destFileName, sourceMedia.Category);

            if (dstVideo != null)
            {
                TransferMedia(sourceMedia, dstVideo, fileName, destFileName, destDevice.VideoManager, needTranscode, inTransaction);
            }

            return dstVideo;
        }

        public override void OnMediaProgress(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Cancelled uploads are logged and neither counted nor reported; other results raise the
        /// count shown in the title, e.g. "(3/10)", and failures are also counted as failed.
        /// </summary>
        public override void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Cancelled)
            {
                ZALRELIN.Common.Loger.WriteLine("Cancelled", ZALRELIN.Common.LogLevel.Error);
                return;
            }
            transferedCount++;

            this.backupRestoreItem.TitleText = string.Format(this.backupRestoreItem.Title, "(" + transferedCount + "/" + this.backupRestoreItem.TotalCount + ")");

            if (e.Result == SyncResult.Failed)
            {
                transferFailedCount++;
            }

            if (IsCancelled && curTask != null)
                curTask.Cancel();

            //sync next
            System.ComponentModel.ProgressChangedEventArgs ev = new System.ComponentModel.ProgressChangedEventArgs(0, 1);
            // Reports progress after each finished upload.
            OnProgress(ev);
        }
        #endregion
    }
}
