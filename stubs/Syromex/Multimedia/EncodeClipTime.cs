// Stand-in for the multimedia library's clip range: the part of the input to encode, in seconds.
namespace Syromex.Multimedia
{
	public class EncodeClipTime
	{
		public EncodeClipTime(double start, double length)
		{
			Start = start;
			Length = length;
		}

		public double Start { get; private set; }

		public double Length { get; private set; }
	}
}
