// Stand-in for the COM helper library's liveness check of an out-of-process component.
namespace Syromex.COM
{
	public interface IComObjectAlive
	{
		COMReturns IsAlive();
	}
}
