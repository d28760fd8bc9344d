/*
 * Direction of a media operation: Import is 0 and Export is 1.
 */
namespace TunesGo.DeviceRes.Information.SMS
{
    public enum MediaOperationType
    {
        Import,
        Export
    }
}
