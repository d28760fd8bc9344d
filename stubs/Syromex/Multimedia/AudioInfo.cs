// Stand-in for the multimedia library's description of an opened audio file.
namespace Syromex.Multimedia
{
	public class AudioInfo
	{
		internal AudioInfo(double length)
		{
			Length = length;
		}

		/// <summary>Duration in seconds.</summary>
		public double Length { get; private set; }
	}
}
