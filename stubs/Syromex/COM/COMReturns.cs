// Stand-in for the COM helper library's result codes.
namespace Syromex.COM
{
	public enum COMReturns
	{
		S_OK = 0,
		E_FAIL = unchecked((int)0x80004005)
	}
}
