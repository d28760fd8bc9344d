using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using TunesGo.DeviceRes.GifMaker;
using TunesGo.DeviceRes.Photo;
using Xunit;
using ZALRELIN.Device;

namespace ZALRELIN.Tests.Part006.Media
{
    [Collection("DeviceManager")]
    public class GifMakerTests
    {
        [Fact]
        public void APngAJpegAndABmpOfTwoSizesAndADelayMakeAThreeFrameGif()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                Color[] colors = { Color.Red, Color.Blue, Color.Lime };
                string[] images = { Picture(phone, "a.png", 16, colors[0], ImageFormat.Png), Picture(phone, "b.jpg", 16, colors[1], ImageFormat.Jpeg),
                    Picture(phone, "c.bmp", 24, colors[2], ImageFormat.Bmp) };
                string folder = Directory.CreateDirectory(Path.Combine(phone.Pc, "gif")).FullName;
                MediaPhone.Sta(() =>
                {
                    using (GifMakerForm form = new GifMakerForm(GifMakeType.ImagesToGif, GifMakerFromPosition.PC))
                    {
                        form.AddImages(images);
                        form.Delay = 1;
                        GenerateGifTask make = form.CreateGif(folder);
                        Assert.True(make.WaitDone());
                        using (Image gif = Image.FromFile(make.OutGifFileName))
                        {
                            Assert.Equal(ImageFormat.Gif, gif.RawFormat);
                            Assert.Equal(3, gif.GetFrameCount(FrameDimension.Time));
                            // The frame delay (PropertyTagFrameDelay, hundredths of a second) is the one chosen.
                            Assert.Equal(100, System.BitConverter.ToInt32(gif.GetPropertyItem(0x5100).Value, 0));
                            // One canvas, the first picture's size, and each frame shows its picture.
                            Assert.Equal(new Size(16, 12), gif.Size);
                            for (int i = 0; i < 3; i++)
                            {
                                gif.SelectActiveFrame(FrameDimension.Time, i);
                                Color center = ((Bitmap)gif).GetPixel(8, 6);
                                Assert.True(Math.Abs(center.R - colors[i].R) + Math.Abs(center.G - colors[i].G) + Math.Abs(center.B - colors[i].B) < 60, center.ToString());
                            }
                        }
                    }
                });
            }
        }

        // Two photos of one name, from two albums, are both kept.
        [Theory]
        [InlineData("a.png", "b.png", "aEx.png", "bEx.png")]
        [InlineData("a.png", "a.png", "a (2)Ex.png", "aEx.png")]
        public void TwoPhonePhotosAreBothCopiedForTheGif(string first, string second, string firstCopy, string secondCopy)
        {
            using (MediaPhone phone = new MediaPhone())
            {
                List<PhotoPage.PhotoItem> items = new List<PhotoPage.PhotoItem>();
                foreach (string name in new[] { first, second })
                {
                    // An album of its own, so no thumbnail cached by another run stands in for the phone's copy.
                    IPhotoFolder album = phone.Device.PhotoManager.Folders.Add("Camera " + Guid.NewGuid().ToString("N"), MediaFolderCategory.Camera);
                    Assert.True(album.Save().WaitDone());
                    IPhoto photo = album.Items.Add(name);
                    Assert.True(photo.Put(new FileProvider(Picture(phone, name, 16, Color.Red, ImageFormat.Png)), null, null).WaitDone());
                    items.Add(new PhotoPage.PhotoItem(photo, string.Empty, string.Empty, MediaFolderCategory.Camera));
                }
                LoadDeviceResTask load = new LoadDeviceResTask(phone.Device, items, GifMakeType.ImagesToGif);
                using (ManualResetEvent done = new ManualResetEvent(false))
                {
                    load.ProgressChanged = delegate { };
                    load.Completed = delegate { done.Set(); };
                    load.ExportResources();
                    Assert.True(done.WaitOne(30000));
                }
                // Each copied picture is kept upright under a name ending in "Ex".
                Assert.Equal(new[] { firstCopy, secondCopy }, Array.ConvertAll(Directory.GetFiles(load.ExportFolder), Path.GetFileName).OrderBy(n => n));
            }
        }

        private static string Picture(MediaPhone phone, string name, int width, Color color, ImageFormat format)
        {
            string file = Path.Combine(phone.Pc, name);
            using (Bitmap bitmap = new Bitmap(width, 12))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(color);
                }
                bitmap.Save(file, format);
            }
            return file;
        }
    }
}
