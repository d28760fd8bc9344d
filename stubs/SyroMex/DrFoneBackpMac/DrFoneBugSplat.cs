// Stand-in for the BugSplat crash-report client of the Mac host kit: keeps the report settings and files in memory and sends nothing.
using System.Collections.Generic;
using System.Diagnostics;

namespace SyroMex.DrFoneBackpMac
{
	public static class DrFoneBugSplat
	{
		private static readonly List<string> additionalFiles = new List<string>();

		public static void InitBugSplat(string database, string application, string version)
		{
			Trace.WriteLine(string.Format("BugSplat: reports for {0} {1} ({2}) are kept locally", application, version, database));
		}

		public static void addAdditionalFile(string path)
		{
			if (!additionalFiles.Contains(path))
			{
				additionalFiles.Add(path);
			}
		}
	}
}
