// Hand-over to Debian's ffmpeg and ffprobe for the multimedia stand-ins.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace Syromex.Multimedia
{
	internal static class Ffmpeg
	{
		/// <summary>Duration of a media file in seconds; null when ffprobe cannot read it.</summary>
		public static double? Duration(string file)
		{
			string output;
			if (Run("ffprobe", "-v error -show_entries format=duration -of default=noprint_wrappers=1:nokey=1 \"" + file + "\"", out output) != 0)
			{
				return null;
			}
			double length;
			return double.TryParse(output.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out length) ? length : (double?)null;
		}

		/// <summary>The duration and the title, artist and album tags of a media file as ffprobe shows them
		/// ("duration", "TAG:title" ..., any case); empty when ffprobe cannot read it.</summary>
		public static Dictionary<string, string> Probe(string file)
		{
			Dictionary<string, string> entries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			string output;
			if (Run("ffprobe", "-v error -show_entries format=duration:format_tags=title,artist,album -of default=noprint_wrappers=1 \"" + file + "\"", out output) == 0)
			{
				foreach (string line in output.Split('\n'))
				{
					int equals = line.IndexOf('=');
					if (equals > 0)
					{
						entries[line.Substring(0, equals)] = line.Substring(equals + 1).Trim();
					}
				}
			}
			return entries;
		}

		public static Process Start(string tool, string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo(tool, arguments);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			return Process.Start(info);
		}

		/// <summary>Runs the tool to its end; returns its exit code with its standard output.</summary>
		public static int Run(string tool, string arguments, out string output)
		{
			using (Process p = Start(tool, arguments))
			{
				p.ErrorDataReceived += (s, e) => { };
				p.BeginErrorReadLine();
				output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return p.ExitCode;
			}
		}
	}
}
