/*
 * Callback carrying an untyped value that each handler must cast to the type the raiser sends.
 */
namespace TunesGo.DeviceRes.App
{
    public delegate void WifiInstallUpdate(object sender, object value);
}
