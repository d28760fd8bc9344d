// Stand-in for the app framework's licence kinds.
namespace Syromex.AppFramework.Services
{
	public enum LicenseType
	{
		Subscription,
		OnceInstall
	}
}
