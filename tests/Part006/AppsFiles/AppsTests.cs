using System.Collections.Generic;
using System.IO;
using System.Linq;
using DORLAVIO.Ctrls;
using TunesGo.DeviceRes.App;
using Xunit;
using ZALRELIN.Device;

namespace ZALRELIN.Tests.Part006.AppsFiles
{
    [Collection("DeviceManager")]
    public class AppsTests
    {
        /// <summary>Puts an app on the phone from an .apk made on the PC side.</summary>
        private static IDeviceAppItem Seed(PageHost host, string name)
        {
            IAsyncTask task;
            IDeviceAppItem app = host.Phone.AppManager.Applications.Install(host.PcFile(name + ".apk", "apk of " + name), null, AppInstallMedia.Auto, true, null, null, out task);
            Assert.True(task.WaitDone());
            return app;
        }

        private static AppMainPage ShowPage(PageHost host)
        {
            AppMainPage page = host.Show(new AppMainPage(host.Phone));
            Assert.True(PageHost.Pump(() => Rows(page).Count > 0 || host.Phone.AppManager.Applications.Count == 0));
            return page;
        }

        private static List<string> Rows(AppMainPage page)
        {
            return PageHost.Get<GPhotoView>(page, "lvApps").Items.Select(i => i.Text).ToList();
        }

        [Fact]
        public void ListsThePhonesApps()
        {
            using (PageHost host = new PageHost())
            {
                Seed(host, "Maps");
                Seed(host, "Notes");
                Assert.Equal(new[] { "Maps", "Notes" }, Rows(ShowPage(host)));
            }
        }

        [Fact]
        public void InstallsAnApkFile()
        {
            using (PageHost host = new PageHost())
            {
                AppMainPage page = ShowPage(host);
                PageHost.Wait(page.InstallApps(new[] { host.PcFile("Chess.apk", "chess"), host.PcFile("readme.txt", "not an app") }));

                Assert.Equal("Chess", host.Phone.AppManager.Applications.Cast<IDeviceAppItem>().Single().DisplayName);
                Assert.True(PageHost.Pump(() => Rows(page).SequenceEqual(new[] { "Chess" })));
            }
        }

        [Fact]
        public void UninstallsAnApp()
        {
            using (PageHost host = new PageHost())
            {
                IDeviceAppItem maps = Seed(host, "Maps");
                Seed(host, "Notes");
                AppMainPage page = ShowPage(host);
                PageHost.Wait(page.UninstallApps(new List<IDeviceAppItem> { maps }));

                Assert.Null(host.Phone.AppManager.Applications.Find("Maps"));
                Assert.True(PageHost.Pump(() => Rows(page).SequenceEqual(new[] { "Notes" })));
            }
        }

        [Fact]
        public void ExportsAnAppToAPcFolder()
        {
            using (PageHost host = new PageHost())
            {
                IDeviceAppItem maps = Seed(host, "Maps");
                AppMainPage page = ShowPage(host);
                string folder = Directory.CreateDirectory(Path.Combine(host.Root, "export")).FullName;
                PageHost.Wait(page.ExportApps(new List<IDeviceAppItem> { maps }, folder));

                Assert.Equal("apk of Maps", File.ReadAllText(Path.Combine(folder, "Maps.apk")));
            }
        }
    }
}
