using System.IO;
using System.Linq;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.DataEraser;
using ZALRELIN.Device.IOS;

namespace ZALRELIN.Tests.Part002
{
    [Collection("DeviceManager")]
    public class SpaceCleanTests
    {
        private static string Write(IOSDevice phone, string devicePath, int size)
        {
            string file = phone.GetLocalPath(devicePath);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, new byte[size]);
            return file;
        }

        [Fact]
        public void SpaceCleanFindsAndDeletesTempFilesLogsAndLargeFiles()
        {
            using (StandInIPhone iphone = new StandInIPhone())
            {
                string temp = Write(iphone.Phone, "/var/mobile/Media/PublicStaging/upload.tmp", 10);
                string log = Write(iphone.Phone, "/var/mobile/Library/Logs/CrashReporter/App-2026.ips", 20);
                string kept = Write(iphone.Phone, "/var/mobile/Library/Logs/CrashReporter/security.log", 5);
                string large = Write(iphone.Phone, "/var/mobile/Media/DCIM/100APPLE/MOVIE.MOV", 4096);
                ISpaceCleanManager clean = DataEraserManager.GetSpaceCleanManager(iphone.Phone);

                Assert.True(clean.ScanSpace(CleanKind.TempFiles | CleanKind.SystemLog | CleanKind.LargeFiles, null, null).WaitDone());
                Assert.Equal(new[] { "/PublicStaging/upload.tmp" }, clean.JunkFilesManager.TempFileManager.TempFiles.Cast<ICleanFile>().Select(f => f.FullName));
                Assert.Equal(new[] { "/App-2026.ips" }, clean.JunkFilesManager.LogManager.LogList.Cast<ICleanFile>().Select(f => f.FullName));
                Assert.Contains("/DCIM/100APPLE/MOVIE.MOV", clean.LargeFileManager.FileList.Cast<ICleanFile>().Select(f => f.FullName));
                Assert.Equal(30, clean.JunkFilesManager.TotalSize);

                Assert.True(clean.JunkFilesManager.Clean(CleanKind.TempFiles | CleanKind.SystemLog, null, null).WaitDone());
                Assert.True(clean.LargeFileManager.Clean(CleanKind.LargeFiles, null, null).WaitDone());
                Assert.False(File.Exists(temp));
                Assert.False(File.Exists(log));
                Assert.True(File.Exists(kept));
                Assert.False(File.Exists(large));
                ((SpaceCleanManager)clean).Dispose();
            }
        }
    }
}
