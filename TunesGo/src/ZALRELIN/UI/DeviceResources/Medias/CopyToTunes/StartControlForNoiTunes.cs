/*
 * Start page offering two directions for one library type: device to PC and PC to device. Each
 * direction has a clickable image, exposed as an event, and a title built in OnLoad from the
 * library type and the device name. The type is fixed by the constructor, and the hosting form
 * reads it back when an image is clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.Collections.Generic;

using DORLAVIO.Localization;

using DORLAVIO.Ctrls;
using ZALRELIN.Device;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>
    /// 默认首页
    /// </summary>
    [System.ComponentModel.ToolboxItem(true)]
    public class StartControlForNoiTunes : GUserControl
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lnkDeviceToPC = new GLinkLabel();
            this.imageForDeviceToPC = new GImage();
            this.lnkPCToDevice = new GLinkLabel();
            this.imageForPCToDevice = new GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imageForDeviceToPC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageForPCToDevice)).BeginInit();
            this.SuspendLayout();
            // 
            // lnkDeviceToPC
            // 
            this.lnkDeviceToPC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkDeviceToPC.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lnkDeviceToPC.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkDeviceToPC.LinkColor = System.Drawing.Color.Teal;
            this.lnkDeviceToPC.Location = new System.Drawing.Point(80, 296);
            this.lnkDeviceToPC.Name = "lnkDeviceToPC";
            this.lnkDeviceToPC.Size = new System.Drawing.Size(140, 50);
            this.lnkDeviceToPC.TabStop = true;
            this.lnkDeviceToPC.Text = "Copy Device to Music";
            this.lnkDeviceToPC.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lnkDeviceToPC.UseCompatibleTextRendering = true;
            // 
            // imageForDeviceToPC
            // 
            this.imageForDeviceToPC.BackColor = System.Drawing.Color.Transparent;
            this.imageForDeviceToPC.Location = new System.Drawing.Point(80, 3);
            this.imageForDeviceToPC.Name = "imageForDeviceToPC";
            this.imageForDeviceToPC.Size = new System.Drawing.Size(322, 255);
            this.imageForDeviceToPC.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imageForDeviceToPC.SkinName = "ImageShow";
            // 
            // lnkPCToDevice
            // 
            this.lnkPCToDevice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkPCToDevice.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lnkPCToDevice.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkPCToDevice.LinkColor = System.Drawing.Color.Teal;
            this.lnkPCToDevice.Location = new System.Drawing.Point(455, 296);
            this.lnkPCToDevice.Name = "lnkPCToDevice";
            this.lnkPCToDevice.Size = new System.Drawing.Size(140, 50);
            this.lnkPCToDevice.TabIndex = 1;
            this.lnkPCToDevice.TabStop = true;
            this.lnkPCToDevice.Text = "Copy Music to Device";
            this.lnkPCToDevice.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lnkPCToDevice.UseCompatibleTextRendering = true;
            // 
            // imageForPCToDevice
            // 
            this.imageForPCToDevice.BackColor = System.Drawing.Color.Transparent;
            this.imageForPCToDevice.Location = new System.Drawing.Point(450, 3);
            this.imageForPCToDevice.Name = "imageForPCToDevice";
            this.imageForPCToDevice.Size = new System.Drawing.Size(322, 255);
            this.imageForPCToDevice.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imageForPCToDevice.SkinName = "ImageShow";
            this.imageForPCToDevice.TabIndex = 2;
            // 
            // StartControlForNoiTunes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.imageForDeviceToPC);
            this.GControls.Add(this.lnkDeviceToPC);
            this.GControls.Add(this.lnkPCToDevice);
            this.GControls.Add(this.imageForPCToDevice);
            this.Name = "StartControlForNoiTunes";
            this.Size = new System.Drawing.Size(720, 416);
            ((System.ComponentModel.ISupportInitialize)(this.imageForDeviceToPC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageForPCToDevice)).EndInit();
            this.ResumeLayout(false);

        }

        System.ComponentModel.IContainer components = null;
        private GLinkLabel lnkDeviceToPC;
        private GLinkLabel lnkPCToDevice;
        private GImage imageForDeviceToPC;
        private GImage imageForPCToDevice;

        private string deviceName;
        /// <summary>
        /// Library type, set once in the constructor; it selects the title texts and is returned by
        /// currentTransferType.
        /// </summary>
        private LibraryType transferType;


        #region

        System.ComponentModel.EventHandlerList events = new System.ComponentModel.EventHandlerList();
        /// <summary>
        /// Only the images raise these events; clicks on the link labels beneath them are not
        /// forwarded.
        /// </summary>
        public event EventHandler ImageHandleForDeviceToPC
        {
            add { imageForDeviceToPC.Click += value; }
            remove { imageForDeviceToPC.Click -= value; }
        }

        public event EventHandler ImageHandleForPCToDevice
        {
            add { imageForPCToDevice.Click += value; }
            remove { imageForPCToDevice.Click -= value; }
        }


        #endregion

        public StartControlForNoiTunes(string deviceName, LibraryType type)
        {
            InitializeComponent();

            this.deviceName = deviceName;
            transferType = type;
        }

        /// <summary>
        /// Read-only; PrepareTransferForm passes it on when an image is clicked.
        /// </summary>
        public LibraryType currentTransferType
        {
            get
            {
                return transferType;
            }
        }

        /// <summary>
        /// Builds a new three-entry table for the requested direction and returns the format for
        /// transferType. Only MusicLibrary, PodcastLibrary and TVShowLibrary are present, so any
        /// other type makes the indexer throw KeyNotFoundException.
        /// </summary>
        private string formatString(bool toDevice)
        {
            Dictionary<LibraryType, string> dict = new Dictionary<LibraryType, string>();
            if(toDevice)
            {
                dict.Add(LibraryType.MusicLibrary, ML.GetText("INF_TransferMusicToDeviceTitle", "Copy Music to <font color='#049ff5'>{0}</font>"));
                dict.Add(LibraryType.PodcastLibrary, ML.GetText("INF_TransferPodcastsToDeviceTitle", "Copy Podcasts to <font color='#049ff5'>{0}</font>"));
                dict.Add(LibraryType.TVShowLibrary, ML.GetText("INF_TransferTVToDeviceTitle", "Copy TV to <font color='#049ff5'>{0}</font>"));
            }
            else
            {
                dict.Add(LibraryType.MusicLibrary, ML.GetText("INF_TransferDeviceToMusicTitle", "Copy <font color='#049ff5'>{0}</font> to Music"));
                dict.Add(LibraryType.PodcastLibrary, ML.GetText("INF_TransferDeviceToPodcastsTitle", "Copy <font color='#049ff5'>{0}</font> to Podcasts"));
                dict.Add(LibraryType.TVShowLibrary, ML.GetText("INF_TransferDeviceToTVTitle", "Copy <font color='#049ff5'>{0}</font> to TV"));
            }
            return dict[transferType];
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Example: with PodcastLibrary and the name Phone, the left link reads Copy Phone to
            // Podcasts and the right one Copy Podcasts to Phone, with the name inside a colored
            // font tag, when the default texts are used.
            lnkDeviceToPC.Text = string.Format(formatString(false), this.deviceName);
            lnkPCToDevice.Text = string.Format(formatString(true), this.deviceName);
        }
    }
}
