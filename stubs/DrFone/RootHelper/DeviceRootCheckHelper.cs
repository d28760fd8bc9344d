// Stand-in for the device root check service: the stand-in phones are never rooted.
using ZALRELIN.Device;

namespace DrFone.RootHelper
{
	public static class DeviceRootCheckHelper
	{
		/// <summary>Task body that checks the root status of the task's device; the check always completes.</summary>
		public static bool CheckRootStatus(AsyncTask task)
		{
			return true;
		}

		public static bool HasRooted(IMobileDevice device)
		{
			return false;
		}
	}
}
