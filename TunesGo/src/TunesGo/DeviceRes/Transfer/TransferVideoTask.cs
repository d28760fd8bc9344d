using System;
using System.Collections.Generic;
using ZALRELIN.Device;
using System.ComponentModel;
using ZALRELIN.Common;
using System.IO;
using TunesGo.DeviceRes.Transfer;
using System.Runtime.InteropServices;

namespace TunesGo.DeviceRes.Transfer
{
    /// <summary>
    /// 拷贝视频到设备的任务
    /// </summary>
    public class TransferVideoTask : TransferBaseMediaTask
    {
		/// <summary>
		/// Holds the device operation currently being waited on, so Cancel can stop it from another
		/// thread; it is reset to null after each wait.
		/// </summary>
		protected IAsyncTask curTask = null;
        private bool IsErased = false;
        //碰到同名文件是否提示覆盖
        private Dictionary<IVideoFolder, bool> sourceFolderState = new Dictionary<IVideoFolder, bool>();
        public event TransferFinishedHandler TransferDataFinished;
        /// <summary>
        /// isErased only picks the purpose passed to CheckSave in PrepareSave; it has no other
        /// effect on the copy.
        /// </summary>
        public TransferVideoTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferContentsItem transferItem, bool isErased = false)
            : base(sourceDevice, destDevice, transferItem)
        {
            this.IsErased = isErased;
        }


        public override void Cancel()
        {
            // Sets the cancelled flag first, so the work loop stops at its next check before the
            // pending device operation is cancelled.
            base.Cancel();

            if (curTask != null)
                curTask.Cancel();
        }


        #region 回调函数

