// Stand-in for a phone plugged into this machine (an iPhone over usbmux/lockdown or an Android phone over adb):
// the phone keeps its data in a folder here, in the program's own archive layout (see ArchiveDevice).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using Syromex.Multimedia;
using ZALRELIN.Device.Backup.Archive;
using ZALRELIN.Device.Connection;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A phone whose data is the archive folder it is kept in: DeviceInfo.xml tells its identity,
    /// the XML files its contacts, messages and media, Files its file system. It is plugged in
    /// while the folder is there. Screenshot.png in the folder is its screen, when present.
    /// </summary>
    public abstract class StandInPhone : ArchiveDevice
    {
        protected StandInPhone(string folder, string storageRoot)
            : base(folder, storageRoot)
        {
            this.DeviceInfo = new ArchiveDeviceInfo(this);
            this.Connection = new PhoneConnection(this);
        }

        /// <summary>A phone plugged in shows its screen.</summary>
        public override DeviceCapacitabilities Capacitabilities
        {
            get { return base.Capacitabilities | DeviceCapacitabilities.ScreenshotInProgress; }
        }

        /// <summary>
        /// A song or video that arrives with nothing known of it (no length yet, as a file from the
        /// PC) takes the title, artist, album and length its file tells (through ffprobe), as a phone
        /// reads them; what the file does not tell stays.
        /// </summary>
        protected override void OnMediaFilePut(MediaRecord record, string localFile)
        {
            if ((record.MediaType != MediaType.Audio && record.MediaType != MediaType.Video) || record.Duration > 0)
            {
                return;
            }
            Dictionary<string, string> tags = Ffmpeg.Probe(localFile);
            string value;
            double duration;
            record.Title = tags.TryGetValue("TAG:title", out value) ? value : record.Title;
            record.Artist = tags.TryGetValue("TAG:artist", out value) ? value : record.Artist;
            record.Album = tags.TryGetValue("TAG:album", out value) ? value : record.Album;
            if (tags.TryGetValue("duration", out value) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out duration))
            {
                record.Duration = duration;
            }
        }

        /// <summary>The screen: Screenshot.png of the folder, or a plain screen showing the phone's name.</summary>
        public override Bitmap GetScreenshot()
        {
            string file = this.GetDataFile("Screenshot.png");
            if (File.Exists(file))
            {
                using (Image image = Image.FromFile(file))
                {
                    return new Bitmap(image);
                }
            }
            Size size = this.DeviceInfo.ScreenSize.IsEmpty ? new Size(1080, 1920) : this.DeviceInfo.ScreenSize;
            Bitmap screen = new Bitmap(size.Width / 4, size.Height / 4);
            using (Graphics g = Graphics.FromImage(screen))
            using (Font font = new Font(FontFamily.GenericSansSerif, 12))
            {
                g.Clear(Color.FromArgb(32, 48, 64));
                g.DrawString(this.DeviceInfo.DisplayName, font, Brushes.White, new RectangleF(8, 8, screen.Width - 16, screen.Height - 16));
            }
            return screen;
        }
    }
}
