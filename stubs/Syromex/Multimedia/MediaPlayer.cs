// Stand-in for the multimedia library's audio player: there is no sound output here, so playback is a clock over the file's duration (read with Debian's ffprobe).
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Timers;

namespace Syromex.Multimedia
{
	public class MediaPlayer : IDisposable
	{
		private const double TickSeconds = 0.2;
		private readonly Timer timer = new Timer(TickSeconds * 1000);
		private AudioInfo audioInfo;
		private double playTime;
		private double endTime;

		public event ProgressChangedEventHandler ProgressChanged;
		public event EventHandler Completed;

		public MediaPlayer()
		{
			timer.Elapsed += OnTick;
		}

		public int Volume { get; set; }

		public AudioInfo AudioInfo
		{
			get { return audioInfo; }
		}

		public MediaPlayerStatus Status { get; private set; }

		/// <summary>Position in seconds.</summary>
		public double PlayTime
		{
			get { return playTime; }
		}

		public bool OpenFile(string fileName, DEC_MODEL model)
		{
			Stop();
			audioInfo = null;
			try
			{
				double? length = Ffmpeg.Duration(fileName);
				if (length.HasValue)
				{
					audioInfo = new AudioInfo(length.Value);
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("MediaPlayer.OpenFile " + fileName + ": " + e.Message);
			}
			return audioInfo != null;
		}

		public void Play()
		{
			Play(0, audioInfo == null ? 0 : audioInfo.Length);
		}

		public void Play(double start, double length)
		{
			if (audioInfo == null)
			{
				return;
			}
			playTime = start;
			endTime = Math.Min(start + length, audioInfo.Length);
			Status = MediaPlayerStatus.Playing;
			timer.Start();
		}

		public void Pause()
		{
			if (Status == MediaPlayerStatus.Playing)
			{
				timer.Stop();
				Status = MediaPlayerStatus.Paused;
			}
		}

		public void Resume()
		{
			if (Status == MediaPlayerStatus.Paused)
			{
				Status = MediaPlayerStatus.Playing;
				timer.Start();
			}
		}

		public void Stop()
		{
			timer.Stop();
			Status = MediaPlayerStatus.Stopped;
		}

		public void Seek(double position, bool keepPlaying)
		{
			playTime = position;
			if (audioInfo != null && endTime < position)
			{
				endTime = audioInfo.Length;
			}
		}

		private void OnTick(object sender, ElapsedEventArgs e)
		{
			playTime += TickSeconds;
			bool done = playTime >= endTime;
			if (done)
			{
				playTime = endTime;
				Stop();
			}
			ProgressChangedEventHandler progress = ProgressChanged;
			if (progress != null)
			{
				progress(this, new ProgressChangedEventArgs(endTime > 0 ? (int)(playTime * 100 / endTime) : 100, null));
			}
			EventHandler completed = Completed;
			if (done && completed != null)
			{
				completed(this, EventArgs.Empty);
			}
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}
}
