// Stand-in for the app framework's signed-in member; with no sign-in service its e-mail is empty.
namespace Syromex.AppFramework.Account
{
	public class MemberInfo
	{
		public string Email { get; internal set; }
	}
}
