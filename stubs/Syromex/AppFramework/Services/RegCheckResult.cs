// Stand-in for the registration server's answers.
namespace Syromex.AppFramework.Services
{
	public enum RegCheckResult
	{
		RCR_ERROR_SETTINGS,
		RCR_EMAIL_NEED_REGISTER,
		WRITE_CONFIG_ERROR
	}
}
