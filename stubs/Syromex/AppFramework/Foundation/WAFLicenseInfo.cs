// Stand-in for the app framework's (WAF) licence record.
namespace Syromex.AppFramework.Foundation
{
	public class WAFLicenseInfo : Syromex.AppFramework.Services.LicenseInfo
	{
	}
}
