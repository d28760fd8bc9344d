using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using Syromex.COM;
using Syromex.Multimedia;
using Syromex.Multimedia.Converter;
using TunesGo.Util;
using ZALRELIN.Device;

namespace TunesGo.ToolBox.RingtoneMaker
{
    /// <summary>
    /// Cuts the part of the song into a ringtone with the media converter and saves it: to a file
    /// on the PC, or to the phone as a song of the Ringtone category (an m4r on an iPhone, an mp3
    /// on Android). Shows the progress and the outcome. The media converter takes no fade, so the
    /// part is cut as it is, fadeInOut or not.
    /// </summary>
    public class MakerProgressForm : ProgressForm
    {
        private readonly string filePath;
        private readonly double startPos;
        private readonly double length;
        private readonly string ringtonePath;
        private readonly string ringtoneName;
        private readonly EventHandler uploaded;

        public MakerProgressForm(string filePath, double startPos, double length, bool fadeInOut, string ringtonePath)
        {
            this.filePath = filePath;
            this.startPos = startPos;
            this.length = length;
            this.ringtonePath = ringtonePath;
            this.Text = MultiLanUtils.RingtoneMakerTitle;
            this.lblTitle.Text = MultiLanUtils.SavingRingtoneStr;
            this.quitAskCancel = true;
        }

        public MakerProgressForm(string filePath, double startPos, double length, bool fadeInOut, IMobileDevice device, string ringtoneName, EventHandler uploaded)
            : this(filePath, startPos, length, fadeInOut, null)
        {
            this.device = device;
            this.ringtoneName = ringtoneName;
            this.uploaded = uploaded;
        }

        /// <summary>Starts making the ringtone; completed is told how it went.</summary>
        public IAsyncTask MakeRingtone(SyncCompletedHandler completed)
        {
            AsyncTask task = new AsyncTask((t, state) => this.Make(t), null, completed, null);
            task.Start();
            return task;
        }

        protected override void Execute(object state)
        {
            this.runningTask = this.MakeRingtone(this.OnMade);
            this.runningTask.ProgressChanged += (sender, e) => this.SafeBeginInvoke(new MethodInvoker(() => this.UpdateProgress(e.ProgressPercentage, 100, true)));
        }

        private bool Make(AsyncTask task)
        {
            string extension = this.ringtonePath != null ? Path.GetExtension(this.ringtonePath).ToLowerInvariant()
                : this.device.DeviceInfo.OSPlatform == MobilePlatformID.Android ? ".mp3" : ".m4r";
            // ffmpeg writes the ringtone's container under its name m4a.
            string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + (extension == ".m4r" ? ".m4a" : extension));
            try
            {
                if (!this.Convert(task, output))
                {
                    return false;
                }
                if (this.ringtonePath != null)
                {
                    File.Copy(output, this.ringtonePath, true);
                    return true;
                }
                IAudio ringtone = this.device.MusicManager.Musics.Add(Global.ReplaceFileNameInvalidChars(this.ringtoneName, '_') + extension, MediaCategoryType.Ringtone);
                if (ringtone == null || !task.ExecuteTask(ringtone.Put(new FileProvider(output), null, null)))
                {
                    return false;
                }
                if (this.uploaded != null)
                {
                    this.uploaded(this, EventArgs.Empty);
                }
                return true;
            }
            finally
            {
                File.Delete(output);
            }
        }

        /// <summary>Encodes the part of the song into the output file; the converter's progress fills most of the task's.</summary>
        private bool Convert(AsyncTask task, string output)
        {
            IRemoteMediaConverter converter = RemoteMediaConverterHelper.CreateInstance();
            ConvertProgress progress = new ConvertProgress(task);
            try
            {
                converter.OutputFile = output;
                converter.Progress = progress;
                converter.ClipTime = new EncodeClipTime(this.startPos, this.length);
                converter.EncodeParams.DisableVideo = true;
                converter.EncodeParams.AudioEncodeParams.Bitrate = 128000;
                converter.EncodeParams.AudioEncodeParams.SampleRate = 44100;
                converter.EncodeParams.AudioEncodeParams.Channels = 2;
                converter.Sources.Add(Path.GetFileName(this.filePath), new FileProvider(this.filePath), DEC_MODEL.DEC_MODEL_AUTO, 0);
                if (converter.Start() != COMReturns.S_OK)
                {
                    return false;
                }
                while (!progress.Ended.WaitOne(200))
                {
                    if (task.IsCancelled)
                    {
                        converter.Stop();
                    }
                }
                return progress.Step == MediaEncodingStep.CONVERT_ST_END && File.Exists(output);
            }
            finally
            {
                IDisposable disposable = converter as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        private void OnMade(object sender, SyncCompletedEventArgs e)
        {
            this.SafeBeginInvoke(new MethodInvoker(() =>
            {
                this.quitAskCancel = false;
                if (e.Result == SyncResult.Success)
                {
                    MsgBox.ShowInfo(this, MultiLanUtils.SaveRingtoneSuccesStr);
                }
                else if (e.Result != SyncResult.Cancelled)
                {
                    MsgBox.ShowError(this, MultiLanUtils.SaveRingtoneFailedStr);
                }
                this.Close();
            }));
        }

        /// <summary>Hears the converter: its progress goes to the task, its end to Ended.</summary>
        private class ConvertProgress : IMediaConvertProgress
        {
            private readonly AsyncTask task;

            public ConvertProgress(AsyncTask task)
            {
                this.task = task;
                this.Ended = new ManualResetEvent(false);
            }

            public ManualResetEvent Ended { get; private set; }

            public MediaEncodingStep Step { get; private set; }

            public int OnProgress(MediaEncodingStep step, int progress, int progressMax)
            {
                this.Step = step;
                if (step == MediaEncodingStep.CONVERT_ST_BEGIN || step == MediaEncodingStep.CONVERT_ST_PROGRESS)
                {
                    this.task.OnProgress(progressMax > 0 ? progress * 90 / progressMax : 0);
                }
                else
                {
                    this.Ended.Set();
                }
                return 0;
            }
        }
    }
}
