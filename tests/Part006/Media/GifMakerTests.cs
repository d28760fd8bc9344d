using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using TunesGo.DeviceRes.GifMaker;
using Xunit;

namespace ZALRELIN.Tests.Part006.Media
{
    [Collection("DeviceManager")]
    public class GifMakerTests
    {
        [Fact]
        public void TwoPcImagesAndADelayMakeATwoFrameGif()
        {
            using (MediaPhone phone = new MediaPhone())
            {
                string[] images = { PhotoPageTests.Image(phone, "a.png"), PhotoPageTests.Image(phone, "b.png") };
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
                            Assert.Equal(2, gif.GetFrameCount(FrameDimension.Time));
                            // The frame delay (PropertyTagFrameDelay, hundredths of a second) is the one chosen.
                            Assert.Equal(100, System.BitConverter.ToInt32(gif.GetPropertyItem(0x5100).Value, 0));
                        }
                    }
                });
            }
        }
    }
}
