namespace TunesGo.ToolBox.BackupAndRestore.Restore
{
    partial class RestoreForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gRestoreWizardControl = new DORLAVIO.Ctrls.GWizardControl();
            this.gRestoreWizardPage = new DORLAVIO.Ctrls.GWizardPage();
            this.gBackupFileSelectWizardPage = new DORLAVIO.Ctrls.GWizardPage();
            ((System.ComponentModel.ISupportInitialize)(this.gRestoreWizardControl)).BeginInit();
            this.gRestoreWizardControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // gRestoreWizardControl
            // 
            this.gRestoreWizardControl.ActivePage = this.gRestoreWizardPage;
            this.gRestoreWizardControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gRestoreWizardControl.Location = new System.Drawing.Point(0, 0);
            this.gRestoreWizardControl.Name = "gRestoreWizardControl";
            this.gRestoreWizardControl.Pages.Add(this.gBackupFileSelectWizardPage);
            this.gRestoreWizardControl.Pages.Add(this.gRestoreWizardPage);
            this.gRestoreWizardControl.Size = new System.Drawing.Size(800, 491);
            this.gRestoreWizardControl.TabStop = true;
            // 
            // gRestoreWizardPage
            // 
            this.gRestoreWizardPage.Location = new System.Drawing.Point(0, 0);
            this.gRestoreWizardPage.Name = "gRestoreWizardPage";
            this.gRestoreWizardPage.Size = new System.Drawing.Size(800, 491);
            this.gRestoreWizardPage.TabStop = false;
            // 
            // gBackupFileSelectWizardPage
            // 
            this.gBackupFileSelectWizardPage.Location = new System.Drawing.Point(0, 0);
            this.gBackupFileSelectWizardPage.Name = "gBackupFileSelectWizardPage";
            this.gBackupFileSelectWizardPage.Size = new System.Drawing.Size(816, 516);
            this.gBackupFileSelectWizardPage.TabStop = false;
            // 
            // RestoreForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 491);
            this.GControls.Add(this.gRestoreWizardControl);
            this.Name = "RestoreForm";
            this.Text = "RestoreForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RestoreForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.gRestoreWizardControl)).EndInit();
            this.gRestoreWizardControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DORLAVIO.Ctrls.GWizardControl gRestoreWizardControl;
        private DORLAVIO.Ctrls.GWizardPage gRestoreWizardPage;
        private DORLAVIO.Ctrls.GWizardPage gBackupFileSelectWizardPage;

    }
}
