// Stand-in for the multimedia library's media converter: the first input is encoded by Debian's ffmpeg with the chosen settings.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Syromex.COM;
using ZALRELIN.Device;

namespace Syromex.Multimedia.Converter
{
	internal class RemoteMediaConverter : IRemoteMediaConverter, IComObjectAlive, IDisposable
	{
		private readonly ConvertSources sources = new ConvertSources();
		private readonly MediaEncodeParams encodeParams = new MediaEncodeParams();
		private Process process;
		private Thread worker;
		private bool stopped;

		public IMediaConvertProgress Progress { get; set; }
		public string OutputFile { get; set; }
		public IFileConsumer OutputStorage { get; set; }
		public EncodeClipTime ClipTime { get; set; }

		public IConvertSources Sources
		{
			get { return sources; }
		}

		public IMediaEncodeParams EncodeParams
		{
			get { return encodeParams; }
		}

		public COMReturns Start()
		{
			if (sources.List.Count == 0 || (string.IsNullOrEmpty(OutputFile) && OutputStorage == null))
			{
				return COMReturns.E_FAIL;
			}
			stopped = false;
			worker = new Thread(Convert) { IsBackground = true };
			worker.Start();
			return COMReturns.S_OK;
		}

		public void Stop()
		{
			stopped = true;
			try
			{
				if (process != null && !process.HasExited)
				{
					process.Kill();
				}
			}
			catch (InvalidOperationException)
			{
			}
		}

		public COMReturns IsAlive()
		{
			return worker != null && worker.IsAlive ? COMReturns.S_OK : COMReturns.E_FAIL;
		}

		private void Convert()
		{
			Report(MediaEncodingStep.CONVERT_ST_BEGIN, 0);
			string target = string.IsNullOrEmpty(OutputFile) ? Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".out") : OutputFile;
			int exitCode;
			try
			{
				process = Ffmpeg.Start("ffmpeg", Arguments(sources.List[0].File, target));
				process.ErrorDataReceived += (s, e) => { };
				process.BeginErrorReadLine();
				process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				exitCode = process.ExitCode;
				if (exitCode == 0 && string.IsNullOrEmpty(OutputFile))
				{
					using (Stream input = File.OpenRead(target))
					using (Stream output = OutputStorage.Create(FileOptions.None))
					{
						input.CopyTo(output);
					}
					File.Delete(target);
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("RemoteMediaConverter: " + e.Message);
				exitCode = -1;
			}
			if (stopped)
			{
				Report(MediaEncodingStep.CONVERT_ST_CANCELLED, 0);
			}
			else
			{
				Report(exitCode == 0 ? MediaEncodingStep.CONVERT_ST_END : MediaEncodingStep.CONVERT_ST_FAILED, exitCode == 0 ? 100 : 0);
			}
		}

		private string Arguments(string input, string output)
		{
			StringBuilder args = new StringBuilder("-y -loglevel error");
			if (ClipTime != null)
			{
				args.AppendFormat(CultureInfo.InvariantCulture, " -ss {0} -t {1}", ClipTime.Start, ClipTime.Length);
			}
			args.AppendFormat(" -i \"{0}\"", input);
			if (encodeParams.DisableVideo)
			{
				args.Append(" -vn");
			}
			if (encodeParams.DisableAudio)
			{
				args.Append(" -an");
			}
			else
			{
				IAudioEncodeParams audio = encodeParams.AudioEncodeParams;
				if (audio.FourCC == MediaUtils.MakeFourCC("PCM "))
				{
					args.AppendFormat(" -acodec pcm_s{0}le", audio.BitsPerSample > 0 ? audio.BitsPerSample : 16);
				}
				else if (audio.Bitrate > 0)
				{
					args.AppendFormat(" -b:a {0}", audio.Bitrate);
				}
				if (audio.SampleRate > 0)
				{
					args.AppendFormat(" -ar {0}", audio.SampleRate);
				}
				if (audio.Channels > 0)
				{
					args.AppendFormat(" -ac {0}", audio.Channels);
				}
			}
			if (encodeParams.FileFourCC == MediaUtils.MakeFourCC("WAV "))
			{
				args.Append(" -f wav");
			}
			args.AppendFormat(" \"{0}\"", output);
			return args.ToString();
		}

		private void Report(MediaEncodingStep step, int progress)
		{
			IMediaConvertProgress listener = Progress;
			if (listener != null)
			{
				listener.OnProgress(step, progress, 100);
			}
		}

		public void Dispose()
		{
			Stop();
			foreach (ConvertSource source in sources.List)
			{
				File.Delete(source.File);
			}
			sources.List.Clear();
		}
	}
}
