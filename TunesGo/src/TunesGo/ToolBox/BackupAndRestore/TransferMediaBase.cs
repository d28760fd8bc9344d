/*
 * Base task for copying one media item from a source device to a destination device during backup
 * or restore. TransferMedia copies the source's attributes into the destination media when it can
 * be assigned, and optionally converts the source to a cached local file: HEIC photos through
 * HEIF, other media through a ConversionTaskItem. It then picks the file to upload and hands it to
 * destMedia.Put, waiting for the upload unless it runs inside a transaction. Failures are counted
 * in transferFailedCount, and uploadSource holds a provider that a transactional put still reads
 * until CloseUploadStream disposes it. GetRootPath chooses a storage root from the free-space
 * figures taken in the constructor.
 */
namespace TunesGo.ToolBox.BackupAndRestore
{
    using System;
    using System.IO;
    using ZALRELIN.Common;
    using ZALRELIN.Conversion;
    using ZALRELIN.Device;

    public class TransferMediaBase : AsyncTask
    {
        protected int transferFailedCount;
        protected int transferedCount;
        protected IFileMedia uploadMedia;
        protected IFileProvider uploadSource;
        protected BackupRestoreItem backupRestoreItem;
        protected IMobileDevice sourceDevice;
        protected IMobileDevice destDevice;

        /// <summary>
        /// Free space read once at construction, 0 when that storage is absent; GetRootPath lowers
        /// these figures when asked to reserve space.
        /// </summary>
        protected long ExCardAvailableSpace;
        protected long CardAvailableSpace;

        /// <summary>
        /// Most recent conversion started, kept so that Cancel can stop it.
        /// </summary>
        private ConversionTaskItem convertTaskItem;

        public TransferMediaBase(IMobileDevice sourceDevice, IMobileDevice destDevice, BackupRestoreItem backupRestoreItem)
        {
            this.sourceDevice = sourceDevice;
            this.destDevice = destDevice;
            this.backupRestoreItem = backupRestoreItem;
            this.ExCardAvailableSpace = destDevice.StorageInfos.ExternalCard != null ? destDevice.StorageInfos.ExternalCard.Available : 0;
            this.CardAvailableSpace = destDevice.StorageInfos.Card != null ? destDevice.StorageInfos.Card.Available : 0;
            // Fills the title's placeholder with a zero progress counter; for example, TotalCount
            // 12 inserts " (0/12)".
            this.backupRestoreItem.TitleText = string.Format(this.backupRestoreItem.Title, " (0/" + this.backupRestoreItem.TotalCount.ToString() + ")");
        }

