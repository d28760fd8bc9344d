/*
 * Shows a borderless, topmost splash window that plays a numbered PNG sequence from the skin, and
 * lets other code close it later through a static reference. OnShown starts a 40 ms timer. Each
 * tick advances frame, disposes the current image and invalidates the form, and the Paint handler
 * then loads the matching file on demand. After frame 49, or when loading throws, the timer stops
 * and Finished becomes true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Engine;

namespace TunesGo.About
{
    public partial class FlashForm : DORLAVIO.Ctrls.GHostForm {
        /// <summary>
        /// Frame 7 formats to FlashForm\Final1_00007.png, because d5 pads the number to five
        /// digits.
        /// </summary>
        const string flashFormImageName = "FlashForm\\Final1_{0:d5}.png";

        /// <summary>
        /// Each constructor sets this field, and it is cleared when the form closes or when
        /// CloseFlashForm takes it, so it points to the newest splash.
        /// </summary>
        public static FlashForm lastFlashForm;

        private Timer closeTimer;

        private Image image;
        private int frame;
        private bool finished;

        public FlashForm() {
            InitializeComponent();

            ExitTransition.AnimateType = DORLAVIO.Forms.WindowAnimateType.Fade;

            lastFlashForm = this;
        }

        protected override void OnShown(EventArgs e) {
            base.OnShown(e);

            tmrAnim.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e) {
            base.OnFormClosed(e);

            lastFlashForm = null;
            DisposeImage();
        }

        public void CloseDelay(int delay) {
            // A delay of zero closes the form at once, and a negative delay throws from
            // Timer.Interval. While a delayed close is pending, further calls are ignored, even
            // with a different delay.
            if (delay == 0) {
                Close();
                return;
            }

            if (closeTimer == null) {
                closeTimer = new Timer();
                closeTimer.Interval = delay;
                closeTimer.Tick += CloseFlashFormTick;
                closeTimer.Start();
            }
        }

        private void CloseFlashFormTick(object sender, EventArgs e) {
            if (closeTimer != null) {
                closeTimer.Stop();
                closeTimer.Dispose();
                closeTimer = null;
            }

            Close();
        }

        public static void CloseFlashForm(int delay) {
            FlashForm flashForm = lastFlashForm;
            if (flashForm != null) {
                // The field is cleared before closing, so a second call during the delay finds
                // nothing to close.
                lastFlashForm = null;
                
                flashForm.CloseDelay(delay);
            }
        }

        private void DisposeImage() {
            Image i = image;
            // The field is set to null before Dispose, so Paint never draws a disposed image.
            if (i != null) {
                image = null;
                i.Dispose();
            }
        }

        private void LoadAnimateFrame(int frame) {
            // Frames 0 to 49 give 50 images, about two seconds at 40 ms per tick.
            if (frame > 49) {
                tmrAnim.Stop();
                DisposeImage();
                finished = true;
                return;
            }

            this.frame = frame;
            DisposeImage();
            Invalidate();
        }

        private void AnimateTimer_Tick(object sender, EventArgs e) {
            frame++;
            LoadAnimateFrame(frame);
        }

        private void LoadAnimateImage() {
            try {
                string imageName = string.Format(flashFormImageName, frame);
                image = SkinEngine.LoadImage(imageName);
            }
            catch (Exception) {
                tmrAnim.Stop();
                finished = true;
            }
        }

        private void FlashForm_Paint(object sender, PaintEventArgs e) {
            if (image == null)
                LoadAnimateImage();

            if (image != null) {
                Size size = image.Size;
                size.Width = Global.Scale(size.Width);
                size.Height = Global.Scale(size.Height);
                e.Graphics.DrawImage(image, new Rectangle(0, 0, size.Width, size.Height));
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool Finished {
            get { return finished; }
        }
    }
}
