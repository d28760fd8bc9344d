namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>The head of the rebuild page once an unregistered copy ended; it offers no rescan.</summary>
    public class ActiveFinishedHeaderControl : FinishedHeaderControl
    {
        public ActiveFinishedHeaderControl()
        {
            this.lnkRescan.Visible = false;
        }
    }
}
