// Stand-in for the BlackBerry ID service that gives a BlackBerry 10 backup's key and decrypts its archives:
// the service is not there, so every key request is refused and no file is decrypted.
using System.Diagnostics;

namespace ZALRELIN.Device.BlackBerry
{
	public class BlackBerry10LinkHelper
	{
		/// <summary>The code of a refused BlackBerry ID sign-in (user name or password).</summary>
		const int Refused = 3;

		/// <summary>Refuses: gives no key and returns the refusal code.</summary>
		public int GetCloudKey(string blackberryId, string password, string devicePin, ref string secretKey)
		{
			Trace.WriteLine("BlackBerry10LinkHelper.GetCloudKey: refused");
			return Refused;
		}

		/// <summary>Decrypts nothing.</summary>
		public bool DencryptFile(string filePath, string secretKey)
		{
			Trace.WriteLine("BlackBerry10LinkHelper.DencryptFile: not decrypted");
			return false;
		}
	}
}
