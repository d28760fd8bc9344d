namespace ZALRELIN.Device
{
    /// <summary>A resource that can be read in a chosen way (e.g. from the eraser's backup).</summary>
    public interface IMobileWayReadSync : IMobileReadSync
    {
        IAsyncTask Load(SyncLoadKind kind, MobileResLoadWay way, SyncCompletedHandler completed, object userState);
    }
}
