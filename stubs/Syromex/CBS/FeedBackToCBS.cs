// Stand-in for the support server's feedback client: only its feedback kinds are used.
namespace Syromex.CBS
{
	public class FeedBackToCBS
	{
		public enum FeedbackState
		{
			Normal,
			ProductError
		}
	}
}
