// Stand-in for the multimedia library's conversion progress callback; a nonzero answer asks the converter to stop.
namespace Syromex.Multimedia
{
	public interface IMediaConvertProgress
	{
		int OnProgress(MediaEncodingStep step, int progress, int progressMax);
	}
}
