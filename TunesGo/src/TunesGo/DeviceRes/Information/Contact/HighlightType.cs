namespace TunesGo.DeviceRes.Information.Contact
{
    //Contact search type
    public enum HighlightType
    {
        /// <summary>
        /// Which contact field a search match is highlighted in.
        /// </summary>
        Name,
        Phone,
        Email
    }
}
