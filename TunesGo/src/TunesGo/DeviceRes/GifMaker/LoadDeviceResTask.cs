/*
 * Copies photos or a video from a connected mobile device into a new temporary folder so a GIF can
 * be built from them, and reports through the public ProgressChanged and Completed delegates.
 * ExportResources creates the folder and chooses one of three paths: a single media file, a single
 * photo, or a chain over the whole item list. The chain is asynchronous. ExportSingleRes starts
 * one copy, and its callback OnExportCompleted rotates the image, re-saves it under a name ending
 * in Ex, then calls ExportSingleRes again. The fields index, destFile and oldDestFile carry state
 * between those two methods.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;

using ZALRELIN.Device;
using ZALRELIN.Common;
using ZALRELIN.Conversion;

using TunesGo;
using TunesGo.DeviceRes;
using DORLAVIO.Ctrls;
namespace TunesGo.DeviceRes.GifMaker
{
    public class LoadDeviceResTask
    {
        private IMobileDevice device;
        private IList items;
        private String temOutputRes;
        private IAsyncTask singleResTask;
        /// <summary>
        /// Position of the next item ExportSingleRes will take; it is incremented before the copy
        /// starts, so during a copy it equals that item's 1-based number.
        /// </summary>
        private int index = 0;
        /// <summary>
        /// Set by Cance and read only at the start of ExportSingleRes, so a copy already running
        /// still finishes and calls back.
        /// </summary>
        private Boolean isCanced = false;
        private GifMakeType gifMaketype;

        private Boolean isExportVideo = false;
        private IPlayableMedia media;
        private string exportVideoFilePath;

        /// <summary>
        /// Target path of the copy in progress; OnExportCompleted reads it to find the file to
        /// convert.
        /// </summary>
        private string destFile;
        private TunesGo.DeviceRes.Photo.PhotoPage.PhotoItem item;
        /// <summary>
        /// Public delegate fields rather than events, so callers assign or combine handlers on them
        /// directly.
        /// </summary>
        public ProgressChangedEventHandler ProgressChanged;
        public SyncCompletedHandler Completed;
        /// <summary>
        /// Last destFile handled by OnExportCompleted; a callback whose destFile equals it is
        /// ignored.
        /// </summary>
        private String oldDestFile = string.Empty;
        /// <summary>
        /// Tag id of the standard EXIF orientation property.
        /// </summary>
        private const int PropertyTagOrientation = 0x0112;
        /// <summary>
        /// Photo mode: items is expected to hold PhotoPage.PhotoItem entries, cast on use, and
        /// gifMaketype selects the chained path (ImagesToGif) or a single photo.
        /// </summary>
        public LoadDeviceResTask(IMobileDevice device, IList items, GifMakeType gifMaketype)
        {
            this.device = device;
            this.items = items;
            this.gifMaketype = gifMaketype;
        }
        /// <summary>
        /// Video mode: only ExportVideo runs and items stays null.
        /// </summary>
        public LoadDeviceResTask(IMobileDevice device, IPlayableMedia media)
        {
            this.device = device;
            this.media = media;
            this.gifMaketype = GifMakeType.VideoToGif;
            this.isExportVideo = true;
        }
        public void  ExportResources()
        {
            // Each call makes a new GUID-named folder under the system temp path, so repeated
            // exports never share files; ExportFolder returns it afterwards.
            temOutputRes = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            DirectoryInfo di = new DirectoryInfo(temOutputRes);
            if (!di.Exists)
            {
                di.Create();
            }
            if (isExportVideo)
            {
                ExportVideo();
            }
            else if (gifMaketype == GifMakeType.ImagesToGif)
            {
                ExportSingleRes();
            }
            else
            {
                ExportPhotoVideo();
            }
        }
        private void ExportVideo()
        {
            // The file takes the media title as its name and the device file's extension, with
            // characters that are invalid in file names replaced by underscores.
            exportVideoFilePath = Path.Combine(temOutputRes, 
                Global.ReplaceFileNameInvalidChars(media.Title + Path.GetExtension(((IFileMedia)media).Path), '_'));
            // No callbacks are passed to Read; progress and completion reach the caller only
            // through the handlers attached next, which forward them unchanged with the task as
            // sender.
            singleResTask = IFileMediaHelper.Read((IFileMedia)media, exportVideoFilePath, null, null);
            singleResTask.ProgressChanged += new ProgressChangedEventHandler(singleResTask_ProgressChanged);
            singleResTask.Completed += new SyncCompletedHandler(singleResTask_Completed);
            
        }
        void singleResTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            if (this.Completed != null)
                this.Completed(sender, e);
        }
        void singleResTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (ProgressChanged != null)
                this.ProgressChanged(sender, e);
        }

        private void ExportPhotoVideo()
        {
            // Only the item at index 0 is exported, since index is not advanced here; a null entry
            // returns without raising Completed.
            item = (TunesGo.DeviceRes.Photo.PhotoPage.PhotoItem)items[index];
            if (item == null)
            {
                return;
            }
            string sourceFile = item.Photo.Path;
            destFile = Path.Combine(temOutputRes, 
                Path.GetFileName(sourceFile));
            // If the file is gone from the device no task starts and Completed is raised at once.
            if (device.FileManager.Exists(item.Photo.Path))
            {
                IIOSPhoto iosp = item.Photo as IIOSPhoto;
                // Live photos are fetched through IIOSPhoto.Get into the target folder rather than
                // written to destFile.
                if (iosp != null && iosp.IsLivePhoto)
                {
                    DirectoryInfoConsumer dif = new DirectoryInfoConsumer(Path.GetDirectoryName(destFile));
                    singleResTask = iosp.Get(dif, OnExportPhotoVideoCompleted, item);
                }
                else
                {
                    singleResTask = IFileMediaHelper.Read(item.Photo, destFile, OnExportPhotoVideoCompleted, item);
                }
                if (gifMaketype == GifMakeType.ImagesToGif)
                {
                    singleResTask.ProgressChanged += new ProgressChangedEventHandler(singleResTask_ProgressChanged);
                }
            }
            else
            {
                OnExportPhotoVideoCompleted(this, null);
            }
        }

        /// <summary>
        /// Raises Completed with SyncResult.OK and this object as sender, ignoring the incoming
        /// sender and e; it is also called directly with a null e when the photo is missing.
        /// </summary>
        private void OnExportPhotoVideoCompleted(Object sender, SyncCompletedEventArgs e)
        {
            if (this.Completed != null)
            {
                Completed(this, new SyncCompletedEventArgs(null, SyncResult.OK, 0, string.Empty));
            }
        }

        /// <summary>
        /// Copies the images one at a time. Each finished copy calls back into this method through
        /// OnExportCompleted, or it recurses directly after a cache hit or for a photo no longer on
        /// the device, until the index passes the end of the list.
        /// </summary>
        private void ExportSingleRes()
        {
            try
            {
                // Past the end of the list, completion is reported, and the index < items.Count
                // test below then skips any copy.
                if (index > items.Count - 1)
                {
                    if (this.Completed != null)
                    {
                        Completed(this, new SyncCompletedEventArgs(null, SyncResult.OK, 0, string.Empty));
                    }
                }
                if (isCanced)
                {
                    if (this.Completed != null)
                    {
                        Completed(this, new SyncCompletedEventArgs(null, SyncResult.OK, 0, string.Empty));
                    }
                    return;
                }
                if (index < items.Count)
                {
                    item = (TunesGo.DeviceRes.Photo.PhotoPage.PhotoItem)items[index];
                    index++;
                    string sourceFile = item.Photo.Path;
                    // HEIC photos are stored as JPEG, so the target name gets a .JPG extension;
                    // ToUpper makes the extension test case-insensitive.
                    if (Path.GetExtension(sourceFile).ToUpper() == ".HEIC")
                    {
                        destFile = Path.Combine(temOutputRes, Path.GetFileNameWithoutExtension(sourceFile) + ".JPG");
                    }
                    else
                    {
                        destFile = Path.Combine(temOutputRes,
                        Path.GetFileName(sourceFile));
                    }
                    // A photo named as one copied before (from another album) is copied as "name (n)",
                    // so neither overwrites the other nor is taken for a repeated callback.
                    if (File.Exists(destFile) || File.Exists(Path.ChangeExtension(destFile, null) + "Ex" + Path.GetExtension(destFile)))
                    {
                        destFile = Path.ChangeExtension(destFile, null) + " (" + index + ")" + Path.GetExtension(destFile);
                    }
                    // Percent of items started, in integer math: the 3rd of 8 items gives 3*100/8
                    // = 37, and the last item gives 100.
                    ProgressChanged(this, new ProgressChangedEventArgs(index * 100 / items.Count, null));

                    String thumbnaiCachePath = TGConfig.AppConfig.WorkingDirectory.ThumbnailCachePath;

                    string cachedFile = String.Empty;
                    // For HEIC photos the cache lookup uses the .JPG name, matching the name the
                    // target file takes.
                    if (Path.GetExtension(item.Photo.Path).ToUpper() == ".HEIC")
                    {
                        cachedFile = TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(thumbnaiCachePath,
                        device.DeviceInfo.SerialNumber,
                        Path.GetFileNameWithoutExtension(item.Photo.Path) + ".JPG", item.Photo.Id, true);
                    }
                    else
                    {
                        cachedFile = TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(thumbnaiCachePath,
                        device.DeviceInfo.SerialNumber,
                        item.Photo.Path, item.Photo.Id, true);
                    }
                    // A cached copy overwrites destFile and the chain moves on at once;
                    // OnExportCompleted is not called, so this file is neither rotated nor renamed
                    // with Ex.
                    if (File.Exists(cachedFile))
                    {
                        File.Copy(cachedFile, destFile, true);
                        ExportSingleRes();
                    }
                    else if (device.FileManager.Exists(item.Photo.Path))
                    {
                        IIOSPhoto iosp = item.Photo as IIOSPhoto;
                        // Live and HEIF photos go through IIOSPhoto.Get, which writes into
                        // destFile's folder, while other photos are read straight to destFile.
                        // Both report to OnExportCompleted, which continues the chain.
                        if (iosp != null && (iosp.IsLivePhoto || iosp.IsHeifPhoto))
                        {
                            DirectoryInfoConsumer dif = new DirectoryInfoConsumer(Path.GetDirectoryName(destFile));
                            singleResTask = iosp.Get(dif, new SyncCompletedHandler(OnExportCompleted), index);
                        }
                        else
                        {
                            singleResTask = IFileMediaHelper.Read(item.Photo, destFile, OnExportCompleted, item);
                        }
                        if (gifMaketype == GifMakeType.ImagesToGif)
                        {
                            singleResTask.ProgressChanged += new ProgressChangedEventHandler(singleResTask_ProgressChanged);
                        }
                    }
                    else
                    {
                        // A photo no longer on the device is skipped by moving straight to the
                        // next item.
                        ExportSingleRes();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the whole chain with a Failed result carrying the message,
                // and later items are not exported.
                Loger.WriteLine("ExportPhotoForm ExportNext Exception:", ex);
                if (this.Completed != null)
                {
                    Completed(this, new SyncCompletedEventArgs(null, SyncResult.Failed, 0, ex.Message));
                }
            }
        }
        private void OnExportCompleted(Object sender, SyncCompletedEventArgs e)
        {
            // A repeated completion for the file already handled is ignored; without this check
            // the chain would advance twice.
            if (this.oldDestFile == this.destFile)
                return;
            // Captured before ExportSingleRes runs below, because that call overwrites destFile
            // with the next item's target.
            string finishedFile = this.destFile;
            if (gifMaketype == GifMakeType.ImagesToGif)
            {
                Image outputImg = null;
                string newFileName = string.Empty;
                try
                {
                    using (Stream oldImageStream = new FileStream(destFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        if (oldImageStream.Length > 0)
                        {
                            Image oldImage = Image.FromStream(oldImageStream, false, false);


                            // The first decode is replaced by the HEIF decoder's result; when that
                            // returns null, the stream is rewound and read again with GDI+.
                            oldImage = HEIF.ImageFromStream(oldImageStream, destFile);
                            if (oldImage == null)
                            {
                                oldImageStream.Position = 0;
                                oldImage = Image.FromStream(oldImageStream, false, false);
                            }
                            // On Vista or later a clone is kept and the stream-loaded image
                            // disposed; older systems keep the loaded image itself.
                            if (OSUtils.IsVistaOrUp)
                            {
                                outputImg = (Image)oldImage.Clone();
                                oldImage.Dispose();
                            }
                            else
                            {
                                outputImg = oldImage;
                            }

                            // Orientation known from the device wins, and the EXIF tag in the file
                            // is read only when it is none of the three rotations.
                            PhotoOrientation orienta = item.Photo.Orientation;
                            switch (orienta)
                            {
                                case PhotoOrientation.Degrees90:
                                    outputImg.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                    break;
                                case PhotoOrientation.Degrees180:
                                    outputImg.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                    break;
                                case PhotoOrientation.Degrees270:
                                    outputImg.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                    break;
                                default:
                                    if (Array.IndexOf(outputImg.PropertyIdList, PropertyTagOrientation) >= 0)
                                    {
                                        try
                                        {
                                            // GetPropertyItem can throw ArgumentException; that is
                                            // swallowed and the image stays unrotated.
                                            PropertyItem pi = outputImg.GetPropertyItem(PropertyTagOrientation);
                                            if (pi != null)
                                            {
                                                // The tag's first two bytes are read as an Int16 and
                                                // cast to EXIFOrientation. Bottom turns the image
                                                // 180 degrees, Left 90 and Right 270 degrees
                                                // clockwise, and any other value leaves it as is.
                                                switch ((EXIFOrientation)BitConverter.ToInt16(pi.Value, 0))
                                                {
                                                    case EXIFOrientation.Top:
                                                        break;
                                                    case EXIFOrientation.Bottom:
                                                        outputImg.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                                        break;
                                                    case EXIFOrientation.Left:
                                                        outputImg.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                                        break;
                                                    case EXIFOrientation.Right:
                                                        outputImg.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                        }
                                        catch (ArgumentException)
                                        { }
                                    }
                                    break;
                            }
                        }
                    }
                    if (outputImg != null)
                    {
                        // The converted image is saved next to the copy, so IMG_1.JPG becomes
                        // IMG_1Ex.JPG. The copy is then deleted, leaving only the Ex file for the
                        // GIF.
                        newFileName = Path.Combine(Path.GetDirectoryName(destFile), 
                            Path.GetFileNameWithoutExtension(destFile) + "Ex" + Path.GetExtension(destFile));
                        outputImg.Save(newFileName);
                        try
                        {
                            outputImg.Dispose(); 
                        }
                        catch
                        {
                        }
                    }
                    File.Delete(destFile);
                }
                catch
                {
                    // On any failure a partly written Ex file is removed; that item is dropped and
                    // the chain still continues below.
                    if (File.Exists(newFileName))
                    {
                        File.Delete(newFileName);
                    }
                }
                ExportSingleRes();
            }
            else
            {
                // Outside ImagesToGif a single completion ends the export.
                if (this.Completed != null)
                {
                    Completed(this, new SyncCompletedEventArgs(null, SyncResult.OK, 0, string.Empty));
                }
            }
            // Set only after processing, to the file just handled rather than to destFile, which
            // ExportSingleRes has already moved on to the next item.
            this.oldDestFile = finishedFile;
        }
        /// <summary>
        /// Only sets the flag; the running copy is not stopped, and Completed comes from the next
        /// ExportSingleRes call with an OK result.
        /// </summary>
        public void Cance()
        {
            isCanced = true;
        }
        /// <summary>
        /// Null until ExportResources has run.
        /// </summary>
        public String ExportFolder
        {
            get
            {
                return temOutputRes;
            }
        }
        /// <summary>
        /// Set only in video mode; null otherwise.
        /// </summary>
        public String ExportVideoFilePath
        {
            get
            {
                return exportVideoFilePath;
            }
        }
    }
}
