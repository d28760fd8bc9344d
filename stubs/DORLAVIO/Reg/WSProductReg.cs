// Stand-in for the WSProductReg licence store and key check: no key is ever accepted, so the product stays unregistered.
using System.Diagnostics;

namespace DORLAVIO.Reg
{
	public static class WSProductReg
	{
		public static bool CompatibleRegStore { get; set; }

		public static bool Registered
		{
			get { return false; }
		}

		public static string Email
		{
			get { return string.Empty; }
		}

		public static void Init(string keyN, string keyD, string productGuid, int tryDays)
		{
			Trace.WriteLine(string.Format("WSProductReg.Init {0}: unregistered, {1} trial days", productGuid, tryDays));
		}

		/// <summary>Refuses every e-mail and key.</summary>
		public static bool DoRegistration(string email, string userName, string keyCode)
		{
			Trace.WriteLine("WSProductReg.DoRegistration: refused");
			return false;
		}
	}
}
