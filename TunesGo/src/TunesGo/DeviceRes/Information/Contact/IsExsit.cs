/*
 * Outcome of an existence check, with Conflict as a third answer beside Yes and No.
 */
namespace TunesGo.DeviceRes.Information.Contact
{
    public enum IsExsit
    {
        Yes,
        No,
        Conflict
    }
}
