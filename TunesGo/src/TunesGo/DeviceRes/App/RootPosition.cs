namespace TunesGo.DeviceRes.App
{
    /// <summary>
    /// Which page the app view is hosted in.
    /// </summary>
    public enum RootPosition
    {
        App,    // Root directory: the location of the App page
        ToolBox // Root directory：the page localtion of the ToolBox
    }
}
