// Stand-in for the experience-data collection helper: writes what would be collected to the log, sends nothing.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ZALRELIN.UI.DataCollectUtil
{
	public static class SimpleDataCollectHelper
	{
		public static KeyValuePair<string, string> GetKeyValuePair(string key, string value, string category = null)
		{
			return new KeyValuePair<string, string>(key, value);
		}

		public static void CollectExpData(string name, params KeyValuePair<string, string>[] values)
		{
			Trace.WriteLine(string.Format("ExpData {0}: {1}", name, string.Join(", ", values.Select(p => p.Key + "=" + p.Value))));
		}

		public static void NullValueCollect(string name)
		{
			CollectExpData(name);
		}

		public static void PurchaseInfoCollect(string from)
		{
			CollectExpData("Purchase", GetKeyValuePair("From", from));
		}
	}
}