        /// <summary>
        /// 播放器、照片拷贝
        /// </summary>
        /// <param name="sourceMedia"></param>
        /// <param name="destMedia"></param>
        /// <param name="needConvert"></param>
        /// <param name="inTransaction">是否在事务中</param>
        public bool TransferMedia(IFileMedia sourceMedia, IFileMedia destMedia, string sourcefileName, string destFileName, IMediaCapacitability destMediaMgr, bool needConvert, bool inTransaction)
        {
            var ret = false;
            IFileProvider localSource = null;

            try
            {
                var assignable = destMedia as IMobileAssignable;
                if (assignable != null)
                {
                    assignable.Assign(sourceMedia);
                }

                string convertedFileName;
                // A failed conversion counts as a failure and returns at once; the finally block
                // still closes any held upload provider.
                var isSucc = CheckConvertMedia(sourceDevice, sourceMedia, destMedia, sourcefileName, destMediaMgr, needConvert, out convertedFileName);
                if (!isSucc)
                {
                    transferFailedCount += 1;
                    return false;
                }

                // The converted file is used only if it exists and is not empty; a zero-length
                // file leaves no source, which is counted as a failure further down.
                if (isSucc && !string.IsNullOrEmpty(convertedFileName) && System.IO.File.Exists(convertedFileName))
                {
                    localSource = new FileProvider(convertedFileName);
                    if (localSource.Length == 0)
                    {
                        localSource = null;
                    }
                }
                else
                {
                    // Without a converted file, iOS photos upload their high-resolution file and
                    // other media are read directly from the source device.
                    var iosPhoto = sourceMedia as IIOSPhoto;
                    if (iosPhoto != null)
                    {
                        localSource = iosPhoto.GetFile(IOSPhotoFileType.HighRes);
                    }
                    else
                    {
                        localSource = new DeviceFileProvider(sourceMedia);
                    }
                }

                // Cancellation before the upload returns false without counting a failure.
                if (IsCancelled)
                    return false;

                if (localSource != null)
                {
                    uploadMedia = destMedia;
                    // Inside a transaction the provider is kept in uploadSource and the put is not
                    // awaited, so the provider stays open until CloseUploadStream is called later.
                    if (inTransaction)
                    {
                        uploadSource = localSource;
                    }

                    var putTask = destMedia.Put(localSource, OnUploadCompleted);
                    if (putTask != null)
                    {
                        putTask.ProgressChanged += OnMediaProgress;
                    }

                    if (!inTransaction)
                    {
                        if (putTask != null)
                        {
                            putTask.WaitDone();
                        }

                        putTask = null;
                    }
                }
                else
                {
                    // With no source to upload, the failure is counted but the method still goes
                    // on to return true.
                    CloseUploadStream();
                    this.transferFailedCount++;
                }

                ret = true;
            }
            catch (Exception ex)
            {
                ret = false;
                this.transferFailedCount++;
                Loger.Write("TransferMedia Error: ", ex);
            }
            finally
            {
                // The upload provider is released here unless a put task in a transaction still reads it.
                if (!inTransaction || !ret)
                {
                    CloseUploadStream();
                }
            }

            return ret;
        }

        protected string GetRootPath(IMedia sourceMedia, IMobileDevice device, bool needCalSize = false, long filesize = 0)
        {
            // The size used is always sourceMedia.Size, whatever value the caller passes for
            // filesize.
            filesize = sourceMedia.Size;
            string path = string.Empty;
            if (device.StorageInfos.Card != null)
            {
                // The internal card is chosen only if more than 50 MB (50 << 20 = 52,428,800
                // bytes) would remain after the file.
                if ((this.CardAvailableSpace - filesize) > (50 << 20))
                {
                    path = device.StorageInfos.Card.RootPath;
                }
            }

            // 同步至内存卡，如内存卡不存在，则取机身存储
            if (!TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard || (TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard && string.IsNullOrEmpty(path)))
            {
                // 同步至外置SDCard
                if (device.StorageInfos.ExternalCard != null && !string.IsNullOrEmpty(device.StorageInfos.ExternalCard.RootPath))
                {
                    // The external card is tried when syncing to the internal card is off or no
                    // card path was chosen. For example, 100 MB free and a 40 MB file leaves 60
                    // MB, above the 50 MB margin, so the external card wins and the reservation is
                    // the file size plus 1 MB.
                    if ((this.ExCardAvailableSpace - filesize) > (50 << 20))
                    {
                        path = device.StorageInfos.ExternalCard.RootPath;
                        if (needCalSize)
                        {
                            ExCardAvailableSpace -= (filesize + (1 << 20));
                        }

                        return path;
                    }
                }
            }

            // When the external card is not chosen, the reservation is charged to the internal
            // card figure even if the path is empty.
            if (needCalSize)
            {
                CardAvailableSpace -= (filesize + (1 << 20));
            }

            // An empty string means no storage had room.
            return path;
        }

