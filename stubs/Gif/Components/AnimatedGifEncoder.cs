// Stand-in for the NGif animated-GIF encoder: frames are kept as PNG files and Debian's ffmpeg encodes them into the GIF.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using Syromex.Multimedia;

namespace Gif.Components
{
	public class AnimatedGifEncoder
	{
		private string outputFile;
		private string frameDir;
		private int frameCount;
		private float frameRate = 10;
		private int repeat = -1;

		public bool Start(string file)
		{
			outputFile = file;
			frameDir = Path.Combine(Path.GetTempPath(), "gifframes-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(frameDir);
			frameCount = 0;
			return true;
		}

		public void SetFrameRate(float fps)
		{
			if (fps > 0)
			{
				frameRate = fps;
			}
		}

		/// <summary>0 repeats forever, -1 plays once, n plays n more times.</summary>
		public void SetRepeat(int iter)
		{
			repeat = iter;
		}

		public bool AddFrame(Image image)
		{
			if (image == null || frameDir == null)
			{
				return false;
			}
			image.Save(Path.Combine(frameDir, string.Format("{0:D5}.png", frameCount)), ImageFormat.Png);
			frameCount++;
			return true;
		}

		public bool Finish()
		{
			if (frameDir == null)
			{
				return false;
			}
			try
			{
				if (frameCount == 0)
				{
					return false;
				}
				string args = string.Format(CultureInfo.InvariantCulture,
					"-y -loglevel error -framerate {0} -i \"{1}\" -vf \"split[a][b];[a]palettegen[p];[b][p]paletteuse\" -loop {2} \"{3}\"",
					frameRate, Path.Combine(frameDir, "%05d.png"), repeat, outputFile);
				string output;
				return Ffmpeg.Run("ffmpeg", args, out output) == 0;
			}
			finally
			{
				Directory.Delete(frameDir, true);
				frameDir = null;
			}
		}
	}
}
