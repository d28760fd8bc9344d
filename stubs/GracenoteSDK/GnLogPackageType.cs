// Stand-in for the Gracenote SDK: which SDK parts log.
namespace GracenoteSDK
{
	public enum GnLogPackageType
	{
		kLogPackageAllButGDO
	}
}
