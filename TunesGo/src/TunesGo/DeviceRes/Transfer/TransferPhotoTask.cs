/*
 * Copies photos, and videos as photos or camera-roll videos, from one mobile device to another,
 * then rebuilds favourites and user albums on the destination when its photo manager reports
 * SupportErase. OnWork runs TransferFolders, which walks the source folders. It sends each item
 * through TransSinglePhoto or TransCameraVideo, which hand the bytes to TransferMedia. It records
 * a map from each source photo id to the new destination photo, and TransferFavorites later uses
 * that map to link album entries. Every blocking async step is parked in curTask so Cancel can
 * stop it, and upload callbacks update the progress title and raise TransferDataFinished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Transfer
{
    public class TransferPhotoTask : TransferBaseMediaTask
    {
        /// <summary>
        /// The async operation currently being waited on, or null. Each blocking step stores its
        /// task here before WaitDone and clears it afterwards, so Cancel and OnUploadCompleted can
        /// cancel whatever is in progress.
        /// </summary>
        protected IAsyncTask curTask;
        /// <summary>
        /// Chooses the CheckSave purpose in PrepareSave: CopyAll when set, Overridden otherwise.
        /// </summary>
        private bool IsErased;

        /// <summary>
        /// Maps source photo id to the destination photo created for it, filled in TransferFolders
        /// and read by TransferFavorites. TransferFolders sets it to null when the destination
        /// lacks SupportErase; TransferFavorites runs only when that capability is present.
        /// </summary>
        private Dictionary<object, IPhoto> photoDict = new Dictionary<object, IPhoto>();

        /// <summary>
        /// Id of the destination folder whose Category is Library, found or created in
        /// TransferFolders; favourite folders and album entries are added under it, and only when
        /// it is non-null.
        /// </summary>
        private object libraryFolderId;

        public override void Cancel()
        {
            // The base cancel runs first so IsCancelled is already true when the loops check it;
            // cancelling curTask then unblocks any WaitDone in progress.
            base.Cancel();

            if (curTask != null)
            {
                curTask.Cancel();
            }
        }

        public TransferPhotoTask(IMobileDevice sourceDevice, IMobileDevice destDevice,
            TransferContentsItem transferItem, bool isErased = false)
            : base(sourceDevice, destDevice, transferItem)
        {
            // The base constructor receives the same three values; they are assigned again here.
            this.sourceDevice = sourceDevice;
            this.destDevice = destDevice;
            this.transferItem = transferItem;
            IsErased = isErased;
        }

        protected override bool OnWork(object workUserState)
        {
            // The whole copy runs synchronously on the worker before the base work step.
            TransferFolders();
            return base.OnWork(workUserState);
        }

        private void PrepareSave()
        {
            // Only destination photo managers that implement IMobilePrepareSaveSync get a pre-save
            // check; otherwise nothing happens.
            IMobilePrepareSaveSync prepareSave = destDevice.PhotoManager as IMobilePrepareSaveSync;
            if (prepareSave != null)
            {
                PurposeOfPrepareSave purpose = PurposeOfPrepareSave.Overridden;
                if (IsErased)
                    purpose = PurposeOfPrepareSave.CopyAll;

                // CheckSave may return null, in which case there is nothing to wait for.
                curTask = prepareSave.CheckSave(purpose, null, null);

                if (curTask != null)
                {
                    curTask.WaitDone();
                    curTask = null;
                }
            }
        }

        private void TransferFolders()
        {
            IPhotoManager srcMgr = sourceDevice.PhotoManager;
            IPhotoManager dstMgr = destDevice.PhotoManager;

            string maxStorageRootPath = IStorageSpaceInfosHelper.GetMaxAvailableStorageRootPath(destDevice.StorageInfos);
            string cardRootPath = sourceDevice.StorageInfos.Card.RootPath;

            // Transactions are used only when the sync methods include PublicTransaction and the
            // manager also implements IMobileTransaction.
            bool isSupportTransaction = (dstMgr.SupportSyncMethods & MobileSyncMethods.PublicTransaction) == MobileSyncMethods.PublicTransaction;
            IMobileTransaction trans = null;
            if (isSupportTransaction)
            {
                trans = dstMgr as IMobileTransaction;
                isSupportTransaction = trans != null;
            }

            bool isBasedFileSystem = (srcMgr.Capacitabilities & MediaCapacitability.BasedFilesystem) == MediaCapacitability.BasedFilesystem;
            bool destIsBasedFileSystem = (dstMgr.Capacitabilities & MediaCapacitability.BasedFilesystem) == MediaCapacitability.BasedFilesystem;
            bool destIsSupportPhotoStream = (dstMgr.Capacitabilities & MediaCapacitability.SupportPhotoStream) == MediaCapacitability.SupportPhotoStream;
            bool isIOSDevice = (destDevice.PhotoManager.Capacitabilities & MediaCapacitability.SupportErase) == MediaCapacitability.SupportErase;

            // With the map nulled, photos are still copied but no id mappings are recorded.
            if (!isIOSDevice)
                photoDict = null;


            //获取目标设备的IDLibrary相册               
            //(如果输出设备非目标设备,不load复制将无法获取相册IDLibrary)
            IPhotoFolder libraryFolder = null;

            //获取目标设备资源库folder的id
            foreach (IPhotoFolder folder in dstMgr.Folders)
            {
                // The first Library folder wins; if none exists, one may be created in the loop
                // below from a source Library folder.
                if (folder.Category == MediaFolderCategory.Library)
                {
                    libraryFolder = folder;
                    libraryFolderId = folder.Id;
                    break;
                }
            }

            // isSupportTrans tracks whether a transaction is actually open, since BeginTransaction
            // can return false; transBatchCount falls back to 100 without transactions, where it
            // is never used.
            bool isSupportTrans = false;
            int transBatchCount = 100;
            if (isSupportTransaction)
            {
                transBatchCount = trans.BatchCount;
                isSupportTrans = trans.BeginTransaction();
            }

            int transCount = 0;
            int checkedCount = 0;
            bool transVideo = false;

            try
            {
                foreach (IPhotoFolder srcFolder in srcMgr.Folders)
                {
                    // Hierarchy folders are not copied.
                    if (srcFolder.Category == MediaFolderCategory.Hierarchy)
                        continue;

                    IPhotoFolder dstFolder = null;

                    string srcFolderName = srcFolder.Title;
                    string newFolderName = srcFolderName;

                    // For file-based sources the folder name becomes the path relative to the card
                    // root, e.g. "/sdcard/DCIM/Camera" with root "/sdcard" gives "/DCIM/Camera"; a
                    // null path or one outside the root falls back to the title.
                    if (isBasedFileSystem)
                    {
                        newFolderName = srcFolder.Path;
                        if (newFolderName != null && !string.IsNullOrEmpty(cardRootPath) && newFolderName.StartsWith(cardRootPath))
                            newFolderName = newFolderName.Remove(0, cardRootPath.Length);
                        else
                            newFolderName = srcFolderName;
                    }

                    if (destIsBasedFileSystem)
                    {
                        // On file-based destinations the name is placed under the storage root
                        // with the most free space; a result under "/storage/emulated" is replaced
                        // by the plain source title.
                        newFolderName = destDevice.FileManager.Path.Combine(maxStorageRootPath, newFolderName);
                        if (newFolderName.StartsWith("/storage/emulated", StringComparison.CurrentCultureIgnoreCase))
                            newFolderName = srcFolder.Title;
                    }

                    // Camera folders go to the destination camera folder unless it supports photo
                    // stream; file-based destinations reuse a folder matching the name or path,
                    // and all others put every photo into the library folder.
                    if (srcFolder.Category == MediaFolderCategory.Camera && !destIsSupportPhotoStream)
                    {
                        dstFolder = dstMgr.Folders.CameraFolder;
                    }
                    else
                    {
                        if (destIsBasedFileSystem)
                        {
                            dstFolder = Global.IsPhotoFolderExist(destDevice, srcFolderName, newFolderName);
                        }
                        else
                        {
                            dstFolder = libraryFolder;
                        }
                    }

                    if (dstFolder == null)
                    {
                        MediaFolderCategory cate = srcFolder.Category;
                        string target = newFolderName;
                        // No matching folder, so one is added with the source category.
                        dstFolder = dstMgr.Folders.Add(target, cate);

                        if (libraryFolder == null && cate == MediaFolderCategory.Library)
                        {
                            libraryFolder = dstFolder;
                            libraryFolderId = dstFolder.Id;
                        }
                    }

                    if (dstFolder != null)
                    {
                        // A newly added folder must be saved before items can be added to it,
                        // except inside a transaction; if the save fails the method returns and
                        // the finally block still commits and rejects pending changes.
                        if (dstFolder.ItemState == DataItemState.Added && !isSupportTrans)
                        {
                            //如果目录是新建的需要保存后，才能复制里面的文件。
                            //批量添加文件即使相册目录是新建的，不用save相册目录。
                            curTask = ((IMobileItemSync)dstFolder).Save();
                            if (curTask != null && !curTask.WaitDone())
                                return;
                        }

                        curTask = null;

                        foreach (IPhoto photo in srcFolder.Items)
                        {
                            if (this.IsCancelled)
                                return;

                            switch (photo.MediaType)
                            {
                                case MediaType.Photo://照片或live图
                                case MediaType.Burst:
                                    // TransSinglePhoto returns null for empty or skipped files;
                                    // transCount still grows, so skipped items count toward the
                                    // batch size.
                                    IPhoto transedPhoto = TransSinglePhoto(photo, dstFolder, isSupportTrans);
                                    transCount++;
                                    //记录传src到dst后收藏相片对应id dst。
                                    if (transedPhoto != null && photoDict != null)
                                    {
                                        try
                                        {
                                            // A duplicate source id throws and is swallowed,
                                            // keeping the first mapping.
                                            photoDict.Add(photo.Id, transedPhoto);
                                        }
                                        catch { }
                                    }
                                    break;
                                case MediaType.Movie:

                                    //目标设备支持视频中心且非iPod(iPod不格式化糗可能导致video中心启动异常。)
                                    if (destIsSupportPhotoStream)
                                    {
                                        // Destinations with photo stream take videos as ordinary
                                        // photo items.
                                        goto case MediaType.Photo;
                                    }
                                    //iPod无论是否支持视频都只用相机卷。不迁移到视频中心
                                    transVideo = true;
                                    // Otherwise the video goes to the destination video manager,
                                    // and transVideo makes the finally block save that list too.
                                    TransCameraVideo(photo);
                                    break;
                            }

                            checkedCount++;

                            if (this.IsCancelled)
                                return;

                            // Commits every transBatchCount photos and opens a new transaction,
                            // e.g. with a batch count of 50, after the 50th photo; a count of zero
                            // or less disables intermediate commits, leaving only the final one.
                            if (isSupportTrans && transBatchCount > 0 && transCount >= transBatchCount)
                            {
                                curTask = IMobileTransactionHelper.Commit(trans);
                                curTask.WaitDone();
                                curTask = null;

                                transCount = 0;
                                isSupportTrans = trans.BeginTransaction();
                            }
                        }
                    }
                }

                //复制iPod 收藏夹或者 系统相册
                if (isIOSDevice)
                {
                    TransferFavorites(isSupportTrans);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so the finally block always runs its
                // saves and commit.
                Loger.WriteLine(ex.Message, LogLevel.Error);
            }
            finally
            {
                //FileManager，在迁移视屏后相机相册没有保存。
                if ((destDevice.PhotoManager.SupportSyncMethods & (MobileSyncMethods.PublicList | MobileSyncMethods.PublicItem)) == MobileSyncMethods.PublicList)
                {
                    // This list save runs only when the sync methods include PublicList but not
                    // PublicItem, as checked by the mask above.
                    IAsyncTask prjTask = ((IMobileListSync)destDevice.PhotoManager).Save();
                    if (prjTask != null)
                    {
                        curTask = prjTask;
                        prjTask.WaitDone();
                        curTask = null;
                    }

                    if (transVideo)
                    {
                        prjTask = ((IMobileListSync)destDevice.VideoManager).Save();
                        if (prjTask != null)
                        {
                            prjTask.WaitDone();
                        }
                    }
                }

                // An open transaction is rolled back on cancel and committed otherwise, covering
                // the last partial batch.
                if (isSupportTrans)
                {
                    if (IsCancelled)
                    {
                        trans.Rollback();
                    }
                    else
                    {
                        curTask = IMobileTransactionHelper.Commit(trans);
                        curTask.WaitDone();
                        curTask = null;
                        transCount = 0;
                    }
                }

                //V1.0 终止导入后再改名重复.
                destDevice.PhotoManager.Folders.RejectChanges();
                // RejectChanges discards any still-pending in-memory changes on folders, items and
                // favourite folders once the save or commit step has finished.
                foreach (IPhotoFolder photoFolder in destDevice.PhotoManager.Folders)
                {
                    photoFolder.Items.RejectChanges();
                }

                IDataItemList dstFavoriteFolders = ((IFavoriteManager)destDevice.PhotoManager).FavoriteFolders;
                if (dstFavoriteFolders != null)
                    dstFavoriteFolders.RejectChanges();
            }
        }

        /// <summary>
        /// Runs in two passes: first the source favourite folders, then the source photo folders
        /// treated as user albums. Each pass finds or creates a matching destination favourite
        /// folder and adds entries only for photos present in photoDict and not Removed.
        /// </summary>
        private void TransferFavorites(bool inTransaction)
        {
            IPhotoManager srcMgr = sourceDevice.PhotoManager;
            IPhotoManager dstMgr = destDevice.PhotoManager;

            // A source without favourite folders skips the first pass, and none of its Library
            // folders are skipped in the second.
            bool hasFavoriteFolders = ((IFavoriteManager)srcMgr).FavoriteFolders != null;

            bool isBasedFileSystem = (srcMgr.Capacitabilities & MediaCapacitability.BasedFilesystem) == MediaCapacitability.BasedFilesystem;

            if (hasFavoriteFolders)
            {
                foreach (IFavoriteFolder srcFolder in ((IFavoriteManager)srcMgr).FavoriteFolders)
                {
                    if (this.IsCancelled)
                        return;

                    // Matching is by SubClass and case-insensitive title, so reruns reuse existing
                    // favourites instead of adding copies.
                    IFavoriteFolder dstFolder = FindFavorite(((IFavoriteManager)dstMgr).FavoriteFolders, srcFolder);
                    if (dstFolder == null)
                    {
                        if (libraryFolderId != null)
                            dstFolder = ((IFavoriteManager)dstMgr).FavoriteFolders.Add(libraryFolderId, srcFolder.SubClass, srcFolder.Title);

                        //设置封面媒体
                        IPhoto dstPhoto;
                        // The cover is copied only when the source cover photo was transferred and
                        // still exists on the destination.
                        if (srcFolder.CoverMediaId != null && photoDict.TryGetValue(srcFolder.CoverMediaId, out dstPhoto)
                            && dstPhoto != null && dstPhoto.ItemState != DataItemState.Removed)
                        {
                            dstFolder.CoverMediaId = dstPhoto.Id;
                        }

                    }

                    foreach (IFavoriteItem item in srcFolder.Items)
                    {
                        if (this.IsCancelled)
                            return;

                        IPhoto dstPhoto;
                        if (item.MediaId != null && photoDict.TryGetValue(item.MediaId, out dstPhoto)
                            && dstPhoto != null && dstPhoto.ItemState != DataItemState.Removed)
                        {
                            if (libraryFolderId != null)
                                dstFolder.Items.Add(libraryFolderId, dstPhoto.Id);
                        }
                    }
                }
            }

            //用户相册复制
            foreach (IPhotoFolder srcAlbum in srcMgr.Folders)
            {
                if (this.IsCancelled)
                    return;

                // When the source has favourite folders and is not file-based, its Library folders
                // are skipped in the album pass.
                if (hasFavoriteFolders && !isBasedFileSystem && srcAlbum.Category == MediaFolderCategory.Library)
                    continue;

                // Albums match existing favourites by case-insensitive title only, and new ones
                // are created as AlbumList.
                IFavoriteFolder dstAlbum = FindFavorite(((IFavoriteManager)dstMgr).FavoriteFolders, srcAlbum);
                if (dstAlbum == null)
                {
                    if (libraryFolderId != null)
                        dstAlbum = ((IFavoriteManager)dstMgr).FavoriteFolders.Add(libraryFolderId, FavoriteSubClass.AlbumList, srcAlbum.Title);
                }

                foreach (IPhoto srcPhoto in srcAlbum.Items)
                {
                    if (this.IsCancelled)
                        return;

                    IPhoto dstPhoto;
                    if (srcPhoto.Id != null && photoDict.TryGetValue(srcPhoto.Id, out dstPhoto)
                        && dstPhoto != null && dstPhoto.ItemState != DataItemState.Removed)
                    {
                        if (libraryFolderId != null)
                            dstAlbum.Items.Add(libraryFolderId, dstPhoto.Id);
                    }
                }
            }

            if (!IsCancelled)
            {
                // Inside a transaction the save is not waited on; the commit in TransferFolders
                // persists it together with the photos.
                curTask = ((IMobileWriteSync)((IFavoriteManager)dstMgr).FavoriteFolders).Save();
                //与照片统一提交保存
                if (!inTransaction)
                    curTask.WaitDone();

                curTask = null;
            }

        }

        /// <summary>
        /// Returns the first favourite with the same SubClass and a title equal ignoring case, or
        /// null when none matches or the list is null.
        /// </summary>
        private static IFavoriteFolder FindFavorite(IFavoriteFolders folders, IFavoriteFolder folder)
        {
            if (folders != null)
            {
                foreach (IFavoriteFolder item in folders)
                {
                    if (item.SubClass == folder.SubClass && string.Compare(item.Title, folder.Title, true) == 0)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first favourite whose title equals the photo folder title ignoring case, or
        /// null when none matches or the list is null.
        /// </summary>
        private static IFavoriteFolder FindFavorite(IFavoriteFolders folders, IPhotoFolder folder)
        {
            if (folders != null)
            {
                foreach (IFavoriteFolder item in folders)
                {
                    if (string.Compare(item.Title, folder.Title, true) == 0)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first video folder with the given category, or null.
        /// </summary>
        private static IVideoFolder FindFolder(IVideoFolderList folders, MediaFolderCategory category)
        {
            foreach (IVideoFolder item in folders)
            {
                if (item.Category == category)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the new destination photo, or null when the source is empty, the add fails, or
        /// the format is unsupported and the destination can transcode.
        /// </summary>
        private IPhoto TransSinglePhoto(IMedia sourceMedia, IPhotoFolder destFolder, bool inTransaction)
        {
            if (sourceMedia != null && sourceMedia.Size == 0)
                return null;

            IIOSPhoto iosPhoto = sourceMedia as IIOSPhoto;
            string fileName = sourceMedia.FileName;
            string extension = sourceMedia.Extension;

            // iOS photos with a valid JPEG original use that file's name and extension, so the
            // original rather than an edited version decides support and naming.
            if (iosPhoto != null && (iosPhoto.PhotoState & IOSPhotoState.JpegOriginalValid) == IOSPhotoState.JpegOriginalValid)
            {
                var resFile = iosPhoto.GetFile(IOSPhotoFileType.JPEGOriginal);
                if (resFile != null)
                {
                    fileName = resFile.GetFileName();
                    extension = resFile.GetFileExtension();
                }
            }

            string destFilename = fileName;

            //文件不支持
            bool needTranscode = !IMediaCapacitabilityHelper.IsSupportFile(destDevice.PhotoManager, fileName);
            if (needTranscode)
            {
                //是HEIF文件.
                if (string.Equals(extension, "heic", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(extension, "heif", StringComparison.OrdinalIgnoreCase))
                {
                    IEncodeParams transcodeParams = destDevice.PhotoManager.EncodeParams;
                    string transcodeExt = string.Empty;
                    if (transcodeParams != null)
                        transcodeExt = transcodeParams.FormatExt;

                    if (string.IsNullOrEmpty(transcodeExt))
                        transcodeExt = "JPG";

                    //转换为piib支持的jpg
                    destFilename = UnixPath.ChangeExtension(destFilename, transcodeExt);
                }
                else//其他格式不支持或,支持转码不支转换为jpg忽略.
                {
                    // Other unsupported formats are skipped when the destination reports
                    // Transcode; otherwise they are sent unchanged with transcoding off.
                    if ((((IMediaCapacitability)destDevice.PhotoManager).Capacitabilities & MediaCapacitability.Transcode) == MediaCapacitability.Transcode)
                    {
                        return null;
                    }
                    needTranscode = false;
                }
            }

            //检查目标文件是否存在，重命名
            destFilename = Global.CheckDestPhotoExistModifyFilename(destFolder, destFilename);
            // A clashing name is first changed so the add does not collide with an existing file;
            // the source added and modified times are kept.
            IPhoto newMedia = destFolder.Items.Add(destFilename, sourceMedia.MediaType, sourceMedia.AddedTime, sourceMedia.ModifiedTime);
            if (newMedia != null)
            {
                // The source file name is passed as well, so the transfer reads the JPEG original
                // when it was chosen above.
                TransferMedia(sourceMedia, newMedia, fileName, destFilename, destDevice.PhotoManager, needTranscode, inTransaction);
            }
            return newMedia;
        }

        private void TransCameraVideo(IMedia sourceMedia)
        {
            // Destinations without a video manager skip camera videos entirely.
            if (destDevice.VideoManager == null)
                return;

            //load所有视频获取相机相册，用于保存视频。
            if (destDevice.VideoManager.SyncState != SyncState.Loaded)
            {
                curTask = destDevice.VideoManager.Load();
                curTask.WaitDone();
                curTask = null;
            }

            IVideoFolder dstFolderVideoApp;
            // Photo-stream destinations put videos in their Library video folder, creating a
            // "Camera" folder if none exists; others use the camera folder or create one at
            // DCIM\Camera under the card root.
            if ((destDevice.VideoManager.Capacitabilities & MediaCapacitability.SupportPhotoStream) == MediaCapacitability.SupportPhotoStream)
            {
                dstFolderVideoApp = FindFolder(destDevice.VideoManager.Folders, MediaFolderCategory.Library);
                if (dstFolderVideoApp == null)
                {
                    MediaFolderCategory cate = MediaFolderCategory.Camera;
                    dstFolderVideoApp = destDevice.VideoManager.Folders.Add("Camera", cate);
                }
            }
            else
            {
                dstFolderVideoApp = destDevice.VideoManager.Folders.CameraFolder;

                if (dstFolderVideoApp == null)
                {
                    string target = destDevice.FileManager.Path.Combine(destDevice.StorageInfos.Card.RootPath, "DCIM\\Camera");
                    MediaFolderCategory cate = MediaFolderCategory.Camera;
                    dstFolderVideoApp = destDevice.VideoManager.Folders.Add(target, cate);
                }
            }

            //视频App放置相机相册,方便以后收藏夹分类
            if (dstFolderVideoApp != null)
                TransSingleVideo(sourceMedia, dstFolderVideoApp, false);
        }

        private IMedia TransSingleVideo(IMedia sourceMedia, IVideoFolder destFolder, bool inTransaction)
        {
            if (sourceMedia != null && sourceMedia.Size == 0)
                return null;

            //load所有视频获取相机相册，用于保存视频。
            if (destDevice.VideoManager != null && destDevice.VideoManager.SyncState != SyncState.Loaded)
            {
                curTask = destDevice.VideoManager.Load();
                curTask.WaitDone();
                curTask = null;
            }

            string fileName = sourceMedia.FileName;
            string destFilename = fileName;

            bool destIsBasedFileSystem = (destDevice.VideoManager.Capacitabilities & MediaCapacitability.BasedFilesystem) == MediaCapacitability.BasedFilesystem;
            // Only when both ends are file-based is the real file name kept; otherwise the name is
            // built from title and extension, e.g. title "Trip" and extension "mov" give
            // "Trip.mov".
            bool isRefreshFolder = (sourceDevice.VideoManager.Capacitabilities & MediaCapacitability.BasedFilesystem) == MediaCapacitability.BasedFilesystem
                && destIsBasedFileSystem;

            if (!isRefreshFolder)
            {
                fileName = sourceMedia.Title + "." + sourceMedia.Extension;
            }

            // An extension the destination does not list is changed to the encode format's
            // extension, marking the file for transcoding.
            bool needTranscode = !Global.IsSupportFile(destDevice.VideoManager.SupportFileExtensions, fileName);
            if (needTranscode)
            {
                destFilename = Path.ChangeExtension(fileName, destDevice.VideoManager.EncodeParams.FormatExt);
            }

            //目标设备是文件系统,非法字符修改为_
            destFilename = Global.ReplaceFileNameInvalidChars(destFilename, '_');
            destFilename = Global.CheckDestMovieExistModifyFilename(destFolder, destFilename);

            IMedia newMedia = destFolder.Items.Add(destFilename, sourceMedia.Category);

            if (newMedia != null)
            {
                TransferMedia(sourceMedia, newMedia, fileName, destFilename, destDevice.VideoManager, needTranscode, inTransaction);
            }
            return newMedia;
        }

        #region Events
        /// <summary>
        /// Per-file progress is ignored; progress is reported once per finished upload in
        /// OnUploadCompleted.
        /// </summary>
        public override void OnMediaProgress(object sender, ProgressChangedEventArgs e)
        {
        }
        public override void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Ignored uploads neither raise the count nor update the title, but still report
            // progress and one finished item.
            if (e.Result != SyncResult.Ignored)
            {
                this.transferedCount++;
                // Title is used as a format string, e.g. with 3 of 10 done "{0}" is filled with
                // "(3/10)".
                transferItem.TitleText = string.Format(transferItem.Title, "(" + this.transferedCount.ToString() + "/" + transferItem.TotalCount.ToString() + ")");
                //检查是否需要退出
                if (IsCancelled && curTask != null)
                {
                    curTask.Cancel();
                }
            }
            // Reports a zero percentage with a user state of 1.
            ProgressChangedEventArgs e2 = new ProgressChangedEventArgs(0, 1);
            OnProgress(e2);
            ReportTransferCount(1);
        }

        public event TransferFinishedHandler TransferDataFinished;

        private void ReportTransferCount(int count)
        {
            // The handler is copied to a local first so an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            TransferFinishedHandler h = TransferDataFinished;
            if (h != null)
            {
                h(count);
            }
        }
        #endregion


    }
}
