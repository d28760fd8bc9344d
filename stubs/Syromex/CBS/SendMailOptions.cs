// Stand-in for the support server client's sending options.
namespace Syromex.CBS
{
	public enum SendMailOptions
	{
		SendOnly
	}
}
