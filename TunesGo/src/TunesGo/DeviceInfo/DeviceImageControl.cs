/*
 * Shows a phone picture with the device's latest screenshot drawn inside it. The phone picture
 * comes from the cache file for the device's LargeIcon if that file exists. Otherwise it is loaded
 * from the LargeIcon location, and imgPhone_LoadCompleted saves it to that cache file; failing
 * both, a bundled default picture is used. Whenever the picture changes, the imgScreen rectangle
 * is recomputed from it. Screenshots are captured on a thread-pool thread and passed through
 * SafeInvoke to ShowScreenShort, which stores screenImage, raises ScreenShotCompleted and
 * invalidates imgScreen so its Paint handler draws the bitmap.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using TGConfig;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;

namespace TunesGo.DeviceInfo
{
    /// <summary>
    /// device screen shot
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public partial class DeviceImageControl : BasePage
    {
        public DeviceImageControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// load device image
        /// </summary>
        /// <param name="device"></param>
        public void LoadDeviceImage(IMobileDevice device)
        {
            // The device is stored before the null check, so passing null clears it. A pending
            // LoadCompleted or RefreshDeviceScreen then returns early.
            this.device = device;
            if (this.device == null) return;

            // The screen area is visible only when every bit of ScreenshotInProgress is set.
            // RefreshDeviceScreen applies the same test and captures nothing otherwise.
            this.imgScreen.Visible = (this.device.Capacitabilities & DeviceCapacitabilities.ScreenshotInProgress) == DeviceCapacitabilities.ScreenshotInProgress;

            // The phone picture is loaded first so imgScreen has its bounds before any screenshot
            // is painted into it. The capture itself is only queued here.
            this.LoadDeviceImage();
            this.RefreshDeviceScreenShot();
        }

        /// <summary>
        /// load device image
        /// </summary>
        /// <param name="deviceImage"></param>
        public void LoadDeviceImage(DeviceImageControl deviceImage)
        {
            // Copies another control's layout and pictures by reference.
            this.imgPhone.Bounds = deviceImage.imgPhone.Bounds;
            this.imgPhone.Image = deviceImage.imgPhone.Image;

            this.imgScreen.Bounds = deviceImage.imgScreen.Bounds;
            // The other control's screenshot becomes imgScreen's own Image, not this control's
            // screenScreen field. So the StretchImage mode shows it, and the Paint handler adds
            // nothing until this control gets a screenshot of its own.
            this.imgScreen.Image = deviceImage.screenImage;
        }

        /// <summary>
        /// load default phone image
        /// </summary>
        /// <param name="device"></param>
        public void LoadDefaultPhoneImage(IMobileDevice device)
        {
            // Only the device and its DeviceInfo are checked here. The platform below is read
            // through device.Connection.DeviceInfo.
            if (device == null || device.DeviceInfo == null)
                return;

            // Detaching the handler stops a load still in flight from running
            // imgPhone_LoadCompleted, which would save over the cache or come back here.
            imgPhone.LoadCompleted -= imgPhone_LoadCompleted;
            // The default also becomes ErrorImage, so a failed later load shows the same picture.
            // Any platform other than Android, including an unknown one, gets DefaultPhone.
            this.imgPhone.ErrorImage = this.imgPhone.Image = 
                device.Connection.DeviceInfo.OSPlatform != MobilePlatformID.Android ? 
                Properties.Resources.DefaultPhone : 
                Properties.Resources.DefaultAndroidPhone;
            // The size mode must be set before the bounds are computed, because
            // GetPhoneScreenBounds scales only in Zoom mode.
            this.ResetPhoneImageSizeMode();
            this.imgScreen.Bounds = GetPhoneScreenBounds(this.imgPhone.Image);
        }

        /// <summary>
        /// save device screen shot image
        /// </summary>
        public void SaveDeviceScreenShot()
        {
            // Nothing is saved until a screenshot has arrived.
            if (this.screenImage == null)
                return;

            using (var dialog = new SaveFileDialog())
            {
                // The ten digits are month, day, hour, minute and second, so two saves within one
                // second suggest the same name.
                var name = "screenshot_" + DateTime.Now.ToString("MMddHHmmss") + ".png";
                dialog.FileName = name;
                dialog.Filter = "PNG|*.png";
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                if (dialog.ShowDialog(this.FindForm()) == DialogResult.OK)
                    this.screenImage.Save(dialog.FileName);
            }
        }

        /// <summary>
        /// refresh device screen shot
        /// </summary>
        public void RefreshDeviceScreenShot()
        {
            // The capture runs off the caller's thread; its result comes back through SafeInvoke
            // in RefreshDeviceScreen.
            ThreadPool.QueueUserWorkItem(RefreshDeviceScreen);
        }

        #region Methods

        /// <summary>
        /// load device image
        /// </summary>
        private void LoadDeviceImage()
        {
            // Requires device to be non-null; the public overload checks this before calling.
            IDeviceBaseInfo deviceInfo = device.Connection.DeviceInfo;
            if (deviceInfo == null)
                return;

            // ensure cache path
            if (!Directory.Exists(AppConfig.WorkingDirectory.DeviceImageCachePath))
                Directory.CreateDirectory(AppConfig.WorkingDirectory.DeviceImageCachePath);

            // The cache path derived from the icon location. imgLone_LoadCompleted later saves a
            // freshly loaded icon to this same path, so the next call for that icon takes the
            // File.Exists branch.
            string imageFile = AppConfig.WorkingDirectory.GetCachedFileName(
                AppConfig.WorkingDirectory.DeviceImageCachePath, 
                deviceInfo.LargeIcon, true);

            if (File.Exists(imageFile))
            {
                // The file is reloaded only when it differs from the one last shown. Load() is
                // synchronous, so Image is ready for the size mode and bounds below.
                if (imageFile != this.phoneImagePath)
                {
                    this.phoneImagePath = imageFile;
                    this.imgPhone.Image = null;
                    // A file already in the cache needs no saving back, so the completion handler
                    // is detached.
                    imgPhone.LoadCompleted -= imgPhone_LoadCompleted;
                    this.imgPhone.ImageLocation = this.phoneImagePath;
                    this.imgPhone.Load();
                    this.ResetPhoneImageSizeMode();
                    this.imgScreen.Bounds = GetPhoneScreenBounds(this.imgPhone.Image);
                }
                else
                {
                    // Same cached file: only the location is reassigned, with no reload and no
                    // recomputed bounds.
                    this.imgPhone.ImageLocation = imageFile;
                }
            }
            else if(!string.IsNullOrEmpty(deviceInfo.LargeIcon))
            {
                // Not cached yet; a load is restarted only when the icon location differs from the
                // one already set.
                if (deviceInfo.LargeIcon != this.imgPhone.ImageLocation)
                {
                    // The completion handler saves the loaded icon to this path.
                    this.phoneImagePath = imageFile;
                    // Any earlier load is cancelled; its completion arrives as Cancelled and is
                    // ignored.
                    this.imgPhone.CancelAsync();

                    // Removing before adding keeps exactly one subscription when this runs
                    // repeatedly.
                    imgPhone.LoadCompleted -= imgPhone_LoadCompleted;
                    imgPhone.LoadCompleted += imgPhone_LoadCompleted;
                    // The load started by setting ImageLocation reports back through
                    // imgPhone_LoadCompleted.
                    this.imgPhone.ImageLocation = deviceInfo.LargeIcon;
                }
            }
            else if (this.imgPhone.Image == null)
            {
                // With no cache and no icon, the default is used only if nothing is shown yet, so
                // an existing picture is kept.
                this.LoadDefaultPhoneImage(this.device);
            }
        }

        /// <summary>
        /// load phone image completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void imgPhone_LoadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Cancelled loads come from CancelAsync when a newer icon replaced this one, so they
            // are ignored, as are loads that finish after the device was cleared.
            if (e.Cancelled || this.device == null) return;

            if (e.Error == null)
            {
                // Only Android recomputes the screen bounds from the new picture; other platforms
                // keep the bounds set earlier.
                if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                    this.imgScreen.Bounds = GetPhoneScreenBounds(this.imgPhone.Image);

                this.ResetPhoneImageSizeMode();
                try
                {
                    // Saves into the cache as PNG so later loads of the same icon skip the
                    // download.
                    this.imgPhone.Image.Save(this.phoneImagePath, System.Drawing.Imaging.ImageFormat.Png);
                }
                catch (Exception ex)
                {
                    // A failed save logs the error and replaces the picture with the default.
                    Trace.WriteLine(string.Format("Load phone {0} image error: {1}", 
                        device.DeviceInfo.DisplayName, ex.Message));
                    this.LoadDefaultPhoneImage(device);
                }
            }
            else
            {
                // error
                this.LoadDefaultPhoneImage(device);
            }
        }

        /// <summary>
        /// get phone image screen bounds
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        private Rectangle GetPhoneScreenBounds(Image image)
        {
            // The screen takes the place in the picture, as drawn by imgPhone's size mode, that
            // the designer's 151 x 294 imgScreen at (39, 0) takes over the 225 x 330 imgPhone.
            Rectangle phone = this.imgPhone.Bounds;
            // With no image, the control's own size is used; in Zoom mode the scale is then 1.
            SizeF size = image == null ? phone.Size : image.Size;
            // Worked example: imgPhone 225x330 at (0,0) and a 300x400 picture in Zoom mode. Scale
            // = min(0.75, 0.825) = 0.75, giving 225x300, and the corner is (0,15). Rectangle.Round
            // yields (39, 15, 151, 267), since 300*294/330 = 267.3. Scale 1 with centering matches
            // CenterImage.
            float scale = this.imgPhone.SizeMode == PictureBoxSizeMode.Zoom ? Math.Min(phone.Width / size.Width, phone.Height / size.Height) : 1F;
            size = new SizeF(size.Width * scale, size.Height * scale);
            PointF corner = new PointF(phone.X + (phone.Width - size.Width) / 2, phone.Y + (phone.Height - size.Height) / 2);
            return Rectangle.Round(new RectangleF(corner.X + size.Width * 39 / 225, corner.Y, size.Width * 151 / 225, size.Height * 294 / 330));
        }

        /// <summary>
        /// reset phone image size mode
        /// </summary>
        private void ResetPhoneImageSizeMode()
        {
            // Worked example: a 300x400 picture in the 225x330 box gets Zoom. A 200x300 picture
            // gets CenterImage, so a small picture is never enlarged.
            if (this.imgPhone.Image == null)
                return;

            // Any exception while reading the size is swallowed, and the size mode stays as it
            // was.
            try
            {
                var size = this.imgPhone.Image.Size;
                if (size.Width > this.imgPhone.Width || size.Height > this.imgPhone.Height)
                    this.imgPhone.SizeMode = PictureBoxSizeMode.Zoom;
                else
                    this.imgPhone.SizeMode = PictureBoxSizeMode.CenterImage;
            }
            catch { }
        }

        /// <summary>
        /// refresh device screen
        /// </summary>
        /// <param name="state"></param>
        private void RefreshDeviceScreen(object state)
        {
            // device not supports screen shot
            if (this.device == null || (this.device.Capacitabilities & DeviceCapacitabilities.ScreenshotInProgress) != DeviceCapacitabilities.ScreenshotInProgress)
                return;
            try
            {
                // get screen shot
                Bitmap image = null;
                // GetScreenshot runs on the thread-pool thread queued by RefreshDeviceScreenShot.
                image = this.device.GetScreenshot();

                // The result is posted only while DeviceManager.IsClosedAlldevice is false.
                if (!DeviceManager.IsClosedAlldevice)
                    this.SafeInvoke(new WaitCallback(ShowScreenShort), image);
            }
            catch (Exception)
            {
                // After a failed capture, ShowScreenShort is posted without an image. If it
                // receives null, screenImage is cleared and no event fires.
                if (!DeviceManager.IsClosedAlldevice)
                    this.SafeInvoke(new WaitCallback(ShowScreenShort));
            }
        }

        /// <summary>
        /// show device screen
        /// </summary>
        /// <param name="args"></param>
        private void ShowScreenShort(object args)
        {
            // The control may have been disposed while the capture ran.
            if (this.Disposing || this.IsDisposed)
                return;

            // A null argument clears the previous screenshot, so Paint then draws nothing over
            // imgScreen.
            this.screenImage = (Bitmap)args;
            if (this.screenImage != null)
            {
                // Copying the handler to a local avoids a race with a subscriber removing itself
                // between the check and the call.
                var handler = this.ScreenShotCompleted;
                if (handler != null) handler();
                // Invalidate makes imgScreen repaint through imgScreen_Paint with the new bitmap.
                this.imgScreen.Invalidate();
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised once for each non-null screenshot, on the thread ShowScreenShort runs on.
        /// </summary>
        public event MethodInvoker ScreenShotCompleted;
        /// <summary>
        /// The screenshot is stretched over imgScreen's whole client area, whatever its aspect
        /// ratio.
        /// </summary>
        private void imgScreen_Paint(object sender, DORLAVIO.Forms.SkinPaintEventArgs e)
        {
            if (this.screenImage != null)
            {
                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                e.Graphics.DrawImage(this.screenImage, this.imgScreen.ClientRectangle);
            }
        }

        #endregion

        #region Fileds & Properties

        /// <summary>
        /// Cache path of the current phone picture, and the target of the save in
        /// imgPhone_LoadCompleted.
        /// </summary>
        private string phoneImagePath;
        /// <summary>
        /// The latest screenshot. It is null until the first capture arrives, and
        /// SaveDeviceScreenShot and Paint both skip it while null.
        /// </summary>
        private Image screenImage;

        #endregion
    }
}
