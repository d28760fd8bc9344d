using System;
using DORLAVIO.Localization;
using TunesGo.DeviceRes.Information.Contact;
using TunesGo.DeviceRes.Information.SMS;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Information
{
    /// <summary>
    /// The Information page: a Messages node (with All and Unread below it) showing SMSPage and a
    /// Contacts node showing ContactPage. Selecting a node has its page load for that node.
    /// </summary>
    public class InfoMainPage : ResMainPage
    {
        public InfoMainPage(IMobileDevice device)
            : base(device, PageType.Information)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.LoadData();
        }

        public override void LoadData()
        {
            base.LoadData();
            if (this.tvRes.Nodes.Count > 0)
            {
                return;
            }
            InfoNode smsNode = new InfoNode(ML.GetText("INF_Messages", "Messages"), "imgSmallSmsIcon", InfoType.SMS);
            smsNode.ResPage = new SMSPage(this, smsNode);
            InfoNode contactNode = new InfoNode(ML.GetText("INF_Contacts", "Contacts"), "imgSmallContactIcon", InfoType.Contact);
            contactNode.ResPage = new ContactPage(this, contactNode);
            this.tvRes.Nodes.Add(smsNode);
            this.tvRes.Nodes.Add(contactNode);
            this.tvRes.SelectedNode = smsNode;
        }

        /// <summary>The page gets its node before it is shown, as its first load reads the node.</summary>
        protected override void tvRes_SelectedNodeChanged(object sender, EventArgs e)
        {
            IResNode node = this.tvRes.SelectedNode as IResNode;
            IInfoPage page = node == null ? null : node.ResPage as IInfoPage;
            if (page != null)
            {
                page.LoadData(node);
            }
            base.tvRes_SelectedNodeChanged(sender, e);
        }
    }
}
