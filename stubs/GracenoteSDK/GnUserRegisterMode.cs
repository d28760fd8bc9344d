// Stand-in for the Gracenote SDK: how a user is registered.
namespace GracenoteSDK
{
	public enum GnUserRegisterMode
	{
		kUserRegModeOnline,
		kUserRegModeLocalOnly
	}
}
