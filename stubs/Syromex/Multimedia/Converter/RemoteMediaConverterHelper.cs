// Stand-in for the multimedia library's converter factory.
namespace Syromex.Multimedia.Converter
{
	public static class RemoteMediaConverterHelper
	{
		public static IRemoteMediaConverter CreateInstance()
		{
			return new RemoteMediaConverter();
		}
	}
}
