namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>The head of the rebuild page once a scan or copy was cancelled.</summary>
    public class CancelHeaderControl : FinishedHeaderControl
    {
    }
}
