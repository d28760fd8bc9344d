// Stand-in for the app framework's (WAF) authorization states, with every spelling its callers use.
namespace Syromex.AppFramework.Foundation
{
	public enum AuthorizationStatus
	{
		NoNeeded,
		Needed,
		OK,
		Expired,
		Restriction,
		ASP_AUTH_PENDING,
		true_ = OK,
		false_ = Needed
	}
}
