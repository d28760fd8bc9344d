// Stand-in for the Gracenote SDK log: its settings are kept; the SDK stand-in writes nothing to it.
namespace GracenoteSDK
{
	public class GnLog
	{
		private readonly string path;
		private GnLogFilters filters;
		private GnLogColumns columns;
		private GnLogOptions options;
		private bool enabled;

		public GnLog(string logPath, object logEvents)
		{
			path = logPath;
		}

		public void Filters(GnLogFilters logFilters)
		{
			filters = logFilters;
		}

		public void Columns(GnLogColumns logColumns)
		{
			columns = logColumns;
		}

		public void Options(GnLogOptions logOptions)
		{
			options = logOptions;
		}

		public void Enable(GnLogPackageType package)
		{
			enabled = true;
		}
	}
}
