// Stand-in for the registration server's check kinds.
namespace Syromex.AppFramework.Services
{
	public enum RegCheckType
	{
		RGT_EMAIL
	}
}
