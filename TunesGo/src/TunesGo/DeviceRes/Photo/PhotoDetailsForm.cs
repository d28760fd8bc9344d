using System.Collections.Generic;
using System.Windows.Forms;
using TunesGo.DeviceRes.MediaCommon;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Photo
{
    /// <summary>The properties of a photo of the device.</summary>
    public class PhotoDetailsForm : MediaDetailsForm
    {
        private PhotoDetailsForm(IPhoto photo)
            : base(photo, new KeyValuePair<string, string>[]
            {
                Row("INF_Resolution", "Resolution", string.Format("{0} x {1}", photo.Resolution.Width, photo.Resolution.Height)),
            })
        {
        }

        public static void ShowPhotoDetail(IMobileDevice device, IPhoto photo)
        {
            using (PhotoDetailsForm form = new PhotoDetailsForm(photo))
            {
                form.ShowDialog(Program.MainForm);
            }
        }
    }
}
