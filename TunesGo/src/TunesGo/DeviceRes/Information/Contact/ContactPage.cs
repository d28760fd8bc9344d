using System;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Information.Contact
{
    /// <summary>The contacts page: the phone's contacts with their first number and e-mail.</summary>
    public class ContactPage : BasePage, IInfoPage
    {
        /// <summary>
        /// Import limit of the unregistered build: -1 means no limit; imports stop after this many
        /// contacts otherwise.
        /// </summary>
        public static int MaxImportCount = -1;

        private InfoMainPage infoMainPage;
        private IResNode contactNode;
        private GPhotoView lvContacts;
        private GLabel lblStatus;

        public ContactPage(InfoMainPage infoMainPage, IResNode contactNode)
        {
            this.infoMainPage = infoMainPage;
            this.contactNode = contactNode;
            this.device = infoMainPage.Device;
            this.lvContacts = new GPhotoView();
            this.lblStatus = new GLabel();
            this.SuspendLayout();
            this.lvContacts.Dock = DockStyle.Fill;
            this.lvContacts.View = View.Details;
            this.lvContacts.HeaderStyle = ColumnHeaderStyle.Clickable;
            this.lvContacts.FixedItemSize = 30;
            this.lvContacts.Columns.Add(new GHeader.GHeaderItem { Text = ML.GetText("INF_Name", "Name"), Width = 250 });
            this.lvContacts.Columns.Add(new GHeader.GHeaderItem { Text = ML.GetText("INF_Phone", "Phone"), Width = 200 });
            this.lvContacts.Columns.Add(new GHeader.GHeaderItem { Text = ML.GetText("INF_Email", "Email"), Width = 250 });
            this.lblStatus.Dock = DockStyle.Bottom;
            this.lblStatus.Height = 30;
            this.GControls.Add(this.lvContacts);
            this.GControls.Add(this.lblStatus);
            this.BackColor = Color.White;
            this.ResumeLayout(false);
        }

        public void LoadData(IResNode resNode)
        {
            this.contactNode = resNode;
            this.LoadData();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.LoadData();
        }

        /// <summary>Lists the contacts once the page is shown (its first showing loads them).</summary>
        public void LoadData()
        {
            if (!this.IsHandleCreated)
            {
                return;
            }
            this.infoMainPage.ShowShadowWindow(true, string.Empty);
            IAsyncTask task = this.device.ContactManager.Contacts.Load(SyncLoadKind.AutoLoad, this.OnContactsLoaded, null);
            task.ProgressChanged += this.infoMainPage.task_ProgressChanged;
        }

        private void OnContactsLoaded(object sender, SyncCompletedEventArgs e)
        {
            this.SafeBeginInvoke(new MethodInvoker(() =>
            {
                this.infoMainPage.ShowShadowWindow(false, string.Empty);
                this.ShowContacts();
            }));
        }

        private void ShowContacts()
        {
            this.lvContacts.BeginUpdate();
            this.lvContacts.Items.Clear();
            foreach (IContact contact in this.device.ContactManager.Contacts)
            {
                GPhotoItem item = new GPhotoItem(contact.FullName);
                item.Tag = contact;
                foreach (string text in new string[] { contact.FullName, contact.PhoneNumbers.Count > 0 ? contact.PhoneNumbers[0].Value : string.Empty, contact.Emails.Count > 0 ? contact.Emails[0].Value : string.Empty })
                {
                    GCustomListViewSubItem cell = new GCustomListViewSubItem();
                    cell.Text = text;
                    item.SubItems.Add(cell);
                    item.GControls.Add(cell);
                }
                this.lvContacts.Items.Add(item);
            }
            this.lvContacts.EndUpdate();
            this.contactNode.Count = this.lvContacts.Items.Count;
            this.lblStatus.Text = this.lvContacts.Items.Count + ML.GetText("INF_ItemsEx", " item(s)");
        }
    }
}
