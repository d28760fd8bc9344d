// Stand-in for the native android_extract library, which copies apps' data off an Android phone over adb: no phone is reachable through it, so each step fails.
namespace android_extract
{
    public static class NativeMethods
    {
        public const int DeviceNotFound = -1;

        public static int android_extract_packages(string deviceSerial, string packagesCsv, string outputDirectory, string logFilePath, int rebootEvery)
        {
            return DeviceNotFound;
        }

        public static int android_recover_dbs(string deviceSerial, string packagesCsv, string outputDirectory, string logFilePath)
        {
            return DeviceNotFound;
        }

        public static int android_recover_media(string deviceSerial, string packagesCsv, string outputDirectory, string logFilePath)
        {
            return DeviceNotFound;
        }

        public static int android_abort_recover(string deviceSerial, string logFilePath)
        {
            return 0;
        }

        public static int android_request_cancel()
        {
            return 0;
        }

        public static int android_payload_probe(string deviceSerial, string logFilePath)
        {
            return DeviceNotFound;
        }
    }
}
