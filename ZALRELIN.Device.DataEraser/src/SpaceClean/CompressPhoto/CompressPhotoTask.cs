/*
 * Recompresses each listed photo in place on the device at a fixed encoder quality, keeping the
 * original in a local folder. For each photo that still exists, the original is first copied to
 * saveOldPath. That local copy is then re-encoded into a temporary file next to the original on
 * the device. Only when encoding succeeds is the original deleted, the temporary file renamed into
 * its place, and the space gained reported to the owning manager's change handler. The method
 * returns false only when the local folder cannot be created; cancellation and per-photo failures
 * still end with true.
 */
using System;
using ZALRELIN.Device.IOS;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace ZALRELIN.Device.DataEraser.SpaceClean.CompressPhoto
{
    using Common = ZALRELIN.Common;
    internal class CompressPhotoTask : AsyncTask
    {
        /// <summary>
        /// Passed as the GDI+ Encoder.Quality parameter, whose scale runs from 0 to 100; lower
        /// values give smaller, lossier files.
        /// </summary>
        const long Quality = 55;
        CompressPhotoManager owner = null;
        IPhotoList photoList;
        /// <summary>
        /// Local folder that receives an untouched copy of each original before it is replaced.
        /// </summary>
        string saveOldPath;


        public CompressPhotoTask(CompressPhotoManager owner, IPhotoList photoList, string saveOldPath, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.photoList = photoList;
            this.saveOldPath = saveOldPath;

        }

        protected override bool OnWork(object userstate)
        {
            if (photoList != null && photoList.Count > 0)
            {
                // Progress runs on a 0–100 scale split evenly and is added before each photo is
                // handled, so skipped or failed photos still advance it; with 4 photos each step
                // is 25, making the first report 25 and the last 100 unless cancelled.
                var increment = 100.0 / photoList.Count;
                var progress = 0.0;
                bool isneedDeleted = false;
                var filesystem = owner.Owner.Device.BaseDevice.FileService;

                if (!Directory.Exists(saveOldPath))
                {
                    try
                    {
                        Directory.CreateDirectory(saveOldPath);
                    }
                    catch (Exception ex)
                    {
                        Common.Loger.WriteLine("CompressPhotoTask create save old photo dir failed: ", ex);
                        return false;
                    }
                }

                foreach (var photo in photoList)
                {
                    // Reset for each photo so that a success on an earlier photo never triggers
                    // the replace step for this one.
                    isneedDeleted = false;
                    if (this.IsCancelled)
                        break;

                    progress += increment;

                    if (filesystem.FileExists(photo.Path))
                    {
                        string savepath = System.IO.Path.Combine(saveOldPath, photo.FileName);
                        // The local copy must exist before anything changes on the device; if the
                        // copy fails, the photo is only logged and left alone.
                        if (base.ExecuteTask(filesystem.GetFile(photo.Path, savepath), 0))
                        {

                            long oldsize = 0, newsize = 0, cost = 0;
                            // Written beside the original so the original stays intact until the
                            // new file is complete.
                            string compresspath = photo.Path + "_tmp";
                            using (FileStream src = new FileStream(savepath, FileMode.Open))
                            {
                                using (var dstream = filesystem.Open(compresspath, AFCFileMode.ReadWrite))
                                {
                                    if (dstream != null)
                                    {
                                        oldsize = src.Length;

                                        // A true result here is the signal that the original on
                                        // the device may be replaced.
                                        isneedDeleted = CompressionImage(src, Quality, dstream);

                                        if (isneedDeleted == false)
                                        {
                                            Common.Loger.WriteLine("CompressionImage failed: " + compresspath, Common.LogLevel.Bug);
                                        }
                                        else
                                        {
                                            newsize = dstream.Length;
                                        }
                                    }
                                    else
                                    {
                                        Common.Loger.WriteLine("CompressionImage: WriteNew failed;" + compresspath, Common.LogLevel.Bug);
                                    }
                                }
                                src.Close();
                            }
                            if (isneedDeleted)
                            {
                                // Bytes saved: for example, 3,000,000 old and 1,200,000 new gives
                                // 1,800,000. A negative result, where the new file is larger, is
                                // reported as 1; zero stays zero.
                                cost = oldsize - newsize;
                                if (cost < 0)
                                {
                                    cost = 1;
                                }
                               
                                // Order matters: the original is deleted before the rename, so the
                                // temporary file takes over a path that no longer holds a file.
                                filesystem.DeleteFile(photo.Path);
                                filesystem.Rename(compresspath, photo.Path);

                                owner.Owner.OnChangeItemHandle(new CleanContentChangedEventArgs(cost, photo, CleanKind.Photos), null);
                            }
                        }
                        else
                        {
                            Common.Loger.WriteLine("Compress photo GetFile failed: " + photo.Path, Common.LogLevel.Bug);
                        }
                    }

                    base.OnProgress(progress);
                }
            }

            return true;
        }

        /// <summary>
        /// Decodes the source image and re-saves it into outStream with the encoder for the image's
        /// own format and the given quality. Returns true only once Save completes. A null stream
        /// or any exception, including a failed decode or no matching encoder (where GetEncoder
        /// returns null), is logged and gives false.
        /// </summary>
        bool CompressionImage(Stream srcStream, long quality, Stream outStream)
        {
            bool isneedDeleted = false;
            try
            {
                if (srcStream != null)
                {
                    using (Image imgSrc = System.Drawing.Image.FromStream(srcStream))
                    {
                        ImageCodecInfo ic = GetEncoder(imgSrc.RawFormat);
                        Encoder ecd = Encoder.Quality;
                        EncoderParameters eps = new EncoderParameters(1);
                        EncoderParameter epCompressRatio = new EncoderParameter(ecd, quality);
                        eps.Param[0] = epCompressRatio;
                        imgSrc.Save(outStream, ic, eps);

                        eps.Dispose();
                        epCompressRatio.Dispose();
                        isneedDeleted = true;
                        imgSrc.Dispose();
                    }
                }
                else
                {
                    Common.Loger.WriteLine("CompressionImage failed: srcstream is null", Common.LogLevel.Bug);
                    isneedDeleted = false;
                }
            }
            catch (Exception ex)
            {
                Common.Loger.WriteLine("CompressionImage failed: " + ex.Message, Common.LogLevel.Bug);
                isneedDeleted = false;
            }
            return isneedDeleted;
        }

        /// <summary>
        /// Finds the installed GDI+ encoder whose FormatID equals the format's Guid, or returns
        /// null when none matches.
        /// </summary>
        ImageCodecInfo GetEncoder(ImageFormat imageformat)
        {
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            if (encoders != null)
            {
                foreach (ImageCodecInfo encoder in encoders)
                {
                    if (encoder.FormatID == imageformat.Guid)
                    {
                        return encoder;
                    }
                }
            }
            return null;
        }
    }
}
