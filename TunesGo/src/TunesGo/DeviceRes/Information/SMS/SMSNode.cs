namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>A child of the Messages node that shows all messages or the unread ones.</summary>
    public class SMSNode : ResNode, ISMSNode
    {
        public SMSNode(string text, SMSShowType smsShowType)
            : base(text, "imgSmallSmsIcon")
        {
            this.SMSShowType = smsShowType;
            this.lblCount.Visible = true;
        }

        public SMSShowType SMSShowType { get; set; }

        /// <summary>The messages page of the parent node.</summary>
        public override IResPage ResPage
        {
            get
            {
                IResNode parent = this.ParentNode as IResNode;
                return parent == null ? null : parent.ResPage;
            }
            set
            {
            }
        }
    }
}
