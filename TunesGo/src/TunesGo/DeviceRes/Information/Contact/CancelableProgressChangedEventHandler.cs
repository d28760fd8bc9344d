/*
 * Generic event signature whose argument type T is chosen by each event that uses it.
 */
namespace TunesGo.DeviceRes.Information.Contact
{
    public delegate void CancelableProgressChangedEventHandler<T>(object sender, T args);
}
