// Stand-in for the registration server client: the server cannot be reached, so every check is answered with a refusal and nothing is stored.
using System.Diagnostics;
using System.Threading;

namespace Syromex.AppFramework.Services
{
	public static class ProductClient
	{
		public static event RegCheckCallBack CheckComplete;

		public static void RegCheck(string email, string languageId, RegCheckType type)
		{
			ThreadPool.QueueUserWorkItem(delegate
			{
				RegCheckCallBack complete = CheckComplete;
				if (complete != null)
				{
					complete(RegCheckResult.RCR_ERROR_SETTINGS, "The registration server cannot be reached.");
				}
			});
		}

		public static void LocalRegister(string email, string keyCode)
		{
			Trace.WriteLine("ProductClient.LocalRegister: refused, nothing stored");
		}
	}
}
