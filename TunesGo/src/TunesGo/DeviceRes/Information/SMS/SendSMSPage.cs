using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>
    /// The detail pane of the messages page: the shown thread's contact and messages, a reply
    /// box, and each message's Forward and Delete. It also moves between the search hits of the
    /// thread.
    /// </summary>
    public class SendSMSPage : BasePage
    {
        private GPanel pnlHeader;
        private GImage imgContact;
        private GLabel lblName;
        private GPanel pnlMessages;
        private GPanel pnlSend;
        private GTextBox txtReply;
        private GButton btnSend;
        private ContextMenuStrip smsMenu;
        private Dictionary<ISmsItem, GLabel> labels = new Dictionary<ISmsItem, GLabel>();
        private GLabel hitLabel;
        private SearchListItem searchListItem;

        public event EventHandler ReadSms;
        public event EventHandler<DeleteSMSItemsEventArgs> DeleteSms;
        public event EventHandler ForwardSms;
        public event EventHandler SendSmsItemEvent;
        public event EventHandler<ContacterChangedEventArgs> ContacterChanged;

        public SendSMSPage()
        {
            this.pnlHeader = new GPanel();
            this.imgContact = new GImage();
            this.lblName = new GLabel();
            this.pnlMessages = new GPanel();
            this.pnlSend = new GPanel();
            this.txtReply = new GTextBox();
            this.btnSend = new GButton();
            this.smsMenu = new ContextMenuStrip();
            this.SuspendLayout();
            this.imgContact.Location = new Point(8, 5);
            this.imgContact.Size = new Size(40, 40);
            this.imgContact.SizeMode = PictureBoxSizeMode.Zoom;
            this.lblName.Location = new Point(56, 14);
            this.lblName.Size = new Size(280, 22);
            this.lblName.AutoEllipsis = true;
            this.pnlHeader.Dock = DockStyle.Top;
            this.pnlHeader.Height = 50;
            this.pnlHeader.GControls.Add(this.imgContact);
            this.pnlHeader.GControls.Add(this.lblName);
            this.pnlMessages.Dock = DockStyle.Fill;
            this.pnlMessages.AutoScroll = true;
            this.txtReply.Multiline = true;
            this.txtReply.Dock = DockStyle.Fill;
            this.btnSend.BackgroundSkin = "BlueButton";
            this.btnSend.Dock = DockStyle.Right;
            this.btnSend.Width = 70;
            this.btnSend.Text = ML.GetText("INF_Send", "Send");
            this.btnSend.Click += this.btnSend_Click;
            this.pnlSend.Dock = DockStyle.Bottom;
            this.pnlSend.Height = 60;
            this.pnlSend.GControls.Add(this.txtReply);
            this.pnlSend.GControls.Add(this.btnSend);
            this.smsMenu.Items.Add(ML.GetText("INF_Forward", "Forward"), null, this.miForward_Click);
            this.smsMenu.Items.Add(ML.GetText("INF_Delete", "Delete"), null, this.miDelete_Click);
            this.GControls.Add(this.pnlMessages);
            this.GControls.Add(this.pnlSend);
            this.GControls.Add(this.pnlHeader);
            this.ResumeLayout(false);
        }

        /// <summary>The messages page the pane belongs to.</summary>
        public SMSPage Owner { get; set; }

        public ISmsThread SmsThread { get; set; }

        public string ContactName
        {
            get { return this.lblName.Text; }
            set { this.lblName.Text = value; }
        }

        public bool IsStrange { get; set; }

        public Image ContactImage
        {
            get { return this.imgContact.Image; }
            set { this.imgContact.Image = value; }
        }

        public string ContactSkin
        {
            get { return this.imgContact.SkinName; }
            set { this.imgContact.SkinName = value; }
        }

        /// <summary>
        /// Shows the thread, reading its messages first when needed. Unread messages are marked
        /// read on the phone when messages may be written, and ReadSms reports the thread.
        /// </summary>
        public void InitSms(IMobileDevice device, ISmsThread thread)
        {
            this.device = device;
            this.SmsThread = thread;
            this.searchListItem = null;
            if (thread.Items.SyncState != SyncState.Loaded)
            {
                thread.Items.Load(null, null).WaitDone();
            }
            string names = string.Empty;
            foreach (SmsContactName name in thread.Names ?? new SmsContactName[0])
            {
                names += (names.Length > 0 ? ", " : string.Empty) + (string.IsNullOrEmpty(name.ContactName) ? name.Number : name.ContactName);
            }
            this.ContactName = names;
            this.ShowMessages();
            bool unread = false;
            foreach (ISmsItem sms in thread.Items)
            {
                if (!sms.Read && SMSPage.AssetSMSWrite(device))
                {
                    sms.Read = true;
                    sms.Save().WaitDone();
                    unread = true;
                }
            }
            if (unread)
            {
                this.ReadSms?.Invoke(thread, EventArgs.Empty);
            }
        }

        public void ClearContent()
        {
            this.SmsThread = null;
            this.searchListItem = null;
            this.ContactName = string.Empty;
            this.txtReply.Text = string.Empty;
            this.ShowMessages();
        }

        public void UpdateContactInfo(IContact contact)
        {
            if (contact == null || this.SmsThread == null || Array.IndexOf(this.SmsThread.Numbers, contact.PhoneNumbers.Count > 0 ? contact.PhoneNumbers[0].Value : null) < 0)
            {
                return;
            }
            this.ContactName = contact.FullName;
            this.IsStrange = false;
            this.ContactImage = contact.PictureData == null || contact.PictureData.Length == 0 ? null : Image.FromStream(new MemoryStream(contact.PictureData));
            this.ContacterChanged?.Invoke(this, new ContacterChangedEventArgs(contact));
        }

        public void ScrollSMSItemsToTop()
        {
            this.pnlMessages.AutoScrollPosition = Point.Empty;
        }

        /// <summary>Gathers the thread's messages that hold a search word into its search list item.</summary>
        public SearchListItem LoadSmsInno(SearchManager manager, SMSThreadListItem item)
        {
            SearchListItem listItem = manager.ListItems.Find(p => p.UINavigate == item);
            if (listItem == null)
            {
                listItem = new SearchListItem(manager, item);
                manager.ListItems.Add(listItem);
            }
            listItem.Items.Clear();
            foreach (ISmsItem sms in item.Thread.Items)
            {
                if (!string.IsNullOrEmpty(sms.Body) && Array.Exists(manager.SearchStrings, key => sms.Body.IndexOf(key, StringComparison.InvariantCultureIgnoreCase) >= 0))
                {
                    listItem.Items.Add(new SearchItem(listItem, sms));
                }
            }
            return listItem;
        }

        /// <summary>Shows the row's thread at the search hit the parameter names.</summary>
        public void LoadSms(SMSThreadListItem item, SearchListItem listItem, SearchPageLoadParam param, IMobileDevice device)
        {
            if (this.SmsThread != item.Thread)
            {
                this.InitSms(device, item.Thread);
            }
            this.searchListItem = listItem;
            this.ShowHit(param.CompareObj as ISmsItem, param.HighLight);
        }

        /// <summary>Moves to the thread's hit before (PageUp) or after (PageDown) current; false when there is none.</summary>
        public bool ListSMSLoadSMS(SearchPageLoadParam param, ISmsItem current)
        {
            if (this.searchListItem == null)
            {
                return false;
            }
            int index = this.searchListItem.Items.FindIndex(p => p.CompareObj == current);
            index = param.LoadType == PageLoadType.PageUp ? (index < 0 ? this.searchListItem.Items.Count - 1 : index - 1) : index + 1;
            if (index < 0 || index >= this.searchListItem.Items.Count)
            {
                return false;
            }
            SearchItem hit = this.searchListItem.Items[index];
            this.searchListItem.Manager.CurrentItem = hit;
            this.ShowHit(hit.CompareObj as ISmsItem, param.HighLight);
            return true;
        }

        private void ShowHit(ISmsItem sms, bool highLight)
        {
            if (this.hitLabel != null)
            {
                this.hitLabel.BackColor = Color.FromArgb(236, 238, 233);
            }
            GLabel label;
            if (sms != null && this.labels.TryGetValue(sms, out label))
            {
                this.hitLabel = label;
                if (highLight)
                {
                    label.BackColor = Color.FromArgb(255, 240, 150);
                }
                this.pnlMessages.ScrollControlIntoView(label);
            }
        }

        /// <summary>One label a message, sent ones on the right, oldest first.</summary>
        private void ShowMessages()
        {
            this.pnlMessages.SuspendLayout();
            foreach (GLabel label in this.labels.Values)
            {
                this.pnlMessages.GControls.Remove(label);
                label.Dispose();
            }
            this.labels.Clear();
            this.hitLabel = null;
            if (this.SmsThread != null)
            {
                int top = 8;
                int width = Math.Max(120, this.pnlMessages.ClientSize.Width * 3 / 4);
                foreach (ISmsItem sms in this.SmsThread.Items)
                {
                    GLabel label = new GLabel();
                    label.WordWrap = true;
                    label.Text = sms.Time.ToString("yyyy-MM-dd HH:mm") + "\n" + sms.Body;
                    label.Tag = sms;
                    label.BackColor = Color.FromArgb(236, 238, 233);
                    label.ContextMenuStrip = this.smsMenu;
                    Size size = TextRenderer.MeasureText(label.Text, label.Font, new Size(width - 12, 0), TextFormatFlags.WordBreak);
                    bool sent = sms.SendState != SmsSendState.Received;
                    label.Bounds = new Rectangle(sent ? this.pnlMessages.ClientSize.Width - width - 8 : 8, top, width, size.Height + 12);
                    label.Anchor = sent ? AnchorStyles.Top | AnchorStyles.Right : AnchorStyles.Top | AnchorStyles.Left;
                    this.pnlMessages.GControls.Add(label);
                    this.labels.Add(sms, label);
                    top += label.Height + 8;
                }
            }
            this.pnlMessages.ResumeLayout(true);
        }

        private ISmsItem MenuSms
        {
            get
            {
                Control label = this.smsMenu.SourceControl;
                return label == null ? null : label.Tag as ISmsItem;
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            if (this.SmsThread == null || string.IsNullOrEmpty(this.txtReply.Text) || !SMSPage.SetMGAsDefaultSMS(this.device, this.Owner))
            {
                return;
            }
            bool sent = true;
            foreach (string number in this.SmsThread.Numbers)
            {
                sent &= SendSmsForm.Send(this.device, number, this.txtReply.Text);
            }
            if (sent)
            {
                this.txtReply.Text = string.Empty;
                this.ShowMessages();
                this.SendSmsItemEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        private void miForward_Click(object sender, EventArgs e)
        {
            ISmsItem sms = this.MenuSms;
            if (sms == null)
            {
                return;
            }
            using (SendSmsForm form = new SendSmsForm(this.device))
            {
                form.Init(this.device, null, null, sms.Body);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    this.ForwardSms?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private void miDelete_Click(object sender, EventArgs e)
        {
            ISmsItem sms = this.MenuSms;
            if (sms == null || !SMSPage.SetMGAsDefaultSMS(this.device, this.Owner) || MsgBox.ShowQuestion(ML.GetText("INF_DeleteSms", "Are you sure you want to delete this message?")) != DialogResult.Yes)
            {
                return;
            }
            List<ISmsItem> items = new List<ISmsItem> { sms };
            using (DeleteForm form = new DeleteForm(this.device, items, new List<SMSThreadListItem>(), ML.GetText("INF_DeletingSms", "Deleting Messages ..."), null, null))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    this.DeleteSms?.Invoke(this, new DeleteSMSItemsEventArgs(items));
                    this.ShowMessages();
                }
            }
        }
    }
}
