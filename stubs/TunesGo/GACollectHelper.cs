// Stand-in for the Google Analytics collection helper: writes what would be collected to the log, sends nothing.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ZALRELIN.Device;

namespace TunesGo
{
	public static class GACollectHelper
	{
		public static void CollectData(string category, string action, string label)
		{
			Trace.WriteLine(string.Format("GA {0}/{1}/{2}", category, action, label));
		}

		public static void CollectDataByPlatfrom(string category, string action, string label, IMobileDevice device)
		{
			CollectData(GetDevicePlatform(device) + category, action, label);
		}

		public static void CollectDataByThread(string category, Dictionary<string, string> data)
		{
			Trace.WriteLine(string.Format("GA {0}: {1}", category, string.Join(", ", data.Select(p => p.Key + "=" + p.Value))));
		}

		/// <summary>The platform name that prefixes analytics keys: "Android", "iOS", or empty with no device.</summary>
		public static string GetDevicePlatform(IMobileDevice device)
		{
			if (device == null || device.DeviceInfo == null)
			{
				return string.Empty;
			}
			return device.DeviceInfo.OSPlatform == MobilePlatformID.Android ? "Android" : "iOS";
		}

		public static void AddDeviceToConnectingList(IMobileDevice device)
		{
			CollectData(GetDevicePlatform(device) + "Connect", "Connecting", string.Empty);
		}

		public static void CommitAuthDevice(IMobileDevice device)
		{
			CollectData(GetDevicePlatform(device) + "Connect", "Authorized", string.Empty);
		}

		public static void CommitConnectedDevice(IMobileDevice device)
		{
			CollectData(GetDevicePlatform(device) + "Connect", "Connected", string.Empty);
		}

		public static void CommitUsbDebugDevice(IMobileDevice device)
		{
			CollectData(GetDevicePlatform(device) + "Connect", "UsbDebug", string.Empty);
		}

		public static void CommitUsbDebugOpenedDevice(IMobileDevice device)
		{
			CollectData(GetDevicePlatform(device) + "Connect", "UsbDebugOpened", string.Empty);
		}

		public static void CommitConnectingInfo()
		{
		}
	}
}
