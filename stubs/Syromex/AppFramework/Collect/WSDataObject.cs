// Stand-in for the app framework's collected-data object: holds name/value pairs in memory, sends nothing.
using System.Collections.Generic;

namespace Syromex.AppFramework.Collect
{
	public class WSDataObject
	{
		private readonly List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();

		public void Append(string name, string value)
		{
			values.Add(new KeyValuePair<string, string>(name, value));
		}
	}
}
