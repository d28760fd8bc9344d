using System.Collections.Generic;
using System.IO;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.SEAndroid;
using IWipeManager = ZALRELIN.Device.SEAndroid.IWipeManager;
using WipeLevel = ZALRELIN.Device.SEAndroid.WipeLevel;

namespace ZALRELIN.Tests.Part003
{
    [Collection("DeviceManager")]
    public class WipeManagerTests
    {
        [Fact]
        public void FullWipeClearsAppsMediaPhotosAndCardInItsOrderThenParametersTheRest()
        {
            using (StandInAndroid android = new StandInAndroid())
            {
                SEAndroidDevice wipeDevice = new SEAndroidDevice(android.Phone);
                IWipeManager manager = (IWipeManager)((IMobileDevice)android.Phone).Connection.GetService(typeof(IWipeManager));
                List<WipeStep> steps = new List<WipeStep>();
                IAsyncTask wipe = manager.FullWipe(WipeLevel.High, WipeCategory.Apps | WipeCategory.Media | WipeCategory.Photo | WipeCategory.MemCard,
                    null, (sender, e) => steps.Add(e.NewStep), null);

                Assert.True(wipe.WaitDone());
                Assert.Equal(new[] { WipeStep.App, WipeStep.Media, WipeStep.Photo, WipeStep.MemoryCard }, steps.ToArray());
                // The system app stays; songs, photos and the card's files are gone; messages are kept.
                Assert.Equal(new[] { 1, 0, 0, 1, 1, 1 }, android.Counts());
                Assert.False(File.Exists(android.CardFile));

                // Parameters clears the rest with a factory reset, the system app (no package file) and its data too.
                string settingsData = android.Phone.GetLocalPath("/data/data/com.android.settings");
                Directory.CreateDirectory(settingsData);
                Assert.True(manager.FullWipe(WipeLevel.High, WipeCategory.Parameters, null, null, null).WaitDone());
                Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, android.Counts());
                Assert.False(Directory.Exists(settingsData));
                wipeDevice.Dispose();
            }
        }

        [Fact]
        public void CardWipeEndsWhenThePhoneReportsBeforeTheCommandReturns()
        {
            using (StandInAndroid android = new StandInAndroid())
            {
                SEAndroidDevice wipeDevice = new SEAndroidDevice(android.Phone);
                IWipeManager manager = (IWipeManager)((IMobileDevice)android.Phone).Connection.GetService(typeof(IWipeManager));

                Assert.True(manager.FullWipe(WipeLevel.High, WipeCategory.MemCard, null, null, null).WaitDone(30000));
                Assert.False(File.Exists(android.CardFile));
                wipeDevice.Dispose();
            }
        }

        [Fact]
        public void CardWipeThePhoneReportsFailedFails()
        {
            using (StandInAndroid android = new StandInAndroid())
            {
                SEAndroidDevice wipeDevice = new SEAndroidDevice(android.Phone);
                IWipeManager manager = (IWipeManager)((IMobileDevice)android.Phone).Connection.GetService(typeof(IWipeManager));
                var packets = android.Phone.Session.PacketDispatcher;
                packets.AddHandler("/msg/body[@ns='storageinfo']", (s, e) => { if (e.InnerText == "clearfinish") packets.Send("storageinfo", "failed"); });

                Assert.False(manager.FullWipe(WipeLevel.High, WipeCategory.MemCard, null, null, null).WaitDone(30000));
                wipeDevice.Dispose();
            }
        }
    }
}