        /// <summary>
        /// 拷贝工作
        /// </summary>
        /// <param name="workUserState"></param>
        /// <returns></returns>
        protected override bool OnWork(object workUserState)
        {
            // Copies every video folder of the source into the destination, reusing a matching
            // folder or creating one, and skips files already present with the same name and size.
            // Returns false when cancelled or when an error stops the copy.
            IVideoManager soucreMovieManager = sourceDevice.VideoManager;
            IVideoManager destMovieManager = destDevice.VideoManager;

            string sRootPath = sourceDevice.StorageInfos.Card.RootPath;

            //文件传输路径
            string sdestRootPath = IStorageSpaceInfosHelper.GetMaxAvailableStorageRootPath(destDevice.StorageInfos);

            /*
             * Support_Sync_Transaction 角色支持事务操作
             */
            bool bIsSupportTransaction = ((destMovieManager.SupportSyncMethods & MobileSyncMethods.Support_Sync_Transaction) == MobileSyncMethods.Support_Sync_Transaction);
            // Stays null when the manager does not implement IMobileTransaction, even if the flag
            // claims support; bIsSupportTransaction is then cleared so pTransaction is never used.
            IMobileTransaction pTransaction = null;
            if (bIsSupportTransaction)
            {
				pTransaction = destMovieManager as IMobileTransaction;
                bIsSupportTransaction = (null != pTransaction);
            }

            bool bIsSourceSupportFolder = ((soucreMovieManager.Capacitabilities & MediaCapacitability.Support_Folder) == MediaCapacitability.Support_Folder);
            bool bIsDestSupportFolder = ((destMovieManager.Capacitabilities & MediaCapacitability.Support_Folder) == MediaCapacitability.Support_Folder);

            //video
            IVideoFolder defaultDestFolder = null;
            // Fallback target for devices without folder support: the first Movie folder, or null
            // when there is none, in which case a folder is added per group below.
            foreach (IVideoFolder videoDir in destDevice.VideoManager.Folders)
            {
                if (videoDir.Category == MediaFolderCategory.Movie)
                {
                    defaultDestFolder = videoDir;
                    var id = videoDir.Id;
                    break;
                }
            }

            bool bIsAlreadyBegined = false;
            // Without transactions the batch size is unused, because commits only happen while
            // bIsAlreadyBegined is true.
            int nBatchCount = 10;
            if (bIsSupportTransaction)
            {
                nBatchCount = pTransaction.BatchCount;
                //2 开始传输
                bIsAlreadyBegined = pTransaction.BeginTransaction();
            }

            // Counts files added since the last commit and is also compared with TotalCount, which
            // stops a group once the pending count reaches it.
            int nTransactionCount = 0;
            try
            {
                foreach (IVideoFolder movGroup in soucreMovieManager.Folders)
                {
                    bool bIsTransfer = true;
                    IVideoFolder selectFolder = null;
                    string path = movGroup.Title;
                    string tempPath = path;
                    // A source path under the card root is made relative, e.g. "/card/DCIM/Video"
                    // with root "/card" becomes "/DCIM/Video"; any other path falls back to the
                    // folder title.
                    if (bIsSourceSupportFolder)
                    {
                        tempPath = movGroup.Path;

                        if (tempPath != null && !string.IsNullOrEmpty(sRootPath) && tempPath.StartsWith(sRootPath))
                        {
                            tempPath = tempPath.Remove(0, sRootPath.Length);
                        }
                        else
                        {
                            tempPath = path;
                        }
                    }
                    if (bIsDestSupportFolder)
                    {
                        tempPath = destDevice.FileManager.Path.Combine(sdestRootPath, tempPath);
                        string androidRootPath = "/storage/emulated";
                        //for Android
                        if (tempPath.StartsWith(androidRootPath, StringComparison.CurrentCultureIgnoreCase))
                        {
                            tempPath = movGroup.Title;
                        }
                    }
 
                    //video
                    if (movGroup.Category == MediaFolderCategory.Camera)
                    {
                        selectFolder = destDevice.VideoManager.Folders.CameraFolder;
                    }
                    else if (bIsDestSupportFolder)
                    {
                        selectFolder = Global.IsMovieFolderExist(destDevice, path, tempPath);
                    }
                    else
                    {
                        selectFolder = defaultDestFolder;
                    }

                    // Add may also return null; then no folder is saved and the group is counted
                    // as failed below.
                    if (selectFolder == null)
                    {
                        MediaFolderCategory folderCategory = movGroup.Category;
                        string folderPath = tempPath;
                        selectFolder = destDevice.VideoManager.Folders.Add(folderPath, folderCategory);
                    }

                    if (selectFolder != null)
                    {
                        // Only a newly created folder is saved. Inside a transaction the save is
                        // not waited on, because it is committed with the batch.
                        if (selectFolder.ItemState == DataItemState.New)
                        {
                            curTask = selectFolder.Save(null, null);
                            if (curTask != null && !bIsAlreadyBegined && !curTask.WaitDone())
                            {
                                if (base.IsCancelled)
                                {
                                    return false;//整个线程已结束
                                }
                                else
                                {
                                    bIsTransfer = false;
                                    curTask = null;
                                    // Skips only this group; its items are counted as failed
                                    // below and later folders are still copied.
                                }
                            }
                        }
                        curTask = null;
                    }

                    foreach (IMedia video in movGroup.Items)
                    {
                        if (base.IsCancelled)
                        {
                            return false;
                        }
                        // Guards against copying more than the planned total; the counter resets
                        // after each commit.
                        if (nTransactionCount >= transferItem.TotalCount)
                        {
                            break;
                        }

                        #region 创建保存路径

                        // Mac destinations ignore the folder chosen above and put every video in
                        // one fixed video folder, falling back to the first existing folder.
                        if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Mac_OS)
                        {
                            string sdestMediaRootPath = GetRootPath(video, destDevice, true, 0);
                            string videoPath = destDevice.FileManager.Path.Combine(sdestMediaRootPath, TGConfig.AppConfig.DeviceMediaPath.VideoPath);
                            selectFolder = destDevice.VideoManager.Folders.Find(videoPath);
                            if (selectFolder == null)
                            {
                                selectFolder = destDevice.VideoManager.Folders.Add(videoPath, MediaFolderCategory.Movie);
                            }
                            if (selectFolder == null && destDevice.VideoManager.Folders.Count > 0)
                                selectFolder = destDevice.VideoManager.Folders[0];

                        }
                        #endregion

                        if (selectFolder == null)
                        {
                            bIsTransfer = false;
                        }
                        // Reached only when folder creation failed: the whole group counts as
                        // failed and done, so progress still reaches the total.
                        if (!bIsTransfer)
                        {
                            transferFailedCount += movGroup.Items.Count;
                            transferedCount += movGroup.Items.Count;
                            nTransactionCount += movGroup.Items.Count;
                            break;
                        }
                        if (base.IsCancelled)
                        {
                            return false;
                        }
                        //
                        this.TransSingleMovie(video, selectFolder, bIsAlreadyBegined, destMovieManager, ref nTransactionCount);
                        if (base.IsCancelled)
                        {
                            return false;
                        }
                        // Commits a full batch and opens the next one right away. If
                        // BeginTransaction fails, later files are sent without a transaction.
                        if (bIsAlreadyBegined && nTransactionCount >= nBatchCount)
                        {
                            curTask = IMobileTransactionHelper.Commit(pTransaction, null, null);
                            curTask.WaitDone();
                            curTask = null;
                            nTransactionCount = 0;
                            bIsAlreadyBegined = pTransaction.BeginTransaction();
                        }
                    }

                }
                //video End

            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message, LogLevel.Error);
                return false;
            }
            finally
            {
                // A cancel rolls back the open batch. An empty batch is rolled back too, because
                // there is nothing to commit.
                if (bIsAlreadyBegined)
                {
                    if (base.IsCancelled)
                    {
                        pTransaction.Rollback();
                    }
                    else
                    {
                        if (nTransactionCount > 0)
                        {
                            curTask = IMobileTransactionHelper.Commit(pTransaction, null, null);
                            curTask.WaitDone();
                            curTask = null;
                            nTransactionCount = 0;
                        }
                        else
                        {
                            pTransaction.Rollback();
                        }
                    }
                }
                     // Discards uncommitted local changes to the folder and item lists, so the
                     // cached lists match the device again after failures or rollback.
                     destDevice.VideoManager.Folders.RejectChanges();
                     foreach (IVideoFolder md in destDevice.VideoManager.Folders)
                     {
                         md.Items.RejectChanges();
                     }
            }


            return base.OnWork(workUserState);
        }

		#region 覆盖前准备工作

		private void PrepareSave()
		{
			IMobilePrepareSaveSync pMobilePrepareSaveSync = destDevice.VideoManager as IMobilePrepareSaveSync;
			if (null != pMobilePrepareSaveSync)
			{
				PurposeOfPrepareSave eFlag = PurposeOfPrepareSave.Prepare_Save_Add;
				if (IsErased) 
				{
					eFlag = PurposeOfPrepareSave.Prepare_Save_Erase;
				}
				curTask = pMobilePrepareSaveSync.CheckSave(eFlag, null, null);
				if (curTask != null)
				{
					curTask.WaitDone();
					curTask = null;
				}
			}
		}

		#endregion

        /// <summary>
        /// 传输单个视频
        /// </summary>
        /// <param name="sourceMedia"></param>
        /// <param name="destFolder"></param>
        /// <param name="inTransaction"></param>
        /// <param name="destMovieMgr"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private IMedia TransSingleMovie(IMedia sourceMedia, IVideoFolder destFolder, bool inTransaction, IVideoManager destMovieMgr, ref int index)
        {
            // Zero-size files are skipped and not counted in progress. A null source would throw
            // on the FileName read below.
            if (null != sourceMedia)
            {
                if (sourceMedia.Size == 0)
                {
                    return null;
                }
            }
            string newName = sourceMedia.FileName;
            string strFileName = newName;
            bool bIsDestSupportFolder = ((destDevice.VideoManager.Capacitabilities & MediaCapacitability.Support_Folder) == MediaCapacitability.Support_Folder);
            bool bIsSourceSupportFolder = ((sourceDevice.VideoManager.Capacitabilities & MediaCapacitability.Support_Folder) == MediaCapacitability.Support_Folder);
            // When either side lacks folders the name is rebuilt as Title.Extension, because the
            // stored file name may not be meaningful there.
            if (!(bIsSourceSupportFolder && bIsDestSupportFolder))
            {
                newName = sourceMedia.Title + "." + ((IFileMedia)sourceMedia).Extension;
            }
            //video supported Type
            bool bextensionError = !Global.IsSupportFile(destDevice.VideoManager.SupportFileExtensions, strFileName);
            // An unsupported extension is swapped for the device encode format, e.g. "clip.mkv"
            // becomes "clip.mp4" when FormatExt is "mp4". TransferMedia receives the flag so it
            // can convert.
            if (bextensionError)
            {
                newName = Path.ChangeExtension(newName, destDevice.VideoManager.EncodeParams.FormatExt);
            }
            newName = Global.ReplaceFileNameInvalidChars(newName, '_');

            // A same-name, same-size video anywhere on the device counts as already copied; it is
            // reported as done and not transferred again.
            IMedia newMedia = CheckDestMovieExistModifyFilename(destMovieMgr, newName, sourceMedia.Size);
            if (newMedia == null)
            {

                newMedia = destFolder.Items.Add(newName, sourceMedia.Category);
                if (null != newMedia)
                {
                    //传输单个文件
                    index += 1;
                    if (!TransferMedia(sourceMedia, newMedia, strFileName, newName, destDevice.VideoManager, bextensionError, inTransaction))
                    {
                        //失败
                        return null;
                    }
                }

            }
            else
            {
                ExistsMediaComplete();
            }
            return newMedia;
        }

        /// <summary>
        /// 查找目标设备上同名且大小相同的视频
        /// </summary>
        /// <param name="destMovieMgr"></param>
        /// <param name="fileName"></param>
        /// <param name="sourFileSize"></param>
        /// <returns></returns>
        public IVideo CheckDestMovieExistModifyFilename(IVideoManager destMovieMgr, string fileName, long sourFileSize)
        {
            IVideo retMediaMovie = null;

            string oldName = fileName;
            string newName = oldName;
            if (destMovieMgr != null)
            {
                foreach (IVideoFolder dir in destMovieMgr.Folders)
                {
                    foreach (IVideo destMovie in dir.Items)
                    {
                        // Matching ignores case and checks both the stored file name and
                        // Title.Extension, because the name built above may take either form.
                        if ((string.Compare(destMovie.FileName, newName, true) == 0)
                            || (string.Compare(destMovie.Title + "." + destMovie.Extension, newName, true) == 0))
                        {
                            if (sourFileSize == destMovie.Size)
                            {
                                retMediaMovie = destMovie;
                                return retMediaMovie;
                            }
                        }
                    }
                }
            }

            return retMediaMovie;
        }

        /// <summary>
        /// 进度条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMediaProgress(object sender, ProgressChangedEventArgs e)
        {
            int nProgress = e.ProgressPercentage;

        }

        /// <summary>
        /// 单个文件完成个数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Failed_Exists is not counted here, but the progress tick and count report still
            // fire.
            if (e.Result != SyncResult.Failed_Exists)
            {
                transferedCount++;
                transferItem.TitleText = string.Format(transferItem.Title, "(" + transferedCount.ToString() + "/" + transferItem.TotalCount.ToString() + ")");
            }
            ProgressChangedEventArgs pe = new ProgressChangedEventArgs(0, 1);
            this.OnProgress(pe);//汇报进度通知 

            ReportTransferCount(1);
        }
        public void ExistsMediaComplete()
        {
            transferedCount++;
            transferItem.TitleText = string.Format(transferItem.Title, "(" + transferedCount.ToString() + "/" + transferItem.TotalCount.ToString() + ")");
            if (base.IsCancelled)
            {
                if (null != curTask)
                    curTask.Cancel();
            }
            ProgressChangedEventArgs pe = new ProgressChangedEventArgs(0, 1);
            this.OnProgress(pe);//汇报进度通知 

            ReportTransferCount(1);
        }

        private void ReportTransferCount(int count)
        {
            TransferFinishedHandler hanlder = TransferDataFinished;
            if (hanlder != null)
                hanlder(count);
        }

        #endregion

    }
}
