// Stand-in for the multimedia library's decoder choices.
namespace Syromex.Multimedia
{
	public enum DEC_MODEL
	{
		DEC_MODEL_AUTO,
		DEC_MODEL_WSCVT,
		DEC_MODEL_VideoToImages
	}
}
