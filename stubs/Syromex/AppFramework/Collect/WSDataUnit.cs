// Stand-in for the app framework's collected-data unit: holds values and child objects in memory, sends nothing.
using System.Collections.Generic;

namespace Syromex.AppFramework.Collect
{
	public class WSDataUnit : WSDataObject
	{
		private readonly List<WSDataObject> objects = new List<WSDataObject>();

		public WSDataObject CreateObject()
		{
			return new WSDataObject();
		}

		public void Append(WSDataObject obj)
		{
			objects.Add(obj);
		}
	}
}
