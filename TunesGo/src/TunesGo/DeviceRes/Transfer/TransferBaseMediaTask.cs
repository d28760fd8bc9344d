/*
 * Copies one media item from a source device to a destination device, converting it first when
 * asked. TransferMedia copies the source's details onto the destination item, lets
 * CheckConvertMedia optionally produce a converted cache file, picks an upload stream and hands it
 * to the destination's Put. Outside a transaction it waits for the put when one is returned, then
 * rejects pending changes and disposes the stream. Inside a transaction it keeps the stream in
 * uploadSource for a later commit. GetRootPath picks a storage root from free-space figures cached
 * at construction and lowers them as space is reserved.
 */
using System;
using System.ComponentModel;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Conversion;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Transfer
{
  public class TransferBaseMediaTask : AsyncTask
  {
    /// <summary>
    /// Incremented when conversion fails, when no upload stream can be produced, or when
    /// TransferMedia throws.
    /// </summary>
    protected int transferFailedCount = 0;
    protected int transferedCount = 0;

    //协助操作部分
    protected IFileMedia uploadMedia;
    /// <summary>
    /// Set only for transactional transfers, so the stream outlives TransferMedia;
    /// CloseUploadStream disposes and clears it.
    /// </summary>
    protected IFileProvider uploadSource;
    protected TransferContentsItem transferItem;

    protected IMobileDevice sourceDevice = null;
    protected IMobileDevice destDevice = null;

    /// <summary>
    /// Cached from the destination at construction (0 when there is no external card) and lowered
    /// by GetRootPath, so these are running estimates rather than live device values.
    /// </summary>
    protected long ExCardAvailableSpace;
    protected long CardAvailableSpace;
    private ConversionTaskItem convertTaskItem;

    public TransferBaseMediaTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferContentsItem transferItem)
    {
      this.sourceDevice = sourceDevice;
      this.destDevice = destDevice;
      this.transferItem = transferItem;

      this.ExCardAvailableSpace = destDevice.StorageInfos.ExternalCard?.Available ?? 0;
      this.CardAvailableSpace = destDevice.StorageInfos.Card.Available;

      // With TotalCount 5 this gives " (0/5)", which fills the placeholder in Title.
      string totalTextTemplate = " (0/" + this.transferItem.TotalCount.ToString() + ")";
      this.transferItem.TitleText = string.Format(this.transferItem.Title, totalTextTemplate);
    }

    public bool TransferMedia(IFileMedia sourceMedia, IFileMedia destMedia, string sourcefileName, string destFileName, IMediaCapacitability destMediaMgr, bool needConvert, bool inTransaction)
    {
      bool success = false;
      IFileProvider uploadStream = null;
      try
      {
        if(destMedia is IMobileAssignable item)
        {
          item.Assign(sourceMedia);
        }

        string convertedFileName;
        // A failed conversion counts as a failure and returns before any stream is opened.
        bool convertResult = this.CheckConvertMedia(sourceDevice, sourceMedia, destMedia, sourcefileName, destMediaMgr, needConvert, out convertedFileName);
        if (!convertResult)
        {
          this.transferFailedCount += 1;
          return false;
        }
        // Stream priority: converted cache file, then an iOS photo's primary file, then the device
        // file itself.
        if (convertResult && !string.IsNullOrEmpty(convertedFileName) && File.Exists(convertedFileName))
        {
          uploadStream = new FileProvider(convertedFileName);
          // An empty converted file is dropped; the null stream then takes the else branch below,
          // which counts a failure.
          if (uploadStream.Length == 0)
          {
            IFileProviderHelper.Dispose(uploadStream);
            uploadStream = null;
          }
        }
        else if (sourceMedia is IIOSPhoto iosSourcePhoto)
        {
          uploadStream = iosSourcePhoto.GetFile(IOSPhotoFileType.PrimaryState);
        }
        else
        {
          uploadStream = new DeviceFileProvider(sourceMedia, false);
        }
        // Checked after the stream is opened, so it must be disposed here; the finally block still
        // runs on this return.
        if (IsCancelled)
        {
          if (uploadStream != null)
          {
            IFileProviderHelper.Dispose(uploadStream);
            uploadStream = null;
          }
          return false;
        }
        if (uploadStream != null)
        {
          this.uploadMedia = destMedia;
          if (inTransaction)
          {
            this.uploadSource = uploadStream;
          }
          // Progress is subscribed only after Put returns, so early progress events may not reach
          // OnMediaProgress.
          var putTask = destMedia.Put(uploadStream, OnUploadCompleted, null);
          if (putTask != null)
          {
            putTask.ProgressChanged += OnMediaProgress;
          }

          // Outside a transaction the call blocks until the put finishes; in a transaction the put
          // keeps running and the stream stays held in uploadSource.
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
          CloseUploadStream();
          this.transferFailedCount += 1;
        }
        success = true;
      }
      catch (Exception ex)
      {
        success = false;
        this.transferFailedCount += 1;
        Loger.Write("TransferMedia Error: ", ex);
      }
      finally
      {
        //事务的情况下先不提交，在操作提交时候执行这步
        if (!inTransaction)
        {
          // Runs on every exit path outside a transaction, including success and cancellation.
          destMedia.RejectChanges();
          if (uploadStream != null)
          {
            IFileProviderHelper.Dispose(uploadStream);
          }
        }
        else if (!success)
        {
          // A failed transactional transfer releases the stream held for the commit.
          CloseUploadStream();
        }
      }
      return success;
    }

    protected string GetRootPath(ZALRELIN.Device.IMedia sourceMedia, IMobileDevice device, bool needCalSize = false, long filesize = 0)
    {
      // The filesize argument is always replaced by the media's size.
      filesize = sourceMedia.Size;
      string rootPath = string.Empty;

      // The internal card is picked only if more than 50 MiB would remain; e.g. 100 MiB free and a
      // 40 MiB file leaves 60 MiB, so the card is used.
      if (device.StorageInfos.Card != null && this.CardAvailableSpace - filesize > 52428800)
      {
        rootPath = device.StorageInfos.Card.RootPath;
      }
      //判断是否是复制到设备Card
      if (!TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard ||
          (TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard && string.IsNullOrEmpty(rootPath)))
      {
        //容量是否足够
        if (device.StorageInfos.ExternalCard != null && !string.IsNullOrEmpty(device.StorageInfos.ExternalCard.RootPath) && this.ExCardAvailableSpace - filesize > 52428800)
        {
          rootPath = device.StorageInfos.ExternalCard.RootPath;
          if (needCalSize)
          {
            // Reserves the file size plus 1 MiB, so the 40 MiB file above takes 41 MiB.
            this.ExCardAvailableSpace = this.ExCardAvailableSpace - (filesize + 1048576);
          }
          return rootPath;
        }
      }
      // Reached even when rootPath is empty, so space is still deducted from the internal card.
      if (needCalSize)
      {
        this.CardAvailableSpace = this.CardAvailableSpace - (filesize + 1048576);
      }

      return rootPath;
    }

    /// <summary>
    /// Returns false only when a non-photo copy or conversion fails; a photo whose HEIF conversion
    /// fails returns true with no converted name, so the original is uploaded.
    /// </summary>
    private bool CheckConvertMedia(IMobileDevice sourceDevice, IFileMedia sourceMedia, IFileMedia destMedia, string sourcefileName, IMediaCapacitability destMediaMgr, bool needConvert, out string convertedFileName)
    {
      //传输媒体时设置为不转换的,可能影响其他传输跨平台功能,请谨慎改动
      convertedFileName = null;
      if (needConvert)
      {
        string cacheSourceFile = Global.GetCacheFile(TGConfig.AppConfig.WorkingDirectory.TransferCachePath, destMedia.FileName);
        if ((sourceMedia.MediaType == MediaType.Photo))
        {
          Stream sourceFileStream = null;
          var iosPhoto = sourceMedia as IIOSPhoto;
          if (iosPhoto != null)
          {
            // For edited iOS photos, conversion happens only if the primary-state file is HEIC,
            // and that file is read instead of the edited media.
            if ((iosPhoto.PhotoState & IOSPhotoState.AdjustmentState) == IOSPhotoState.AdjustmentState)
            {
              var orgFile = iosPhoto.GetFile(IOSPhotoFileType.PrimaryState);
              needConvert = HEIF.IsHEICFile(IFileProviderHelper.GetFileName(orgFile));
              if (needConvert)
              {
                sourceFileStream = orgFile.OpenRead(FileOptions.RandomAccess);
              }
            }
          }
          if (needConvert)
          {
            if (sourceFileStream == null)
            {
              sourceFileStream = sourceMedia.Open(FileStreamAccess.Read, FileOptions.RandomAccess);
            }
            using (sourceFileStream)
            {
              if( HEIF.ConvertTo(new StreamProvider(sourceFileStream, false), new FileConsumer(cacheSourceFile), destMediaMgr.EncodeParams.ImageFormat))
              {
                convertedFileName = cacheSourceFile;
              }
            }
          }
          // Called once per photo, whether or not conversion ran.
          IncStep();
        }
        else
        {
          // Non-photo media are first copied to a local cache file, then converted; the task is
          // kept in convertTaskItem so Cancel can stop it.
          bool ret = sourceMedia.Get(new FileConsumer(cacheSourceFile), null, null).WaitDone();
          if (!ret) return false;
          var convertTask = this.convertTaskItem = StartConvertFile(sourceMedia, cacheSourceFile, destMediaMgr);
          if(convertTask.WaitDone())
          {
            convertedFileName = convertTask.OutputFileName;
          }else
          {
            convertedFileName = cacheSourceFile;
            return false;
          }
          convertTask = null;
        }
      }
      return true;
    }

    public static ConversionTaskItem StartConvertFile(IFileMedia sourceMedia, string cacheFileName, IMediaCapacitability targetMediaCapacita)
    {
      // Output format comes from the target's encode parameters, and output goes to the configured
      // converter directory; the conversion is started and the caller waits on it.
      IConvertSettings settings = new ConvertSettings(targetMediaCapacita.EncodeParams);
      settings.OutputLocation = TGConfig.AppConfig.Converter.OutputDir;
      var container = new ConversionTaskItem(cacheFileName, settings);
      container.Start();
      return container;
    }

    private void CloseUploadStream()
    {
      var stream = this.uploadSource;
      if (stream != null)
      {
        IFileProviderHelper.Dispose(stream);
        uploadSource = null;
      }
    }

    public override void Cancel()
    {
      base.Cancel();
      // Also stops a running conversion, which would otherwise keep blocking in CheckConvertMedia.
      if (this.convertTaskItem != null)
      {
        this.convertTaskItem.Cancel();
      }
    }

    /// <summary>
    /// Overridable hook; the base version reads the percentage and does nothing with it.
    /// </summary>
    public virtual void OnMediaProgress(object sender, ProgressChangedEventArgs e)
    {
      int percent = e.ProgressPercentage;
    }

    public virtual void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
    {
    }
  }
}
