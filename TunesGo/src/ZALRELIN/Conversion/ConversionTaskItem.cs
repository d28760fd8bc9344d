using System;
using System.IO;
using System.Threading;
using Syromex.COM;
using Syromex.Multimedia;
using Syromex.Multimedia.Converter;
using ZALRELIN.Device;

namespace ZALRELIN.Conversion
{
    /// <summary>
    /// Converts a media file to the format of the settings with the media converter; the output,
    /// named after the input, goes to the settings' folder (OutputFileName).
    /// </summary>
    public class ConversionTaskItem : AsyncTask, IMediaConvertProgress
    {
        private readonly string inputFile;
        private readonly IConvertSettings settings;
        private readonly ManualResetEvent ended = new ManualResetEvent(false);
        private IRemoteMediaConverter converter;
        private MediaEncodingStep endStep;

        public ConversionTaskItem(string inputFile, IConvertSettings settings)
        {
            this.inputFile = inputFile;
            this.settings = settings;
        }

        public string OutputFileName { get; private set; }

        protected override bool OnWork(object workUserState)
        {
            Directory.CreateDirectory(this.settings.OutputLocation);
            this.OutputFileName = Path.Combine(this.settings.OutputLocation, Path.GetFileNameWithoutExtension(this.inputFile) + "." + this.settings.EncodeParams.FormatExt.TrimStart('.'));
            this.converter = RemoteMediaConverterHelper.CreateInstance();
            try
            {
                this.converter.OutputFile = this.OutputFileName;
                this.converter.Progress = this;
                this.converter.Sources.Add(Path.GetFileName(this.inputFile), new FileProvider(this.inputFile), DEC_MODEL.DEC_MODEL_WSCVT, 0);
                if (this.IsCancelled || this.converter.Start() != COMReturns.S_OK)
                {
                    return false;
                }
                this.ended.WaitOne();
                return this.endStep == MediaEncodingStep.CONVERT_ST_END && File.Exists(this.OutputFileName);
            }
            finally
            {
                IDisposable disposable = this.converter as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        public int OnProgress(MediaEncodingStep step, int progress, int progressMax)
        {
            if (step == MediaEncodingStep.CONVERT_ST_BEGIN || step == MediaEncodingStep.CONVERT_ST_PROGRESS)
            {
                this.OnProgress(progressMax > 0 ? progress * 100 / progressMax : 0);
            }
            else
            {
                this.endStep = step;
                this.ended.Set();
            }
            return 0;
        }

        public override void Cancel()
        {
            base.Cancel();
            IRemoteMediaConverter running = this.converter;
            if (running != null)
            {
                running.Stop();
            }
        }
    }
}
