/*
 * Callback signatures for backup file discovery and clean-item change events.
 */
namespace ZALRELIN.Device
{
    public delegate void BackupFindHandle(PrivateCategory stepName, string filePath);

    public delegate void CleanItemChangedHandler(object sender, CleanContentChangedEventArgs cleanContent);
}
