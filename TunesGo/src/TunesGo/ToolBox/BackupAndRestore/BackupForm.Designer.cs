namespace TunesGo.ToolBox.BackupAndRestore
{
    using System.ComponentModel;
    using DORLAVIO.Ctrls;

    partial class BackupForm
    {
        // Fields
        private IContainer components = null;
        private GWizardControl phoneBackupRestoreWizard;
        private GWizardPage gBackupWizardPage;

        // Methods
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.phoneBackupRestoreWizard = new GWizardControl();
            this.gBackupWizardPage = new GWizardPage();
            this.phoneBackupRestoreWizard.BeginInit();
            this.phoneBackupRestoreWizard.SuspendLayout();
            base.SuspendLayout();
            this.phoneBackupRestoreWizard.ActivePage = this.gBackupWizardPage;
            this.phoneBackupRestoreWizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.phoneBackupRestoreWizard.Location = new System.Drawing.Point(0, 0);
            this.phoneBackupRestoreWizard.Name = "phoneBackupRestoreWizard";
            this.phoneBackupRestoreWizard.Pages.Add(this.gBackupWizardPage);
            this.phoneBackupRestoreWizard.Size = new System.Drawing.Size(800, 491);
            this.phoneBackupRestoreWizard.TabStop = true;
            this.gBackupWizardPage.Location = new System.Drawing.Point(0, 0);
            this.gBackupWizardPage.Name = "gBackupWizardPage";
            this.gBackupWizardPage.Size = new System.Drawing.Size(800, 491);
            this.gBackupWizardPage.TabStop = false;
            base.AllowTransparency = false;
            base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            base.ClientSize = new System.Drawing.Size(800, 491);
            base.GControls.Add(this.phoneBackupRestoreWizard);
            base.Name = "BackupForm";
            base.SkinName = "SkinForm";
            this.Text = "BackupForm";
            base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BackupRestoreForm_FormClosing);
            this.phoneBackupRestoreWizard.EndInit();
            this.phoneBackupRestoreWizard.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
