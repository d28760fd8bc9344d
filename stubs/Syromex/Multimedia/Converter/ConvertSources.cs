// Stand-in for the multimedia library's conversion inputs: each input is copied to a local file and measured with ffprobe.
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device;

namespace Syromex.Multimedia.Converter
{
	internal class ConvertSources : IConvertSources
	{
		internal readonly List<ConvertSource> List = new List<ConvertSource>();

		public IConvertSource Add(string name, IFileProvider provider, DEC_MODEL decodeModel, double timelineStart)
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + Path.GetExtension(name));
			using (Stream input = provider.OpenRead(FileOptions.SequentialScan))
			using (Stream output = File.Create(file))
			{
				input.CopyTo(output);
			}
			ConvertSource source = new ConvertSource(file, Ffmpeg.Duration(file) ?? 0);
			List.Add(source);
			return source;
		}
	}
}
