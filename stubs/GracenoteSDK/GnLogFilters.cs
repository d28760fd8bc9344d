// Stand-in for the Gracenote SDK log filters.
namespace GracenoteSDK
{
	public class GnLogFilters
	{
		private bool error;
		private bool warning;

		public GnLogFilters Error()
		{
			error = true;
			return this;
		}

		public GnLogFilters Warning()
		{
			warning = true;
			return this;
		}
	}
}