        /// <summary>
        /// Returns false only when a non-photo download or conversion fails. On true, a null
        /// convertedFileName tells TransferMedia to upload the original.
        /// </summary>
        private bool CheckConvertMedia(IMobileDevice sourceDevice, IFileMedia sourceMedia, IFileMedia destMedia, string sourcefileName, IMediaCapacitability destMediaMgr, bool needConvert, out string convertedFileName)
        {
            convertedFileName = null;
            //  需要转换的情况下传回来的sourceMedia一定不为空
            if (needConvert)
            {
                // The cache file is named after the destination file name.
                string cacheFileName = Global.GetCacheFile(TGConfig.AppConfig.WorkingDirectory.TransferCachePath, destMedia.FileName);
                if (sourceMedia.MediaType == MediaType.Photo)
                {
                    Stream fileStream = null;
                    var iosPhoto = sourceMedia as IIOSPhoto;
                    // A live iOS photo is converted only when its high-resolution file is HEIC;
                    // otherwise needConvert becomes false and no cache file is written.
                    if (iosPhoto != null && (iosPhoto.PhotoState & IOSPhotoState.Live) == IOSPhotoState.Live)
                    {
                        var cacheFile = iosPhoto.GetFile(IOSPhotoFileType.HighRes);
                        needConvert = HEIF.IsHEICFile(cacheFile.GetFileName());
                        if (needConvert)
                        {
                            fileStream = cacheFile.OpenRead(FileOptions.RandomAccess);
                        }
                    }

                    if (needConvert)
                    {
                        if (fileStream == null)
                        {
                            fileStream = sourceMedia.Open(FileStreamAccess.Read, FileOptions.RandomAccess);
                        }

                        // The using block disposes the source stream, whichever of the two places
                        // opened it.
                        using (var iosHeicFile = fileStream)
                        {
                            if (HEIF.ConvertTo(new StreamProvider(iosHeicFile), new FileConsumer(cacheFileName), destMediaMgr.EncodeParams.ImageFormat))
                            {
                                convertedFileName = cacheFileName;
                            }
                        }
                    }
                    
                    // The step counter advances once for each photo, whether or not it was
                    // converted.
                    IncStep();
                }
                else
                {
                    // Non-photo media are first downloaded into the cache file and then converted
                    // from there; a failed download ends the transfer.
                    if (!sourceMedia.Get(new FileConsumer(cacheFileName), null).WaitDone())
                    {
                        return false;
                    }

                    var convertTask = this.convertTaskItem = StartConvertFile(sourceMedia, cacheFileName, destMediaMgr);

                    if (convertTask.WaitDone())
                    {
                        convertedFileName = convertTask.OutputFileName;
                    }
                    else
                    {
                        // On a failed conversion the cache name is reported, but the false result
                        // keeps TransferMedia from uploading it.
                        convertedFileName = cacheFileName;
                        return false;
                    }

                    convertTask = null;
                }

                return true;
            }

            return true;
        }

        public static ConversionTaskItem StartConvertFile(IFileMedia sourceMedia, string cacheFileName, IMediaCapacitability targetMediaCapacita)
        {
            // Conversion uses the destination manager's encoding parameters and writes to the
            // configured converter output directory; the caller waits on the returned task.
            IConvertSettings settings = new ConvertSettings(targetMediaCapacita.EncodeParams);
            settings.OutputLocation = TGConfig.AppConfig.Converter.OutputDir;
            var convertTask = new ConversionTaskItem(cacheFileName, settings);
            
            convertTask.Start();
            return convertTask;
        }

        private void CloseUploadStream()
        {
            var uploadProvidef = this.uploadSource;
            if (uploadProvidef != null)
            {
                // The field is cleared after disposing, so a second call does nothing.
                uploadProvidef.Dispose();
                this.uploadSource = null;
            }
        }

        public override void Cancel()
        {
            if (this.convertTaskItem != null)
            {
                // A running conversion is stopped before the base cancellation.
                this.convertTaskItem.Cancel();
            }

            base.Cancel();
        }

        /// <summary>
        /// This hook and the next do nothing here; subclasses override them to follow upload
        /// progress and completion.
        /// </summary>
        public virtual void OnMediaProgress(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
        }

        public virtual void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
        {
        }
    }
}
