// Stand-in for the Mac host kit's helpers: the system language, and the store's buy page (no store here: the purchase stays unpaid).
using System.Diagnostics;
using System.Globalization;

namespace SyroMex.DrFoneBackpMac
{
	public static class DrFoneConKit
	{
		/// <summary>Two-letter code of the user interface language, e.g. "en".</summary>
		public static string getSystemLan()
		{
			return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		}

		public static void BuyClickedFuctionID(string functionId, int source)
		{
			Trace.WriteLine("Buy " + functionId + ": no store is reachable, the purchase stays unpaid");
		}
	}
}
