// Stand-in for the Gracenote SDK log columns.
namespace GracenoteSDK
{
	public class GnLogColumns
	{
		private bool all;

		public GnLogColumns All()
		{
			all = true;
			return this;
		}
	}
}
