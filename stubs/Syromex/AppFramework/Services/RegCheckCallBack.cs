// Stand-in for the registration server's answer callback.
namespace Syromex.AppFramework.Services
{
	public delegate void RegCheckCallBack(RegCheckResult result, string message);
}
