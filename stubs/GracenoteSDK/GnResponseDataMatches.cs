// Stand-in for the Gracenote SDK: data-match results (never produced here).
namespace GracenoteSDK
{
	public class GnResponseDataMatches
	{
	}
}
