using System.Collections.Generic;
using System.IO;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.DataEraser;
using ZALRELIN.Tests.Part003;

namespace ZALRELIN.Tests.Part002
{
    [Collection("DeviceManager")]
    public class AndroidWipeTests
    {
        [Fact]
        public void FullWipeOfAnAndroidPhoneClearsEachKindInTheCodesOrder()
        {
            using (StandInAndroid android = new StandInAndroid())
            {
                IWipeManager manager = DataEraserManager.GetWipeManager(android.Phone, Path.Combine(android.Folder, "Eraser"));
                List<WipePrivatedStep> steps = new List<WipePrivatedStep>();
                IEraserTask wipe = manager.WipeFull(FullWipeCategory.All, null, null);
                wipe.EraserStep += (oldStep, newStep) => steps.Add(newStep);

                Assert.True(wipe.WaitDone());
                Assert.Equal(new[] { WipePrivatedStep.Media, WipePrivatedStep.Photo, WipePrivatedStep.App, WipePrivatedStep.PrivateData,
                    WipePrivatedStep.FillData, WipePrivatedStep.Setting }, steps.ToArray());
                Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, android.Counts());
                Assert.False(File.Exists(android.CardFile));
                ((IMobileDevice)android.Phone).Connection.RemoveService(typeof(IWipeManager));
            }
        }
    }
}
