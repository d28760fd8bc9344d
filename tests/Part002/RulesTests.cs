using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.DataEraser;
using ZALRELIN.Tests.Part003;

namespace ZALRELIN.Tests.Part002
{
    [Collection("DeviceManager")]
    public class RulesTests
    {
        [Fact]
        public void AnAndroidPhoneHasNoPrivateDataJobsAndNoSpaceClean()
        {
            using (StandInAndroid android = new StandInAndroid())
            {
                IWipeManager manager = DataEraserManager.GetWipeManager(android.Phone, Path.Combine(android.Folder, "Eraser"));
                Assert.Null(manager.LoadCustomPrivate(PrivateCategory.Messages, null, null));
                Assert.Null(manager.EraserCustomPrivate(PrivateCategory.Messages, new object[0], null, null));
                Assert.Null(manager.WipeCustom(PrivateCategory.Messages, null, null));
                Assert.Null(DataEraserManager.GetSpaceCleanManager(android.Phone));
                // The manager is kept on the connection: a second call gets the same one.
                Assert.Same(manager, DataEraserManager.GetWipeManager(android.Phone, "elsewhere"));
                ((IMobileDevice)android.Phone).Connection.RemoveService(typeof(IWipeManager));
            }
        }

        [Fact]
        public void ABackupIsNotMadeAgainWhileTheEraserHoldsOne()
        {
            using (StandInIPhone iphone = new StandInIPhone())
            {
                IWipeManager wipe = DataEraserManager.GetWipeManager(iphone.Phone, iphone.WorkDir);
                Assert.True(wipe.BackupCustomPrivate(PrivateCategory.Messages, null, null, null).WaitDone());
                Assert.Null(wipe.BackupCustomPrivate(PrivateCategory.Messages, null, null, null));
            }
        }

        /// <summary>A Cookies.binarycookies of one page holding a cookie of each domain.</summary>
        private static byte[] CookieFile(params string[] domains)
        {
            List<byte[]> cookies = domains.Select(domain =>
            {
                byte[][] strings = { Encoding.UTF8.GetBytes(domain + "\0"), Encoding.UTF8.GetBytes("id\0"), Encoding.UTF8.GetBytes("/\0"), Encoding.UTF8.GetBytes("1\0") };
                MemoryStream cookie = new MemoryStream();
                int size = 56 + strings.Sum(s => s.Length);
                int offset = 56;
                foreach (int value in new[] { size, 0, 0, 0 })
                {
                    cookie.Write(BitConverter.GetBytes(value), 0, 4);
                }
                foreach (byte[] s in strings)
                {
                    cookie.Write(BitConverter.GetBytes(offset), 0, 4);
                    offset += s.Length;
                }
                cookie.Write(new byte[24], 0, 24);
                foreach (byte[] s in strings)
                {
                    cookie.Write(s, 0, s.Length);
                }
                return cookie.ToArray();
            }).ToList();
            MemoryStream page = new MemoryStream();
            page.Write(new byte[] { 0, 0, 1, 0 }, 0, 4);
            page.Write(BitConverter.GetBytes(cookies.Count), 0, 4);
            int at = 8 + 4 * cookies.Count + 4;
            foreach (byte[] cookie in cookies)
            {
                page.Write(BitConverter.GetBytes(at), 0, 4);
                at += cookie.Length;
            }
            page.Write(new byte[4], 0, 4);
            cookies.ForEach(c => page.Write(c, 0, c.Length));
            MemoryStream file = new MemoryStream();
            file.Write(Encoding.ASCII.GetBytes("cook"), 0, 4);
            file.Write(new byte[] { 0, 0, 0, 1 }, 0, 4);
            byte[] size4 = BitConverter.GetBytes((int)page.Length);
            Array.Reverse(size4);
            file.Write(size4, 0, 4);
            page.WriteTo(file);
            file.Write(new byte[12], 0, 12);
            return file.ToArray();
        }

        [Fact]
        public void CookiesAreListedWithTheirPageTitleAndErasedBySite()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (HttpListener site = new HttpListener())
            using (StandInIPhone iphone = new StandInIPhone())
            {
                site.Prefixes.Add("http://127.0.0.1:" + port + "/");
                site.Start();
                new Thread(() =>
                {
                    byte[] page = Encoding.UTF8.GetBytes("<html><head><title>Local page</title></head></html>");
                    try
                    {
                        while (site.IsListening)
                        {
                            HttpListenerContext request = site.GetContext();
                            request.Response.OutputStream.Write(page, 0, page.Length);
                            request.Response.Close();
                        }
                    }
                    catch (HttpListenerException)
                    {
                    }
                }) { IsBackground = true }.Start();
                string local = "127.0.0.1:" + port;
                string cookies = iphone.Add("HomeDomain", "Library/Cookies/Cookies.binarycookies", "select 1");
                File.WriteAllBytes(cookies, CookieFile(local, "127.0.0.2:9"));
                IWipeManager wipe = DataEraserManager.GetWipeManager(iphone.Phone, iphone.WorkDir);
                Assert.True(wipe.BackupCustomPrivate(PrivateCategory.Cookies, null, null, null).WaitDone());
                Assert.True(wipe.LoadCustomPrivate(PrivateCategory.Cookies, null, null).WaitDone());

                IBrowserCookie[] loaded = wipe.BrowserCookieManager.BrowserCookieList.Cast<IBrowserCookie>().ToArray();
                Assert.Equal(new[] { local, "127.0.0.2:9" }, loaded.Select(c => c.PageUrl));
                Assert.Equal(new[] { "Local page", "" }, loaded.Select(c => c.PageTitle));

                Assert.True(wipe.EraserCustomPrivate(PrivateCategory.Cookies, new[] { loaded[1] }, null, null).WaitDone());
                Assert.True(wipe.BrowserCookieManager.Load(null, null).WaitDone());
                Assert.Equal(new[] { local }, wipe.BrowserCookieManager.BrowserCookieList.Cast<IBrowserCookie>().Select(c => c.PageUrl));
            }
        }
    }
}
