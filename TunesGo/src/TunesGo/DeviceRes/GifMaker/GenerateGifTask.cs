/*
 * Builds an animated GIF either from a time range of a video or from a list of still images, as an
 * asynchronous task that reports progress from 0 to 100. For video, a COM decoder writes numbered
 * frames into a fresh temp folder. While that blocking call runs, a timer feeds placeholder
 * progress up to 50. The frames are then scaled, turned to the video orientation and encoded in
 * frame-number order for the 50–100 range. For images, each picture is shrunk into a thumbnails
 * folder, and a property list naming the frames, destination and frame delay is handed to a helper
 * executable. The constructor used fixes the mode, and OutGifFileName holds the output path once a
 * handler has built it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections.Generic;
using Syromex.Multimedia;
using Syromex.COM;
using Gif.Components;
using Foundation;
using TunesGo.DeviceRes.GifMaker;
using System.Windows.Forms;

namespace TunesGo.DeviceRes.GifMaker
{
    public class GenerateGifTask : ZALRELIN.Device.AsyncTask
    {
        private GifMakeType gifMakeType;
        private string videoFileName;
        private Size gifSize;
        private float frameRate;
        private double startTime;
        private double endTime;
        private string gifOutPutPath;
        private string outputGifFileName;
        private List<string> imageFiles;
        /// <summary>
        /// COM decoder that exists only during video decoding; it is released through
        /// DisposeRemoteVideoToImages.
        /// </summary>
        private VideoToImages.IRemoteVideoToImages remoteVideotoimages = null;
        private string tempImagesDir;
        /// <summary>
        /// Raised on a thread-pool thread while the blocking decode runs, adding one point of
        /// placeholder progress per tick.
        /// </summary>
        private System.Timers.Timer decodeVideoToiamgesTimer;
        private int virtualProgess;
        private EXIFOrientation videoOrientation;
        public GenerateGifTask(string videoFile, string gifOutPutPath,EXIFOrientation videoOrientation, Size gifSize, float frameRate, double startTime, double endTime)
            : base()
        {
            this.AutoStart = false;
            this.gifMakeType = GifMakeType.VideoToGif;
            this.videoOrientation = videoOrientation;
            this.videoFileName = videoFile;
            this.gifSize = gifSize;
            this.frameRate = frameRate;
            this.startTime = startTime;
            this.endTime = endTime;
            this.gifOutPutPath = gifOutPutPath;

            decodeVideoToiamgesTimer = new System.Timers.Timer();
            // Longer clips get slower ticks so the placeholder progress spreads over a longer
            // decode. Under 6 s the interval is 1000 ms, from 6 s up to 10 s it is 2000 ms, from
            // 10 s up to 30 s it is 3000 ms, and 5000 ms beyond. For example, an 8-second range
            // gives 2000 ms, so reaching the cap of 50 takes 50 ticks, about 100 seconds.
            double dur = endTime - startTime;
            int interval = 1000;
            if (dur < 6)
            {
                interval = 1000;
            }
            else if (dur >= 6 && dur < 10)
            {
                interval = 2000;
            }
            else if (dur >= 10 && dur < 30)
            {
                interval = 3000;
            }
            else
            {
                interval = 5000;
            }
            decodeVideoToiamgesTimer.Interval = interval;
            decodeVideoToiamgesTimer.Elapsed += new System.Timers.ElapsedEventHandler(decodeVideoToiamgesTimer_Elapsed);
            decodeVideoToiamgesTimer.Enabled = false;
        }

        void decodeVideoToiamgesTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Progress is capped at 50, the share reserved for decoding, and once the counter
            // passes 50 the timer switches itself off.
            virtualProgess++;
            base.OnProgress(Math.Min(virtualProgess, 50));
            if (virtualProgess > 50)
            {
                decodeVideoToiamgesTimer.Enabled = false;
            }
        } 

        /// <summary>
        /// Image mode: the frames are the given files, and the decode timer is not created.
        /// </summary>
        public GenerateGifTask(List<string> imageFiles, string gifOutPutPath, Size gifSize, float frameRate)
            : base()
        {
            this.AutoStart = false;
            this.gifMakeType = GifMakeType.ImagesToGif;
            this.imageFiles = imageFiles;
            this.gifSize = gifSize;
            this.frameRate = frameRate;
            this.gifOutPutPath = gifOutPutPath;
        }

        /// <summary>
        /// Dispatches on the mode fixed by the constructor; image mode goes through the
        /// helper-executable path rather than the in-process encoder. tempImagesDir is then added
        /// to the shared Global.temDirs list whatever the result.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            bool result = true;

            if (gifMakeType == GifMakeType.VideoToGif)
            {
                result = VideoToGifHangle();
            }
            else if (gifMakeType == GifMakeType.ImagesToGif)
            {
                result = MacToGifHangle(false);
            }

            Global.temDirs.Add(tempImagesDir);

            return result;
        }

        /// <summary>
        /// Fills the dictionary the helper executable reads (type, content as frame paths, dstPath,
        /// and DelayTime in seconds) and saves it as makegif.plist in the system temp folder.
        /// Progress starts at 40 for video frames or 0 for images, then rises by 10 after filling
        /// and again after writing, so images reach 20 before the helper runs. A cancellation seen
        /// at a checkpoint returns false; once the helper has been run, the result is true whatever
        /// it printed.
        /// </summary>
        private bool MacToGifHangle(bool isVideo)
        {
            bool result = false;

            NSMutableDictionary Data = new NSMutableDictionary();
            Data.Add(new NSString("type"), new NSString("photo"));
            NSMutableArray array = new NSMutableArray();            
            string makeGifFilePath = System.IO.Path.Combine(Path.GetTempPath(), "makegif.plist");

            int progress = 0;
            if (isVideo)
            {
                progress = 40;
                base.OnProgress(progress);
                if (base.IsCancelled)
                {
                    return false;
                }

                // Frames go in the order Directory.GetFiles returns them, each with a fixed
                // 0.25-second delay.
                string[] pictures = Directory.GetFiles(tempImagesDir);

                foreach(string ss in pictures)
                   array.Add(new NSString(ss));
                Data.Add(new NSString("content"), array);                                                                         
                outputGifFileName = Path.Combine(gifOutPutPath, string.Format("{0}_{1}.gif", Application.ProductName, DateTime.Now.ToString("yyyyMMddHHmmss")));
                Data.Add(new NSString("dstPath"), new NSString(outputGifFileName));
                Data.Add(new NSString("DelayTime"), new NSNumber(0.25));
            }
            else
            {
                // The output name is ProductName_yyyyMMddHHmmss.gif, built from the current time
                // to the second.
                string gifPrefix = "{0}_{1}";
                string proName = Application.ProductName;
                string datetime = DateTime.Now.ToString("yyyyMMddHHmmss");
                string gifPrefix2 = string.Format(gifPrefix, proName, datetime );
                outputGifFileName = Path.Combine(gifOutPutPath, string.Format("{0}.gif", gifPrefix2));
                string thumbnailsDir = Path.Combine(gifOutPutPath, "thumbnails");
                if (!Directory.Exists(thumbnailsDir))
                {
                    Directory.CreateDirectory(thumbnailsDir);
                }

                //创建缩略图
                List<string> nimageFiles = new List<string>();
                foreach (string file in imageFiles)
                {
                    // Breaking here still falls through to the checkpoint after the dictionary is
                    // filled, which then returns false.
                    if (base.IsCancelled)
                    {
                        break;
                    }

                    Bitmap bitmap = new Bitmap(file);
                    // A thumbnail is made only when a target size is set and the picture exceeds
                    // it in either dimension; smaller pictures are saved unscaled. GetThumbnail
                    // takes height before width and disposes the bitmap it is given.
                    if (gifSize.Width > 0 || gifSize.Height > 0)
                    {
                        //如果设置的尺寸大于原始大小,缩略图默认大小为原图大小
                        if (bitmap.Width > gifSize.Width || bitmap.Height > gifSize.Height)
                        {
                            //按用户选择的尺寸大小截取
                            bitmap = GetThumbnail(bitmap, gifSize.Height, gifSize.Width);
                        }
                    }
                    // Thumbnails keep the source file name, so content lists the copies in the
                    // thumbnails folder rather than the originals.
                    string newFile = Path.Combine(thumbnailsDir, Path.GetFileName(file));
                    bitmap.Save(newFile);
                    nimageFiles.Add(newFile);
                }

                foreach (string ss in nimageFiles)
                    array.Add(new NSString(ss));
                Data.Add(new NSString("content"), array);
                Data.Add(new NSString("dstPath"), new NSString(outputGifFileName));
                // The delay is the reciprocal of the frame rate, for example 4 fps gives 0.25 s; a
                // rate of zero or less falls back to 0.5 s.
                Data.Add(new NSString("DelayTime"), new NSNumber(frameRate > 0 ? 1 / frameRate : 0.5));
            }
            progress += 10;
            base.OnProgress(progress);
            if (base.IsCancelled)
            {
                return result;
            }
            // The second argument false asks for a non-atomic write of the property list.
            Data.WriteToFile(makeGifFilePath, false);

            progress += 10;
            base.OnProgress(progress);
            if (base.IsCancelled)
            {
                return result;
            }
            //执行GifGenerator
            CmdRunIbx(makeGifFilePath);
            result = true;
            return result;
        }
        /// <summary>
        /// Runs the helper executable with the property-list path as its only argument and blocks
        /// until it exits. The current directory is first switched to the application path so the
        /// relative ../MonoBundle path resolves against it; this change lasts for the whole
        /// process. Any exception is logged and not rethrown.
        /// </summary>
        private void CmdRunIbx(string Arguments)
        {
            try
            {
                Environment.CurrentDirectory = ZALRELIN.Configuration.BaseConfig.AppPath;
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.EnableRaisingEvents = false;
                p.StartInfo.FileName = "../MonoBundle/GifGenerator";
                p.StartInfo.Arguments = Arguments;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.UseShellExecute = false;
                p.Start();
                // Standard output is read to the end before WaitForExit, so a full output pipe
                // cannot stall the child while this thread waits on it.
                string msg = p.StandardOutput.ReadToEnd();
                ZALRELIN.Common.Loger.Trace("GifGenerator retData = " + msg);
                p.WaitForExit();
                p.Close();
            }
            catch (Exception ex) 
            { 
                ZALRELIN.Common.Loger.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Decodes the clip between startTime and endTime into image files in a new GUID-named
        /// folder under TEMP, then encodes them. The finally block stops the timer and releases the
        /// COM decoder on every path. Returns true when no frames were produced, and false on
        /// cancellation or any exception.
        /// </summary>
        private bool VideoToGifHangle()
        {
            bool result = true;
            try
            {
                remoteVideotoimages = new VideoToImages.IRemoteVideoToImages();

                tempImagesDir = System.IO.Path.Combine(Environment.GetEnvironmentVariable("TEMP"), Guid.NewGuid().ToString());
                if (!Directory.Exists(tempImagesDir))
                {
                    Directory.CreateDirectory(tempImagesDir);
                }

                decodeVideoToiamgesTimer.Enabled = true;
                remoteVideotoimages.VideoToImages(videoFileName, tempImagesDir, 0, 0, DEC_MODEL.DEC_MODEL_VideoToImages, startTime, endTime);
                decodeVideoToiamgesTimer.Enabled = false;

                base.OnProgress(50);
                if (base.IsCancelled)
                {
                    return false;
                }

                string[] images = System.IO.Directory.GetFiles(tempImagesDir);
                if (images.Length > 0)
                {
                    // Keys are frame numbers parsed from the file names. A name that is not an
                    // integer makes int.Parse throw, and two names parsing to the same number
                    // (such as 1 and 01) make Add throw; either way the catch sets result to
                    // false.
                    Dictionary<int, string> imagesDic = new Dictionary<int, string>();
                    foreach (string file in images)
                    {
                        if (base.IsCancelled)
                        {
                            return false;
                        }
                        string fileName = Path.GetFileNameWithoutExtension(file);
                        imagesDic.Add(int.Parse(fileName), file);
                    }

                    if (base.IsCancelled)
                    {
                        return false;
                    }
                    result = ImagesToGifHandle(imagesDic);
                }
            }
            catch (Exception exc)
            {
                result = false;
                ZALRELIN.Common.Loger.Write(exc);
            }
            finally
            {
                decodeVideoToiamgesTimer.Enabled = false;
                DisposeRemoteVideoToImages();
            }
            return result;
        }

        /// <summary>
        /// Walks keys 1, 2, 3 and so on, skipping numbers absent from the dictionary. This gives
        /// numeric order where a plain file listing would put 10 before 2. The loop ends once
        /// images.Count frames have been added or on cancellation; Finish is called either way, and
        /// the result is false if cancelled.
        /// </summary>
        private bool ImagesToGifHandle(Dictionary<int, string> images)
        {
            try
            {
                AnimatedGifEncoder gifEncoder = new AnimatedGifEncoder();
                string gifPrefix = string.Format("{0}_{1}", Application.ProductName, DateTime.Now.ToString("yyyyMMddHHmmss"));
                outputGifFileName = Path.Combine(gifOutPutPath, string.Format("{0}.gif", gifPrefix));
                gifEncoder.Start(outputGifFileName);
                gifEncoder.SetFrameRate(this.frameRate);
                // A repeat count of 0 makes the GIF loop forever.
                gifEncoder.SetRepeat(0);
                int doneCount = 0;
                int currentIndex = 1;
                string currentFile = string.Empty;
                images.TryGetValue(currentIndex, out currentFile);
                while (true)
                {
                    if (base.IsCancelled)
                    {
                        break;
                    }

                    if (!string.IsNullOrEmpty(currentFile) && File.Exists(currentFile))
                    {
                        if (base.IsCancelled)
                        {
                            break;
                        }

                        Bitmap bitmap = new Bitmap(currentFile);
                        if (gifSize.Width > 0 || gifSize.Height > 0)
                        {
                            if (bitmap.Width > gifSize.Width || bitmap.Height > gifSize.Height)
                            {
                                bitmap = GetThumbnail(bitmap, gifSize.Height, gifSize.Width);
                            }
                        }

                        // Frames are turned to match the recorded orientation: Bottom by 180°,
                        // Left by 90° clockwise and Right by 270° clockwise. Top and any other
                        // value are left as decoded.
                        if (gifMakeType == GifMakeType.VideoToGif)
                        {
                            switch (videoOrientation)
                            {
                                case EXIFOrientation.Top:
                                    break;
                                case EXIFOrientation.Bottom:
                                    bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                    break;
                                case EXIFOrientation.Left:
                                    bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                    break;
                                case EXIFOrientation.Right:
                                    bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                    break;
                                default:
                                    break;
                            }
                        }
                        gifEncoder.AddFrame(bitmap);
                        doneCount++;
                        // Maps frame progress into 50–100 with integer division; for example, the
                        // 3rd of 10 frames reports 50 + 150 / 10 = 65.
                        base.OnProgress(50 + doneCount * 50 / images.Count);
                        if (doneCount >= images.Count)
                        {
                            break;
                        }
                    }
                    //Next
                    currentIndex++;
                    images.TryGetValue(currentIndex, out currentFile);
                }
                gifEncoder.Finish();
                return !base.IsCancelled ? true : false;
            }
            catch (Exception exc)
            {
                ZALRELIN.Common.Loger.Write(exc);
                return false;
            }
        }

        /// <summary>
        /// Encodes the listed files in list order with the in-process encoder, scaling them like
        /// the dictionary overload but without rotation. Progress spans the full 0–100; for
        /// example, the 1st of 4 files reports 25.
        /// </summary>
        private bool ImagesToGifHandle(List<string> images)
        {
            try
            {
                AnimatedGifEncoder gifEncoder = new AnimatedGifEncoder();
                string gifPrefix = string.Format("{0}_{1}", Application.ProductName, DateTime.Now.ToString("yyyyMMddHHmmss"));
                outputGifFileName = Path.Combine(gifOutPutPath, string.Format("{0}.gif", gifPrefix));
                gifEncoder.Start(outputGifFileName);
                gifEncoder.SetFrameRate(this.frameRate);
                gifEncoder.SetRepeat(0);
                int doneCount = 0;

                foreach (string file in images)
                {
                    if (base.IsCancelled)
                    {
                        break;
                    }
                    Bitmap bitmap = new Bitmap(file);
                    if (gifSize.Width > 0 || gifSize.Height > 0)
                    {
                        if (bitmap.Width > gifSize.Width || bitmap.Height > gifSize.Height)
                        {
                            bitmap = GetThumbnail(bitmap, gifSize.Height, gifSize.Width);
                        }
                    }

                    doneCount++;
                    base.OnProgress(doneCount * 100 / images.Count);
                    gifEncoder.AddFrame(bitmap);
                }
                gifEncoder.Finish();

                return !base.IsCancelled ? true : false;
            }
            catch (Exception exc)
            {
                ZALRELIN.Common.Loger.Write(exc);
                return false;
            }
        }

        /// <summary>
        /// Returns a new destWidth × destHeight bitmap with the source scaled to fit inside it,
        /// aspect ratio kept, centred on a transparent background, and disposes the source.
        /// Comparing sWidth*destHeight with sHeight*destWidth picks the limiting side without
        /// dividing. For a 1920×1080 source into 480×480, width limits, so the image is drawn at
        /// 480×270 with a y offset of (480−270)/2 = 105. A source that already fits is drawn at its
        /// own size, centred.
        /// </summary>
        public Bitmap GetThumbnail(Bitmap b, int destHeight, int destWidth)
        {
            System.Drawing.Image imgSource = b;
            ImageFormat thisFormat = imgSource.RawFormat;
            int sW = 0, sH = 0;
            int sWidth = imgSource.Width;
            int sHeight = imgSource.Height;
            if (sHeight > destHeight || sWidth > destWidth)
            {
                if ((sWidth * destHeight) > (sHeight * destWidth))
                {
                    sW = destWidth;
                    sH = (destWidth * sHeight) / sWidth;
                }
                else
                {
                    sH = destHeight;
                    sW = (sWidth * destHeight) / sHeight;
                }
            }
            else
            {
                sW = sWidth;
                sH = sHeight;
            }
            Bitmap outBmp = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(outBmp);
            g.Clear(Color.Transparent);
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(imgSource, new Rectangle((destWidth - sW) / 2, (destHeight - sH) / 2, sW, sH), 0, 0, imgSource.Width, imgSource.Height, GraphicsUnit.Pixel);
            g.Dispose();
            EncoderParameters encoderParam = new EncoderParameters();
            long[] qualitys = new long[1];
            qualitys[0] = 100;
            EncoderParameter encoderTmpParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qualitys);
            encoderParam.Param[0] = encoderTmpParam;
            imgSource.Dispose();
            return outBmp;
        }

        /// <summary>
        /// Releases the COM decoder first, then cancels through the base class.
        /// </summary>
        public override void Cancel()
        {
            DisposeRemoteVideoToImages();
            base.Cancel();
        }

        protected override void Dispose(bool disposing)
        {
            DisposeRemoteVideoToImages();
            base.Dispose(disposing);
        }

        private void DisposeRemoteVideoToImages()
        {
            if (remoteVideotoimages != null)
            {
                // The field is cleared before release, so a later call from Cancel, Dispose or the
                // decode's finally block finds null and does nothing.
                VideoToImages.IRemoteVideoToImages v = remoteVideotoimages;
                remoteVideotoimages = null;
                try
                {
                    Syromex.COM.COMHelper.DisposeComObject(v);
                    Marshal.FinalReleaseComObject(v);
                }
                catch (Exception exc)
                {
                    ZALRELIN.Common.Loger.Write(exc);
                }
            }
        }

        /// <summary>
        /// Null until one of the handlers has built the output path.
        /// </summary>
        public string OutGifFileName
        {
            get
            {
                return outputGifFileName;
            }
        }
    }
}
