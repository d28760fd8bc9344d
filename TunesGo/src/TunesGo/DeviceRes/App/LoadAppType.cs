namespace TunesGo.DeviceRes.App
{
    /// <summary>
    /// Starts at 1, so zero is not a valid layout.
    /// </summary>
    public enum LoadAppType
    {
        ThreeTypeAppListView = 1,       // Show user app, ios app, app file package
        OnlyCustomAndSystemListView,    // Only show ios app and user app
        OnlyAllAppListView,            // Only show app file package
        OnlyIOSAppListView            // Only show IOS App
    }
}
