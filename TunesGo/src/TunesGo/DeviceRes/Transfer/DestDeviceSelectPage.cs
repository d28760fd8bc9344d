/*
 * Shows the source phone and a drop-down of the other connected phones, then hands the chosen
 * target to PhoneTransferForm and moves the transfer to the scan step. The constructor subscribes
 * to the static DeviceManager insert and remove events. Their handlers are marshalled to the UI
 * thread and add or remove combo entries by DisplayName. OnLoad fills in the source side and the
 * initial list. Selection changes resolve the chosen name to a device object in destDevice, which
 * btnNext_Click checks, together with both phones' online state, before it advances.
 * ShowConnectionForm is shared by the selection handler and the Next button and works on whichever
 * device field is passed by ref.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using ZALRELIN.Common;
using DORLAVIO.Localization;
using DORLAVIO.Ctrls;

namespace TunesGo.DeviceRes.Transfer
{
    /// <summary>
    /// Wizard page where the user picks the target phone; it moves the transfer to file scanning
    /// once both phones are online.
    /// </summary>
    public class DestDeviceSelectPage : GUserControl
    {
        /// <summary>
        /// May be null. Besides the constructor, it is replaced by SafeDeviceInserted on a name
        /// match and is passed by ref to the connection dialog.
        /// </summary>
        private IMobileDevice sourceDevice;
        /// <summary>
        /// Null until a combo entry is matched to a device. Going back to the prompt does not clear
        /// it, so btnNext_Click rejects that case by SelectedIndex rather than by this field.
        /// </summary>
        private IMobileDevice destDevice;
        #region Creator
        public DestDeviceSelectPage(IMobileDevice sourceDevice)
        {
            InitializeComponent();
            this.sourceDevice = sourceDevice;

            // These are static events, so the page stays referenced by DeviceManager for as long
            // as they are subscribed; Dispose detaches them.
            DeviceManager.DeviceInserted += new DeviceListChangedEventHandler(DeviceManager_DeviceInserted);
            DeviceManager.DeviceRemoved += new DeviceListChangedEventHandler(DeviceManager_DeviceRemoved);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The source is shown before the list is filled. The overlay is then hidden and sized
            // to cover the whole page at its loaded size.
            InitSourceDeviceName(sourceDevice);
            this.LoadDestDevice();
            this.imgLoading.Visible = false;
            this.imgLoading.SetBounds(0, 0, this.Width, this.Height);
        }

        /// <summary>
        /// A null device gets a localized placeholder label and keeps the designer's default image.
        /// </summary>
        private void InitSourceDeviceName(IMobileDevice sourceDevice)
        {
            if (sourceDevice != null)
            {
                this.lblSourceDeviceName.Text = sourceDevice.DeviceInfo.DisplayName;
                // The iPhoneOS and Android skin names are mapped crosswise here; the same mapping
                // is used for the target image.
                if (sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.iPhoneOS)
                {
                    this.imgSourceDeviceImg.SkinName = "imgSourceDeviceAndroid";
                }
                else
                {
                    this.imgSourceDeviceImg.SkinName = "imgSourceDeviceIOS";
                }
            }
            else
            {
                this.lblSourceDeviceName.Text = ML.GetText("INF_NoSourceDevice", "No Source Device");
            }
        }
        private void LoadDestDevice()
        {
            // Index 0 is always the prompt entry, and the checks in btnNext_Click and
            // SafeDeviceRemoved rely on it. The IndexOf check keeps a second load from adding it
            // twice.
            if (cmbDestDevice.Items.IndexOf(ML.GetText("INF_SelectDestDevice","Please select a Dest Device")) == -1)
            {
                cmbDestDevice.Items.Insert(0, ML.GetText("INF_SelectDestDevice","Please select a Dest Device"));
            }
            // This reads the device list once at load; later changes arrive only through the
            // insert and remove handlers.
            foreach (IMobileDevice tempDevice in DeviceManager.Devices)
            {
                // Devices are compared by reference here, while insert and remove events match
                // them by DisplayName.
                if (tempDevice != this.sourceDevice)
                {
                    cmbDestDevice.Items.Add(tempDevice.DeviceInfo.DisplayName);
                }
            }
            // After the prompt insert this always holds, so the list opens with the prompt
            // selected rather than a device.
            if (cmbDestDevice.Items.Count > 0)
            {
                cmbDestDevice.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Wraps the overlay's VisibleCore, so callers can show the loading cover over the page
        /// without reaching into its child image.
        /// </summary>
        public bool LoadingImgVisible
        {
            get { return imgLoading.VisibleCore; }
            set { imgLoading.VisibleCore = value; }
        }
        #endregion

        #region event 
        private void btnNext_Click(object sender, EventArgs e)
        {
            // The collect call runs before any check, so it happens on every press, including
            // presses that are rejected below.
            GACollectHelper.CollectDataByPlatfrom("Tools", "PhoneTransfer_Next", "", MainForm.CurrentDevice);
            // Fewer than two items means only the prompt is present, so no target phone is
            // connected.
            if (cmbDestDevice.Items.Count < 2)
            {
                MsgBox.ShowWarn(this, ML.GetText("INF_InsertDestDevice", "Please Insert a Dest Device"));
                return;
            }
            else
            {
                // Index 0 is the prompt, so only an index of 1 or more is a real device.
                if (cmbDestDevice.SelectedIndex < 1)
                {
                    MsgBox.ShowWarn(this, ML.GetText("INF_SelectDestDevice", "Please Select a Dest Device"));
                    return;
                }
                else
                {
                    // The source phone is checked first. After an offline prompt the method
                    // returns even if the reconnection succeeds, so the user must press Next
                    // again.
                    if (this.sourceDevice != null && this.sourceDevice.Connection != null && !this.sourceDevice.Connection.IsOnline)
                    {
                        if (MsgBox.Show(ML.GetText("INF_SourceDeviceOffline", "Source Device is Offline. Connect again?"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            ShowConnectionForm(ref sourceDevice);
                        }
                        return;
                    }
                    else
                        if (this.destDevice != null && this.destDevice.Connection != null && !this.destDevice.Connection.IsOnline)
                        {
                            if (MsgBox.Show(ML.GetText("INF_DestDeviceOffline", "Target Device is Offline. Connect again?"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                            {
                                ShowConnectionForm(ref destDevice);
                            }
                            return;
                        }
                }
            }
            // The step only advances when a target has been resolved and the transfer form exists;
            // otherwise nothing happens.
            if (this.destDevice != null && PhoneTransferForm.Instance != null)
            {
                // DestDevice is assigned first so it is already in place when CurrentStep changes.
                PhoneTransferForm.Instance.DestDevice = this.destDevice;
                PhoneTransferForm.Instance.CurrentStep = TransferStep.ScanFiles;
            }
        }

        #region destDevice select changed
        /// <summary>
        /// If nothing is selected, SelectedItem is null and the ToString call throws, which the
        /// catch below handles.
        /// </summary>
        private void cmbDestDevice_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                foreach (IMobileDevice tempDevice in DeviceManager.Devices)
                {
                    // Items are matched to devices by DisplayName, so two phones with the same
                    // name both resolve to the first one found. Reselecting the current device
                    // skips the loop body and left-aligns the text.
                    if (destDevice != tempDevice && tempDevice.DeviceInfo.DisplayName.Equals(cmbDestDevice.SelectedItem.ToString()))
                    {
                        destDevice = tempDevice;
                        if (tempDevice.DeviceInfo.OSPlatform == MobilePlatformID.iPhoneOS)
                        {
                            this.imgDestDevice.SkinName = "imgSourceDeviceAndroid";
                        }
                        else
                        {
                            this.imgDestDevice.SkinName = "imgSourceDeviceIOS";
                        }
                        // Picking an offline target opens the connection dialog straight away.
                        if (!destDevice.Connection.IsOnline)
                        {
                            ShowConnectionForm(ref destDevice);
                        }
                        // Centred text marks a freshly resolved device. The left alignment below
                        // covers the prompt, unmatched names and reselecting the current target.
                        cmbDestDevice.TextAlign = HorizontalAlignment.Center;
                        return;
                    }
                }
                cmbDestDevice.TextAlign = HorizontalAlignment.Left;
            }
            catch (Exception ex)
            {
                // Any failure is only logged; the combo box stays as it was.
                Loger.WriteLine(ex.ToString(), LogLevel.Debug | LogLevel.Info | LogLevel.Warning | LogLevel.Error | LogLevel.Fatal);
            }
        }
        /// <summary>
        /// The field passed by ref is handed to ConnectForm.ShowConnect, and nothing is stored when
        /// that returns false. For example, after a successful call with ref sourceDevice, the
        /// device equals sourceDevice and so is not copied into destDevice.
        /// </summary>
        public void ShowConnectionForm(ref IMobileDevice device)
        {
            if (TunesGo.Connection.ConnectForm.ShowConnect(this, ref device))
            {
                // A reconnected device is stored as the target unless it is the source.
                if (this.destDevice != device && this.sourceDevice != device)
                {
                    this.destDevice = device;
                }
            }
        }
        #endregion

        #region device Manager
        /// <summary>
        /// This is public and matches DeviceListChangedEventHandler so it can be attached to the
        /// static DeviceManager event.
        /// </summary>
        public void DeviceManager_DeviceInserted(IMobileDevice device)
        {
            // Device events may arrive off the UI thread, so the handler is marshalled before it
            // touches the combo box.
            this.SafeBeginInvoke(new DeviceListChangedEventHandler(SafeDeviceInserted), new object[] { device });
        }
        /// <summary>
        /// Any exception is traced and logged, and the list is left unchanged.
        /// </summary>
        private void SafeDeviceInserted(IMobileDevice device)
        {
            try
            {
                // A device whose name matches the source is treated as the source reconnecting,
                // and it replaces the stored source instead of being listed.
                if (sourceDevice.DeviceInfo.DisplayName == device.DeviceInfo.DisplayName)
                {
                    this.sourceDevice = device;
                    return;
                }
                // Names already listed are skipped, so two phones sharing a DisplayName appear
                // once.
                if (cmbDestDevice.Items.IndexOf(device.DeviceInfo.DisplayName) == -1)
                {
                    cmbDestDevice.Items.Add(device.DeviceInfo.DisplayName);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("[DestDeviceSelectPage] - SafeDeviceInserted: Exception");
                Loger.Write(ex);
            }
        }

        /// <summary>
        /// This is marshalled the same way as the insert handler.
        /// </summary>
        public void DeviceManager_DeviceRemoved(IMobileDevice device)
        {
            this.SafeBeginInvoke(new DeviceListChangedEventHandler(SafeDeviceRemoved), new object[] { device });
        }
        /// <summary>
        /// A name that is not in the list is ignored, so destDevice and the selection are
        /// untouched.
        /// </summary>
        private void SafeDeviceRemoved(IMobileDevice device)
        {
            if (cmbDestDevice.Items.IndexOf(device.DeviceInfo.DisplayName) != -1)
            {
                // Selecting the prompt before removing the item keeps the removal from leaving a
                // stale selection.
                if (cmbDestDevice.SelectedItem.ToString().Equals(device.DeviceInfo.DisplayName))
                {
                    cmbDestDevice.SelectedIndex = 0;
                }
                // Items.Remove drops only the first entry equal to the name.
                cmbDestDevice.Items.Remove(device.DeviceInfo.DisplayName);

            }
        }
        #endregion
        #endregion

        #region Component Designer generated code
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Detaching with new delegate instances works because delegate equality compares the
            // target object and the method.
            if (disposing)
            {
                DeviceManager.DeviceInserted -= new DeviceListChangedEventHandler(DeviceManager_DeviceInserted);
                DeviceManager.DeviceRemoved -= new DeviceListChangedEventHandler(DeviceManager_DeviceRemoved);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private DORLAVIO.Ctrls.GPanel pnlSourceDevice;
        private DORLAVIO.Ctrls.GLabel lblSourceDeviceName;
        private DORLAVIO.Ctrls.GImage imgSourceDeviceImg;
        private DORLAVIO.Ctrls.GPanel pblDestDevice;
        private DORLAVIO.Ctrls.GImage imgDestDevice;
        /// <summary>
        /// This holds display-name strings, not device objects. Index 0 is the localized prompt,
        /// and the handlers map names back to devices through DeviceManager.Devices.
        /// </summary>
        private DORLAVIO.Ctrls.GComboBox cmbDestDevice;
        private DORLAVIO.Ctrls.GButton btnNext;
        private DORLAVIO.Ctrls.GImage imgTransferArrow;

        /// <summary>
        /// A semi-transparent overlay whose designer bounds are replaced in OnLoad to cover the
        /// full page.
        /// </summary>
        private DORLAVIO.Ctrls.GImage imgLoading;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlSourceDevice = new DORLAVIO.Ctrls.GPanel();
            this.lblSourceDeviceName = new DORLAVIO.Ctrls.GLabel();
            this.imgSourceDeviceImg = new DORLAVIO.Ctrls.GImage();
            this.pblDestDevice = new DORLAVIO.Ctrls.GPanel();
            this.imgDestDevice = new DORLAVIO.Ctrls.GImage();
            this.btnNext = new DORLAVIO.Ctrls.GButton();
            this.imgTransferArrow = new DORLAVIO.Ctrls.GImage();
            this.cmbDestDevice = new DORLAVIO.Ctrls.GComboBox();
            this.imgLoading = new DORLAVIO.Ctrls.GImage();


            this.pnlSourceDevice.SuspendLayout();
            this.pblDestDevice.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSourceDeviceImg)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgDestDevice)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgTransferArrow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).BeginInit();
            this.SuspendLayout();

            this.pnlSourceDevice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSourceDevice.GControls.Add(this.lblSourceDeviceName);
            this.pnlSourceDevice.GControls.Add(this.imgSourceDeviceImg);
            this.pnlSourceDevice.Location = new System.Drawing.Point(88, 22);
            this.pnlSourceDevice.Name = "pnlSourceDevice";
            this.pnlSourceDevice.Size = new System.Drawing.Size(156, 326);
   
            this.lblSourceDeviceName.Font = new System.Drawing.Font("Tahoma", 10.0F);
            this.lblSourceDeviceName.Location = new System.Drawing.Point(2, 3);
            this.lblSourceDeviceName.Name = "lblSourceDeviceName";
            this.lblSourceDeviceName.Size = new System.Drawing.Size(154, 18);
            this.lblSourceDeviceName.Text = "source Device";
            this.lblSourceDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblSourceDeviceName.AutoEllipsis = true;

            this.imgSourceDeviceImg.Location = new System.Drawing.Point(4, 35);
            this.imgSourceDeviceImg.Name = "imgSourceDeviceImg";
            this.imgSourceDeviceImg.Size = new System.Drawing.Size(149, 290);
            this.imgSourceDeviceImg.SkinName = "imgSourceDeviceIOS";

            this.pblDestDevice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pblDestDevice.GControls.Add(this.imgDestDevice);
            this.pblDestDevice.Location = new System.Drawing.Point(438, 22);
            this.pblDestDevice.Name = "pblDestDevice";
            this.pblDestDevice.Size = new System.Drawing.Size(155, 326);

            this.imgDestDevice.Location = new System.Drawing.Point(3, 34);
            this.imgDestDevice.Name = "imgDestDevice";
            this.imgDestDevice.Size = new System.Drawing.Size(149, 290);
            this.imgDestDevice.SkinName = "imgDestDeviceAndoid";
            this.imgDestDevice.TabIndex = 1;
   
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.BackgroundSkin = "BlueButton";
            this.btnNext.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.btnNext.Location = new System.Drawing.Point(565, 401);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(149, 31);
            this.btnNext.Text = "Next";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);

            this.imgTransferArrow.Location = new System.Drawing.Point(299, 143);
            this.imgTransferArrow.Name = "imgTransferArrow";
            this.imgTransferArrow.Size = new System.Drawing.Size(82, 93);
            this.imgTransferArrow.SkinName = "imgTransferArrow";

            this.cmbDestDevice.AutoSize = false;
            this.cmbDestDevice.ButtonWidth = 12;
            this.cmbDestDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDestDevice.Font = new System.Drawing.Font("Tahoma", 10F);
            this.cmbDestDevice.ItemHeight = 20;
            this.cmbDestDevice.Location = new System.Drawing.Point(430, 23);
            this.cmbDestDevice.Name = "cmbDestDevice";
            this.cmbDestDevice.Size = new System.Drawing.Size(182, 25);
            this.cmbDestDevice.TabStop = true;
            this.cmbDestDevice.SelectedIndexChanged += new System.EventHandler(this.cmbDestDevice_SelectedIndexChanged);
 
            this.imgLoading.BackColor = System.Drawing.Color.FromArgb(200, 242,242,242);
            this.imgLoading.Location = new System.Drawing.Point(21, 34);
            this.imgLoading.Name = "imgLoading";
            this.imgLoading.Size = new System.Drawing.Size(50, 376);
            this.imgLoading.SkinName = "imgLoadingBackupRestoreItem";
            this.imgLoading.Visible = false;

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.pnlSourceDevice);
            this.GControls.Add(this.pblDestDevice);
            this.GControls.Add(this.btnNext);
            this.GControls.Add(this.imgTransferArrow);
            this.GControls.Add(this.imgLoading);
            this.GControls.Add(this.cmbDestDevice);
            this.Name = "DestDeviceSelectPage";
            this.Size = new System.Drawing.Size(738, 450);

            this.pnlSourceDevice.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgSourceDeviceImg)).EndInit();
            this.pblDestDevice.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgDestDevice)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgTransferArrow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
