// Stand-in for the multimedia library's conversion input: the input copied to a local file.
namespace Syromex.Multimedia.Converter
{
	internal class ConvertSource : IConvertSource
	{
		internal ConvertSource(string file, double timeLength)
		{
			File = file;
			TimeLength = timeLength;
		}

		internal string File { get; private set; }

		public double TimeLength { get; private set; }
	}
}
