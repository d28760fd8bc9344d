namespace TunesGo.DeviceRes.Information.SMS
{
    // Implement export page
    public interface ISMSExport
    {
        /// <summary>
        /// Status text shown for the export page.
        /// </summary>
        string StateTextE { get; }
    }
}
