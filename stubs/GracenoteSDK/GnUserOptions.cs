// Stand-in for the Gracenote SDK user options.
namespace GracenoteSDK
{
	public class GnUserOptions
	{
		internal GnLookupMode Mode;

		public void LookupMode(GnLookupMode mode)
		{
			Mode = mode;
		}
	}
}
