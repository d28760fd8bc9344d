// Stand-in for the Gracenote SDK: what an event handler could cancel.
namespace GracenoteSDK
{
	public interface IGnCancellable
	{
	}
}
