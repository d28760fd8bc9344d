// Stand-in for the Gracenote SDK: lookup progress states.
namespace GracenoteSDK
{
	public enum GnStatus
	{
		kStatusUnknown,
		kStatusBegin,
		kStatusProgress,
		kStatusComplete,
		kStatusErrorInfo,
		kStatusConnecting,
		kStatusSending,
		kStatusReceiving,
		kStatusDisconnected,
		kStatusReading,
		kStatusWriting
	}
}
