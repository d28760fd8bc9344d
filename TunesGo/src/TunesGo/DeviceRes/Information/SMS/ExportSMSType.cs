/*
 * Message export file formats: TXT is 0, XML is 1 and CSV is 2.
 */
namespace TunesGo.DeviceRes.Information.SMS
{
    public enum ExportSMSType
    {
        TXT,XML,CSV
    }
}
