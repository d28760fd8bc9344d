// Stand-in for the Gracenote SDK: the error a finished lookup reports (none here).
namespace GracenoteSDK
{
	public class GnError
	{
	}
}
