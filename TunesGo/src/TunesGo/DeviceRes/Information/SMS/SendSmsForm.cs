using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>
    /// Writes a new message to one or more numbers (separated by ',' or ';'); the phone sends it.
    /// Numbers that do not look like phone numbers are still used, and listed in InvalidNumber.
    /// </summary>
    public class SendSmsForm : BaseForm
    {
        private IMobileDevice device;
        private GTextBox txtNumbers;
        private GTextBox txtContent;
        private GButton btnSend;
        private GButton btnCancel;

        public SendSmsForm(IMobileDevice device)
        {
            this.device = device;
            this.InvalidNumber = new List<string>();
            this.txtNumbers = new GTextBox();
            this.txtContent = new GTextBox();
            this.btnSend = new GButton();
            this.btnCancel = new GButton();
            this.SuspendLayout();
            this.txtNumbers.Location = new Point(20, 20);
            this.txtNumbers.Size = new Size(420, 24);
            this.txtNumbers.PlaceHolderText = ML.GetText("INF_SmsRecipients", "Recipients");
            this.txtContent.Location = new Point(20, 55);
            this.txtContent.Size = new Size(420, 120);
            this.txtContent.Multiline = true;
            this.btnSend.BackgroundSkin = "BlueButton";
            this.btnSend.Location = new Point(240, 190);
            this.btnSend.Size = new Size(95, 31);
            this.btnSend.Text = ML.GetText("INF_Send", "Send");
            this.btnSend.Click += this.btnSend_Click;
            this.btnCancel.Location = new Point(345, 190);
            this.btnCancel.Size = new Size(95, 31);
            this.btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(460, 235);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.GControls.Add(this.txtNumbers);
            this.GControls.Add(this.txtContent);
            this.GControls.Add(this.btnSend);
            this.GControls.Add(this.btnCancel);
            this.Text = ML.GetText("INF_NewSMS", "New Message");
            this.ResumeLayout(false);
        }

        public List<string> InvalidNumber { get; private set; }

        public void Init(IMobileDevice device, string contactName, string number, string content)
        {
            this.device = device;
            this.txtNumbers.Text = number ?? string.Empty;
            this.txtContent.Text = content ?? string.Empty;
        }

        /// <summary>Adds an outgoing message to the number's thread (a new thread if none) and saves it to the phone.</summary>
        internal static bool Send(IMobileDevice device, string number, string content)
        {
            ISmsThread thread = device.SmsManager.Threads.Add(0, new string[] { number }, DateTime.Now);
            ISmsItem item = thread.Items.Add(SmsType.Sms, number, content);
            item.SendState = SmsSendState.Outgoing;
            item.Read = true;
            item.Time = DateTime.Now;
            return device.SmsManager.Threads.Save(null, null, null).WaitDone();
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            string[] numbers = this.txtNumbers.Text.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (numbers.Length == 0 || string.IsNullOrEmpty(this.txtContent.Text))
            {
                MsgBox.ShowWarn(this, ML.GetText("INF_SmsNoRecipientOrContent", "Please enter the recipients and the message."));
                return;
            }
            this.InvalidNumber.Clear();
            foreach (string raw in numbers)
            {
                string number = raw.Trim();
                if (!Regex.IsMatch(number, @"^\+?[0-9][0-9 ()\-]*$"))
                {
                    this.InvalidNumber.Add(number);
                }
                if (!Send(this.device, number, this.txtContent.Text))
                {
                    MsgBox.ShowError(this, ML.GetText("INF_SendSmsFailed", "Failed to send the message."));
                    return;
                }
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
