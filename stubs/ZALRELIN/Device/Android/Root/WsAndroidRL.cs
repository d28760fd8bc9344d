// Stand-in for the Android root library: it only keeps the folder of its root files; the stand-in phones are not rooted through it.
namespace ZALRELIN.Device.Android.Root
{
	public static class WsAndroidRL
	{
		public static string RootFilesDir { get; private set; }

		public static void SetRootFilesDir(string dir)
		{
			RootFilesDir = dir;
		}
	}
}
