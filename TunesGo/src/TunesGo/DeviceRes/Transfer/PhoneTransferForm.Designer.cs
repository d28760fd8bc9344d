using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;

namespace TunesGo.DeviceRes.Transfer
{
    public partial class PhoneTransferForm
    {
        private System.ComponentModel.IContainer components = null;
        private GWizardControl phoneTansWizard;
        private GWizardPage gPrePareWizardPage;
        private GWizardPage gTransferWizardPage;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ZALRELIN.Device.Management.DeviceManager.DeviceRemoved -= new ZALRELIN.Device.DeviceListChangedEventHandler(DeviceManager_DeviceRemoved);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.phoneTansWizard = new GWizardControl();
            this.gPrePareWizardPage = new GWizardPage();
            this.gTransferWizardPage = new GWizardPage();
            ((System.ComponentModel.ISupportInitialize)(this.phoneTansWizard)).BeginInit();
            this.phoneTansWizard.SuspendLayout();
            this.SuspendLayout();
            // 
            // phoneTansWizard
            // 
            this.phoneTansWizard.ActivePage = this.gTransferWizardPage;
            this.phoneTansWizard.Dock = DockStyle.Fill;
            this.phoneTansWizard.Location = new Point(0, 0);
            this.phoneTansWizard.Name = "phoneTansWizard";
            this.phoneTansWizard.Pages.Add(this.gPrePareWizardPage);
            this.phoneTansWizard.Pages.Add(this.gTransferWizardPage);
            this.phoneTansWizard.Size = new Size(758, 471);
            this.phoneTansWizard.TabStop = true;
            // 
            // gPrePareWizardPage
            // 
            this.gPrePareWizardPage.Location = new Point(0, 0);
            this.gPrePareWizardPage.Name = "gPrePareWizardPage";
            this.gPrePareWizardPage.Size = new Size(758, 471);
            this.gPrePareWizardPage.TabStop = false;
            // 
            // gTransferWizardPage
            // 
            this.gTransferWizardPage.Location = new Point(0, 0);
            this.gTransferWizardPage.Name = "gTransferWizardPage";
            this.gTransferWizardPage.Size = new Size(758, 471);
            this.gTransferWizardPage.TabStop = false;
            // 
            // PhoneTransferForm
            // 
            this.AllowTransparency = false;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(758, 471);
            this.GControls.Add(this.phoneTansWizard);
            this.Name = "PhoneTransferForm";
            this.SkinName = "SkinForm";
            this.Text = "PhoneTransferForm";
            this.FormClosing += new FormClosingEventHandler(this.PhoneTransferForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.phoneTansWizard)).EndInit();
            this.phoneTansWizard.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
