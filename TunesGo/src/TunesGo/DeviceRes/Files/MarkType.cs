/*
 * Marks an entry as Folder (1) or File (2); zero is not a defined member.
 */
namespace TunesGo.DeviceRes.Files
{
    public enum MarkType
    {
        Folder = 1,
        File
    }
}
