/*
 * Sync states; Waiting is an alias of Wait, so both are 0 and compare equal.
 */
namespace TunesGo.ToolBox
{
    public enum SyncStatus
    {
        Wait,
        Waiting = Wait,
        Syncing,
        Canceled,
        Finished
    }
}
