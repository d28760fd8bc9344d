using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>
    /// A row of the message threads list: the check box, the thread's names and last message,
    /// and its time. Outside a list the row keeps its own selection (IsSelected), so the page can
    /// hold rows of the views not shown.
    /// </summary>
    public class SMSThreadListItem : GPhotoItem
    {
        /// <summary>A row's sender was saved as a contact.</summary>
        public static event EventHandler<ContacterChangedEventArgs> ContactChanged;

        public event EventHandler DeleteItem;
        public event EventHandler Read;
        public event EventHandler CheckChanged;

        /// <summary>The state of the contact picture's mask; the page sets 1 when the list loses focus.</summary>
        public int imagegMaskStateIndex;

        private IMobileDevice device;
        private bool isSelected;
        private GCustomListViewSubItem siCheck = new GCustomListViewSubItem();
        private GCustomListViewSubItem siContent = new GCustomListViewSubItem();
        private GCustomListViewSubItem siDate = new GCustomListViewSubItem();
        private GButton btnDelete = new GButton();

        public SMSThreadListItem(IMobileDevice device, ISmsThread thread, bool canEdit)
        {
            this.siContent.Width = 400;
            this.siDate.Width = 100;
            this.btnDelete.GlyphSkin = "BtnDeleteIcon";
            this.btnDelete.Size = new Size(20, 20);
            this.btnDelete.Dock = DockStyle.Right;
            this.btnDelete.ToolTip = ML.GetText("INF_Delete", "Delete");
            this.btnDelete.Visible = canEdit;
            this.btnDelete.Click += delegate { this.DeleteItem?.Invoke(this, EventArgs.Empty); };
            this.siDate.GControls.Add(this.btnDelete);
            this.SubItems.Add(this.siCheck);
            this.SubItems.Add(this.siContent);
            this.SubItems.Add(this.siDate);
            this.GControls.Add(this.siCheck);
            this.GControls.Add(this.siContent);
            this.GControls.Add(this.siDate);
            this.Init(device, thread);
        }

        public ISmsThread Thread { get; private set; }

        public bool IsSelected
        {
            get { return this.Owner != null ? this.Selected : this.isSelected; }
            set
            {
                this.isSelected = value;
                if (this.Owner != null)
                {
                    this.Selected = value;
                }
            }
        }

        /// <summary>No number of the thread belongs to a contact.</summary>
        public bool IsStrange
        {
            get { return this.Thread.Names == null || Array.TrueForAll(this.Thread.Names, n => string.IsNullOrEmpty(n.ContactName)); }
        }

        /// <summary>The thread's messages.</summary>
        public int Count
        {
            get { return this.Thread.Items.SyncState == SyncState.Loaded ? this.Thread.Items.Count : this.Thread.MessageCount; }
        }

        public Image ContactImage { get; private set; }

        public string ContactSkin
        {
            get { return this.IsStrange ? "ImgStrangeContact" : "ImgContactDefault"; }
        }

        /// <summary>Shows the thread: its names (bold while unread), last message and time.</summary>
        public void Init(IMobileDevice device, ISmsThread thread)
        {
            this.device = device;
            this.Thread = thread;
            string names = string.Empty;
            foreach (SmsContactName name in thread.Names ?? new SmsContactName[0])
            {
                names += (names.Length > 0 ? ", " : string.Empty) + (string.IsNullOrEmpty(name.ContactName) ? name.Number : name.ContactName);
            }
            this.Text = names;
            this.siContent.Text = names + "  " + thread.Snippet;
            this.siContent.Font = new Font("Tahoma", 9F, thread.UnReadCount > 0 ? FontStyle.Bold : FontStyle.Regular);
            this.siDate.Text = thread.Time.ToString("yyyy-MM-dd HH:mm");
        }

        /// <summary>Reads the thread's messages again (off the UI thread), then shows the thread anew.</summary>
        public void ReLoadThread()
        {
            this.Thread.Items.Load(SyncLoadKind.ForceLoad, null, null).WaitDone();
            this.SafeInvoke(new MethodInvoker(() => this.Init(this.device, this.Thread)));
        }

        public void LoadContact(IContact contact)
        {
            if (contact == null)
            {
                return;
            }
            this.Text = contact.FullName;
            this.siContent.Text = contact.FullName + "  " + this.Thread.Snippet;
            this.ContactImage = contact.PictureData == null || contact.PictureData.Length == 0 ? null : Image.FromStream(new MemoryStream(contact.PictureData));
        }

        /// <summary>Shows the contact of the thread's number.</summary>
        public void ViewContacter()
        {
            IContact contact = this.device.ContactManager.Contacts.FindByNumber(this.Thread.Numbers[0]);
            if (contact != null)
            {
                MsgBox.ShowInfo(contact.FullName + "\n" + this.Thread.Numbers[0]);
            }
        }

        /// <summary>Saves the thread's number on the phone as a new contact named after it.</summary>
        public void AddContacter()
        {
            string number = this.Thread.Numbers[0];
            IContact contact = this.device.ContactManager.Contacts.Add(number, string.Empty, string.Empty);
            contact.PhoneNumbers.Add("Mobile", number);
            if (contact.Save().WaitDone())
            {
                this.LoadContact(contact);
                ContactChanged?.Invoke(this, new ContacterChangedEventArgs(contact));
            }
        }

        /// <summary>Marks the thread's messages read (or unread) on the phone.</summary>
        public void DoRead(bool read)
        {
            foreach (ISmsItem sms in this.Thread.Items)
            {
                if (sms.Read != read)
                {
                    sms.Read = read;
                    sms.Save().WaitDone();
                }
            }
            this.Init(this.device, this.Thread);
            this.Read?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnSelectedChanged(GCustomListSelectItemEventArgs e)
        {
            this.isSelected = this.Selected;
            base.OnSelectedChanged(e);
            this.CheckChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
