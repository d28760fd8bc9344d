// Stand-in for the Gracenote SDK: how the licence is given.
namespace GracenoteSDK
{
	public enum GnLicenseInputMode
	{
		kLicenseInputModeFilename
	}
}
