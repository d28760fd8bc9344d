// Stand-in for the Gracenote SDK log options.
namespace GracenoteSDK
{
	public class GnLogOptions
	{
		private long maxSize;
		private bool archive;

		public GnLogOptions MaxSize(long size)
		{
			maxSize = size;
			return this;
		}

		public GnLogOptions Archive(bool value)
		{
			archive = value;
			return this;
		}
	}
}
