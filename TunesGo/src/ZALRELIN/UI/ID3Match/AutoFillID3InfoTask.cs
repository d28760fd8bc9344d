/*
 * Fills in a track's tag data in three steps: it converts a clip of the device media to a WAV
 * file, queries GNSDKQueryTask with that audio, and fetches covers when the media has no artwork,
 * then stores the result through ID3InfoStoreCenter. AutoFillID3InfoTask drives these steps for
 * one track and reports progress in bands: 5–25 while converting, 40–60 while querying, 60–80
 * while searching covers, then 90. AutoFixID3InfoTask runs a prepared array of such tasks two at a
 * time. Every conversion is queued on one static scheduler. The two public tasks start with
 * AutoStart off, so the caller must start them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web;
using TunesGo;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using Syromex.COM;
using Syromex.Multimedia;
using Syromex.Multimedia.Converter;
using System.Reflection;
namespace ZALRELIN.UI.ID3Match
{
    /// <summary>
    /// Runs the whole fill for one media item on the AsyncTask worker and leaves the final tag in
    /// Tag.
    /// </summary>
    public class AutoFillID3InfoTask : AsyncTask
    {
        private IIOSMedia media;

        /// <summary>
        /// Starts as tag data read from the media and is replaced by the query result when the
        /// query succeeds.
        /// </summary>
        private MediaID3Info tag;
        /// <summary>
        /// Passed to ID3InfoStoreCenter when storing, and sets the number of covers requested: 1
        /// when true, 10 otherwise.
        /// </summary>
        private bool isAutoFix;
        /// <summary>
        /// Passed unchanged to GNSDKQueryTask.
        /// </summary>
        private bool fillAll;
        /// <summary>
        /// AutoStart is false, so the task does nothing until the caller starts it, for example
        /// through AutoFixID3InfoTask.
        /// </summary>
        public AutoFillID3InfoTask(IIOSMedia media, string coverPath, bool fillAll = false, bool isAutoFix = true)
        {
            this.media = media;
            this.tag = new MediaID3Info(media);
            this.tag.CoversPath = coverPath;
            this.isAutoFix = isAutoFix;
            this.fillAll = fillAll;
            this.AutoStart = false;
        }

        /// <summary>
        /// Only holds the query result after OnWork finished with a successful query; before that
        /// it is the tag built from the media.
        /// </summary>
        public MediaID3Info Tag
        {
            get
            {
                return tag;
            }
        }

        /// <summary>
        /// Converts, queries, fetches covers and stores, in that order, each step running only when
        /// the previous one succeeded. With null media every step is skipped, success stays false,
        /// and the final AND with base.OnWork makes the task fail.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            bool success = false;


            OnProgress(new CancelableProgressChangedEventArgs(5, null));
            if (media != null)
            {
                // When no query is needed the conversion and query are skipped and success is set
                // directly, so covers and storage still run.
                if (tag.NeedQueryGNSDK)
                {
                    // The temporary WAV is named after the media title, with invalid file-name
                    // characters replaced by '_', inside the music cache folder.
                    string pcmPath = Path.Combine(TGConfig.AppConfig.WorkingDirectory.MusicCachePath, Global.ReplaceFileNameInvalidChars(media.Title, '_') + ".wav");

                    // The conversion is started and awaited inline on this worker thread, so this
                    // method blocks until the scheduler has run it.
                    using (var convert = new ConvertToGNSDKFomatTask(media, pcmPath))
                    {
                        // Conversion progress is mapped into the 5–25 band of this task's
                        // progress.
                        convert.ProgressChanged += this.convert_ProgressChanged;
                        convert.Start();
                        convert.WaitDone();
                        // The WAV file's existence is the only success check for the conversion;
                        // the converter's own result is not read.
                        if (File.Exists(pcmPath))
                        {
                            this.OnProgress(40);
                            using (Stream pcmStream = new FileStream(pcmPath, FileMode.Open, FileAccess.Read))
                            {
                                // The query reads the WAV from an open file stream, so both are
                                // disposed before the temp file is deleted below.
                                using (var queryTask = new GNSDKQueryTask(pcmStream, this.tag, fillAll))
                                {
                                    queryTask.ProgressChanged += this.queryTask_ProgressChanged;
                                    // ExecuteTask runs the query as a child of this task; only a
                                    // true result replaces the tag and marks success.
                                    if (base.ExecuteTask(queryTask))
                                    {
                                        this.tag = queryTask.Tag;
                                        OnProgress(60);
                                        success = true;
                                    }
                                }
                            }
                            // The temp WAV is deleted whether or not the query succeeded.
                            Global.DeleteTempFile(pcmPath);
                        }
                        else
                        {
                            Trace.Write("Format convert Failed.");
                            success = false;
                        }
                    }
                }
                else
                {
                    success = true;
                }
                // Covers are searched only when the device media has no artwork; the search result
                // does not affect success.
                if (success && !media.HasArtwork)
                {
                    this.GetCovers();
                }

                if (success)
                {
                    // Storage only happens after a successful query (or no query at all), and its
                    // result becomes the task's result.
                    success = ID3InfoStoreCenter.InsertID3Info(tag, false, this.isAutoFix);
                }
                GC.Collect();
            }
            success &= base.OnWork(workUserState);
            return success;
        }

        /// <summary>
        /// Returns true at once when the tag already holds covers. Otherwise it runs a cover search
        /// on the tag's artist, album and title, saving into the tag's cover path. Any exception is
        /// swallowed and reported as false.
        /// </summary>
        private bool GetCovers()
        {
            try
            {
                if (this.tag.Covers.Count > 0)
                {
                    return true;
                }
                // Asks for 1 cover when auto-fixing and up to 10 otherwise.
                var coverSearch = new CoverQueryTask(this.tag.Artist, this.tag.Album_name, this.tag.Track_title, this.tag.CoversPath, isAutoFix ? 1 : 10);
                coverSearch.ProgressChanged += this.converTask_ProgressChanged;
                coverSearch.Start();
                // Only a finished search replaces the tag's covers and moves progress to 90.
                if (coverSearch.WaitDone())
                {
                    this.tag.Covers = coverSearch.Imagelist;
                    OnProgress(90);
                    return true;
                }
                return false;
            }
            catch
            {

            }
            return false;
        }
        private void converTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Maps cover-search progress into the 60–80 band; for example, 50% becomes 50 * 0.2 +
            // 60 = 70.
            OnProgress((int)(e.ProgressPercentage * 0.2) + 60);
        }
        private void queryTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Maps query progress into the 40–60 band; for example, 100% becomes 20 + 40 = 60.
            OnProgress((int)(e.ProgressPercentage * 0.2) + 40);
        }
        private void convert_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Maps conversion progress into the 5–25 band; for example, 50% becomes 10 + 5 = 15.
            OnProgress((int)(e.ProgressPercentage * 0.2) + 5);
        }


    }
    /// <summary>
    /// Runs a list of prepared tasks in batches of two and waits for each batch before starting the
    /// next one.
    /// </summary>
    public class AutoFixID3InfoTask : AsyncTask
    {
        IAsyncTask[] allTask;
        public AutoFixID3InfoTask(IAsyncTask[] allTask)
        {
            this.allTask = allTask;
            this.AutoStart = false;
        }
        /// <summary>
        /// Fills a two-slot batch and runs it each time it is full, then runs whatever is left
        /// over. A null task array throws inside the try, so the task fails.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            bool success = false;
            try
            {
                int parallelCount = 2;
                IAsyncTask[] temp = new IAsyncTask[parallelCount];
                // The 1-based counter makes i % parallelCount == 0 on every second task. With 5
                // tasks, [t0,t1] and [t2,t3] run inside the loop and [t4] is left in slot 0.
                for (int i = 1; i <= allTask.Length; i++)
                {
                    temp[(i - 1) % parallelCount] = allTask[i - 1];
                    if (i % parallelCount == 0)
                    {
                        ExecuteTask(temp);
                        temp = new IAsyncTask[parallelCount];
                    }
                }
                // Collects the non-null leftover slots. With an even task count, the last batch
                // was already run, temp is all null, and an empty array is passed on.
                List<IAsyncTask> last = new List<IAsyncTask>();
                for (int i = 0; i < temp.Length; ++i)
                {
                    if (temp[i] != null)
                    {
                        last.Add(temp[i]);
                    }
                }
                ExecuteTask(last.ToArray());

                success = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                success = false;
            }
            success &= base.OnWork(workUserState);
            return success;
        }

        /// <summary>
        /// Starts every entry that is an AsyncTask and then blocks until the whole batch is done.
        /// Entries that are not AsyncTask are not started here but are still waited on.
        /// </summary>
        private static void ExecuteTask(IAsyncTask[] temp)
        {
            for (int i = 0; i < temp.Length; i++)
            {
                AsyncTask task = temp[i] as AsyncTask;
                if (task != null)
                    task.Start();
            }
            // An empty batch returns before a ParallelAsyncTask is created.
            if (temp.Length < 1)
            {
                return;
            }

            new ParallelAsyncTask(temp).WaitAll(temp);
        }

    }
    #region Convert
    /// <summary>
    /// Converts one IMedia into a PCM WAV file through a COM converter, blocking on the worker
    /// until the converter signals the end or stops responding.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    class ConvertToGNSDKFomatTask : AsyncTask
    {
        static readonly IAsyncTaskScheduler scheduler = new SingleAsyncTaskScheduler(); // 成员灾难，每次只能转换一个，不然目录冲突

        private IRemoteMediaConverter converter;
        private IMedia inputMedia;
        private Stream outputStream;
        /// <summary>
        /// Set by the progress agent when the converter reports an end state; it exists only while
        /// StartConverter is waiting.
        /// </summary>
        private AutoResetEvent convertDoneEvent;
        private string outFileName;

        /// <summary>
        /// outputStream is stored, but InitConverter only writes to outFileName. Both constructors
        /// queue the task on the shared scheduler as soon as it is constructed.
        /// </summary>
        public ConvertToGNSDKFomatTask(IMedia inputMedia, Stream outputStream)
        {
            this.inputMedia = inputMedia;
            this.outputStream = outputStream;
            scheduler.Add(this);
        }
        public ConvertToGNSDKFomatTask(IMedia inputMedia, string outFileName)
        {
            this.inputMedia = inputMedia;
            this.outFileName = outFileName;
            scheduler.Add(this);
        }

        /// <summary>
        /// The result of the whole conversion comes from DoConvert.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            return this.DoConvert();
        }

        /// <summary>
        /// The field is copied to a local and cleared before release, so a second call finds null
        /// and does nothing. Clearing Progress first stops callbacks into this task. Release errors
        /// are only logged.
        /// </summary>
        private void DisposeConverter()
        {
            if (converter != null)
            {
                IRemoteMediaConverter converter = this.converter;
                this.converter = null;
                try
                {
                    converter.Progress = null;

                    converter.DisposeComObject();
                    // FinalReleaseComObject drops every runtime-callable-wrapper reference at
                    // once, so the converter must not be used through this object afterwards.
                    Marshal.FinalReleaseComObject(converter);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Requires InitConverter to have run. It starts the converter and waits until the done
        /// event is set, then cleans up.
        /// </summary>
        private bool StartConverter()
        {

            this.convertDoneEvent = new AutoResetEvent(false);

            if (converter.Start() == COMReturns.S_OK)
            {
                bool isDone;
                do
                {
                    // Waits in 10-second slices, so a converter that died without a callback is
                    // noticed at most about 10 seconds later.
                    isDone = convertDoneEvent.WaitOne(10 * 1000, false);
                    // A timeout with a dead or unreachable converter sets the event itself and
                    // ends the loop.
                    if (!isDone && !CheckConverterAlive())
                    {
                        convertDoneEvent.Set();
                        isDone = true;
                    }
                }
                while (!isDone);
            }

            // The event is closed and the field cleared, so a later OnConvertCompleted call sees
            // null and does not touch the closed handle.
            AutoResetEvent eventDone = convertDoneEvent;
            if (eventDone != null)
            {
                eventDone.Close();
                convertDoneEvent = null;
            }
            // On cancel the converter is stopped and kept, and its progress callback is detached.
            // Otherwise it is released; the next DoConvert also releases any leftover converter
            // first.
            if (this.IsCancelled)
            {
                converter.Progress = null;

                converter.Stop();

            }
            else
            {
                this.DisposeConverter();
            }

            // The result is the base task's IsSuccess state, not the converter's return code.
            return this.IsSuccess;
        }

        /// <summary>
        /// Releases any earlier converter, builds a fresh one and runs it; any exception is logged
        /// and returns false.
        /// </summary>
        private bool DoConvert()
        {
            var success = false;
            try
            {
                this.DisposeConverter();
                this.InitConverter();
                success = this.StartConverter();
            }
            catch (Exception ex)
            {
                Trace.Write(ex.ToString());
            }
            return success;
        }

        /// <summary>
        /// Sets the output file and storage, attaches the progress agent, adds the input media as
        /// the only source on the timeline, and sets the encoding parameters. With null inputMedia
        /// no source is added.
        /// </summary>
        private void InitConverter()
        {
            converter = RemoteMediaConverterHelper.CreateInstance();
            IFileConsumer outputFile = new FileConsumer(this.outFileName);
            this.converter.OutputFile = this.outFileName;
            this.converter.OutputStorage = new FileDirectoryConsumer(outputFile);


            // The agent routes converter callbacks back to OnProgress, Cancel and
            // OnConvertCompleted on this task.
            this.converter.Progress = new ConvertProgressAgent(this);
            // create source and add to converter
            double convertTimeline = 0.0;
            if (this.inputMedia != null)
            {
                IConvertSource source = this.converter.Sources.Add(this.inputMedia.FileName,
                    new DeviceFileProvider(this.inputMedia, false), DEC_MODEL.DEC_MODEL_WSCVT, convertTimeline);
                convertTimeline += source.TimeLength;
                // Each COM object obtained from the converter is released as soon as it has been
                // configured.
                Marshal.ReleaseComObject(source);
            }
            // set encode params
            IMediaEncodeParams encodeParams = this.converter.EncodeParams;
            InitEncodeParams(encodeParams);
            // Limits the encode to the clip range given by EncodeClipTime(0, 20) instead of the
            // whole source.
            this.converter.ClipTime = new EncodeClipTime(0, 20);
            Marshal.ReleaseComObject(encodeParams);
        }

        /// <summary>
        /// Configures a WAV container with an audio-only, uncompressed PCM stream: 44100 Hz, 2
        /// channels, 16 bits per sample, two-pass and VBR off.
        /// </summary>
        private void InitEncodeParams(IMediaEncodeParams encodeParams)
        {
            encodeParams.FileFourCC = MediaUtils.MakeFourCC("WAV ");
            encodeParams.UseTwoPass = false;
            encodeParams.DisableVideo = true;
            encodeParams.DisableAudio = false;

            // get the audio params
            IAudioEncodeParams audioParams = encodeParams.AudioEncodeParams;
            audioParams.FourCC = MediaUtils.MakeFourCC("PCM ");
            audioParams.SampleRate = 44100;
            audioParams.Bitrate = 128 * 1000;
            audioParams.Channels = 2;
            audioParams.UseVBR = false;
            audioParams.MaxBitrate = 256000;
            audioParams.BitsPerSample = 16;

            Marshal.ReleaseComObject(audioParams);
        }

        /// <summary>
        /// Returns false when the converter does not implement IComObjectAlive or the COM call
        /// throws, so StartConverter then treats it as dead.
        /// </summary>
        private bool CheckConverterAlive()
        {
            var isAlive = false;
            try
            {
                var alive = converter as IComObjectAlive;
                if (alive != null)
                    isAlive = (alive.IsAlive() == COMReturns.S_OK);
            }
            catch (COMException ex)
            {
                Trace.WriteLine(ex.Message);
            }
            return isAlive;
        }
        #region Convert event handler

        /// <summary>
        /// The succeeded flag is not used; every end state simply releases the wait in
        /// StartConverter.
        /// </summary>
        private void OnConvertCompleted(bool succeeded)
        {
            if (this.convertDoneEvent != null)
            {
                this.convertDoneEvent.Set();
            }
        }

        /// <summary>
        /// Callback object handed to the COM converter; it turns encoding steps into progress,
        /// cancellation and completion on its owner.
        /// </summary>
        public class ConvertProgressAgent : IMediaConvertProgress
        {
            ConvertToGNSDKFomatTask owner;

            public ConvertProgressAgent(ConvertToGNSDKFomatTask owner)
            {
                this.owner = owner;
            }
            #region IMediaConvertProgress Members

            /// <summary>
            /// The return value is the converter's answer to each step. It is 1 only when a begin
            /// or progress step arrives after the owner was cancelled, and 0 in all other cases.
            /// </summary>
            int IMediaConvertProgress.OnProgress(MediaEncodingStep step, int progress, int progressMax)
            {
                var result = 0;

                switch (step)
                {
                    case MediaEncodingStep.CONVERT_ST_BEGIN:
                    case MediaEncodingStep.CONVERT_ST_PROGRESS:
                        // Scales to percent; for example, progress 30 of progressMax 120 gives
                        // 3000 / 120 = 25.
                        CancelableProgressChangedEventArgs e = new CancelableProgressChangedEventArgs((progress * 100) / progressMax, null);
                        owner.OnProgress(e);
                        if (owner.IsCancelled)
                        {
                            result = 1;
                        }
                        break;

                    case MediaEncodingStep.CONVERT_ST_FAILED:
                        owner.OnConvertCompleted(false);
                        break;

                    // Cancelled and unknown-error steps mark the owner cancelled, so
                    // StartConverter stops the converter instead of releasing it.
                    case MediaEncodingStep.CONVERT_ST_CANCELLED:
                    case MediaEncodingStep.CONVERT_ST_UNKNOWNERROR:
                        owner.Cancel();
                        owner.OnConvertCompleted(false);
                        break;

                    case MediaEncodingStep.CONVERT_ST_END:
                        owner.OnConvertCompleted(true);
                        break;
                }

                return result;
            }
            #endregion
        }
        #endregion

    }

    #endregion
}
