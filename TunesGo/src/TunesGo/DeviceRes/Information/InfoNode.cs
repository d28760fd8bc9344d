namespace TunesGo.DeviceRes.Information
{
    /// <summary>A node of the Information tree: the messages or the contacts.</summary>
    public class InfoNode : ResNode, IInfoNode
    {
        public InfoNode(string text, string iconSkinName, InfoType infoType)
            : base(text, iconSkinName)
        {
            this.InfoType = infoType;
            this.lblCount.Visible = true;
        }

        public InfoType InfoType { get; set; }
    }
}
