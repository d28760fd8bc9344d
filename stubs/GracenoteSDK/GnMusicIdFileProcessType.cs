// Stand-in for the Gracenote SDK: what a lookup uses.
namespace GracenoteSDK
{
	public enum GnMusicIdFileProcessType
	{
		kQueryProcessingOption_Lookup_FP_Only
	}
}
