/*
 * Callback that passes a new status as display text rather than as a code.
 */
namespace TunesGo.DeviceRes.MediaCommon
{
    public delegate void StatusChangedEventHandler(string statusText);
}
