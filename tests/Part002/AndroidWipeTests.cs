using System.Collections.Generic;
using System.IO;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.DataEraser;
using ZALRELIN.Device.DataEraser.FullWipe;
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
                // The task WipeFull starts, made here so its steps are heard from the first.
                FullAndroidWipeTask wipe = new FullAndroidWipeTask((WipeDevice)manager, FullWipeCategory.All, null, null);
                wipe.EraserStep += (oldStep, newStep) => steps.Add(newStep);
                wipe.Start();

                Assert.True(wipe.WaitDone());
                Assert.Equal(new[] { WipePrivatedStep.Media, WipePrivatedStep.Photo, WipePrivatedStep.App, WipePrivatedStep.PrivateData,
                    WipePrivatedStep.FillData, WipePrivatedStep.Setting }, steps.ToArray());
                Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, android.Counts());
                Assert.False(File.Exists(android.CardFile));
                ((IMobileDevice)android.Phone).Connection.RemoveService(typeof(IWipeManager));
            }
        }

        [Fact]
        public void ACancelAsTheMediaStepBeginsSkipsTheStepsLeft()
        {
            using (StandInAndroid android = new StandInAndroid())
            {
                IWipeManager manager = DataEraserManager.GetWipeManager(android.Phone, Path.Combine(android.Folder, "Eraser"));
                List<WipePrivatedStep> steps = new List<WipePrivatedStep>();
                FullAndroidWipeTask wipe = new FullAndroidWipeTask((WipeDevice)manager, FullWipeCategory.All, null, null);
                wipe.EraserStep += (oldStep, newStep) => { steps.Add(newStep); wipe.Cancel(); };
                wipe.Start();

                Assert.False(wipe.WaitDone());
                Assert.Equal(new[] { WipePrivatedStep.Media }, steps.ToArray());
                Assert.Equal(new[] { 2, 1, 1, 1, 1, 1 }, android.Counts());
                ((IMobileDevice)android.Phone).Connection.RemoveService(typeof(IWipeManager));
            }
        }
    }
}
