// Stand-in for the app framework's licence service record.
namespace Syromex.AppFramework.Services
{
	public class LicenseInfo
	{
		public LicenseType LicenseType { get; set; }
	}
}
