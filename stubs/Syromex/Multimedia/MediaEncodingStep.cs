// Stand-in for the multimedia library's conversion steps.
namespace Syromex.Multimedia
{
	public enum MediaEncodingStep
	{
		CONVERT_ST_BEGIN,
		CONVERT_ST_PROGRESS,
		CONVERT_ST_END,
		CONVERT_ST_FAILED,
		CONVERT_ST_CANCELLED,
		CONVERT_ST_UNKNOWNERROR
	}
}
