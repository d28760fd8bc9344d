// Stand-in for the Gracenote SDK: where lookups are made.
namespace GracenoteSDK
{
	public enum GnLookupMode
	{
		kLookupModeOnline,
		kLookupModeLocal
	}
}
