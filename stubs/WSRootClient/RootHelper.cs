// Stand-in for the native root client (the Android root tool): it only keeps where its log would go; the stand-in phones are not rooted through it.
using System.Diagnostics;

namespace WSRootClient
{
	public class RootHelper
	{
		private static readonly RootHelper instance = new RootHelper();

		public static RootHelper GetInstance()
		{
			return instance;
		}

		public string LogPath { get; private set; }

		public void InitLog(string logPath, string appPath)
		{
			LogPath = logPath;
			Trace.WriteLine("RootHelper log folder: " + logPath);
		}
	}
}
